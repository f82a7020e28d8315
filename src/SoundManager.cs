using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The audio sources below are created as children of the GameManager object, so this listener is
/// what hears them.
/// </summary>
[RequireComponent(typeof(AudioListener))]
public class SoundManager : MonoBehaviour
{
    //use this to access this class from anywhere
    private static SoundManager instance;
    /// <summary>
    /// Returns null until the first SoundManager has run Awake.
    /// </summary>
    public static SoundManager Instance { get => instance; }

    //audio sources, one for BGM etc
    private static AudioSource SoundEffectSource;
    /// <summary>
    /// Static so the sources survive scene loads and are only created once; LoadAudioSources only
    /// replaces a source that has been destroyed.
    /// </summary>
    private static AudioSource BGMSource;
    private static AudioSource LoopingAmbientSource;
    private static AudioSource OneShotAmbientSource;
    private static AudioSource PlayerWalkSource;

    //ambient sound counter
    private float timeSinceLastAmbientSound;

    //this tells if game is muted or not muted
    private bool isMuted;
    public bool IsMuted { get => isMuted; }

    private float musicVolume = 1f;

    public float MusicVolume { get => musicVolume; }

    private float sfxVolume = 1f;

    public float SfxVolume { get => sfxVolume; }

    //this contains all the sounds as Dictionary KeyValuePairs
    private Dictionary<SoundEffect, AudioClip> soundEffects;

    public Dictionary<SoundEffect, AudioClip> SoundEffects { get => soundEffects; set => soundEffects = value; }

    /// <summary>
    /// this method is used by moving through scenes
    /// by using different audio sources you can have different volume sliders for example
    /// you can add sources as you wish, search for "new source" comment and you can copy paste things to add sources
    /// </summary>
    public void LoadAudioSources()
    {
        //new sound source, so we can listen for music and sound effects simultaneously
        if (SoundEffectSource == null)
        {
            // Needs GameManager.Instance to exist already, or this throws before any source is
            // made.
            SoundEffectSource = new GameObject("SoundEffectSource", typeof(AudioSource)).GetComponent<AudioSource>();
            SoundEffectSource.transform.parent = GameManager.Instance.gameObject.transform;
        }

        //new source
        if (BGMSource == null)
        {
            BGMSource = new GameObject("BGMSource", typeof(AudioSource)).GetComponent<AudioSource>();
            BGMSource.transform.parent = GameManager.Instance.gameObject.transform;
            // Later calls to ChangeBGM overwrite this starting volume with the clip's table weight
            // times musicVolume.
            BGMSource.volume = .5f;
            BGMSource.loop = true;
        }

        //new source
        if (LoopingAmbientSource == null)
        {
            LoopingAmbientSource = new GameObject("LoopingAmbientSource", typeof(AudioSource)).GetComponent<AudioSource>();
            LoopingAmbientSource.transform.parent = GameManager.Instance.gameObject.transform;
            LoopingAmbientSource.volume = 1f;
            LoopingAmbientSource.loop = true;
        }

        //new source
        if (OneShotAmbientSource == null)
        {
            OneShotAmbientSource = new GameObject("OneShotAmbientSource", typeof(AudioSource)).GetComponent<AudioSource>();
            OneShotAmbientSource.transform.parent = GameManager.Instance.gameObject.transform;
            OneShotAmbientSource.volume = 1f;
        }

        //new source
        if (PlayerWalkSource == null)
        {
            PlayerWalkSource = new GameObject("PlayerWalkSource", typeof(AudioSource)).GetComponent<AudioSource>();
            PlayerWalkSource.transform.parent = GameManager.Instance.gameObject.transform;
            PlayerWalkSource.volume = 1f;
        }

        //reset the ambient sound counter when we load new scene
        timeSinceLastAmbientSound = 0f;
    }

