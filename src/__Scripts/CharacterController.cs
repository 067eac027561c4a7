using UnityEngine;

// The game's own input (global namespace, so it wins over UnityEngine.CharacterController).
public class CharacterController : SingletonBehaviour<CharacterController>
{
	public bool HMoveEnabled;
	public bool VMoveEnabled;
	public bool AccelerometrEnabled;
	public bool SkillEnabled;
	public KeyCode SkillKey = KeyCode.Space;
	public float TiltThreshold = 0.3f;

	bool _tilted;

	void Update()
	{
		if (GameManager.Instance.State != GameManager.EGameState.Run || CharacterManager.Instance.IsDead)
			return;
		CharacterManager character = CharacterManager.Instance;
		if (HMoveEnabled)
		{
			if (Input.GetKeyDown(KeyCode.LeftArrow))
				character.MoveLeft();
			if (Input.GetKeyDown(KeyCode.RightArrow))
				character.MoveRight();
		}
		if (VMoveEnabled)
		{
			if (Input.GetKeyDown(KeyCode.UpArrow))
				character.MoveUp();
			if (Input.GetKeyDown(KeyCode.DownArrow))
				character.MoveDown();
		}
		if (SkillEnabled && Input.GetKeyDown(SkillKey))
			character.OnSkillUse();
		if (AccelerometrEnabled)
		{
			// One lane per tilt; the device must come back towards level before the next one.
			float tilt = Input.acceleration.x;
			if (!_tilted && Mathf.Abs(tilt) > TiltThreshold)
			{
				_tilted = true;
				if (tilt < 0f)
					character.MoveLeft();
				else
					character.MoveRight();
			}
			else if (Mathf.Abs(tilt) < TiltThreshold * 0.5f)
				_tilted = false;
		}
	}
}
