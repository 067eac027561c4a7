/*
 * Turns contact flags from the character's part colliders into damage or death once per physics
 * step, and reacts to named trigger volumes along the track. SetCollisions, reached through
 * OnPartCollisionEnter and OnPartCollisionStay, sets one flag for each touching part. FixedUpdate
 * then runs UpdateBlock, which classifies the contacts as a full block that calls OnDeath or a
 * partial block that costs one life until contact ends. After that, FixedUpdate clears the contact
 * flags for the next step. OnTriggerEnter acts on the other object's name to handle pickups,
 * turns, danger levels and the cross and exit events.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCollision : SingletonBehaviour<CharacterCollision>
{

	public float timeleft;

    public float invTime = 0.01f;

    public bool IsCollision;

    /// <summary>
    /// SideCollisionEnabled chooses the rule set in UpdateBlock; the contact flags below are set by
    /// SetCollisions and cleared at the end of each FixedUpdate.
    /// </summary>
    public bool IsSideCollision;
    public bool SideCollisionEnabled;
    public bool IsCollisionOnRight;
    public bool IsCollisionOnLeft;
    public bool IsCollisionOnFrontRight;
    public bool IsCollisionOnFrontLeft;

    public bool IsFrontCollision;
    public bool IsSurfaceCollision;
    public bool IsBufforCollision;
    public bool IsManHoleCollision;

    private GameObject anim;
    private Quaternion rotation;
    private GameObject Player;

    public bool IsOnElementSurface;
    Vector3 _lastHitItemPosition = Vector3.zero;

    /// <summary>
    /// Set when the character enters a turn trigger; lastOfTrackPosition keeps one trigger from
    /// firing twice in a row.
    /// </summary>
    public bool IsOffTrack;
    Vector3 lastOfTrackPosition = Vector3.zero;
    /// <summary>
    /// Reset to 0 by a turn trigger and raised to 1, 2 or 3 by the DangerZone triggers.
    /// </summary>
    public int DangerZoneLevel;
    public bool RightTurn;

    public bool IsSplineBlocked = false;

    /// <summary>
    /// Rebuilt every FixedUpdate: IsBlocked leads to death, IsPartiallyBlocked to damage.
    /// </summary>
    public bool IsBlocked = false;
    bool IsPartiallyBlocked = false;
    bool IsSideJumpBlocked = false;

    /// <summary>
    /// A latch that makes continuous partial contact cost a single life; it clears on the first
    /// step without a partial block.
    /// </summary>
    bool IsDamaged = false;

    /// <summary>
    /// When false, SetCollisions ignores every part contact.
    /// </summary>
    public bool IsCollisionEnabled = true;

    public bool isChangeLineCollision;
    public bool  isSideHit;

    public delegate void TriggerEventHandler();
    public event TriggerEventHandler CrossEnterEvent;
    public event TriggerEventHandler ExitTrigerEnterEvent;
    public event TriggerEventHandler ExitTrigerExitEvent;

    MecanimController _animation;
    CharacterManager _manager;
    PlayerMove _movement;

    

    static Dictionary<string, int> bt;
    // Use this for initialization
    void Start()
    {
        Player = PlayerMove.Instance.gameObject;
        rotation = Player.transform.localRotation;

        _animation = GetComponent<MecanimController>();
        _movement = PlayerMove.Instance;
        _manager = CharacterManager.Instance;
    }
	
	// Update is called once per frame
	void Update()
    {
	}

	void FixedUpdate()
	{
        // Block state starts fresh each step, so nothing carries over from the previous one.
        IsBlocked = false;
        IsPartiallyBlocked = false;

        // While dead, no blocks are computed, so damage and death are not applied again.
        if (!_manager.IsDead)
        {
            UpdateBlock();
        }
        
        if (IsPartiallyBlocked)
        {
            if (!IsDamaged)
            {
                IsDamaged = true;             
                // Hit sound, camera shake and hit animation play only when UpdateLife returns
                // true.
                if (SingletonBehaviour<CharacterManager>.Instance.UpdateLife(true, null))
                {
                    Audio.Instance.BHitSound.audio.Play();
                    Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Damage);
                    _animation.PlayHit();
                }
            }
        }
        else
        {
            IsDamaged = false;
        }

        // UpdateBlock clears the partial flag whenever it sets IsBlocked, so a single step never
        // both damages and kills.
        if (IsBlocked)
            SingletonBehaviour<CharacterManager>.Instance.OnDeath();
        // Flags are cleared after use; contacts that persist set them again through
        // OnPartCollisionStay before the next step.
        CleanCollisions();

    }

    /// <summary>
    /// isSideHit is true only when a lane change meets a front contact and a side contact on the
    /// same side.
    /// </summary>
    void UpdateBlock()
    {
        isSideHit = false;      

        if (SideCollisionEnabled)
        {
            // Changing left: front-left together with left is checked first and is a damaging side
            // hit; otherwise any front-left contact is fatal, and front-right or left alone only
            // damages. The right branch mirrors this. With no lane change in progress, nothing is
            // set.
            if (_movement.changing == PlayerMove.splineChangeDirection.left)
            {
                if (IsCollisionOnFrontLeft && IsCollisionOnLeft)
                {
                    IsPartiallyBlocked = true;
                    isSideHit = true;
                }
                else if (IsCollisionOnFrontLeft && IsCollisionOnFrontRight)
                {
                    IsBlocked = true;
                }
                else if (IsCollisionOnFrontLeft)
                {
                    IsBlocked = true;
                }
                else if (IsCollisionOnFrontRight)
                {
                    IsPartiallyBlocked = true;
                }
                else if (IsCollisionOnLeft)
                {
                    IsPartiallyBlocked = true;
                }
            }
            else if (_movement.changing == PlayerMove.splineChangeDirection.right)
            {
                if (IsCollisionOnFrontRight && IsCollisionOnRight)
                {
                    IsPartiallyBlocked = true;
                    isSideHit = true;
                }
                else if (IsCollisionOnFrontLeft && IsCollisionOnFrontRight)
                {
                    IsBlocked = true;
                }
                else if (IsCollisionOnFrontRight)
                {
                    IsBlocked = true;
                }
                else if (IsCollisionOnFrontLeft)
                {
                    IsPartiallyBlocked = true;
                }
                else if (IsCollisionOnRight)
                {
                    IsPartiallyBlocked = true;
                }
            }
        }
        else
        {
            // A front contact is fatal, and a buffer contact without a front one only damages; the
            // return skips the side-jump check below.
            if (IsFrontCollision || IsBufforCollision)
            {
                if (!_manager.IsDead)
                {
                    if (!IsFrontCollision)
                    {
                        IsBlocked = false;
                        IsPartiallyBlocked = true;
                    }
                    else
                    {
                        IsBlocked = true;
                        IsPartiallyBlocked = false;
                    }
                    return;
                }
            }

            // A pending side-jump block costs one life outside bonus levels and is consumed here.
            if (IsSideJumpBlocked && !GameManager.IsBonusLevel)
            {
                IsSideJumpBlocked = false;
                IsPartiallyBlocked = true;
            }
            else
            {
                IsPartiallyBlocked = false;
                IsBlocked = false;
                IsSideJumpBlocked = false;
            }
        }

        // A full block overrides a partial one.
        if(IsBlocked)
            IsPartiallyBlocked = false;
    }

    public void CleanCollisions()
    {
        IsCollision = false;
        IsCollisionOnLeft = false;
        IsCollisionOnRight = false;
        IsCollisionOnFrontLeft = false;
        IsCollisionOnFrontRight = false;
        IsFrontCollision = false;
        IsBufforCollision = false;
        IsSurfaceCollision = false;
        IsManHoleCollision = false;

    }

	/// <summary>
	/// Matches on the trigger object's exact name; any other name falls through every case and is
	/// ignored.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
        switch (other.name)
        {
            case "GameTrigger":

                // A turn trigger at the same position as the last one is ignored; GameTrigger and
                // GameTrigger2 differ only in RightTurn.
                if (lastOfTrackPosition != other.transform.position)
                {
                    IsOffTrack = true;
                    DangerZoneLevel = 0;
                    RightTurn = false;
                    lastOfTrackPosition = other.transform.position;
                    _manager.SkillOf();
                }

                break;

            case "GameTrigger2":

                if (lastOfTrackPosition != other.transform.position)
                {
                    IsOffTrack = true;
                    DangerZoneLevel = 0;
                    RightTurn = true;
                    lastOfTrackPosition = other.transform.position;
                    _manager.SkillOf();
                }

                break;
            case "CrossTrigger":
                CrossEnterEvent();
                break;
            case "ExitTrigger":
                ExitTrigerEnterEvent();
                break;
            case "SplineBlocker":
                IsSplineBlocked = true;
                break;
            case "DangerZone1":
                DangerZoneLevel = 1;
                break;
            case "DangerZone2":
                DangerZoneLevel = 2;
                break;
            case "DangerZone3":
                DangerZoneLevel = 3;
                break;
            case "BoostTrigger":
                // Each boost trigger raises the camera's speed level by one.
                Camera.main.GetComponent<SmoothFollow>().SpeedLevel++;
                break;

            case "Item(Clone)":
                NGuiHud.AddCoin();
                Audio.Instance.PlayCoin();
                break;
            case "BonusLevel(Clone)":
                GameManager.Instance.OnBonusLevelEnter();
                break;

            case "DoublePointsPowerUp(Clone)":
                ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Powerup);
                CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.DoublePoints);
                Audio.Instance.PowerUpSound.Play();
                break;

            case "CollectAllPowerUp(Clone)":
                CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.Magnet);
                break;

            case "Life(Clone)":
                ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Powerup);
                CharacterManager.Instance.UpdateLife(false);
                Audio.Instance.PowerUpSound.Play();
                break;
            case "Shield":
                ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Powerup);
                CharacterManager.Instance.ActivateShield();
                Audio.Instance.PowerUpSound.Play();
                break;

            case "HandGranade":
                ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Powerup);
                CharacterManager.Instance.AddGrenade();
                Audio.Instance.PowerUpSound.Play();
                break;

            case "Rocket":
                ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Powerup);
                CharacterManager.Instance.AddRockets();
                Audio.Instance.PowerUpSound.Play();
             break;

            case "HuntPrefab(Clone)":
                UserData.HunTreasure++;
                // Left counts down to zero and no further; the prize flag is set only by the
                // pickup that brings it to zero.
                if(WeeklyHunt.Left > 0)
                {
                WeeklyHunt.Left--;
                if( WeeklyHunt.Left == 0)
                {
                    WeeklyHunt.AddWeeklyPrize = true;
                    Debug.Log("PRIZE!!!!");
                }

                    
                }

              Audio.Instance.PowerUpSound.Play();
             break;

         case "ChallengePart(Clone)":

                DailyChallenge.CollectElement(other.transform);
                Audio.Instance.PowerUpSound.Play();
             break;

         case "MysteryBox(Clone)":
                // The mystery box count is saved at once; the other counters here are not saved in
                // this method.
                UserData.MysteryBoxes++;
                UserData.Save();
             break;

        }
	}

	void OnTriggerExit(Collider other)
	{

         // IsSplineBlocked stays true from entering until leaving a trigger named SplineBlocker.
         if(other.name == "SplineBlocker")
        {
            IsSplineBlocked = false;
        }

        if (other.name == "ExitTrigger")
        {
            ExitTrigerExitEvent();
        }
       
	}

    public void OnPartCollisionEnter(string partName, Collider collider)
    {
        SetCollisions(partName, collider);
    }

    public void OnPartCollisionStay(string partName, Collider collider)
    {
        SetCollisions(partName, collider);
    }

    void SetCollisions(string partName, Collider collider)
    {

        // With canDestroyObstacles on, objects tagged obstacle are ignored, and this check comes
        // before IsCollisionEnabled.
        if (CharacterManager.Instance.canDestroyObstacles)
        {
            if (collider.tag == "obstacle")
            {
                return;
            }
        }

        if (!IsCollisionEnabled)
        {
            return;
        }

        // The four side parts are separate checks; buffer, surface and front form an else-if
        // chain, but each part name matches only one branch.
        if(partName == "LeftCollider")
            IsCollisionOnLeft = true;
        if(partName == "RightCollider")
            IsCollisionOnRight = true;
        if (partName == "FrontLeftCollider")
            IsCollisionOnFrontLeft = true;
        if (partName == "FrontRightCollider")
            IsCollisionOnFrontRight = true;
            if(partName == "BufforCollider"){
                IsBufforCollision = true;
            }else if(partName == "SurfaceCollider"){
                IsSurfaceCollision = true;
            } else if (partName == "FrontCollider") {
                IsFrontCollision = true;

                // Only a front contact with an object named ManHole sets the manhole flag.
                if (collider.name == "ManHole") {
                    IsManHoleCollision = true;
                }

            }
    }
}