    /// <summary>
    /// when called stops all of the audio sources
    /// </summary>
    public void PauseAll()
    {
        // OneShotAmbientSource is stopped, not paused, so PlayAll restarts its clip from the
        // beginning.
        OneShotAmbientSource.Stop();
        // Clearing the clip makes the Play in PlayAll silent for this source until some call
        // assigns a new clip.
        SoundEffectSource.clip = null;  //if you stop the above source and try to play it again (.Play()) it does nothing unless you add this line
        LoopingAmbientSource.Stop();
        BGMSource.Stop();
    }

    /// <summary>
    /// when called plays all of the audio sources
    /// </summary>
    public void PlayAll()
    {
        OneShotAmbientSource.Play();
        SoundEffectSource.Play();
        LoopingAmbientSource.Play();
        BGMSource.Play();

        //reset the ambient sound counter
        timeSinceLastAmbientSound = 0f;
    }

    /// <summary>
    /// when you want to change BGM permanently
    /// </summary>
    /// <param name="sound"></param>
    public void ChangeBGM(SoundEffect sound)
    {
        // Throws KeyNotFoundException if LoadAll has not loaded a clip with this name yet;
        // SOUND_VOLUME_TABLE needs an entry for it too.
        BGMSource.clip = SoundEffects[sound];
        BGMSource.volume = Constants.SOUND_VOLUME_TABLE[sound] * musicVolume;
        BGMSource.Play();
    }

    /// <summary>
    /// plays a one shot sound (like a fire caused weapon awakening sound in main story) until the sound is played till its end
    /// 
    /// you can add a PlayOneShot parameters via overloads or default parameters just within reason
    /// you do not want to add too many parameters just to handle all edge cases and click sounds over and over again adds up to many extra lines of code in the long run
    /// 
    /// you simply can decide to omit parameters when using this function but if you create 101 parameters for this one a single use is no good anymore
    /// in such instances you can use overloads, but the result is the same
    /// </summary>
    /// <param name="sounds"> SoundEffect </param>
    /// <param name="volumeScale"> float </param>
    /// <param name="source"> AudioSource </param>
    /// <param name="hasPriority"> bool </param>
    /// <param name="isRandomPitch"> bool </param>
    public void PlayOneShot(SoundEffect[] sounds, float volumeScale = 1f, AudioSource source = null, bool hasPriority = false, bool isRandomPitch = false)
    {
        if (source == null)
        {
            source = SoundEffectSource;
        }

        // A busy source is left alone unless hasPriority is set, so low priority calls are
        // dropped, not queued.
        if (source.isPlaying == false || hasPriority == true)
        {
            // The int overload of Random.Range excludes the max, so every index is reachable; an
            // empty array makes the next line throw.
            int randomIndex = Random.Range(0, sounds.Length);

            source.clip = soundEffects[sounds[randomIndex]];
            source.volume = Constants.SOUND_VOLUME_TABLE[sounds[randomIndex]] * volumeScale * SfxVolume;

            //if we need to have pitched sounds then we change the pitch to random before playing the sound
            if (isRandomPitch)
            {
                // Pitch varies around the normal pitch, so repeated calls do not drift: 0.97 to 1.03.
                source.pitch = 1f + Random.Range(-.03f, +.03f);
            }
            else
            {
                source.pitch = 1f;
            }

            source.Play();
        }
    }

    /// <summary>
    /// the same one shot for a few sounds given one by one, with the default parameters
    /// </summary>
    public void PlayOneShot(params SoundEffect[] sounds)
    {
        PlayOneShot(sounds, 1f);
    }

    /// <summary>
    /// plays a looping ambient sound (like fire crackling) until the sound stop
    /// 
    /// 
    /// you can add a PlayOneShot parameters via overloads or default parameters just within reason
    /// you do not want to add too many parameters just to handle all edge cases and click sounds over and over again adds up to many extra lines of code in the long run
    /// 
    /// you simply can decide to omit parameters when using this function but if you create 101 parameters for this one a single use is no good anymore
    /// in such instances you can use overloads, but the result is the same
    /// </summary>
    /// <param name="sound"> SoundEffect </param>
    /// <param name="volumeScale"> float </param>
    public void PlayLoopingAmbientSound(SoundEffect sound, float volumeScale = 1f)
    {
        LoopingAmbientSource.clip =  SoundEffects[sound];
        LoopingAmbientSource.volume = Constants.SOUND_VOLUME_TABLE[sound] * volumeScale * SfxVolume;
        LoopingAmbientSource.Play();
    }

