/*
 * Loads scene 1 for local hours 7 through 18 and scene 2 otherwise; with isDebugNight set, the
 * hour entered in _hour replaces the clock.
 */
using UnityEngine;

public class LoadingGame : SingletonBehaviour<LoadingGame> 
{
	private AsyncOperation asyncMenu;
	private AsyncOperation asyncLevel;
	public GameObject menuRoot;
	public GameObject levelRoot;
	public GUIText percentage;
	private bool isNight = false;
	public bool isDebugNight;
	
	public int _hour;
	// Use this for initialization
	void Awake() 
	{
	
	}
	
	void Start()
	{
		Load();
	}
	
	private void Load()
	{
		if( !isDebugNight )
			_hour = System.DateTime.Now.Hour;
		if( _hour> 6 && _hour < 19 )
		{
			isNight = false;
			Application.LoadLevel(1);
		}
		else
		{
			isNight = true;
			Application.LoadLevel(2);
		}
		
	}
}
