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
		Vector3 a = base.transform.position - PlayerMove.Instance.worldPositionOnSpline;
		float magnitude = a.magnitude;
		if (magnitude < 35f)
		{
			Vector3 vector = PlayerMove.ProjectOntoPlane(a, base.transform.forward);
			vector = PlayerMove.ProjectOntoPlane(vector, base.transform.up);
			if (vector.magnitude < 1f)
			{
				float num = Mathf.Sqrt(-2f * this.BallThrowPoint.localPosition.y / Physics.gravity.y);
				float num2 = PlayerMove.Instance.speed * num;
				float num3 = magnitude - num2;
				float num4 = num3 / num;
				num4 = Mathf.Min(num4, 16f);
				GameObject element = this.Cache.GetElement();
				element.transform.position = this.BallThrowPoint.position;
				element.transform.rotation = this.BallThrowPoint.rotation;
				element.rigidbody.velocity = base.transform.forward * num4;
				element.GetComponent<MageBallController>().SetLifeTime(num + 0.5f);
				element.SetActive(true);
			}
		}
		base.Invoke("Throw", 1f);
	}
}
