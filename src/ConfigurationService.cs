using UnityEngine;

namespace calvolor.services
{
    /// <summary>
    /// Holds the music and sounds volumes (0..1); a change is applied to the playing audio at once.
    /// </summary>
    public class ConfigurationService : MonoBehaviour
    {
        private float music_volume;
        private float sounds_volume;

        public float MusicVolume
        {
            get
            {
                return music_volume;
            }
            set
            {
                music_volume = value;
                ApplyVolumes();
            }
        }

        public float SoundsVolume
        {
            get
            {
                return sounds_volume;
            }
            set
            {
                sounds_volume = value;
                ApplyVolumes();
            }
        }

        void Awake()
        {
            // The saved settings, read with the same defaults (0) as the menu controllers.
            music_volume = PlayerPrefs.GetFloat("Music_Value");
            sounds_volume = PlayerPrefs.GetFloat("Sound_Value");
        }

        private void ApplyVolumes()
        {
            AudioService audio = AudioService.GetInstance();
            if (audio != null)
            {
                audio.ApplyVolumes();
            }
        }
    }
}
