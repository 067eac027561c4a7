/*
 * Camera trigger volumes that react only to an object named "Player" and switch the main camera's
 * SmoothFollow type or target, according to ChangeCamera and whether this is an entering
 * (EnterTrigger) or leaving trigger. Player triggers can also make the player jump based on the
 * camera's current SpeedLevel. BlockUp and BlockDown are static, so every trigger shares them.
 * PushCameraDown and PushCameraUp read both flags and then clear them.
 */
using UnityEngine;


public class CameraTrigger : MonoBehaviour {

	public bool EnterTrigger;
	
	/// <summary>
	/// Set when an entering LowerCamera trigger lowers the camera, so that the next PushCameraUp
	/// leaves the target unchanged.
	/// </summary>
	static bool BlockUp = false;
	static bool BlockDown = false;
	
	public bool playerJumper = false;
	public int boostLevel;
	public SmoothFollow.ECameraType ChangeCamera;
	
	/// <summary>
	/// Every instance clears the shared flags when it starts, so a trigger starting later wipes any
	/// flag set earlier.
	/// </summary>
	void Start()
	{
		BlockUp = false;
		BlockDown = false;
	}
	
	void Update(){
	}

	void OnTriggerEnter(Collider other){
		if (other.name != "Player")
		{
			return;
		}

        // The jump strength is one below the speed level, e.g. SpeedLevel 3 gives Jump(2); levels
        // 0 and 1 give no jump.
        if (playerJumper && Camera.main.GetComponent<SmoothFollow>().SpeedLevel>1){
            PlayerMove.Instance.Jump(Camera.main.GetComponent<SmoothFollow>().SpeedLevel-1);
        }


		// LowerCamera triggers work in pairs: the entering one lowers the target and the other
		// restores Standard, each setting the flag that blocks the opposite push.
		if (ChangeCamera == SmoothFollow.ECameraType.LowerCamera)
		{
			if (EnterTrigger)
			{
				BlockUp = true;
				Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Lower);
			}
			else
			{
				BlockDown = true;
				Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
			}
		}
		else if (ChangeCamera == SmoothFollow.ECameraType.SonicFollow)
		{
			if (EnterTrigger)
			{
				Camera.main.GetComponent<SmoothFollow>().SetCameraType(ChangeCamera);
			}
			else
			{
				// A boostLevel of -1 or lower leaves SpeedLevel unchanged before the camera
				// switches to SonicEnd.
				if (boostLevel > -1){
					Camera.main.GetComponent<SmoothFollow>().SpeedLevel = boostLevel;
				}
				Camera.main.GetComponent<SmoothFollow>().SetCameraType(SmoothFollow.ECameraType.SonicEnd);
			}
		}
		else if (ChangeCamera == SmoothFollow.ECameraType.Standard)
		{
			Camera.main.GetComponent<SmoothFollow>().SetCameraType(ChangeCamera);
			Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
		}
		else if (ChangeCamera == SmoothFollow.ECameraType.HeightStandard)
		{
			Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.HeightStandard);
			Debug.Log("HEIGHT CAMERA");
		}
	}
	
	/// <summary>
	/// Only HeightStandard triggers act on exit, returning the target to Standard; other types do
	/// nothing here.
	/// </summary>
	void OnTriggerExit(Collider other){
		if (ChangeCamera == SmoothFollow.ECameraType.HeightStandard && other.name == "Player")
		{
			Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
			Debug.Log("LOWER CAMERA");
		}
	}
	
	
	/// <summary>
	/// The block applies to one push only, because both flags are cleared whether or not the target
	/// changed.
	/// </summary>
	void PushCameraDown()
	{
		if (!BlockDown)
		{
			Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Lower);
		}
		
		BlockUp = false;
		BlockDown = false;
	}
	
	void PushCameraUp()
	{
		if (!BlockUp)
		{
			Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
		}
		
		BlockDown = false;
		BlockUp = false;
	}
}
