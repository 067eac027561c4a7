/*
 * Stretches a billboard from _start to _end each frame and animates its texture. The U scale
 * shrinks and loops, and every frameDuration seconds a random row of a frameCount-row strip is
 * shown.
 */
using UnityEngine;

public class ParticleConnectFrames : MonoBehaviour {

    public GameObject _start, _end, _billboard;

    public float frameDuration = 0.1f;
    public float scaleSpeed = 4f;
    public int frameCount = 8;
    private float timer_offset = 0;
    private float offset;
    private float scale;

    void Start()
    {
        timer_offset = 0;
        scale = 1;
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
        scale -= Time.deltaTime*scaleSpeed;
        // scale drops by scaleSpeed per second and resets to 1 once below 0.2; with scaleSpeed 4,
        // one loop lasts about 0.2 s.
        _billboard.renderer.material.SetTextureScale("_MainTex", Vector2.right * scale + Vector2.up);
        if (scale < 0.2)
            scale = 1;

        timer_offset += Time.deltaTime;
        if (timer_offset > frameDuration)
        {
            // Picks a frame index and turns it into a V offset; with frameCount 8, index 3 gives
            // 0.375.
            offset = (((int)(Random.value * frameCount)) * (1f/frameCount));
            _billboard.renderer.material.SetTextureOffset("_MainTex", Vector2.up * offset);
            timer_offset = 0;
            if (offset > 1f)
                offset = 0f;
        }
    }
}
