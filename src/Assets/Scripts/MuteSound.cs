/*
 * Each instance is one toggle button bound to music, sound effects, both, or the blood setting.
 * Each Mute method flips a flag, writes the saved setting, swaps the on/off indicator objects and
 * saves. Start primes the flag from saved data so that its first toggle call reapplies the stored
 * state instead of changing it.
 */
using UnityEngine;

public class MuteSound : MonoBehaviour
{
	public enum EMuteType
	{
		Music, 
		Sfx, 
		Blood, 
		Sound
	}

	public EMuteType MuteType;

	/// <summary>
	/// True when the next toggle will turn the setting on; after a toggle it equals the muted state
	/// passed to Audio.
	/// </summary>
	private bool isMuted;

	public GameObject SoundOnInfo;
	public GameObject SoundOffInfo;
	public UILabel InfoLabel;

	void Start()
	{
		if (MuteType == EMuteType.Music)
		{
			// Example: a saved BGSVolume of 1.0 sets the flag true, so MuteMusic keeps volume 1.0,
			// shows the on indicator, flips the flag to false and calls MuteBGS(false). Any saved
			// volume above 0.5 counts as on.
			isMuted = UserData.BGSVolume > 0.5f;
			MuteMusic();
		}
		else if (MuteType == EMuteType.Sfx)
		{
			isMuted = UserData.SFXVolume > 0.5f;
			MuteSfx();
		}else if (MuteType == EMuteType.Sound)
		{
			// The combined toggle reads only the music volume but writes both volumes.
			isMuted = UserData.BGSVolume > 0.5f;
			MuteBoth();
		}
		else
		{
			// The blood setting reuses the same toggle pattern, with no Audio call.
			isMuted = UserData.IsBlood;
			MuteBlood();
		}
		
	}

	public void MuteMusic()
	{
		if (isMuted)
		{
			UserData.BGSVolume = 1.0f;
			SoundOnInfo.SetActive(true);
			SoundOffInfo.SetActive(false);
		}
		else
		{
			UserData.BGSVolume = 0.0f;
			SoundOnInfo.SetActive(false);			
			SoundOffInfo.SetActive(true);
		}
		isMuted = !isMuted;
		Audio.Instance.MuteBGS(isMuted);
		UserData.Save();
	}

	public void MuteSfx()
	{
		if (isMuted)
		{
			UserData.SFXVolume = 1.0f;
			SoundOnInfo.SetActive(true);
			SoundOffInfo.SetActive(false);
		}
		else
		{
			UserData.SFXVolume = 0.0f;
			SoundOnInfo.SetActive(false);			
			SoundOffInfo.SetActive(true);
		}
		isMuted = !isMuted;
		Audio.Instance.MuteSFX(isMuted);
		UserData.Save();
	}
	
	public void MuteBoth()
	{
		if (isMuted)
		{
			UserData.SFXVolume = 1.0f;
			UserData.BGSVolume = 1.0f;
			SoundOnInfo.SetActive(true);
			SoundOffInfo.SetActive(false);
			InfoLabel.text = "ON";
		}
		else
		{
			UserData.SFXVolume = 0.0f;
			UserData.BGSVolume = 0.0f;
			SoundOnInfo.SetActive(false);			
			SoundOffInfo.SetActive(true);
			InfoLabel.text = "OFF";
		}
		isMuted = !isMuted;
		Audio.Instance.MuteSFX(isMuted);
		Audio.Instance.MuteBGS(isMuted);
		UserData.Save();
	}

	public void MuteBlood()
	{
		if (isMuted)
		{
			UserData.IsBlood = true;
			SoundOnInfo.SetActive(true);
			SoundOffInfo.SetActive(false);
		}
		else
		{
			UserData.IsBlood =  false;
			SoundOnInfo.SetActive(false);			
			SoundOffInfo.SetActive(true);
		}
		isMuted = !isMuted;
		UserData.Save();
	}
}
