using System.Collections.Generic;
using UnityEngine;

namespace calvolor.services
{
    /// <summary>
    /// Plays the music, one looping track at a time, and the named sounds, each on its own source;
    /// one instance lives across scene loads.
    /// </summary>
    public class AudioService : MonoBehaviour
    {
        private static AudioService instance;

        public AudioClip[] _clips;

        [SerializeField]
        private UnityEngine.AudioClip[] _soundtracks;
        [SerializeField]
        private UnityEngine.AudioClip[] _soundtracks_spec;

        private AudioSource music_source;
        private Dictionary<string, AudioSource> sound_sources = new Dictionary<string, AudioSource>();
        private Dictionary<string, float> sound_volumes = new Dictionary<string, float>();

        void Awake()
        {
            // A scene that brings its own copy keeps the one already playing.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public static AudioService GetInstance()
        {
            if (instance != null)
            {
                return instance;
            }
            return FindObjectOfType<AudioService>();
        }

        /// <summary>
        /// Level music: 1 plain, 4 hunt.
        /// </summary>
        public void PlaySoundtrack(int index)
        {
            PlayMusic(_soundtracks[index]);
        }

        /// <summary>
        /// Special music: 1 victory, 2 lose, 3 menu.
        /// </summary>
        public void PlaySoundtrackSpec(int index)
        {
            PlayMusic(_soundtracks_spec[index]);
        }

        public void PlaySound(bool once, string name, bool loop, AudioClip clip)
        {
            PlaySound(once, name, loop, 1f, clip);
        }

        /// <summary>
        /// With once, a sound still playing under the same name is not started again.
        /// </summary>
        public void PlaySound(bool once, string name, bool loop, float volume, AudioClip clip)
        {
            AudioSource source;
            if (!sound_sources.TryGetValue(name, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                sound_sources.Add(name, source);
            }
            if (once && source.isPlaying)
            {
                return;
            }
            sound_volumes[name] = volume;
            source.clip = clip.clip;
            source.loop = loop;
            source.volume = Configuration().SoundsVolume * volume;
            source.Play();
        }

        public void ApplyVolumes()
        {
            ConfigurationService config = Configuration();
            if (music_source != null)
            {
                music_source.volume = config.MusicVolume;
            }
            foreach (KeyValuePair<string, AudioSource> sound in sound_sources)
            {
                sound.Value.volume = config.SoundsVolume * sound_volumes[sound.Key];
            }
        }

        private void PlayMusic(UnityEngine.AudioClip track)
        {
            if (music_source == null)
            {
                music_source = gameObject.AddComponent<AudioSource>();
                music_source.loop = true;
            }
            music_source.clip = track;
            music_source.volume = Configuration().MusicVolume;
            music_source.Play();
        }

        private ConfigurationService Configuration()
        {
            return ServiceManager.GetInstance().GetService<ConfigurationService>();
        }
    }
}
