/*
 * Plays the game's sounds through one instance that persists across scene loads and is reached
 * through the static instance property. Each one-shot effect is skipped while GlobalStat reports
 * sound disabled, and Update mutes both music sources then. SetBoostMusicVolume sets a target that
 * Update eases the boost music volume toward over duration seconds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioController : MonoBehaviour
{
    public AudioSource BgMusicSource;

    public AudioSource BoostMusicSource;
    
    public float speedLevel;

    public float duration;
    
    private float targetVolumeLevel;
    private float start_change_time;


    public AudioClip[] wooshSounds;
    
    public AudioClip purchaseSound;

    public AudioClip multiplierSound;

    public AudioClip mmmSound;

    public AudioClip mmmCountdown60Sound;
    
    public AudioClip mmmCountdown5Sound;
    
    private static AudioController _instance;
    

    public static AudioController instance
    {
        get
        {
            // Falls back to a scene search when Awake has not yet run or the instance was
            // destroyed.
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioController>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // The first controller to wake becomes the instance and survives scene changes, and any
        // later copy destroys its whole GameObject.
        if (_instance == null)
        {
            _instance = this;
            AudioSource audioSource = GetComponent<AudioSource>();
            
            audioSource.loop = true;
            audioSource.playOnAwake = false;

            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (!GlobalStat.inst.soundEnabled)
        {
            BgMusicSource.mute = true;
            BoostMusicSource.mute = true;
            return;
        }
        else
        {
            BgMusicSource.mute = false;
            BoostMusicSource.mute = false;
        }

        // speedLevel is fed back in each frame, so t grows with elapsed time and reaches 1 once
        // duration has passed, landing on the target. For example, with duration 2 and 1 second
        // elapsed, t is 0.5, which moves speedLevel halfway from its current value.
        speedLevel = Mathf.Lerp(speedLevel, targetVolumeLevel, Mathf.Clamp01((Time.time - start_change_time) / duration));
        BoostMusicSource.volume = speedLevel;
    }

    public void PlayWooshSound()
    {
        if (!GlobalStat.inst.soundEnabled) return;
        // Integer Range excludes its upper bound, so any index in the array can be picked, and the
        // array needs at least one clip.
        int randomWooshSound = UnityEngine.Random.Range(0, wooshSounds.Length);
        AudioSource.PlayClipAtPoint(wooshSounds[randomWooshSound], Vector3.zero);
    }

    public void PlayMultiplierSound()
    {
        if (!GlobalStat.inst.soundEnabled) return;

        AudioSource.PlayClipAtPoint(multiplierSound, Vector3.zero);
    }

    public void PlayMmmSound()
    {
        if (!GlobalStat.inst.soundEnabled) return;
        
        AudioSource.PlayClipAtPoint(mmmSound, Vector3.zero);
    }

    public void PlayMmm5sCountdownSound()
    {
        if (!GlobalStat.inst.soundEnabled) return;
        
        AudioSource.PlayClipAtPoint(mmmCountdown5Sound, Vector3.zero);
    }

    public void PlayMmm60sCountdownSound()
    {
        if (!GlobalStat.inst.soundEnabled) return;
        
        AudioSource.PlayClipAtPoint(mmmCountdown60Sound, Vector3.zero);
    }

    public void PlayPurchaseSound()
    {
        if (!GlobalStat.inst.soundEnabled) return;

        AudioSource.PlayClipAtPoint(purchaseSound, Vector3.zero);
    }

    public void SetBoostMusicVolume(float boost)
    {
        // Restarting the clock makes a new fade begin from the current speedLevel.
        start_change_time = Time.time;
        targetVolumeLevel = boost;
    }
    
}
