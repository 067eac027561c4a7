/*
 * Records what a body part's trigger touched and forwards each entry to the CharacterCollision on
 * its root. Contact data stays set for collisionTime (0.1 s) after the last enter or exit.
 * FixedUpdate counts that time down and then clears the name.
 */
using UnityEngine;

public class PartCollision : MonoBehaviour {

    CharacterCollision parent;
    public bool IsColliding;
	public string CollsitionWith;
    public Vector3 CollisionPosition = Vector3.zero;
    private float _collisionTimer;
    private float collisionTime = 0.1f;
	// Use this for initialization
	void Start () {
        parent = transform.root.GetComponent<CharacterCollision>(); 
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    void FixedUpdate()
    {
        if (_collisionTimer > 0)
        {
            _collisionTimer -= Time.fixedDeltaTime;
            
            if (_collisionTimer <= 0)
            {
                CollsitionWith = string.Empty;
                IsColliding = false;
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        parent.OnPartCollisionEnter(name, other);
        CollectInfo(other);
    }
    void OnTriggerExit(Collider other)
    {
        CollectInfo(other);
        // Runs after CollectInfo, so an exit clears IsColliding at once while the name and
        // position stay until the timer ends.
        IsColliding = false;
    }
    void OnCollisionEnter(Collision collision)
    {

    }

    void CollectInfo(Collider other)
    {
        IsColliding = true;
		CollsitionWith = other.name;
        CollisionPosition = other.transform.position;
        _collisionTimer = collisionTime;
    }
}
