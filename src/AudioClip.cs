namespace calvolor.services
{
    /// <summary>
    /// A game sound as set in the Inspector: one engine clip.
    /// </summary>
    [System.Serializable]
    public class AudioClip
    {
        public UnityEngine.AudioClip clip;

        public static implicit operator AudioClip(UnityEngine.AudioClip clip)
        {
            return new AudioClip { clip = clip };
        }
    }
}