    /// <summary>
    /// plays a one shot sound (like a fire caused weapon awakening sound in main story) until the sound is played till its end
    /// 
    /// you can add a PlayOneShot parameters via overloads or default parameters just within reason
    /// you do not want to add too many parameters just to handle all edge cases and click sounds over and over again adds up to many extra lines of code in the long run
    /// 
    /// you simply can decide to omit parameters when using this function but if you create 101 parameters for this one a single use is no good anymore
    /// in such instances you can use overloads, but the result is the same
    /// </summary>
    /// <param name="sounds"> SoundEffect </param>
    /// <param name="volumeScale"> float </param>
    public void PlayOneShotAmbientSound(SoundEffect[] sounds, float volumeScale = 1f)
    {
        // Priority is forced, so a new ambient one shot cuts off the one still playing.
        PlayOneShot(sounds, volumeScale, OneShotAmbientSource, hasPriority: true, isRandomPitch: true);
    }

    /// <summary>
    /// destroy walk sound upon player motion completion not before
    /// </summary>
    /// <param name="sounds"></param>
    /// <param name="volumeScale"></param>
    /// <param name="playEveryX"></param>
    /// <returns></returns>
    public IEnumerator LoopWalkSound(SoundEffect[] sounds, float volumeScale = 1f, float playEveryX = 0f)
    {
        if (PlayerWalkSource.isPlaying)
        {
            PlayerWalkSource.Stop();
        }

        PlayOneShot(sounds, volumeScale, PlayerWalkSource, hasPriority: true, isRandomPitch: true);
        // With playEveryX at 0 the wait is the clip's own length; the coroutine ends after one
        // play, so the caller must start it again to loop.
        yield return new WaitForSeconds(playEveryX == 0f ? PlayerWalkSource.clip.length : playEveryX);
    }

    /// <summary>
    /// this loops one sound effect and waits till one clip is finished all the time
    /// call this in UpdateCoroutine function like the rest if the sounds you want looping 
    /// </summary>
    /// <param name="sounds"></param>
    /// <param name="volume"></param>
    /// <param name="hasPriority"></param>
    /// <param name="source"></param>
    /// <returns></returns>
    public IEnumerator LoopSoundEffect(SoundEffect[] sounds, float volume, bool hasPriority = false, AudioSource source = null)
    {
        if (source == null)
        {
            source = SoundEffectSource;
        }

        // The wait only happens when a new clip started here, so a busy source makes this
        // coroutine end at once.
        if (!source.isPlaying)
        {
            PlayOneShot(sounds, volume, source, hasPriority, isRandomPitch: true);

            //wait for sound to finish
            yield return new WaitForSeconds(source.clip.length);
        }
    }

    #region load and play stuff

    /// <summary>
    /// loads audio sources
    /// loads sound effects dictionary
    /// plays the main mennu's song on host
    /// these get ran every scene change, and when the game begins
    /// </summary>
    public void LoadAll()
    {
        LoadAudioSources();

        //loads sound effects here
        Dictionary<string, AudioClip> loaded = Resources.LoadAll<AudioClip>("Sound").ToDictionary(t => t.name); //this loads all sounds and stores them as KeyValuePairs as in [name of clip] -> clip

        foreach (KeyValuePair<string, AudioClip> clip in loaded)
        {
            // Each clip file name must match a SoundEffect name, ignoring case, or Enum.Parse
            // throws. A later call sets each clip again.
            soundEffects[(SoundEffect)System.Enum.Parse(typeof(SoundEffect), clip.Key, true)] = clip.Value;
        }

        //play main menu's song on host
        ChangeBGM(SoundEffect.FireLevelAmbient);

        //reset the ambient sound counter
        timeSinceLastAmbientSound = 0f;
    }

