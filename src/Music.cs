/*
 * Persistent audio singleton: one instance survives scene loads, plays menu or game music through
 * audioSource, and fires one-shot effects at world positions. Music and sound mute flags are read
 * from PlayerPrefs keys "music" and "sound", where 1 means muted. Every effect method checks the
 * sound flag first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Music : MonoBehaviour
{
    public static Music instance;

    private bool soundMute, musicMute;

    public AudioSource audioSource;
    public AudioClip menuMusic, gameMusic;
    public AudioClip ui_sound, launch_missile, explosion, wormDie1, wormDie2, wormLaugh, vacuumSfx, magnetSfx, slowMotionSfx, record;
    [Header("Coin Sounds")]
    public AudioClip[] coin_audio;

    private float lastTimeCoinCollected;
    private int coinCollectedCounter;

    private float coinTimeThreshold;
    private float dieDelayTime;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // Missing keys default to 0, so both start unmuted.
        musicMute = PlayerPrefs.GetInt("music", 0) == 0 ? false : true;
        soundMute = PlayerPrefs.GetInt("sound", 0) == 0 ? false : true;

        coinTimeThreshold = 0.4f;

        // Plays whatever clip audioSource already holds; later scene loads switch it through
        // PlayMenuMusic or PlayGameMusic.
        if (!musicMute)
            audioSource.Play();
    }

    public bool GetSoundMute()
    {
        return soundMute;
    }

    public void SetSoundMute(bool state)
    {
        this.soundMute = state;
        PlayerPrefs.SetInt("sound", this.soundMute ? 1 : 0);
    }

    public bool GetMusicMute()
    {
        return musicMute;
    }

    public void SetMusicMute(bool state)
    {
        // Only stores and saves the flag; it does not stop or start audioSource itself.
        this.musicMute = state;
        PlayerPrefs.SetInt("music", this.musicMute ? 1 : 0);

    }

    public void PlayMenuMusic()
    {
        if (!musicMute)
        {
            // Restarts only for a different clip or a stopped source, so returning to the menu
            // does not restart its track, while PlayGameMusic always restarts.
            if (audioSource.clip != menuMusic || !audioSource.isPlaying)
            {
                audioSource.Stop();
                audioSource.clip = menuMusic;
                audioSource.Play();
            }
        }
    }

    public void PlayGameMusic()
    {
        if (!musicMute)
        {
            audioSource.Stop();
            audioSource.clip = gameMusic;
            audioSource.Play();
        }
    }

    public void StopMusic()
    {
        audioSource.Stop();
    }

    public void PlayUISound()
    {
        if (!soundMute)
            AudioSource.PlayClipAtPoint(ui_sound, Vector3.zero);
    }

    public void PlayExplosion(Vector3 pos)
    {
        if (!soundMute)
            AudioSource.PlayClipAtPoint(explosion, pos);
    }

    public void PlayLaunchMissile(Vector3 pos)
    {
        if (!soundMute)
            AudioSource.PlayClipAtPoint(launch_missile, pos);
    }

    public void PlayRecordSound(Vector3 pos)
    {
        if (!soundMute)
            AudioSource.PlayClipAtPoint(record, pos);
    }

    public void PlayWormDie(Vector3 pos)
    {
        if (!soundMute)
        {
            // Unscaled time keeps the 2 second gap steady under slow motion or a zero time scale.
            if ((dieDelayTime + 2) < Time.unscaledTime)
            {
                float rand = Random.Range(0f, 1f);

                if (rand < 0.5f)
                    AudioSource.PlayClipAtPoint(wormDie1, pos);
                else
                    AudioSource.PlayClipAtPoint(wormDie2, pos);

                dieDelayTime = Time.unscaledTime;
            }
        }
    }

    public void PlayLaugh(Vector3 pos)
    {
        if (!soundMute)
        {
            // Laughs on about 70% of calls.
            float rand = Random.Range(0f, 1f);
            if (rand < 0.7f)
                AudioSource.PlayClipAtPoint(wormLaugh, pos);
        }
    }

    public void PlaySlowMotion(Vector3 pos)
    {
        if (!soundMute)
            AudioSource.PlayClipAtPoint(slowMotionSfx, pos);
    }

    public void PlayVacuum(Vector3 pos)
    {
        if (!soundMute)
            AudioSource.PlayClipAtPoint(vacuumSfx, pos);
    }

    public void PlayMagnet(Vector3 pos)
    {
        if (!soundMute)
            AudioSource.PlayClipAtPoint(magnetSfx, pos);
    }

    public void PlaySound_CoinCollect(Vector3 pos)
    {
        if (!soundMute)
        {
            // Pickups less than coinTimeThreshold (0.4 s) apart climb through coin_audio up to
            // index 3, so at least four clips are needed; a longer gap starts again at 0. For
            // example, coins at 10.0, 10.3, 10.6, 10.9, 11.1 and 12.0 s play clips 0, 1, 2, 3, 3
            // and 0, assuming no coin in the 0.4 s before the first.
            if (lastTimeCoinCollected + coinTimeThreshold > Time.time)
            {
                if (coinCollectedCounter < 3)
                {
                    coinCollectedCounter++;
                }
            }
            else
            {
                coinCollectedCounter = 0;
            }

            AudioSource.PlayClipAtPoint(coin_audio[coinCollectedCounter], pos);
            lastTimeCoinCollected = Time.time;

        }
    }

}
