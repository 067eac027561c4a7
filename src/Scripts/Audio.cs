/*
 * Holds the game's sound sources in one persistent component and gives other scripts helpers to
 * play, stop and mute them. Awake keeps the object alive across scene loads, records the tavern
 * volumes and builds the effect list that MuteSFX and StopAllSfx walk through; music and a few
 * boss and landing sources stay outside that list. The static Instance finds the component by its
 * object name on each access. Weapon sounds follow the character's chosen weapon index and are
 * paused by a delayed StopShoot, while coin pickups that come close together raise the coin pitch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Audio : MonoBehaviour
{
    
    public AudioSource UfoLandingSound;
    public AudioSource CoinSound;
    public AudioSource PowerUpSound;
    public AudioSource AHitSound;
    public AudioSource BHitSound;
    public AudioSource DoubleTap;
    public AudioSource ExplosionSound;
    public AudioSource JumpSound;
    public AudioSource AxeHitAudio;
    public AudioSource AxePowerHitAudio;
    public AudioSource AxeThrowAudio;
    public AudioSource BosEnterAudio;
    public AudioSource BossDeathAudio;
    public AudioSource BosWinAudio;
    public AudioSource DeathAudio;
    public AudioSource NormalHitAudio;
    public AudioSource PerfectHitAudio;
    public AudioSource SideSpinAudio;
    public AudioSource SkeletonGrowlAudio;
    public AudioSource SkeletonHit;
    public AudioSource SkeletonPowerHit;
    public AudioSource SpinAudio;
    public AudioSource CrashAudio;
    public AudioSource SkeletonDeathAudio;
    public AudioSource MenuMusic;
    public AudioSource GameMusic;
    public AudioSource ReviveMusic;
    public AudioSource BossBattleMusic;

    public AudioSource TavernMusic;
    public AudioSource TavernAmbient;

    /// <summary>
    /// Volumes the tavern sources had in Awake; blending in fades towards them and blending out
    /// puts them back.
    /// </summary>
    float tavernMusicDefaultVolume;
    float tavernAmbientDefaultVolume;
    public AudioSource[] WeaponsSfx;
    public AudioSource GrenadeExplosionAudio;
    public AudioSource RocketExplosionAduio;
    public AudioSource RocketStartAduio;
    public AudioSource ReloadingAudio;
    public AudioSource ReloadDoneAudio;

    /// <summary>
    /// Built in Awake; every entry of WeaponsSfx is appended to it, so the weapon sources are also
    /// in this list.
    /// </summary>
    private List<AudioSource> _sfxList;

    private static Audio _instance;

    /// <summary>
    /// Start time of the last coin sound, compared with Time.time in PlayCoin to detect pickup
    /// chains.
    /// </summary>
    public float lastTimePickUp;
    public float pitch;

    private float maxVolume = 1f;

    public void MuteSFX(bool mute)
    {
        // The volume is 0 or 1, and NGUI's global sound volume is set to the same value.
        int value = mute ? 0 : 1;

        NGUITools.soundVolume = value;

        foreach (var item in _sfxList)
        {
            item.volume = value;
        }

        // Runs after the first loop, which already set the weapon sources to the full value
        // through _sfxList, so weapons end at 0.4 when unmuted.
        foreach (var item in this.WeaponsSfx)
        {
            item.volume = 0.4f * value;
        }
    }

    public void MuteBGS(bool mute)
    {
        int value = mute ? 0 : 1;
        // Only the menu music changes, to 0.4 when unmuted; the other music sources keep their
        // volumes.
        MenuMusic.volume = 0.4f * value;
    }

    /// <summary>
    /// Crossfades menu music against tavern music and ambience over two seconds, one step per
    /// frame. Blending in starts the tavern sources at zero and mutes effects; blending out stops
    /// them, restores their Awake volumes and unmutes effects.
    /// </summary>
    IEnumerator BlendTavernMusic(bool tavernIn)
    {
        float blendTime = 2.0f;
        float ratio = 0.0f;

        if (tavernIn)
        {
            TavernMusic.volume = 0.0f;
            TavernAmbient.volume = 0.0f;
            TavernMusic.Play();
            TavernAmbient.Play();
            MuteSFX(true);
        }

        while (blendTime > 0)
        {
            blendTime -= Time.deltaTime;
            // ratio runs 0 to 1 when blending in and 1 to 0 when blending out; e.g. 0.5 s into a
            // blend-in, blendTime is 1.5 and ratio 0.25, so menu music sits at 0.75. Mathf.Lerp
            // clamps, so a last frame that pushes blendTime below zero cannot overshoot.
            ratio = (tavernIn) ? (1.0f - blendTime / 2.0f) : (blendTime / 2.0f);
            MenuMusic.volume = Mathf.Lerp(1.0f, 0.0f, ratio);
            TavernMusic.volume = Mathf.Lerp(0.0f, tavernMusicDefaultVolume, ratio);
            TavernAmbient.volume = Mathf.Lerp(0.0f, tavernAmbientDefaultVolume, ratio);

            yield return 0;
        }
        if (!tavernIn)
        {
            TavernMusic.Stop();
            TavernAmbient.Stop();
            TavernMusic.volume = tavernMusicDefaultVolume;
            TavernAmbient.volume = tavernAmbientDefaultVolume;
            MuteSFX(false);
        }
        
        yield return 0;
    }

    public static Audio Instance
    {
        get
        {			
			// Searches by name on every access, so a scene object named exactly "Audio" with this
			// component is required.
			_instance = GameObject.Find("Audio").GetComponent<Audio>();
            return _instance;
        }
    }
	
	void Awake()
    {
        DontDestroyOnLoad(this);

        lastTimePickUp = Time.timeSinceLevelLoad;
        this.CoinSound.volume = 1;
        // Captured before any blend changes these volumes.
        tavernMusicDefaultVolume = TavernMusic.volume;
        tavernAmbientDefaultVolume = TavernAmbient.volume;

        // Music sources and the landing, boss entry, boss death and boss win sources are left out,
        // so muting and stopping effects does not touch them.
        _sfxList = new List<AudioSource>()
        {
            CoinSound,
            PowerUpSound,
            AHitSound,
            BHitSound,            
            DoubleTap,
            ExplosionSound,
            JumpSound,
            AxeHitAudio,
            AxePowerHitAudio,
            AxeThrowAudio,
            DeathAudio,
            NormalHitAudio,
            PerfectHitAudio,
            SideSpinAudio,
            SkeletonGrowlAudio,
            SkeletonHit,
            SkeletonPowerHit,
            SpinAudio,
            CrashAudio,
            SkeletonDeathAudio,
            GrenadeExplosionAudio,
            RocketExplosionAduio,
            RocketStartAduio,
            ReloadingAudio,
            ReloadDoneAudio
        };

        _sfxList.AddRange(WeaponsSfx);
    }

    // Use this for initialization
    void Start()
    {
        MenuMusic.Play();
    }
	

   public static void EnableMusic( bool enable){
       if(enable){
            Instance.MenuMusic.Play();
       }else{
          Instance.MenuMusic.Pause();
       }
       
   } 

   public void StopAllSfx()
    {
        foreach (var item in _sfxList)
        {
            item.Stop();
        }
    }

   public void PlayShoot(float time){
        // The source is picked by ChosenWeapon, so WeaponsSfx needs an entry for each weapon
        // index. If the sound is already playing, the pending pause is cancelled so sustained
        // firing keeps it running; weapons 2, 7 and 8 instead restart on every shot.
        if(this.WeaponsSfx[CharacterManager.Instance.ChosenWeapon].isPlaying){
            CancelInvoke("StopShoot");
            if(CharacterManager.Instance.ChosenWeapon == 2 || CharacterManager.Instance.ChosenWeapon == 7 || CharacterManager.Instance.ChosenWeapon == 8){
                this.WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Stop();
                this.WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Play();
            }
        }else{
            this.WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Play();
        }
        // The pause comes `time` seconds after the latest call.
        Invoke("StopShoot", time);
    }

    void StopShoot(){
        // Weapons 2, 7 and 8 are never paused here; each restarted clip plays out.
        if(CharacterManager.Instance.ChosenWeapon == 2 || CharacterManager.Instance.ChosenWeapon == 7 || CharacterManager.Instance.ChosenWeapon == 8){
            return;
        }
        this.WeaponsSfx[CharacterManager.Instance.ChosenWeapon].Pause();
    }

    public void PlayCoin()
    {
        // If the coin sound began less than 0.1 s ago, the call retries when that 0.1 s is up
        // instead of cutting the sound off; e.g. at clip time 0.04 the retry runs 0.06 s later.
        if(this.CoinSound.isPlaying && this.CoinSound.time < 0.1f){
            Invoke("PlayCoin", 0.1f - this.CoinSound.time);
        }else{
            // Clears retries queued by earlier calls, so the burst produces one playback here.
            CancelInvoke("PlayCoin");
            this.CoinSound.Play();

            // Pickups less than 0.15 s apart raise pitch by 0.1 up to 1; the clip pitch then goes
            // 0.9, 1.1, 1.3 and so on, up to 2.7. A slower pickup resets it to 1.
            if(Time.time - this.lastTimePickUp < 0.15f){
                this.pitch = Mathf.Clamp01(this.pitch + 0.1f);
                this.CoinSound.pitch = 0.7f + this.pitch * 2;
            }else{
                this.pitch = 0f;
                this.CoinSound.pitch = 1f;
            }

            this.lastTimePickUp = Time.time;
        }
    }

    public void PlayPowerUp()
    {
        // Stop then Play restarts the clip from the beginning when it is already playing.
        if(!PowerUpSound.isPlaying){
            PowerUpSound.Play();
        }else{
            PowerUpSound.Stop();
            PowerUpSound.Play();
        }
    }

    public void PlayExplosion()
    {
        if(!ExplosionSound.isPlaying){
            ExplosionSound.Play();
        }else{
            ExplosionSound.Stop();
            ExplosionSound.Play();
        }
    }

    public void PlayJump(float pitch = 1f)
    {
        // Set before either branch, so a restarted clip uses it too; the default of 1 undoes any
        // earlier pitch.
        JumpSound.pitch = pitch;
        if(!JumpSound.isPlaying){
            JumpSound.Play();
        }else{
            JumpSound.Stop();
            JumpSound.Play();
        }
    }
}
