/*
 * Plays audio loaded from Resources through three kinds of source, all added as components to this
 * object. There is a fixed pool of eight one-shot AudioSources, one looping music source, and a
 * growing set of named loops. Play picks a silent channel or evicts the oldest eligible busy one
 * by priority, then writes the updated record back into the list. Loops are keyed by resource
 * path, so a path loops at most once until StopLoop destroys its source. Muting can come from
 * direct calls or the "MuteSound" broadcast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class NUSoundManager : NUSingletonMonoBehaviour<NUSoundManager> {

    //SOUNDS ASSUME MONO
    struct loopInfo
    {
        public AudioSource source;
        public string path;
    }

    struct soundInfo
    {
        public AudioSource source;
        /// <summary>
        /// Time.time when the channel last started, used to find the oldest busy channel.
        /// </summary>
        public float startTime;
        /// <summary>
        /// Lower numbers are harder to evict: a busy channel is replaced only by a request whose
        /// priority is no higher than its own.
        /// </summary>
        public int priority;
    }

    #region Public Variables
    public AudioSource music;
    #endregion

    #region Private Variable
    private const int NUM_CHANNELS = 8;
    private const int DEFAULT_PRIORITY = 50;
    private const float DEFAULT_PITCH = 1.0f;
    private List<soundInfo> m_channels;
    private List<loopInfo> m_loopChannels;
    #endregion


    //ACTION FUNCSTION!
    public bool sfxMute = false;
    public bool musicMute = false;

    public void MuteSound(string type, bool muted)
    {
        Debug.LogWarning("SOUND MUTED:" + type);
        if (type == "music")
        {
            music.mute = muted;
            musicMute = muted;
        }
        else if (type == "sfx")
        {
            foreach(soundInfo snd in m_channels)
            {
                // Only the pooled one-shot channels are muted, and loop sources are left as they
                // are. AudioSource is a reference type, so muting through the struct copy reaches
                // the component.
                snd.source.mute = muted;
            }
            sfxMute = muted;
        }
    }

    public void PlayBackgroundTrack(string track){
        music.Stop();
        Debug.LogWarning("Playing Music :" + track);
        music.clip = Resources.Load (track) as AudioClip;	
        music.Play ();
    }

    override public void Awake()
    {
        m_channels = new List<soundInfo> ();
        m_loopChannels = new List<loopInfo>();
        music = gameObject.AddComponent<AudioSource> ();
        music.loop = true;

        for (int i = 0; i < NUM_CHANNELS; i++)
        {
            soundInfo info;
            info.source = gameObject.AddComponent<AudioSource>();
            info.startTime = 0;
            info.priority = DEFAULT_PRIORITY;
            m_channels.Add(info);
        }

        
        base.Awake ();
        NUBroadcastMessenger<string,bool>.AddListener("MuteSound", MuteSound);
    }

    public void StartLoop(string soundPath)
    {
        // A path that is already looping is left alone, so repeated StartLoop calls never stack
        // sources.
        foreach (loopInfo info in m_loopChannels)
        {
            if (info.path == soundPath)
            {
                return;
            }
        }

        loopInfo newLoop;
        newLoop.source = gameObject.AddComponent<AudioSource>();
        newLoop.path = soundPath;
        newLoop.source.loop = true;
        newLoop.source.clip = Resources.Load (soundPath) as AudioClip;
        newLoop.source.Play();
        m_loopChannels.Add(newLoop);
    }
    
    public void SetLoopPitch(string soundPath, float pitch)
    {
        foreach (loopInfo info in m_loopChannels)
        {
            if (info.path == soundPath)
            {
                // Setting pitch through the struct copy changes the playing source because the
                // source is a reference. Only the first matching loop is changed.
                info.source.pitch = pitch;
                break;
            }
        }
    }
    
    public void StopLoop(string soundPath)
    {
        foreach (loopInfo info in m_loopChannels)
        {
            if (info.path == soundPath)
            {
                info.source.Stop();
                Destroy(info.source);
                // The list is changed only right before break, so the foreach never continues over
                // the modified list.
                m_loopChannels.Remove(info);
                break;
            }
        }
    }
    
    public void Play(string soundPath)
    {
        Play (soundPath, DEFAULT_PITCH, DEFAULT_PRIORITY);
    }
    
    public void Play(string soundPath, float pitch)
    {
        Play (soundPath, pitch, DEFAULT_PRIORITY);
    }
    
    public void Play (string soundpath, float pitch, int priority)
    {
        Debug.LogWarning("Playing sound :" + soundpath);
        // currentSlot marks a silent channel. lowestSlot and lowestStartTime track the oldest busy
        // channel whose priority is at least the request's, and -1 means none has been found yet.
        int currentSlot = -1;
        int lowestSlot = 0;
        float lowestStartTime = -1;
        
        int i = 0;
        foreach (soundInfo info in m_channels)
        {
            if (!info.source.isPlaying)
            {
                currentSlot = i;
                break;
            }
            else if (info.startTime < lowestStartTime || (lowestStartTime == -1))
            {
                if (info.priority >= priority)
                {
                    lowestSlot = i;
                    lowestStartTime = info.startTime;
                }
            }
            
            i++;
        }
        
        // lowestSlot starts at 0 and is never negative, so when all channels are busy and none is
        // eligible, channel 0 is taken. Example for a priority-50 request among busy channels
        // started at 3s (50), 1s (50) and 2s (10): the 1s channel is replaced, and priority 10
        // protects the 2s one.
        if (currentSlot == -1 && (lowestSlot >= 0))
        {
            currentSlot = lowestSlot;
        }
        
        
        soundInfo soundSource = new soundInfo();
        if (currentSlot >= 0)
        {
            m_channels[currentSlot].source.Stop();
            soundSource.source = m_channels[currentSlot].source;
            soundSource.source.clip = Resources.Load (soundpath) as AudioClip;
            soundSource.source.pitch = pitch;
            soundSource.priority = priority;
            soundSource.startTime = Time.time;
            // soundInfo is a struct, so the new record must be stored back into the list for its
            // start time and priority to count in later searches.
            m_channels[currentSlot] = soundSource;
            
            m_channels[currentSlot].source.Play();
        }
    }

    //---AUDIO FUNCTIONS FOR THE SOUND MANGAGER---//
    //Play a random emotion sound
   public void PlayRandomEmotionSound(string emotion)
    {
            //New rule where babies aren't supposed to talk when sleeping
            if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState == "SLEEPING"){
                return;
            }

            int randomNo =0;

            // Random.Range with ints excludes its upper bound. Clip numbers therefore run 1 to 40
            // for happy, 1 to 78 for sad and 1 to 84 for any other emotion.
            switch (emotion)
                {
                    case "happy":
                        randomNo = Random.Range(1, 41);
                        Play ("Audio/Emotions/Happy/happy-" + System.Convert.ToString(randomNo));
                         break;
                    case "sad":
                        randomNo = Random.Range(1, 79);
                         Play ("Audio/Emotions/Sad/sad-" + System.Convert.ToString(randomNo));
                         break;
                        
                    default:
                         randomNo = Random.Range(1, 85);
                        Play ("Audio/Emotions/Neutral/neutral-" + System.Convert.ToString(randomNo));
                         break;
                }
    }

    public void PlayRandomSpeechSound()
    {
            //New rule where babies aren't supposed to talk when sleeping
            if(NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.BrainlingState == "SLEEPING"){
                return;
            }

            // Picks speech clips 1 to 45, since the upper bound is excluded.
            int randomNo = Random.Range (1, 46);
            Debug.LogWarning("Playing sound : Audio/Talking/speech-" + System.Convert.ToString(randomNo));
            Play ("Audio/Talking/speech-" + System.Convert.ToString(randomNo));
    }

    public void PlayAnimationSound(int state)
    {
    }

    public void PlayRandomIdleSound()
    {
    }
}
