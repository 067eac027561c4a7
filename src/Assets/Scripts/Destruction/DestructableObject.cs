/*
 * Breakable object that shatters when the player enters its trigger and rebuilds itself after a
 * delay. Start gathers every child Rigidbody as a piece, records its local pose and puts it to
 * sleep. On a hit, the intact primaryObject is swapped for destructiveObject, and each piece is
 * pushed away from the player and outward from the center with random spin. Ten coins are also
 * awarded. Reset, run awakeTime seconds later or on disable, puts every piece back and restores
 * the intact look.
 */
using System.Xml.Serialization;
using UnityEngine;

public class DestructableObject : MonoBehaviour
{
	//========================================//
	//	Non public fields
	//========================================//
	private Rigidbody[] Pieces;
	//========================================//
	//	Public fields
	//========================================//
	public Vector3[] InitialPosition;
	public Quaternion[] InitialRotation;
	public bool isCollision;
	public GameObject primaryObject;
	public GameObject destructiveObject;
	public bool isInitialized;
	public bool DontRandomize;
	public float explosionForce = 10.0f;
	public float torqueMultiplier = 40.0f;
	public float collisionForce = 400.0f;
	public float awakeTime = 2.0f;
	public EColliders usedColliders = EColliders.MESH_C;
	//========================================//
	
	
	private void Awake()
	{
	}
	
	private void Start()
	{
		Initialize();
		// Both arrays are filled in the order of Pieces, and Reset indexes them with that same
		// order.
		InitialPosition = new Vector3[Pieces.Length];
		InitialRotation = new Quaternion[Pieces.Length];
		
		int j = 0;
		foreach (Rigidbody res in Pieces)
		{
			res.Sleep();
			InitialPosition[j] = res.transform.localPosition;
			InitialRotation[j] = res.transform.localRotation;
			j++;
		}
		
		isInitialized = true;
	}
	
	private void Update()
	{
	}
	
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name != "Player")
		{
			return;
		}

		if (isCollision)
		{
			return;
		}

        // This sets the global gravity for the whole physics scene to 10 units along this object's
        // down axis.
        Physics.gravity = transform.up * -10;

		// isCollision and the disabled trigger together stop repeated hits until Reset runs.
		isCollision = true;
		collider.enabled = false;

		if (primaryObject)
		{
			primaryObject.SetActive(false);
		}
		
		if (destructiveObject)
		{
			destructiveObject.SetActive(true);
		}
		
		Vector3 playerDir = (other.transform.position - transform.position).normalized;
		
		// If the player's direction in local space is mostly along local y/z (|x| < 0.4), its x
		// part is dropped. For example, (0.3, 0, 0.95) becomes (0, 0, 0.95) and is not
		// renormalized.
		if ((Quaternion.Inverse(transform.rotation) * playerDir).x > -0.4 
		    && (Quaternion.Inverse(transform.rotation) * playerDir).x < 0.4
		    )
		{
			Vector3 dir =  Quaternion.Inverse(transform.rotation) * playerDir;
			dir.x = 0;
			playerDir = transform.rotation * dir;
		}

		NGuiHud.AddCoin(10);
		
		foreach (Rigidbody dest in Pieces)
		{
			if (dest.GetComponentInChildren<Collider>())
			{
				dest.GetComponentInChildren<Collider>().enabled = true;
			}
			
			Transform[] temp = dest.gameObject.GetComponentsInChildren<Transform>();
			
			// The offset from this object's center to the piece is not normalized, so pieces
			// farther out get a larger outward impulse.
			Vector3 explosionDir = temp[0].gameObject.transform.position - transform.position;
			dest.WakeUp();
			// The negative sign pushes each piece away from the player.
			dest.AddForce(playerDir*-collisionForce, ForceMode.Impulse);
			dest.AddForce(explosionDir * explosionForce, ForceMode.Impulse);
			dest.AddTorque(torqueMultiplier * new Vector3((float)WorldManager.Random.NextDouble() - 0.5f, (float)WorldManager.Random.NextDouble() - 0.5f, (float)WorldManager.Random.NextDouble() - 0.5f));
			// The player's velocity is added as an impulse, so the debris travels along with the
			// player's motion.
			dest.AddForce(PlayerMove.Instance.rigidbody.velocity, ForceMode.Impulse);
		}
		
		// Invoke by name: Reset runs once after awakeTime seconds.
		Invoke("Reset", awakeTime);
	}
	
	private void Reset()
	{
		// Pieces is null until Initialize runs, so disabling the object before Start does nothing
		// here.
		if (Pieces != null)
		{
			int j = 0;
			foreach (Rigidbody res in Pieces)
			{
				res.velocity = Vector3.zero;
				res.Sleep();
				res.transform.localPosition = InitialPosition[j];
				res.transform.localRotation = InitialRotation[j];
				j++;
			}
			
			if (destructiveObject)
			{
				destructiveObject.SetActive(false);
			}
			
			if (primaryObject)
			{
				primaryObject.SetActive(true);
			}
			
			collider.enabled = true;
			isCollision = false;
		}
	}
	
	/// <summary>
	/// All colliders of destructiveObject are switched off, and then only the kind chosen by
	/// usedColliders is switched back on. NONE leaves them all off.
	/// </summary>
	private void Initialize()
	{
		Pieces = GetComponentsInChildren<Rigidbody>();
		
		if (destructiveObject)
		{
			Collider[] cList = destructiveObject.GetComponentsInChildren<Collider>();
			foreach (Collider col in cList)
			{
				col.enabled = false;
			}
			
			switch (usedColliders)
			{
			case EColliders.NONE:
				break;
			case EColliders.BOX_C:
				cList = destructiveObject.GetComponentsInChildren<BoxCollider>();
				foreach (BoxCollider col in cList)
				{
					col.enabled = true;
				}
				break;
			case EColliders.MESH_C:
				cList = destructiveObject.GetComponentsInChildren<MeshCollider>();
				foreach (MeshCollider col in cList)
				{
					col.enabled = true;
				}
				break;
			}
			
			destructiveObject.SetActive(false);
		}
		
		collider.enabled = true;
		
		if (primaryObject)
		{
			primaryObject.SetActive(true);
		}
		
		isCollision = false;
		
		// Half of the time, unless DontRandomize is set, the object starts hidden with its trigger
		// off. A later Reset, including the one from OnDisable, shows primaryObject and enables
		// the collider again.
		if (UnityEngine.Random.value < 0.5f && !DontRandomize)
		{
			if (destructiveObject)
			{
				destructiveObject.SetActive(false);
			}
			
			if (primaryObject)
			{
				primaryObject.SetActive(false);
			}
			
			collider.enabled = false;
		}
	}
	
	private void OnEnable()
	{
	}
	
	
	private void OnDisable()
	{
		Reset();
	}
}
