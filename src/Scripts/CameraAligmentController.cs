using UnityEngine;

/// <summary>
/// Also runs in the editor. It keeps this object at Offset in the main camera's local axes, facing
/// the way the camera faces.
/// </summary>
[ExecuteInEditMode]
public class CameraAligmentController : MonoBehaviour
{

    public Vector3 Offset = Vector3.zero;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void LateUpdate()
    {
        transform.position = Camera.main.transform.position + Camera.main.transform.localToWorldMatrix.MultiplyVector(Offset);
        transform.LookAt(transform.position + Camera.main.transform.forward, Camera.main.transform.up);
    }
}
