/*
 * Enemy that lobs pooled MageBall projectiles toward the player, rescheduling Throw every second
 * until OnRelease or OnHit cancels the loop.
 */
using UnityEngine;

public class MageController : EnemyBaseController
{
	public ObjectCache Cache;

	public Transform BallThrowPoint;

	protected override void Awake()
	{
		base.Awake();
		this.Cache = ObjectManager.Instance.FindCashe("MageBall");
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void OnRelease()
	{
		base.OnRelease();
		base.CancelInvoke("Throw");
	}

	public override void OnSpawn()
	{
		base.OnSpawn();
	}

	public override void OnHit()
	{
		base.OnHit();
		base.CancelInvoke("Throw");
	}

	public void Throw()
	{
		Vector3 offset = base.transform.position - PlayerMove.Instance.worldPositionOnSpline;
		float distance = offset.magnitude;
		// A throw needs the player within 35 units and less than 1 unit off line after
		// ProjectOntoPlane removes the forward and up parts.
		if (distance < 35f)
		{
			Vector3 sideOffset = PlayerMove.ProjectOntoPlane(offset, base.transform.forward);
			sideOffset = PlayerMove.ProjectOntoPlane(sideOffset, base.transform.up);
			if (sideOffset.magnitude < 1f)
			{
				// Fall time from the throw point's local height h is sqrt(-2h / g). Example: h 2
				// and g -9.81 give 0.64 s; at distance 20 and player speed 10, the ball needs (20
				// - 6.4) / 0.64 ≈ 21, capped to 16.
				float fallTime = Mathf.Sqrt(-2f * this.BallThrowPoint.localPosition.y / Physics.gravity.y);
				float playerRun = PlayerMove.Instance.speed * fallTime;
				float ballRun = distance - playerRun;
				float ballSpeed = ballRun / fallTime;
				ballSpeed = Mathf.Min(ballSpeed, 16f);
				GameObject element = this.Cache.GetElement();
				element.transform.position = this.BallThrowPoint.position;
				element.transform.rotation = this.BallThrowPoint.rotation;
				element.rigidbody.velocity = base.transform.forward * ballSpeed;
				element.GetComponent<MageBallController>().SetLifeTime(fallTime + 0.5f);
				element.SetActive(true);
			}
		}
		base.Invoke("Throw", 1f);
	}
}
