/*
 * Tracks a challenge whose picture is collected in parts, one part per pickup, and keeps its
 * progress in PlayerPrefs. Awake loads the saved id and part count and sizes the UV strips, and
 * Start then points CollectableMaterial at the next part. While the challenge is open,
 * GetCollectable hands out the pickup prefab; CollectElement advances the count, flashes the HUD
 * previews and, on the last part, awards the prize. GoToNextChallange moves on and wraps after
 * MaxChallengeId, and progress is saved on Reset and OnDestroy.
 */
using UnityEngine;

public class DailyChallenge : SingletonBehaviour<DailyChallenge>
{

    /// <summary>
    /// Highest valid ChallengeId, so ids run 0 to 6 and GoToNextChallange wraps past it.
    /// </summary>
    public static int MaxChallengeId = 6;
    /// <summary>
    /// Each part is one quadrant of a 2x2 split of its challenge's strip; PartNumber reaching 4
    /// completes the challenge.
    /// </summary>
    public static int TotalParts = 4;
    public static int ChanalngeLength = 8;

    private Object[] objects;
    public int ChallengeId;
    public int PartNumber;

    /// <summary>
    /// GoToNextChallange wraps before the id can pass MaxChallengeId, so this is true only for an
    /// id loaded or set out of range.
    /// </summary>
    public bool IsChallengeFinished;


    public bool ChallangeDone;
    private bool[] ElementsCollected;
    public GameObject MeshPrefab;
    public Material[] MaterialPool;
    public UITexture[] PreviewTexture;
    public GameObject DailyInfo;

    public static float texturePartOffset =  1f / 16;

    //how much does the uv needs to be offset for the picture you want to select
    public static float texturePictureOffset = 1f / 8;



    private int textureSize;

    private int _activeaPartNumber;
    private GameObject _activePart;

    private Rect _uvStartRect;
    private Rect _uvStartMeshRect;

    public Material CollectableMaterial;
   
    private void Awake()
    {
        DisplayObjects = new System.Collections.Generic.List<Renderer>();
        Load();
        // Order matters: _uvStartMeshRect takes its height from texturePictureOffset, so the
        // offsets must be set first. A length of 8 gives 1/16 and 1/8.
        textureSize = ChanalngeLength * 2;
        texturePartOffset = 1.0f / textureSize;
        texturePictureOffset = 1.0f / ChanalngeLength;
        _uvStartRect = MenuDailyChallange._uvStartRect;
        _uvStartMeshRect = new Rect(0, 0, 1, texturePictureOffset);

    }

    // Use this for initialization
    private void Start()
    {
        LoadChallenge();
    }

    public void ShowDisplayElements()
    {
        UpdateHudInfo();
        var hudDisplayItems = DailyInfo.GetComponents<UITweener>();
        foreach (var hudDisplayItem in hudDisplayItems)
        {
            hudDisplayItem.PlayForward();
        }

        // Invoke finds the method by its name string, so renaming HideDisplayElements stops the
        // HUD from reversing after 2 seconds.
        Invoke("HideDisplayElements", 2);
    }

    public void HideDisplayElements()
    {
        var hudDisplayItems = DailyInfo.GetComponents<UITweener>();
        foreach (var hudDisplayItem in hudDisplayItems)
        {
            hudDisplayItem.PlayReverse();
        }
    }

    public void LoadChallenge()
    {
        IsChallengeFinished = ChallengeId > MaxChallengeId;

        if (!IsChallengeFinished)
        {

           
        }
        ResetMaterial();
    }

    private System.Collections.Generic.List<Renderer> DisplayObjects;
    private void ResetMaterial()
    {

        SetCollectableMaterial();

    }

