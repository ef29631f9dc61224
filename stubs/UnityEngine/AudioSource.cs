// Stand-in for Unity engine: AudioSource keeping its settings and play state; playing lasts the clip's length on the unscaled clock (looping: until stopped); nothing is audible.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f, m_SpatialBlend;
        bool m_Loop, m_PlayOnAwake = true;
        // Unscaled times at which the clip started by Play and the last one-shot end (-1: none).
        float m_PlayStart = -1f, m_OneShotEnd = -1f;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }

        static float Now => Time.realtimeSinceStartup;

        /// <summary>True while the clip started by Play (or a one-shot) is still sounding.</summary>
        public bool isPlaying
        {
            get
            {
                float now = Now;
                bool main = m_PlayStart >= 0f && m_Clip != null && (m_Loop || now - m_PlayStart < m_Clip.length);
                return main || now < m_OneShotEnd;
            }
        }

        public void Play() { m_PlayStart = Now; }

        public void Stop() { m_PlayStart = -1f; m_OneShotEnd = -1f; }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShotEnd = Mathf.Max(m_OneShotEnd, Now + clip.length);
        }
    }
}
