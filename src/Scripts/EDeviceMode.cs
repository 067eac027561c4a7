// Saved as an int in PlayerPrefs; 0 (an unsaved key) is the HUD mode.
public enum EDeviceMode
{
	EDM_HUD
}
