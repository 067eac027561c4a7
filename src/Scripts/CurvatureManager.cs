/*
 * Bends the world by writing one offset vector and one distance value into every loaded material
 * whose shader is in a fixed list. Awake collects those materials once and applies the starting
 * offset. During a run in play mode, Update drifts the horizontal part towards randomly stepped
 * targets and moves the vertical part either to zero over a set time or back to a stored baseline.
 * SetGameCurve records that baseline, and ResetCurve, ContinueCurve and BeginCurve switch the
 * vertical behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CurvatureManager : SingletonBehaviour<CurvatureManager>
{
    /// <summary>
    /// Limits and speed for the dynamic curve; Distance goes to the shaders as _Dist.
    /// </summary>
    [System.Serializable]
    public class CurveParameters
    {
        public float MaxHorizontal = 30;
        public float MinHorizontal = -30;

        public float ChangeCurveSpeed = 1f;

        public float Distance = 30;
    }

    public CurveParameters Parameters;
    private List<Material> materials;
    public Vector4 offset = Vector4.zero;
    public Vector4 DEBUG_offset = Vector4.zero;
    public float nextChangeTimer;
    public float nextHorizontalCurve;
    float horizontalStartPosition;

    public float currentSpeed;

    public bool DEBUG_UpdateCurve;

    Vector4 prevOffset = Vector4.zero;

    public bool DisableDinamicCurvature;

    float resetingCurveTimer;
    float resetTime;
    float currentY;
    bool isCurving;

    int CurveSickness;

    void Awake()
    {

        materials = new List<Material>();
        // FindObjectsOfTypeAll also returns loaded assets that are not placed in the scene, so
        // shared materials are found; materials loaded later are not added.
        Material[] mats = (Material[])Resources.FindObjectsOfTypeAll(typeof(Material));

        foreach (var item in mats)
        {
            if (item.shader.name == "Custom/Curved lightmapped" ||
                item.shader.name == "Custom/bend lm spec" ||
                item.shader.name == "Custom/bend spec" ||
                item.shader.name == "Custom/bend lm spec lmPower" ||
                item.shader.name == "Custom/Bend additive" ||
                item.shader.name == "Custom/TorvivioShader" ||
                item.shader.name == "QuantumTheory/CubeMapBendSpecLMCut" ||
                item.shader.name == "Custom/bend unlit transparent" ||
                item.shader.name == "Custom/Bend transparent")
            {
                materials.Add(item);
            }
        }

        SetCurve(offset);
    }

	void Start()
    {

	}

	void Update()
    {

        if (!DisableDinamicCurvature && 
            SingletonBehaviour<GameManager>.Instance.State == GameManager.EGameState.Run && 
            Application.isPlaying && 
            !CharacterManager.Instance.IsDead && 
            !SingletonBehaviour<WorldManager>.Instance.BonusLevelEnabled)
        {
            // If the player has no horizontal movement, the curve stays frozen for this frame.
            if (PlayerMove.PlayerDx == 0)
            {
                return;
            }

            // A new target is picked only once the old one is reached by adding half the max or
            // min limit, then clamping. E.g. with limits of ±30, starting at 0 gives 15 or -15,
            // and from 15 gives 30 or 0. horizontalStartPosition stores the sign of travel.
            if (nextHorizontalCurve == offset.x)
            {
                if (WorldManager.Random.NextDouble() > 0.5f)
                {
                    nextHorizontalCurve += Parameters.MaxHorizontal * 0.5f;
                    if (nextHorizontalCurve > Parameters.MaxHorizontal)
                    {
                        nextHorizontalCurve = Parameters.MaxHorizontal;
                    }
                }
                else
                {
                    nextHorizontalCurve += Parameters.MinHorizontal * 0.5f;
                    if (nextHorizontalCurve < Parameters.MinHorizontal)
                    {
                        nextHorizontalCurve = Parameters.MinHorizontal;
                    }
                }

                if (nextHorizontalCurve < offset.x)
                {
                    horizontalStartPosition = -1;
                }
                else
                {
                    horizontalStartPosition = 1;
                }
            }

            if (nextHorizontalCurve != offset.x)
            {
                float t = Time.deltaTime * Parameters.ChangeCurveSpeed;
                // Lerp(x, x+d, t) moves offset.x by t per frame; at speed 1 and 50 fps that is
                // 0.02, so a 15-unit step takes about 750 frames. The checks below snap to the
                // target once it is passed.
                offset.x = Mathf.Lerp(offset.x, offset.x + horizontalStartPosition, t);
                if (horizontalStartPosition == -1)
                {
                    if (offset.x < nextHorizontalCurve)
                    {
                        offset.x = nextHorizontalCurve;
                    }
                }
                else
                {
                    if (offset.x > nextHorizontalCurve)
                    {
                        offset.x = nextHorizontalCurve;
                    }
                }
            }

            if (resetingCurveTimer > 0)
            {
                // A sine ease from currentY to 0: at half the reset time b is sin(pi/4) ≈ 0.71, so
                // offset.y has covered about 71% of the way.
                float b = Mathf.Sin(Mathf.PI * 0.5f * (1 - (resetingCurveTimer / resetTime)));
                offset.y = Mathf.Lerp(currentY, 0, b);
                resetingCurveTimer -= Time.deltaTime;
            }

            if (isCurving && offset.y != prevOffset.y)
            {
                // Moves offset.y towards the baseline by about deltaTime times ChangeCurveSpeed
                // per frame and snaps to it once within 0.01.
                int t = offset.y > prevOffset.y ? -1 : 1;
                offset.y = Mathf.Lerp(offset.y, offset.y + t, Time.deltaTime * Parameters.ChangeCurveSpeed);
                if (Mathf.Abs(offset.y - prevOffset.y) < 0.01f)
                {
                    offset.y = prevOffset.y;
                }
            }

            SetCurve(offset);
        }
    }

    public void SetGameCurve()
    {
        // Makes the current offset the baseline and sets the target equal to offset.x, so Update
        // picks a new horizontal target on its next pass.
        SetCurve(offset);
        SetDistance(Parameters.Distance);
        nextHorizontalCurve = offset.x;
        prevOffset = offset;
    }

    public void Restart() 
    {
        // Applies the baseline to the materials without changing offset, so the next active Update
        // writes offset again.
        SetCurve(prevOffset);
    }

    float GetHorizontalCurve()
    {
        return (float)WorldManager.Random.NextDouble() * (Parameters.MaxHorizontal - Parameters.MinHorizontal) + Parameters.MinHorizontal;
    }

    public void SetCurve(Vector4 value) {
        foreach (var item in materials) {
            item.SetVector("_QOffset", value);
        } 
    }

    public void ResetCurve(float time)
    {
        // A reset that is already running keeps its timer, but the start height is always read
        // again from the current offset.
        if(resetingCurveTimer <= 0)
        {
            resetTime = time;
            resetingCurveTimer = time;
        }

        currentY = offset.y;
        isCurving = false;
    }

    public void ContinueCurve()
    {
        isCurving = true;
    }

    public void BeginCurve() {
        isCurving = true;
        // Jumps straight back to the baseline and turns on the easing towards it.
        offset = prevOffset;
    }

    void SetDistance(float value) {
        foreach (var item in materials)
        {
            item.SetFloat("_Dist", value);
        } 
    }
}
