using UnityEngine;
using DG.Tweening;

public class AudioMaster : MonoBehaviour
{
    // Singleton
    private static AudioMaster _instance;

    // Sources
    public AudioSource musicSource;
    public AudioSource effectsSource;
    public AudioSource correctHandSource;

    // Songs
    public AudioClip menuSong;
    public AudioClip mainSong;
    public AudioClip battleSong;
    public float songVolume = 1f;

    // Clips
    public AudioClip stepClip;
    public AudioClip waveClip;
    public AudioClip gestureMoveClip;
    public AudioClip wrongHandClip;
    public AudioClip correctHandClip;

    // Correct hand pitch
    public float firstCorrectHandPitch = 1f;
    public float correctHandPitchStep = 0.1f;

    private Sequence songFade;

    // Getters and Setters
    public static AudioMaster Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioMaster>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        // An empty sequence here means the first Kill in StartSong always has a target.
        songFade = DOTween.Sequence();
    }

    public static void StartMenuSong(float fadeOut, float fadeIn)
    {
        Instance.StartSong(Instance.menuSong, fadeOut, fadeIn);
    }

    public static void StartMainSong(float fadeOut, float fadeIn)
    {
        Instance.StartSong(Instance.mainSong, fadeOut, fadeIn);
    }

    public static void StartBattleSong(float fadeOut, float fadeIn)
    {
        Instance.StartSong(Instance.battleSong, fadeOut, fadeIn);
    }

    /// <summary>
    /// The song playing fades out over fadeOut seconds, then the new song starts and fades in over
    /// fadeIn seconds.
    /// </summary>
    void StartSong(AudioClip song, float fadeOut, float fadeIn)
    {
        songFade.Kill();
        songFade = DOTween.Sequence();
        songFade.Append(musicSource.DOFade(0, fadeOut));
        songFade.AppendCallback(() => { musicSource.clip = song; musicSource.Play(); });
        songFade.Append(musicSource.DOFade(songVolume, fadeIn));
    }

    public static void PlayStepClip()
    {
        Instance.effectsSource.PlayOneShot(Instance.stepClip);
    }

    public static void PlayWaveClip()
    {
        Instance.effectsSource.PlayOneShot(Instance.waveClip);
    }

    public static void PlayGestureMoveClip()
    {
        Instance.effectsSource.PlayOneShot(Instance.gestureMoveClip);
    }

    public static void PlayWrongHandClip()
    {
        Instance.effectsSource.PlayOneShot(Instance.wrongHandClip);
    }

    /// <summary>
    /// The pitch rises one step for each gesture matched so far in this battle.
    /// </summary>
    public static void PlayCorrectHandClip(int count)
    {
        Instance.correctHandSource.pitch = Instance.firstCorrectHandPitch + Instance.correctHandPitchStep * count;
        Instance.correctHandSource.PlayOneShot(Instance.correctHandClip);
    }

    public static void ResetCorrectHandPitch()
    {
        Instance.correctHandSource.pitch = Instance.firstCorrectHandPitch;
    }
}
