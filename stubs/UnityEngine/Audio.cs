// Stand-in for Unity's audio (AudioSource, AudioClip, and the UnityEngine.Audio namespace): plain holders that
// keep what the scripts set and log what would play. Sound is the host's; nothing is heard.
namespace UnityEngine
{
    /// <summary>A sound. Clips are not shipped: a loaded clip is a placeholder whose length the host may set.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// Remembers its clip and settings. isPlaying is true from Play (with a clip) until Stop or Pause; it does
    /// not end by itself when the clip's length has passed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Host.Log("AudioSource " + name + " plays " + clip.name + (loop ? " (loop)" : "") + (mute ? " (muted)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Host.Log("AudioSource " + name + " stops " + (clip != null ? clip.name : ""));
            isPlaying = false;
        }

        public void Pause() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            Host.Log("AudioSource " + name + " plays once " + clip.name + (mute ? " (muted)" : ""));
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>The scripts only import this namespace; no mixer is used.</summary>
    public class AudioMixer : Object { }
}
