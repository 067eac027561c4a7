/*
 * Coordinates the player character as a scene-wide singleton. It tracks lives and death, times
 * power-ups with Invoke and CancelInvoke, and swaps weapon child objects along with their stats.
 * It also attaches jetpack, wings and motor tools to the model, and sets input flags and camera
 * targets on CharacterController and SmoothFollow as world segments begin and end. ChosenWeapon is
 * shared state: it indexes both _weaponStats and the children of the weapon holders, and the value
 * "Male" in chosenCharacter.name picks which holders are used. Awake must fetch the skills
 * component before SetSkill runs. Start calls OnMenu, which reads chosenCharacter.name, so
 * chosenCharacter must already be assigned by then.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// An empty menu path keeps this component out of the editor's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class CharacterManager : SingletonBehaviour<CharacterManager>
{

    public PlayerAttack AttackSystem;

    public GameObject[] characters;

    public GameObject Ufo;
    public GameObject SpaceUfo;

    public GameObject Model;

    public Transform UfoTrail;
    public Transform SpaceUfoTrail;

	public CameraTargets Cameras;
    
    public GameObject chosenCharacter;
    public GameObject Magnet;

	/// <summary>
	/// Only read by the BonusLevel power-up, which shows its HUD timer only while this is zero or
	/// less; nothing in this class writes it.
	/// </summary>
	public	float		MagnetTimer;
	
	public	Transform	JetPackParent;
	public	Transform	JetPackTool;
	public	ParticleSystem[] jetPackParticle;
	
	public Transform JetWingsTool;
	public ParticleSystem[] JetWingsParticle;
	
	public Transform MotorTool;
    public ParticleSystem SmashParticle;
    /// <summary>
    /// UpdateLife keeps this between 0 and MaxLife, but Respawn and Revive set it directly to
    /// BaseMaxLife plus the saved energy upgrade level.
    /// </summary>
    public int Life = 5;
    public int MaxLife = 5;
    public int BaseMaxLife = 2;
    public int MaxLifePerLevel = 1;
    /// <summary>
    /// Immortality pick-ups left; each one used lowers it by one and writes it back to
    /// UserData.upgradeLevel_immortal.
    /// </summary>
    public int ImmortalityNumber = 100;
    public float BaseMultiplierTime = 5.0f;
    public float BaseMultiplierPerLevel = 1.5f;

    public GameObject ShootParticlesParent;
    public GameObject WeaponShootEffect;

    /// <summary>
    /// The tool most recently set by SetTools, SetJetPack or SetJetWings. HideTool stores its local
    /// pose and ShowTool puts it back.
    /// </summary>
    Transform chosenTool;
    Vector3 chosenToolPosition;
    Quaternion chosenToolRotation;

    public int activeCharacter;
    public Upgrades CharacterUpgrades;

    private float _MultiplierTimer;
    /// <summary>
    /// Set to ImmortalTime by SetImmortal and zeroed by RemoveImmortal; nothing in this class
    /// counts it down.
    /// </summary>
    public float _ImmortalTimer;

	private				PlayerMove	CharacterMovment;
	private				MecanimController _animatorController;

    public GameObject TrailLeft;
    public GameObject TrailRigt;

    public ParticleSystem FireLeft;
    public ParticleSystem FireRight;

    public ParticleSystem Dust;

    public float MultiplierTime = 10.0f;
    public float ImmortalTime = 10.0f;

    /// <summary>
    /// Reads the stats of the current weapon; every entry in _weaponStats has ScoreMulitplier 1.
    /// </summary>
    public int WeaponScoreMultiplier
    {
        get { return _weaponStats[ChosenWeapon].ScoreMulitplier; }
    }

    public GameObject CollectEffectPrefab;

    /// <summary>
    /// Holds three reusable instances of CollectEffectPrefab, built in Awake, so collecting an item
    /// does not instantiate anything.
    /// </summary>
    private ObjectCache CollectEffectsPool;
	
	public ParticleSystem  Energy;
	public ParticleSystem  LifeUp;
	public ParticleSystem  DieEffect;
	public ParticleSystem  ImmportalParticles;
	public ParticleSystem  ChangeLineParticleLeft;
	public ParticleSystem  ChangeLineParticleRight;
	public ParticleSystem  LandingParticles;
	public ParticleSystem  HitParticles;
	public ParticleSystem  JetWingsParticles;
	public ParticleSystem  SwipeDownParticles;
	public ParticleSystem  JumpParticles;
    public Transform MaleVikingWeaponsLeft;
    public Transform MaleVikingWeaponsRight;
    public Transform FemaleVikingWeaponsLeft;
    public Transform FemaleVikingWeaponsRight;


	public ParticleSystem CharacterSpawnParticles;
	
	public GameObject SacredGroundEffectPrefab;
    /// <summary>
    /// OnDeath reads this to choose between Respawn, which keeps the run going, and Finish, which
    /// ends it.
    /// </summary>
    public bool IsImmortal = false;
    /// <summary>
    /// Set only by Finish. While true, score ticking, OnDeath and ReloadMainWeapon do nothing.
    /// </summary>
    public bool IsDead;
    /// <summary>
    /// When true, PlayOnDie turns off the character's skinned mesh renderers and PlayRespawnEffect
    /// turns them back on.
    /// </summary>
    public bool HideOnDeath;

    public WeaponStats WeaponStats
    {
        get { return _weaponStats[ChosenWeapon]; }
    }
    public int Damage
    {
        get { return _weaponStats[ChosenWeapon].Damage; }
    }

    public bool canDestroyObstacles;
	/// <summary>
	/// Moves a pooled effect to the prefab's parent and local position. Stop(true) before
	/// Play(true) restarts the system and its children from the start, even if that instance is
	/// still playing from an earlier pick-up.
	/// </summary>
	public void OnCollect()
	{
		ParticleSystem effect = CollectEffectsPool.GetFirstElement().GetComponent<ParticleSystem>();
        effect.gameObject.SetActive(true);
		effect.transform.parent = CollectEffectPrefab.transform.parent;
		effect.transform.localPosition = CollectEffectPrefab.transform.localPosition;

		effect.Stop(true);
        effect.Play(true);		
	}

    void Awake()
    {        
        // Must be assigned before SetSkill below, because SetSkill dereferences _skills.
        _skills = GetComponent<CharacterSkills>();
        _animatorController = GetComponent<MecanimController>();
        CollectEffectsPool = new ObjectCache(CollectEffectPrefab, 3, null, false);
        SetSkill(ChosenSkill);
    }

     void Start()
     {
		// CharacterMovment stays null until this runs, so any earlier call that moves the player
		// or sets tools would throw.
		CharacterMovment = PlayerMove.Instance;
        SetImmortalEffects(false);
        OnMenu(true);
        NGuiHud.Instance.SetHearts(Life);
	}
     public float _addPointTimer;
     public float AddPointTime = 0.1f;
     /// <summary>
     /// While alive and in the Run state, adds one point each AddPointTime seconds. The frame that
     /// adds a point does not subtract deltaTime, so the rate is capped per frame. At 20 fps
     /// (deltaTime 0.05) the timer goes from 0.1 to 0.05 to 0, and the third frame adds, which
     /// gives about 6.7 points a second instead of 10.
     /// </summary>
     void LateUpdate()
     {
         if (!IsDead && GameManager.Instance.State == GameManager.EGameState.Run)
         {
             if (_addPointTimer > 0)
             {
                 _addPointTimer -= Time.deltaTime;
             }
             else
             {
                 NGuiHud.AddPoints();
				 _addPointTimer = AddPointTime; 
             }
         }
     }

    /// <summary>
    /// Rebuilds the model from the prefab picked in the menu. With no pick, it reuses Model's first
    /// child, which then must exist.
    /// </summary>
    public void SetCharacter()
    {
        if (MenuCharacters.chosenPrefab != null)
        {
            // DestroyImmediate lowers childCount right away. A deferred Destroy would leave the
            // count unchanged and this loop would never end.
            while (Model.transform.childCount > 0)
            {
                DestroyImmediate(Model.transform.GetChild(0).gameObject);
            }
            chosenCharacter = Instantiate(MenuCharacters.chosenPrefab) as GameObject;
            // Instantiate adds "(Clone)" to the name. Copying the prefab name keeps the "Male"
            // checks in the weapon and menu code working.
            chosenCharacter.name = MenuCharacters.chosenPrefab.name;
            chosenCharacter.transform.parent = Model.transform;
            chosenCharacter.transform.localPosition = Vector3.zero;
            chosenCharacter.transform.localRotation = Quaternion.identity;
            chosenCharacter.transform.localScale = new Vector3(1, 1, 1);
            // Only the first skinned mesh found is moved to the Character layer.
            chosenCharacter.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = LayerMask.NameToLayer("Character");
            // Uses the first transform whose name ends in "LeftFoot". If none matches, the trail
            // keeps its previous parent.
            GameObject[] arr = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("LeftFoot")).Select(j => j.gameObject).ToArray();
            if (arr.Length > 0)
            {
                TrailLeft.transform.parent = arr[0].transform;
                TrailLeft.transform.localPosition = new Vector3(0, 0, 0);
            }

            arr = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("RightFoot")).Select(j => j.gameObject).ToArray();
            if (arr.Length > 0)
            {
                TrailRigt.transform.parent = arr[0].transform;
                TrailRigt.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
        else
        {
            chosenCharacter = Model.transform.GetChild(0).gameObject;
        }
    }

    void ShowCharacter(int id)
    {
        characters[id].renderer.enabled = true;
    }
    void HideCharacter(int id)
    {
        characters[id].renderer.enabled = false;
    }
	
    /// <summary>
    /// Steps up one weapon, clamped to the last child of the right-hand holder. With 12 children,
    /// index 11 stays at 11.
    /// </summary>
    public void OnNextWeapon()
    {
        if (chosenCharacter.name == "Male")
        {
            int newIndex = Mathf.Clamp(ChosenWeapon + 1, 0, MaleVikingWeaponsRight.childCount - 1);
            // SwitchWeapon reads ChosenWeapon as the old index to hide, so it has to run before
            // ChosenWeapon gets the new value.
            SwitchWeapon(newIndex);
            ChosenWeapon = newIndex;
        }
        else
        {
            int newIndex = Mathf.Clamp(ChosenWeapon + 1, 0, FemaleVikingWeaponsRight.childCount - 1);
            SwitchWeapon(newIndex);
            ChosenWeapon = newIndex;
        }
    }

    public void OnPrevWeapon()
    {
        if (chosenCharacter.name == "Male")
        {
            // Steps down one weapon and stops at 0. Both character branches compute the same
            // index.
            int newIndex = ChosenWeapon > 0 ? ChosenWeapon - 1 : 0;
            SwitchWeapon(newIndex);
            ChosenWeapon = newIndex;
        }
        else
        {
            int newIndex = ChosenWeapon > 0 ? ChosenWeapon - 1 : 0;
            SwitchWeapon(newIndex);
            ChosenWeapon = newIndex;
        }
    }

    /// <summary>
    /// The index must be valid for the holder children, the 12-entry _weaponStats table and
    /// ShootParticlesParent's children. Passing the current index hides that weapon and then shows
    /// it again, so it ends up active.
    /// </summary>
    public void SwitchWeapon(int index)
    {
        if (chosenCharacter.name == "Male")
        {
            MaleVikingWeaponsRight.GetChild(ChosenWeapon).gameObject.SetActive(false);
            GameObject rightWeapon = MaleVikingWeaponsRight.GetChild(index).gameObject;
            rightWeapon.SetActive(true);
        }
        else
        {
            // The female model has a weapon in each hand, so both holders are switched. The male
            // model only switches the right hand.
            FemaleVikingWeaponsRight.GetChild(ChosenWeapon).gameObject.SetActive(false);
            GameObject rightWeapon = FemaleVikingWeaponsRight.GetChild(index).gameObject;
            rightWeapon.SetActive(true);

            FemaleVikingWeaponsLeft.GetChild(ChosenWeapon).gameObject.SetActive(false);
            rightWeapon = FemaleVikingWeaponsLeft.GetChild(index).gameObject;
            rightWeapon.SetActive(true);
        }

        // Passes the new stats to the attack system and points WeaponShootEffect at the matching
        // muzzle child.
        AttackSystem.SetMainWeaponStats(_weaponStats[index]);

        WeaponShootEffect = ShootParticlesParent.transform.GetChild(index).gameObject;
    }
	 /// <summary>
	 /// Adds or removes one life and refreshes the HUD hearts, then returns true while the player
	 /// still has lives. For example, with Life 1 a removal gives 0, calls OnDeath and returns
	 /// false. An add at MaxLife changes nothing, and a removal at 0 stays at 0 and calls OnDeath
	 /// again.
	 /// </summary>
	 public bool UpdateLife(bool remove, Transform heart = null)
     {
         if (!remove)
         {
             Life = Mathf.Min(Life + 1, MaxLife);
             NGuiHud.Instance.SetHearts(Life);
         }
         else
         {
             Life = Mathf.Max(Life - 1, 0);
             NGuiHud.Instance.SetHearts(Life);
         }

         bool ret = Life == 0 ? true : false;

         if (ret)
         {
             OnDeath();
         }
         return !ret;
     }
    
    /// <summary>
    /// Ignored once dead. An immortal player is respawned with fresh lives; otherwise Finish ends
    /// the run and sets IsDead, so later calls do nothing.
    /// </summary>
    public void OnDeath()
    {
        if (!IsDead)
         {

            Audio.Instance.AHitSound.Play();

            if (IsImmortal)
            {
                Respawn();
            }
            else
            {
                Finish();
            }
         }
    }

     public void MovePlayerUp()
     {
         // Started by name because StopCoroutine with a string only stops coroutines started with
         // that same string.
         StartCoroutine("PlayerUp");
     }
    /// <summary>
    /// Raises the player 20 units per second every frame with no end condition, until StopPlayerUp
    /// is called.
    /// </summary>
    IEnumerator PlayerUp()
    {
        while (true)
        {
            transform.position += Vector3.up * 20.0f * Time.deltaTime;
            yield return 0;
        }
    }
     
     public void StopPlayerUp()
     {
         StopCoroutine("PlayerUp");
     }
    
    /// <summary>
    /// Applies a collected power-up. Magnet does nothing here, and BonusLevel only shows a HUD
    /// timer.
    /// </summary>
    public void AddPowerUp(CollectableManager.PowerUpType powerUp)
    {
        switch (powerUp)
        {
            case CollectableManager.PowerUpType.BonusLevel:
                if (MagnetTimer <= 0)
				{
                    NGuiHud.Instance.SetPowerUpTimer(powerUp, GameManager.Instance.BonusLevelTime);
				}
                break;
			case CollectableManager.PowerUpType.Magnet:
				break;
            case CollectableManager.PowerUpType.DoublePoints:
                // Cancelling first means a second pick-up restarts the full countdown instead of
                // leaving the earlier expiry in place.
                CancelInvoke("RemoveMultiplier");
                Invoke("RemoveMultiplier", MultiplierTime);
                NGuiHud.Instance.SetPowerUpTimer(powerUp, MultiplierTime);
                _MultiplierTimer = MultiplierTime;
                GameManager.Instance.PointMultiplier = 2;
                break;
            case CollectableManager.PowerUpType.Immortality:
                // Immortality is only granted while charges remain. Each use consumes one and
                // saves it at once through UserData.Save.
                if (ImmortalityNumber > 0)
               {
					
					Audio.Instance.DoubleTap.Play();
					
                    CancelInvoke("RemoveImmortal");
                    Invoke("RemoveImmortal", ImmortalTime);
                    NGuiHud.Instance.SetPowerUpTimer(powerUp, ImmortalTime);
                    ImmortalityNumber--;
                    UserData.upgradeLevel_immortal = ImmortalityNumber;
                    UserData.Save();
                    SetImmortal();
                }
				break;
        }

    }

    /// <summary>
    /// Does not schedule its own end; only AddPowerUp's Invoke does. A direct call leaves the
    /// player immortal until RemoveImmortal runs.
    /// </summary>
    public void SetImmortal()
    {
        Debug.Log("Set Immortal");
        SetImmortalEffects(true);
        _ImmortalTimer = ImmortalTime;
        
        IsImmortal = true;
    }
    public void RemoveImmortal()
    {
        // Cancelling the pending call lets an early removal, such as the one Respawn makes, also
        // drop the timer that AddPowerUp scheduled.
        CancelInvoke("RemoveImmortal");
        IsImmortal = false;
        SetImmortalEffects(false);
        _ImmortalTimer = 0;
        NGuiHud.Instance.RemovePowerUpTimer(CollectableManager.PowerUpType.Immortality);
    }
	public void RemoveMultiplier()
	{
		CancelInvoke("RemoveMultiplier");
		GameManager.Instance.PointMultiplier = 1;		
	}

    /// <summary>
    /// The foot trails, which SetCharacter moved onto the feet, and the fire particles are the
    /// visible sign of immortality.
    /// </summary>
    void SetImmortalEffects(bool enable)
    {
        TrailLeft.SetActive(enable);
        TrailRigt.SetActive(enable);
        FireLeft.gameObject.SetActive(enable);
        FireRight.gameObject.SetActive(enable);
    }
	
	 public void PlayRespawnEffect()
	{
		if (HideOnDeath)
			foreach(SkinnedMeshRenderer smr in chosenCharacter.GetComponentsInChildren<SkinnedMeshRenderer>())
				smr.enabled = true;
		
		CharacterSpawnParticles.Play();
	}

    public void StartUfo()
    {
        
    }
    public bool IsUfoPlaying()
    {
        return false;
    }
	
	/// <summary>
	/// Puts the model back under the Ufo's parent and turns the Ufo off. The height depends on the
	/// mode: 0 with animations on, 0.2 with animations off and a jetpack, and 0.4 otherwise.
	/// </summary>
	public void ResetModel()
    {
		Model.transform.parent = Ufo.transform.parent;
        if (!WorldManager.Instance.DisableAnimations)
            Model.transform.localPosition = Vector3.zero;
        else if (PlayerMove.instance.isJetPack)
            Model.transform.localPosition = new Vector3(0, 0.2f, 0);
        else
            Model.transform.localPosition = new Vector3(0, 0.4f, 0);
        Model.transform.localRotation = Quaternion.identity;
        Ufo.SetActive(false);

        Audio.Instance.UfoLandingSound.Stop();
    }

    /// <summary>
    /// Only does something when a tool was set. It stores the tool's local pose so ShowTool can
    /// restore it.
    /// </summary>
    public void HideTool()
    {
        if (chosenTool != null)
        {
            chosenToolPosition = chosenTool.localPosition;
            chosenToolRotation = chosenTool.localRotation;
            chosenTool.gameObject.SetActive(false);
        }
    }
    public void ShowTool()
    {
			if(chosenTool != null)
			{
                // SetTools can pick a different chosenTool, and the saved pose is then applied to
                // whichever tool it picked.
                chosenTool.gameObject.SetActive(true);
       			SetTools();
				chosenTool.localPosition = chosenToolPosition;
				chosenTool.localRotation = chosenToolRotation;
			}

    }
	
	/// <summary>
	/// With a jetpack, attaches it to the first "Spine2" bone; ToArray()[0] throws if no bone
	/// matches. With animations off, attaches the motor to the model root. Otherwise hides both and
	/// leaves chosenTool unchanged.
	/// </summary>
	void		SetTools()
	{
		if (CharacterMovment.isJetPack)
		{
			JetPackTool.gameObject.SetActive(true);
			MotorTool.gameObject.SetActive(false);
			JetPackTool.parent = chosenCharacter.GetComponentsInChildren<Transform>()
                .Where(t => t.gameObject.name.EndsWith("Spine2"))
                .Select(j => j.transform).ToArray()[0];
			chosenTool = JetPackTool;
		}
		else if (WorldManager.Instance.DisableAnimations)
        {
			JetPackTool.gameObject.SetActive(false);
 			MotorTool.gameObject.SetActive(true);
			MotorTool.parent = chosenCharacter.transform; 
			chosenTool = MotorTool;
		}
		else
		{
			JetPackTool.gameObject.SetActive(false);
			MotorTool.gameObject.SetActive(false);
           
		}
	}

	/// <summary>
	/// Reparents to the spine and makes the jetpack chosenTool even when enable is false; only
	/// visibility and particles follow the flag.
	/// </summary>
	public void SetJetPack(bool enable)
	{
		JetPackTool.gameObject.SetActive(enable);
			JetPackTool.parent = chosenCharacter.GetComponentsInChildren<Transform>()
                    .Where(t => t.gameObject.name.EndsWith("Spine2"))
                    .Select(j => j.transform).ToArray()[0];
			chosenTool = JetPackTool;
			
			foreach(ParticleSystem ps in jetPackParticle)
			{
				ps.gameObject.SetActive(enable);
			}
		
	}
	
	/// <summary>
	/// Works the same way as SetJetPack but for the wings and their particles.
	/// </summary>
	public void SetJetWings(bool enable)
	{
		JetWingsTool.gameObject.SetActive(enable);
			JetWingsTool.parent = chosenCharacter.GetComponentsInChildren<Transform>()
                .Where(t => t.gameObject.name.EndsWith("Spine2"))
                .Select(j => j.transform).ToArray()[0];
			chosenTool = JetWingsTool;
		
		foreach(ParticleSystem ps in JetWingsParticle)
		{
			ps.gameObject.SetActive(enable);
		}
	}


    /// <summary>
    /// DieEffect plays in the hide branch and also when blood is enabled, so both settings together
    /// call Play twice.
    /// </summary>
    public void PlayOnDie()
    {
		if (HideOnDeath)
		{
			DieEffect.Play();
			foreach (SkinnedMeshRenderer smr in chosenCharacter.GetComponentsInChildren<SkinnedMeshRenderer>())
				smr.enabled = false;
		}
		
        Audio.Instance.DeathAudio.Play();
		
		if(UserData.IsBlood)
		{
			DieEffect.Play();
		}
    }

    void SpawneDeathParticle()
    {
    }
    
    /// <summary>
    /// Revives an immortal player in place. RemoveImmortal runs after movement is reset, which ends
    /// the immortality that saved this death and cancels its timer.
    /// </summary>
    public void Respawn()
    {
        ImmportalParticles.gameObject.SetActive(true);
        PlayRespawnEffect();
        ImmportalParticles.Play();
        CharacterMovment.Respawn();
        RemoveImmortal();
        // Not clamped to MaxLife.
        Life = BaseMaxLife + UserData.upgradeLevel_energy;
        NGuiHud.Instance.SetHearts(Life);
    }

    /// <summary>
    /// Same life reset as Respawn, without effects and without touching immortality or IsDead.
    /// </summary>
    public void Revive()
    {

        CharacterMovment.Revive();
        Life = BaseMaxLife + UserData.upgradeLevel_energy;
        NGuiHud.Instance.SetHearts(Life);
    }

    /// <summary>
    /// Ends the run. Setting IsDead stops scoring and blocks further death handling.
    /// </summary>
    public void Finish()
    {
		print("Global-Poinst -> "+UserData.globalPoints);
        CharacterMovment.Restart();

        IsDead = true;
        Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Deadth);
    }
    public CharacterSkills _skills;
    public CharacterSkills.ECharacterSkills ChosenSkill = CharacterSkills.ECharacterSkills.berserk;
    public UfoController UfoEvent = null;
    public int ChosenWeapon = 0;
    /// <summary>
    /// One entry per weapon, indexed by ChosenWeapon. The weapon holders and ShootParticlesParent
    /// need no more than 12 children, or OnNextWeapon can reach an index this table lacks.
    /// </summary>
    private WeaponStats[] _weaponStats = new WeaponStats[] 
    {
        new WeaponStats {Speed = 1,MaxAmmo = 1, ReloadTime = 1, Damage = 1, CritChance = 0.05f,ScoreMulitplier = 1},
        new WeaponStats {Speed = 2,MaxAmmo = 2, ReloadTime = 1, Damage = 1, CritChance = 0.1f, ScoreMulitplier = 1},
        new WeaponStats {Speed = 2,MaxAmmo = 2, ReloadTime = 1, Damage = 2, CritChance = 0.15f,ScoreMulitplier = 1},
        new WeaponStats {Speed = 2,MaxAmmo = 2, ReloadTime = 2, Damage = 2, CritChance = 0.2f, ScoreMulitplier = 1},
        new WeaponStats {Speed = 2,MaxAmmo = 2, ReloadTime = 2, Damage = 3, CritChance = 0.2f, ScoreMulitplier = 1},
        new WeaponStats {Speed = 3,MaxAmmo = 2, ReloadTime = 2, Damage = 3, CritChance = 0.25f,ScoreMulitplier = 1},
        new WeaponStats {Speed = 3,MaxAmmo = 2, ReloadTime = 3, Damage = 4, CritChance = 0.25f,ScoreMulitplier = 1},
        new WeaponStats {Speed = 3,MaxAmmo = 3, ReloadTime = 3, Damage = 4, CritChance = 0.25f,ScoreMulitplier = 1},
        new WeaponStats {Speed = 3,MaxAmmo = 3, ReloadTime = 3, Damage = 4, CritChance = 0.3f, ScoreMulitplier = 1},
        new WeaponStats {Speed = 4,MaxAmmo = 4, ReloadTime = 3, Damage = 3, CritChance = 0.35f,ScoreMulitplier = 1},
        new WeaponStats {Speed = 4,MaxAmmo = 4, ReloadTime = 3, Damage = 4, CritChance = 0.4f, ScoreMulitplier = 1},
        new WeaponStats {Speed = 4,MaxAmmo = 4, ReloadTime = 4, Damage = 4, CritChance = 0.5f, ScoreMulitplier = 1}
    };

    /// <summary>
    /// Use both starts and ends a skill, so the IsUsingSkill check decides which one happens. This
    /// method only starts one.
    /// </summary>
    public void OnSkillUse()
    {
        if (!_skills.IsUsingSkill)
            _skills.Use();
    }

    /// <summary>
    /// The counterpart that only ends a running skill.
    /// </summary>
    public void SkillOf()
    {
        if (_skills.IsUsingSkill)
            _skills.Use();
    }
    
    /// <summary>
    /// Ends a running skill before swapping, so the old skill is not left active.
    /// </summary>
    public void SetSkill(CharacterSkills.ECharacterSkills skill)
    {
			if (_skills.IsUsingSkill)
            _skills.Use();
            
            _skills.SetSkill(skill);
			
			
            ChosenSkill = skill;
    }

    /// <summary>
    /// The flag marks the first segment of a world. Only that segment restores normal controls and
    /// the standard camera, and it starts the tutorial if it is not yet done.
    /// </summary>
    public void OnStandardWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = true;
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
            if (!TutorialController.IsDone)
            {
                TutorialController.Instance.StartTutorial();
            }
        }
    }
    /// <summary>
    /// On the first segment, reverses the world and ends any skill. Every later segment locks
    /// movement, points the camera at the Ufo and calls StartUfo, so UfoEvent must be assigned by
    /// then.
    /// </summary>
    public void OnUfoWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            WorldManager.Instance.SetReverWorld(true);
            if (_skills.IsUsingSkill)
                _skills.Use();
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = false;
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = false;
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Ufo);

            // Shown once; the flag is set straight after so later runs skip it.
            if (UserData.UfoTutorialDone == 0)
            {
                NGuiHud.Instance.OnUfoTutorial();
                UserData.UfoTutorialDone = 1;
            }
            UfoEvent.StartUfo();
        }
    }
    /// <summary>
    /// Only the last segment ends the Ufo event, restores controls and the camera, and un-reverses
    /// the world.
    /// </summary>
    public void OnUfoWorldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
            UfoEvent.OnUfoEnd();
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.SkillEnabled = true;
            WorldManager.Instance.SetReverWorld(false);
        }
    }

    /// <summary>
    /// Only the last segment restores controls and the camera and notifies the target detector.
    /// </summary>
    public void OnShootingFieldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.SkillEnabled = true;
       
            TargetDetector.Instance.OnDetecorEnd();
        }
    }

    /// <summary>
    /// Controls are restored on segments other than the last; the last segment does nothing.
    /// </summary>
    public void OnBalanceWorldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
            
        }
        else 
        {
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = true;
        }
        
    }

    /// <summary>
    /// The first segment disables skills and ends a running one. Later segments allow only vertical
    /// movement and use the side camera.
    /// </summary>
    public void OnPlatformWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            CharacterController.Instance.SkillEnabled = false;
            
            if (_skills.IsUsingSkill)
                _skills.Use();
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Side);
        }
    }
    public void OnPlatformWorldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
    }
    /// <summary>
    /// The first segment disables skills and shows the balance tutorial once. Later segments
    /// replace swipe movement with accelerometer steering.
    /// </summary>
    public void OnBalanceWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            CharacterController.Instance.SkillEnabled = false;
            if (_skills.IsUsingSkill)
                _skills.Use();
            if (UserData.BalanceTutorialDone == 0)
            {
                NGuiHud.Instance.OnBalanceTutorial();
                UserData.BalanceTutorialDone = 1;
            }
        }
        else
        {
            
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = false;
            CharacterController.Instance.AccelerometrEnabled = true;
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
    }
    /// <summary>
    /// Locks all movement, switches to the shoulder camera and ends any skill; the tutorial is
    /// shown once. Only the first segment does this.
    /// </summary>
    public void OnShootingWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = false;
            CharacterController.Instance.AccelerometrEnabled = false;
            SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Shoulder);
            CharacterController.Instance.SkillEnabled = false;
            if (_skills.IsUsingSkill)
                _skills.Use();
            if (UserData.ShootingTutorialDone == 0)
            {
                NGuiHud.Instance.OnShootingTutorial();
                UserData.ShootingTutorialDone = 1;
            }
        }
        else
        {
        }
        
    }
    /// <summary>
    /// On the first segment, stops the run music, removes the berserker scaling, starts the fight
    /// and plays the entrance sound, with the boss music one second later.
    /// </summary>
    public void OnBossBattleWorld(bool firstSegment)
    {
        if (firstSegment)
        {
            Audio.Instance.GameMusic.Stop();
            DisableBerserkerBoost();
            GameManager.Instance.StartBossBattle();
            Audio.Instance.BosEnterAudio.Play();
            Audio.Instance.BossBattleMusic.PlayDelayed(1);
        }
        else
        {
        }
    }
    /// <summary>
    /// EndBossBattle runs on segments other than the last.
    /// </summary>
    public void OnBossBattleWorldEnd(bool lastSegment)
    {
        if (lastSegment)
        {
        }
        else
        {
            GameManager.Instance.EndBossBattle();
        }
    }
    public void OnRunStart()
    {
        // The 0.35 second delay defers the model box change and the switch to game lighting until
        // after the run starts.
        Invoke("SetGameLights", 0.35f);
    }
	void SetGameLights()
	{
		PlayerMove.Instance.CharacterModelBox.localScale = new Vector3(1.15f, 1, 1);
		PlayerMove.Instance.CharacterModelBox.localRotation = Quaternion.identity;
		SwitchCharacterLight(false);
		
	}
	
	public GameObject MenuLight, GameLight;
	/// <summary>
	/// Exactly one of the two lights is active: the menu light when Menu is true, the game light
	/// otherwise.
	/// </summary>
	public void SwitchCharacterLight(bool Menu)
	{
		// Switch Character Light
		MenuLight.SetActive(Menu);
		GameLight.SetActive(!Menu);
		
	}
	

    /// <summary>
    /// Entering the menu disables all input and picks the menu camera by character name. Leaving it
    /// restores normal controls and the standard camera.
    /// </summary>
    public void OnMenu(bool enable)
    {
        if (enable)
        {
            CharacterController.Instance.HMoveEnabled = false;
            CharacterController.Instance.VMoveEnabled = false;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = false;

            if (chosenCharacter.name == "Male")
            {
                SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMale);
            }
            else
            {
                SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuFemale);
            }
        }
        else
        {
            CharacterController.Instance.HMoveEnabled = true;
            CharacterController.Instance.VMoveEnabled = true;
            CharacterController.Instance.AccelerometrEnabled = false;
            CharacterController.Instance.SkillEnabled = true;
			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
    }
	
    /// <summary>
    /// Colliders go off when enable is true. TurnOffShield turns them back on 2 seconds later
    /// whatever flag was passed.
    /// </summary>
    public void SetShield(bool enable)
    {
        CharacterMovment.SetColliders(!enable);
        Invoke("TurnOffShield", 2);
    }
    public void TurnOffShield()
    {
        CharacterMovment.SetColliders(true);
    }
    public void SetModelRotationX(float angle)
    {
        Model.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.right);
    }
    public void MoveUp()
    {
        CharacterMovment.Jump(1);
    }
    public void MoveDown()
    {
		_animatorController.PlayRoll();
        CharacterMovment.Down();
    }
    public void MoveLeft()
    {
        Audio.Instance.SideSpinAudio.Play();
        CharacterMovment.GoLeft();
    }
    public void MoveRight()
    {
        Audio.Instance.SideSpinAudio.Play();
        CharacterMovment.GoRight();
    }
    public void ThrowAxe()
    {
        AttackSystem.ThrowAxe();
    }
    /// <summary>
    /// Needs at least one grenade. It only logs the tap and starts the throw animation;
    /// GrenadesCount is not changed here.
    /// </summary>
    public void UseSpecialWeapon()
    {
      if (UserData.GrenadesCount > 0)
        {
            AdsController.FlurryLogEvent("Game Grenade Used Tap", false);
            _animatorController.PlayThrow();
        }
    }

    public void UseRockets()
    {
        AttackSystem.ThrowRockets();
    }
    /// <summary>
    /// Makes the attack system immune for MultiplierTime seconds. Cancelling first restarts the
    /// window on each activation.
    /// </summary>
    public void ActivateShield()
    {
        CancelInvoke("DisableShield");
        AttackSystem.SetImmune(true);
        Invoke("DisableShield", MultiplierTime);
    }
    void DisableShield()
    {
        AttackSystem.SetImmune(false);
    }

    /// <summary>
    /// Adds one grenade, capped at the attack system's maximum, and mirrors the count to the HUD.
    /// </summary>
    public void AddGrenade()
    {
        UserData.GrenadesCount = Mathf.Min(UserData.GrenadesCount + 1, AttackSystem.MaxGranadeCount);
        NGuiHud.Instance.GrenadesCount = UserData.GrenadesCount;
    }
    void DisableDoubleDamage()
    {
        AttackSystem.SetDoubleDamage(false);
    }
    /// <summary>
    /// Adds one rocket, capped at the maximum, and mirrors the count to the HUD.
    /// </summary>
    public void AddRockets()
    {
        UserData.RocketsCount = Mathf.Min(UserData.RocketsCount + 1, AttackSystem.MaxRocketsCount);
        NGuiHud.Instance.RocketsCount = UserData.RocketsCount;
    }

    /// <summary>
    /// Turns off the energy field and resets the model and attack system to unit scale.
    /// </summary>
    void DisableBerserkerBoost()
    {
        AttackSystem.SetEnergyField(false);
        Model.transform.localScale = new Vector3(1, 1, 1);
        AttackSystem.transform.localScale = new Vector3(1, 1, 1);
    }


    /// <summary>
    /// Returns true only if the stock was below the maximum and was raised to it; a full stock
    /// returns false.
    /// </summary>
    public bool RefillGrenades()
    {
        AdsController.FlurryLogEvent("Menu Refill Grenades Tap", false);

        if (UserData.GrenadesCount < AttackSystem.MaxGranadeCount)
        {
            UserData.GrenadesCount = AttackSystem.MaxGranadeCount;

            return true;
        }
        return false;
    }
    public bool RefillRockets()
    {
        AdsController.FlurryLogEvent("Menu Refill Rockets Tap", false);
        if (UserData.RocketsCount < AttackSystem.MaxRocketsCount)
        {
            UserData.RocketsCount = AttackSystem.MaxRocketsCount;

            return true;
        }
        return false;
    }
	
	/// <summary>
	/// Skips the reload once the player is dead.
	/// </summary>
	public void		ReloadMainWeapon()
	{
		if(IsDead)
			return;
		
		AttackSystem.ReloadWeapon();
	}
}
