/*
 * Stretches a billboard from _start to _end each frame and scrolls its texture along U, one full
 * cycle per cycleDuration seconds.
 */
using UnityEngine;

public class ParticleConnectOffset : MonoBehaviour
{

    public GameObject _start, _end, _billboard;
    public float cycleDuration = 0.5f;
    private float offset;

    void Start()
    {
        offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        //Updates position and rotation
        _billboard.transform.position = _start.transform.position;
        _billboard.transform.LookAt(_end.transform.position, Camera.mainCamera.transform.forward);

        //Updates scale
        _billboard.transform.localScale = Vector3.forward * Vector3.Distance(_start.transform.position, _end.transform.position) + Vector3.right * _billboard.transform.localScale.x + Vector3.up * _billboard.transform.localScale.y;

        //Updates UV mapping
        offset += Time.deltaTime/cycleDuration;
        // Subtracting 1 rather than zeroing keeps the remainder; with cycleDuration 0.5 and a 0.3
        // s frame the offset rises by 0.6, so 0.8 becomes 1.4 and then 0.4.
        if (offset > 1)
            offset -= 1;

        _billboard.renderer.material.SetTextureOffset("_MainTex", Vector2.right * offset);
    }
}