    public static bool IsAvailable()
    {
        if (SingletonBehaviour<DailyChallenge>.Instance.IsChallengeFinished || SingletonBehaviour<DailyChallenge>.Instance.ChallangeDone)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Returns null while the challenge is finished or done. Otherwise it returns the shared prefab
    /// from the power-up manager and records which part it stands for.
    /// </summary>
    public GameObject GetCollectable()
    {
        if (IsChallengeFinished || ChallangeDone)
        {
            return null;
        }
        var part = SingletonBehaviour<WorldManager>.Instance.PowerUpManager.PrefabChallange;
        _activePart = part;
        _activeaPartNumber = PartNumber;

        return part;
    }

    /// <summary>
    /// Even parts take the left half of the strip and odd parts the right; parts 0-1 sit low and
    /// parts 2-3 sit high. Example: ChallengeId 2, PartNumber 3 gives offset (0.5, 0.25 + 0.0625)
    /// and scale (0.5, 0.0625).
    /// </summary>
    private void SetCollectableMaterial()
    {
        var uvRect = _uvStartMeshRect;
        uvRect.x += ((PartNumber%2)*uvRect.width*0.5f);
        uvRect.width /= 2;
        uvRect.y = ChallengeId*uvRect.height + (PartNumber/2)*(uvRect.height/2);
        uvRect.height /= 2;

        CollectableMaterial.mainTextureOffset = new Vector2(uvRect.x, uvRect.y);
        CollectableMaterial.mainTextureScale = new Vector2(uvRect.width, uvRect.height);
    }

    public static void CollectElement(Transform element, bool inPlace = false)
    {

        SingletonBehaviour<DailyChallenge>.Instance.PartNumber++;
        SingletonBehaviour<DailyChallenge>.Instance.ShowDisplayElements();
        SingletonBehaviour<DailyChallenge>.Instance._activePart = null;
        // Equality, so the prize branch runs once, on the pickup that brings PartNumber to
        // TotalParts.
        if (TotalParts == SingletonBehaviour<DailyChallenge>.Instance.PartNumber)
        {
            SingletonBehaviour<DailyChallenge>.Instance.ChallangeDone = true;
            SingletonBehaviour<NGuiHud>.Instance.WriteInfo("Challenge Complete");
            SingletonBehaviour<MenuDailyChallange>.Instance.GivePrize();
            MenuDailyChallange.AddChallangeCoins = true;
            
        }
        SingletonBehaviour<DailyChallenge>.Instance.SetCollectableMaterial();
    }

    /// <summary>
    /// Example: id 6 becomes 7, which exceeds MaxChallengeId and wraps to 0. The material is
    /// refreshed for part 0 before ChallangeDone is cleared.
    /// </summary>
    public void GoToNextChallange()
    {
        SingletonBehaviour<DailyChallenge>.Instance.PartNumber = 0;
        SingletonBehaviour<DailyChallenge>.Instance.ChallengeId++;
        if (SingletonBehaviour<DailyChallenge>.Instance.ChallengeId > MaxChallengeId)
        {
            SingletonBehaviour<DailyChallenge>.Instance.ChallengeId = 0;
        }
        SingletonBehaviour<DailyChallenge>.Instance.LoadChallenge();
        ChallangeDone = false;
    }

    public void Save()
    {
        PlayerPrefs.SetInt("ChallangeId", ChallengeId);
        PlayerPrefs.SetInt("ChallangePartNumber", PartNumber);
        PlayerPrefs.Save();
    }

    public void Load()
    {

        // Missing keys read as 0, so a first run starts at challenge 0, part 0.
        ChallengeId = PlayerPrefs.GetInt("ChallangeId");
        PartNumber = PlayerPrefs.GetInt("ChallangePartNumber");
        ChallangeDone = false;
        if (PartNumber == TotalParts)
        {
            ChallangeDone = true;
        }
    }
    /// <summary>
    /// Fills TotalParts HUD slots, so PreviewTexture needs at least four entries. Collected slots
    /// show their quadrant of the current challenge; the rest show the full cell in row
    /// MaxChallengeId + 1.
    /// </summary>
    public void UpdateHudInfo()
    {
        for (var i = 0; i < TotalParts; i++)
        {
            if (i < PartNumber)
            {
                var uvRect = _uvStartRect;
                uvRect.x += ((i%2)*uvRect.width*0.5f);
                uvRect.width /= 2;
                // This uses the unhalved height h: y = start + ChallengeId*h + (i/2)*h/2. For
                // example, challenge 1 and slot 2 give start + 1.5h.
                uvRect.y = _uvStartRect.y+ChallengeId*uvRect.height + (i/2)*(uvRect.height/2);
                uvRect.height /= 2;
                PreviewTexture[i].uvRect = uvRect;
            }
            else
            {
                var uvRect = _uvStartRect;
                uvRect.y = _uvStartRect.y + (MaxChallengeId + 1) * uvRect.height;
                PreviewTexture[i].uvRect = uvRect;
            }
        }
    }

    /// <summary>
    /// Saving before loading makes the zeros persist and lets Load recompute ChallangeDone.
    /// </summary>
    public void Reset()
    {
        ChallengeId = 0;
        PartNumber = 0;
        Save();
        Load();
        LoadChallenge();
    }




    private void OnDestroy()
    {
        Save();
    }
}
