/*
 * Turns an animated skater into a ragdoll when the object named Player touches its trigger, then
 * restores it. A hit pays 25 coins, leaves only the Ragdoll-layer colliders live, wakes and zeroes
 * every child rigidbody, stops the animation and kicks the root body with an impulse based on the
 * player's velocity. Reset, run after resetTime seconds or on disable, puts the root back and
 * re-arms the trigger.
 */
using UnityEngine;

public class OtherSkateScript : MonoBehaviour
{
    public Rigidbody rootRigidbody;
    public float collForce = 1000f;
    public float resetTime = 3f;

	private bool IsInit = true;
	private Vector3 orginalPosition=Vector3.zero;
	// Use this for initialization
	void Start ()
	{
		orginalPosition = rootRigidbody.transform.localPosition;
		Rigidbody[] rigidB = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach (var r in rigidB)
		{
			r.Sleep();
		}
	}
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name != "Player")
            return;
		NGuiHud.AddCoin(25);

        Vector3 dirForce = (transform.position - other.transform.position).normalized;
        Physics.gravity = Vector3.zero;
        
        Collider[] colls = gameObject.GetComponentsInChildren<Collider>();
        collider.enabled = false;
        foreach (Collider c in colls)
        {
            if (c.gameObject.layer == LayerMask.NameToLayer("Ragdoll"))
            {
                c.enabled = true;
            }
            else
            {
                c.enabled = false;
            }

        }
        // Sets the global gravity for every body in the scene, pointing along this object's down
        // direction.
        Physics.gravity = transform.up * -10f;
		
		Rigidbody[] rigidB = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach (var r in rigidB)
		{
			r.WakeUp();
			r.velocity = Vector3.zero;
			r.angularVelocity = Vector3.zero;
		}
	
		gameObject.animation.enabled = false;
      
        Vector3 vel = PlayerMove.Instance.rigidbody.velocity;
        // The impulse is vel*collForce plus an upward push of 1.5*collForce*|vel|; with vel
        // (0,0,10), collForce 1000 and up equal to world up, that is (0,15000,10000).
        rootRigidbody.AddForce((vel*collForce) + 3f*transform.up*collForce*vel.magnitude/2f, ForceMode.Impulse);
        // Invoke looks Reset up by name, so renaming that method silently stops the restore.
        Invoke("Reset", resetTime);
    }
	void OnDisable()
	{
		IsInit = false;
		Reset();
	}
    void Reset()
    {
		Rigidbody[] rigidB = gameObject.GetComponentsInChildren<Rigidbody>();
		rootRigidbody.transform.localPosition = orginalPosition;
		foreach (var r in rigidB){
			r.Sleep();}		

		gameObject.animation.enabled = true;
		collider.enabled = true;
    }
}
