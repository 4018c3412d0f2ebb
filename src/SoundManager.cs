/*
 * Plays game sound effects and background music through a singleton component that survives scene
 * loads. Awake caches the effect source on this object and the music source on BGMBox, then
 * restores each mute flag from ObscuredPrefs, defaulting to unmuted. The toggle methods flip a
 * flag, apply it to its source and save it under the same key Awake reads. Every event method
 * routes through PlaySFX, so all effects share one source and its mute state.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public Transform BGMBox;
    [HideInInspector]
    public AudioSource SFXSource, BGMSource;
    [HideInInspector]
    public bool BGMmuted, SFXmuted;
    public AudioClip FlipTrackClip, AddChracterClip, CharacterSpinClip, OnCharacterLevelUpSpawned, BestScoreClip, OnStartGameClip, NewRecordClip, EndRingClip, Left3SecClip;
    public AudioClip[] RandomCharacterSpawnClip, OnLevelUpClips, OnStartMainScene;
    [Space(20)]
    public AudioClip GameOverSoundClip;
    public AudioClip[] RandomGameoverClip;

    // Use this for initialization
    void Awake()
    {
        // Each Awake overwrites Instance, so the copy that awoke last is the one callers reach.
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        SFXSource = this.GetComponent<AudioSource>();
        // BGMBox must be assigned and hold an AudioSource before Awake runs, or the mute restore
        // below never happens.
        BGMSource = BGMBox.GetComponent<AudioSource>();
        SFXmuted = ObscuredPrefs.HasKey("SFXmuted") ? ObscuredPrefs.GetBool("SFXmuted") : false;
        BGMmuted = ObscuredPrefs.HasKey("BGMmuted") ? ObscuredPrefs.GetBool("BGMmuted") : false;
        BGMSource.mute = BGMmuted;
        SFXSource.mute = SFXmuted;
    }

    public void SetBGMMute()
    {
        BGMmuted = !BGMmuted;
        BGMSource.mute = BGMmuted;
        ObscuredPrefs.SetBool("BGMmuted", BGMmuted);
    }
    public void SetMute()
    {
        SFXmuted = !SFXmuted;
        SFXSource.mute = SFXmuted;
        ObscuredPrefs.SetBool("SFXmuted", SFXmuted);
    }

    public void OnLeft3Sec()
    {
        PlaySFX(Left3SecClip, 1);
    }
    public void OnEndRing()
    {
        PlaySFX(EndRingClip, 1);
    }
    public void RandomMainSound()
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1 can
        // be picked; an empty array throws.
        PlaySFX(OnStartMainScene[Random.Range(0, OnStartMainScene.Length)], 1);
    }
    public void NewRecord()
    {
        PlaySFX(NewRecordClip, 1);
    }
    public void GameOverSound()
    {
        PlaySFX(GameOverSoundClip, 0.7f);
    }
    public void RandomGameoverSound()
    {
        PlaySFX(RandomGameoverClip[Random.Range(0, RandomGameoverClip.Length)], 1);
    }
    public void RandomCharacterSpawnSound()
    {
        PlaySFX(RandomCharacterSpawnClip[Random.Range(0, RandomCharacterSpawnClip.Length)], 1);
    }
    public void OnStartGame()
    {
        PlaySFX(OnStartGameClip, 1);
    }
    public void OnButtonPress()
    {
        PlaySFX(FlipTrackClip, 1);
    }
    public void OnBestScoreEvent()
    {
        PlaySFX(BestScoreClip, 1);
    }
    public void OnTrackFlip()
    {
        PlaySFX(FlipTrackClip, 1);
    }
    public void OnAddCharacter()
    {
        PlaySFX(AddChracterClip, 1);
    }
    public void OnLevelUpSpawned()
    {
        PlaySFX(OnCharacterLevelUpSpawned, 1);
    }
    public void OnCharacterSpin()
    {
        PlaySFX(CharacterSpinClip, 1);
    }
    public void OnPurchaseSuccess()
    {
        PlaySFX(BestScoreClip, 1);
    }
    public void OnLevelUp(int index)
    {
        // index is 1-based: OnLevelUp(1) plays OnLevelUpClips[0].
        PlaySFX(OnLevelUpClips[index - 1], 1);
    }
    void PlaySFX(AudioClip clip, float volume)
    {
        // PlayOneShot lets clips overlap on the one source, scaled by volume.
        SFXSource.PlayOneShot(clip, volume);
    }
}
