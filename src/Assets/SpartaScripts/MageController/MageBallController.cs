/*
 * Pooled projectile from the MageBall cache that stops on impact, plays a ground effect at the
 * contact point, and returns to the cache when its lifetime timer fires.
 */
using UnityEngine;

public class MageBallController : MonoBehaviour
{
	private ObjectCache cashe;

	public ParticleSystem groundparticle;

	public ParticleSystem DisplayParticle;

	private void Awake()
	{
		this.cashe = ObjectManager.Instance.FindCashe("MageBall");
	}

	public void SetLifeTime(float time)
	{
		base.Invoke("ReleaseMe", time);
	}

	public void ReleaseMe()
	{
		base.rigidbody.isKinematic = false;
		base.collider.enabled = true;
		this.DisplayParticle.gameObject.SetActive(true);
		// Cancelling keeps a direct call from being followed by a later duplicate release; the
		// ground effect, detached on impact, is reparented to move with the ball again.
		base.CancelInvoke("ReleaseMe");
		this.cashe.ReleaseElement(base.gameObject, false);
		this.groundparticle.transform.parent = base.transform;
	}

	public void OnCollisionEnter(Collision other)
	{
		base.rigidbody.isKinematic = true;
		base.collider.enabled = false;
		this.DisplayParticle.gameObject.SetActive(false);
		this.groundparticle.transform.parent = null;
		this.groundparticle.transform.position = other.contacts[0].point;
		this.groundparticle.transform.rotation = PlayerMove.Instance.transform.rotation * Quaternion.AngleAxis(90f, PlayerMove.Instance.transform.right);
		this.groundparticle.Play();
	}
}
