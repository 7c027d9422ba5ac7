// Stand-in for Unity's audio: AudioClip (a name and a length), AudioSource (plays nothing, but keeps
// what it would play and how loud in AudioSource.Played, and is "playing" while the clip's length runs
// in unscaled time, or until Stop when looping; PlayClipAtPoint plays from an object of its own) and
// AudioListener.pause.
using System.Collections.Generic;

namespace UnityEngine
{
    public record PlayedSound(GameObject source, string clip, float volume);

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public static List<PlayedSound> Played = new List<PlayedSound>();

        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;

        float m_Volume = 1f;
        bool m_Playing;
        float m_PlayEnd;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return m_Playing && (loop || Time.unscaledTime < m_PlayEnd); }
        }

        public void Play()
        {
            Record(clip, volume);
            m_Playing = clip != null;
            if (m_Playing)
                m_PlayEnd = Time.unscaledTime + clip.length;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Record(clip, volume * volumeScale);
        }

        // Plays the clip from a new object at the point, which is removed once the clip has run.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            GameObject shot = new GameObject("One shot audio");
            shot.transform.position = position;
            AudioSource source = shot.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(shot, clip.length);
        }

        void Record(AudioClip played, float loudness)
        {
            Played.Add(new PlayedSound(gameObject, played != null ? played.name : "(none)", loudness));
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