    /// <summary>
    /// prepares the scene with sound effects playing and ambient sounds start
    /// </summary>
    /// <param name="scene"></param>
    public void PrepScene(UnityEngine.SceneManagement.Scene scene)
    {
        switch (scene.name)
        {
            case "Main":
                PauseAll();
                ChangeBGM(SoundEffect.FireLevelAmbient);
                PlayLoopingAmbientSound(SoundEffect.Lava);
                break;
            case "Menu":
                // Does not restart the menu song if it is already playing, so it carries on across
                // scene loads.
                if (BGMSource.clip != SoundEffects[SoundEffect.FireLevel])
                {
                    ChangeBGM(SoundEffect.FireLevel);
                }
                // Paused, not stopped, so the lava loop can resume where it left off.
                LoopingAmbientSource.Pause();
                break;
            default:
                break;
        }
    }
    #endregion

    #region options menu

    /// <summary>
    /// mute options (obviously)
    /// </summary>
    /// <param name="isOn"></param>
    public void Mute(bool isOn)
    {
        isMuted = isOn;
        // AudioListener.pause is global and silences every source, including ones this class does
        // not own.
        AudioListener.pause = isMuted;
    }

    /// <summary>
    /// changes the background music volume
    /// </summary>
    /// <param name="volume"></param>
    public void Music(float volume)
    {
        musicVolume = volume;

        //each sound has a volume weight, so we need to find out which one is playing so we can calculate the volume value
        SoundEffect sound = (SoundEffect)System.Enum.Parse(typeof(SoundEffect), BGMSource.clip.name);
        BGMSource.volume = Constants.SOUND_VOLUME_TABLE[sound] * volume;
    }

    /// <summary>
    /// changes the SFX volume
    /// </summary>
    /// <param name="volume"></param>
    public void SFX(float volume)
    {
        sfxVolume = volume;

        //no ambient sound has been played yet, so there is nothing to adjust
        if (LoopingAmbientSource.clip == null)
        {
            return;
        }

        //each sound has a volume weight, so we need to find out which one is playing so we can calculate the volume value
        SoundEffect sound = (SoundEffect)System.Enum.Parse(typeof(SoundEffect), LoopingAmbientSource.clip.name);
        LoopingAmbientSource.volume = Constants.SOUND_VOLUME_TABLE[sound] * volume;
    }
    #endregion

    #region awake update

    private void Awake()
    {
        //Managers are singletons, so we have to make sure that only one instance of this class exists
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        soundEffects = new Dictionary<SoundEffect, AudioClip>();
    }

    /// <summary>
    /// ambient sound counter
    /// </summary>
    private void FixedUpdate()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            timeSinceLastAmbientSound += UnityEngine.Time.deltaTime;

            // Once 4 seconds pass, each physics step rolls again; above 2.99 out of 3 is about a 1
            // in 300 chance per step, so the counter keeps growing until it hits.
            if (timeSinceLastAmbientSound >= Constants.MIN_TIME_BETWEEN_AMBIENT_SOUNDS)    //4 seconds pass
            {
                if (Random.Range(0f, 3f) > 2.99f) //small chance to play a sound
                {
                    timeSinceLastAmbientSound = 0f; //reset the counter

                    // Even split: lava sizzling, or one of four screams picked at random.
                    if (Random.Range(0f, 1f) > .5f)
                    {
                        PlayOneShotAmbientSound(new SoundEffect[] { SoundEffect.LavaSizzling });
                    }
                    else
                    {
                        PlayOneShotAmbientSound(new SoundEffect[] { SoundEffect.Scream1, SoundEffect.Scream2, SoundEffect.Scream3, SoundEffect.Scream4 });
                    }
                }
            }
        }
    }
    #endregion
}
