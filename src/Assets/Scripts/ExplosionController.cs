/*
 * Plays a growing, brightening explosion. A coroutine scales the object from 0.25 up to
 * ExplosionScale and ramps the shader's _ChannelFactor red and green channels over ExplosionTime.
 * Explode restarts the effect. Stop halts it and hides the object at zero scale. Ticking
 * Debug_Explode fires the effect once.
 */
using UnityEngine;
using System.Collections;

public class ExplosionController : MonoBehaviour {

    public bool Debug_Explode = false;

    public float ExplosionTime = 2.0f;
    public float ExplosionScale = 2.0f;
    public float MaxChanelFactor = 3.0f;

    private Material _material;

    void Awake()
    {
        _material = renderer.material;
        // Zero scale keeps the effect invisible until Explode is called.
        transform.localScale = new Vector3(0, 0, 0);
    }

	// Update is called once per frame
	void Update () {
        if (Debug_Explode)
        {
            Explode();
            Debug_Explode = false;
        }
	}

    public void Explode()
    {
        // Stopping by name only affects coroutines started by name, which is why the start call
        // also uses the string. Calling this again restarts the effect from the beginning.
        StopCoroutine("Explosion");
        StartCoroutine("Explosion");
    }

    IEnumerator Explosion()
    {
        float timer = ExplosionTime;

        float r = 0, g = 0, b = 0;
        float scale = 0;

        while (timer > 0)
        {
            timer -= Time.deltaTime;

            // The ratio goes from 0 to 1. With ExplosionTime 2 and 0.5 s elapsed, the ratio is
            // 0.25 and scale = 0.25 + 0.25 × 1.75 = 0.6875. Lerp clamps the ratio, so a negative
            // timer on the last frame cannot overshoot.
            float ratio = 1 - (timer / ExplosionTime);

            r = Mathf.Lerp(0.1f, MaxChanelFactor, ratio);
            g = Mathf.Lerp(0.1f, MaxChanelFactor, ratio);

            scale = Mathf.Lerp(0.25f, ExplosionScale, ratio);

            transform.localScale = new Vector3(scale, scale, scale);

            // Blue stays 0 throughout.
            _material.SetVector("_ChannelFactor", new Vector4(r, g, b));
            yield return 0;
        }
    }

    public void Play()
    {
        Explode();
    }

    public void Stop()
    {
        StopCoroutine("Explosion");
        // The material is left as it was; the next Explode starts the channels again from 0.1.
        transform.localScale = new Vector3(0, 0, 0);
    }
}
