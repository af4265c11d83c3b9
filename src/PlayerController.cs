/*
 * Drives the runner character: it spawns the chosen model and its pooled particle effects, turns
 * jump and attack presses into motion through a CharacterController, and runs timed power-ups,
 * death, rebirth and a step-by-step tutorial. The button handlers only set isTouchJump or
 * isTouchAttack. Update turns those into changes to moveDelta and gravity, and FixedUpdate moves
 * the character by moveDelta, detects landing and falling, and adds to the distance. Each special
 * movement mode (arc jump, path ride, sling, hanging, falling off the road, flight) sets a flag
 * that makes Update and FixedUpdate return early or take a separate branch, and its matching stop
 * method or tween callback clears it. Gravity, run speed, hit points and pause state live in
 * GameData.Instance and are shared with other systems. Init must run before Born, because Born and
 * every particle method use the model, animator and particles that Init creates.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so other systems reach the most recently awakened controller through this
	/// field.
	/// </summary>
	public static PlayerController Instance;

	/// <summary>
	/// Upper bound checked by the third-and-later jump branch in Update, which needs curJumpCount
	/// above 1 and below this value. With the default of 2 only the ground jump and one air jump
	/// are possible; 3 allows one more.
	/// </summary>
	public int maxJumpTimes = 2;

	/// <summary>
	/// Model type of the chosen character. InitParticle also uses it to pick the attack and shield
	/// effects.
	/// </summary>
	int selectedModelType;
	/// <summary>
	/// Type of the standby character that RoleRelay switches to. It is set only when
	/// IsWuJinGameMode and the relay skill are both on.
	/// </summary>
	int relayModelType;
	public AnimatorManager animatorManager;
	public CharacterController character;

	public Transform ActorModelTrans;
	public Transform skinTrans;
	public Transform weaponTrans;
	public Transform relayModelTrans;
    public GameObject shieldCheck;

	public float jumpValue;
	public float twiceJumpValue;
	public float multiJumpValue;

	/// <summary>
	/// Set when the character leaves the ground by jumping or by walking off an edge. FixedUpdate
	/// does its one-time landing work (dust, camera, speed, bounce and hang resets) only while this
	/// is true, then clears it.
	/// </summary>
	public bool isNotAtLand;

	/// <summary>
	/// 0 on the ground. Update adds one for each accepted jump, and FixedUpdate resets it on
	/// landing.
	/// </summary>
	public int curJumpCount;

	public bool isAttacking;
	/// <summary>
	/// Only the first two attack presses in each spell off the ground start an attack.
	/// thisJumpAttackTimesCount counts the presses and is reset on landing.
	/// </summary>
	int onceJumpMaxAttackTimes = 2;
	int thisJumpAttackTimesCount;

	public bool isGotoTarget;
	/// <summary>
	/// Goes false when GoToTarget starts and back to true only on landing. While false, FixedUpdate
	/// does not treat the fall as a drop off an edge.
	/// </summary>
	public bool isGotoTargetEnd = true;
	public bool isHanging;
	int hangJumpCount;
	public bool isBounce;
	/// <summary>
	/// While false (after a jump off a reverse wall), FixedUpdate stops overwriting moveDelta.x
	/// with the run speed, so the wall jump's backward x is kept until landing sets this true
	/// again.
	/// </summary>
	public bool isBounceDownToRoad = true;

    public bool isGoingPath;

	public bool isReborningGoToRoad;
	public bool isRebornDownToRoad;
	public bool isOutOfRoad;

	public bool isSling;
	/// <summary>
	/// False from GoSling until the character lands after LeaveSling. During that flight
	/// FixedUpdate applies only gravity.
	/// </summary>
	public bool isEndSling = true;
    public bool isSlide;

	public bool isStrop;

	public float rebornSpeed;

	public int jumpGraityValue;
	public float jumpDownGraityChangeSpeed;
    /// <summary>
    /// Copy of the inspector value taken in Init. FixedUpdate sets jumpDownGraityChangeSpeed to 0
    /// on some jumps and restores it from this copy.
    /// </summary>
    public float jumpDownGraityChangeOrigSpeed;
	public int jumpUpGraityChangeSpeed;
	public float hangDownGraityChangeSpeed;
	public float flyRunSpeedTemp;
	public bool isFly;
	public bool isFlyFixPos;
	public bool isDeadFly;

	public bool isStay;

	public bool isStartRun;

	public bool isTouchJump;
	public bool isTouchAttack;

	bool isEffect;

	public bool isStopRun;
	public bool isDead;

	bool isAbsorb;

	float runPartTime;

	/// <summary>
	/// Velocity handed to character.Move after being multiplied by Time.deltaTime. y carries jump
	/// speed and gravity. x is rewritten from the run speed on most steps.
	/// </summary>
	public Vector3 moveDelta = Vector3.zero;

    public List<Transform> skinOtherTranList = new List<Transform>();

	/// <summary>
	/// Remaining seconds of each timed power-up. Their coroutines count them down only on unpaused
	/// frames.
	/// </summary>
	float timeJump,
		timeMagnet,
		timeMultiply,
		timeFly,
		timeShield,
		timeOnceShield;

	public bool isMagnet, isSprint, isShield, isOnceShield;
	bool isDoubleJump, isMultiply;

	ItemBase item;
	ObstacleBase obstacle;
	RoadTriggerPointBase roadTriggerPoint;

	Coroutine routine;
	/// <summary>
	/// Start (sunrise) and end (sunset) points of the arc that GoToTarget sets up and FixedUpdate
	/// follows.
	/// </summary>
	Vector3 sunrise;
	Vector3 sunset;
	Vector3 centerDelta;
	float startTime;
	float runSpeedTemp;
	/// <summary>
	/// Velocity used for a jump off a wall. A negative x means a reverse wall and gives a backward
	/// bounce.
	/// </summary>
	Vector3 hangJumpDelta;
	Vector3 slingJumpDelta;
	Vector3 rebornSafePos = Vector3.zero;
	Vector3 nearestFlyDownPos = Vector3.zero;

    /// <summary>
    /// Routes trigger contacts. Road boundary and road trigger points come first, then pickups and
    /// obstacle hit zones are handled only while the character is alive and on the road.
    /// </summary>
    void OnTriggerEnter(Collider col) {
        // This is checked before the dead/out-of-road guard, so the dead line works even during
        // death. OutOfRoad itself does nothing in monster space.
        if (col.CompareTag("RoadDeadLine")) {
			OutOfRoad();
        } else if (col.CompareTag ("RoadTriggerPoint") && !isFly) {
			// The assignment inside the condition stores the component in the roadTriggerPoint
			// field before the null test.
			if ((roadTriggerPoint = col.GetComponent<RoadTriggerPointBase> ()) !=null) {
				roadTriggerPoint.TriggerPointEnter (character);
			}
		}

        if (isDead || isOutOfRoad) {
            return;
        }

		if (col.CompareTag ("Item")) {
			// While flying, or while gliding back down after a flight, touching an item collects
			// nothing here.
			if (isFly || isFlyFixPos) {
				return;
			}
			// Item and obstacle scripts are read from the collider's parent, so the tagged
			// collider must be a direct child of the object that holds them.
			if ((item =col.transform.parent.GetComponent<ItemBase> ()) !=null) {
				if (item.isUseAbsorbing) {
					return;
				}
				// An item whose parent also has ObstacleBase counts as an obstacle. With either
				// shield active it goes to TouchPlayerShield and GetItem is skipped. Without a
				// shield, GetItem runs as for any other item.
				if ((obstacle = col.transform.parent.GetComponent<ObstacleBase>()) != null) {
					if (isOnceShield || isShield) {
						obstacle.TouchPlayerShield ();
						return;
					}
				}
				item.GetItem ();
			}
		} else if (col.CompareTag ("ItemOutside")) {
            ObstacleBase obstacleScriptGrass = col.transform.parent.GetComponent<ObstacleBase>();
            if (obstacleScriptGrass != null) {
                obstacleScriptGrass.FindCollider();
            }
        } else if (col.CompareTag ("ItemPrefect")) {
            ObstacleBase obstacleScriptPrefect = col.transform.parent.GetComponent<ObstacleBase>();
            if (obstacleScriptPrefect != null) {
                obstacleScriptPrefect.AttackCollider();
            }
        } else if (col.CompareTag ("ItemGreat")) {
            MonsterObs monsterObs = col.transform.parent.GetComponent<MonsterObs>();
            if (monsterObs != null) {
                monsterObs.GetGreatCollider();
            }
        }
    }

	/// <summary>
	/// Mirror of the road trigger point handling on enter. Unlike the pickups, it is not skipped
	/// during death.
	/// </summary>
	void OnTriggerExit(Collider col) {
		if (col.CompareTag ("RoadTriggerPoint") && !isFly) {
			if ((roadTriggerPoint = col.GetComponent<RoadTriggerPointBase> ()) !=null) {
				roadTriggerPoint.TriggerPointExit (character);
			}
		}
	}
	
	void Awake()
	{
        Instance = this;
	}

    /// <summary>
    /// Loaded from player data in Init. While true, BtnDownJump and BtnDownAttack ignore presses,
    /// so the tutorial steps move only through NewPlayerGuidePoint calls.
    /// </summary>
    bool isNewPlayerGuide;
    public bool GetIsNewPlayerGuide()
    {
        return isNewPlayerGuide;
    }

    int newPlayerGuideIndex;

    /// <summary>
    /// Thirteen tips, indexed by newPlayerGuideIndex. Step 0 shows entries 0 and 1 together, and
    /// each later step shows its own entry.
    /// </summary>
    string[] descTips = new string[] {"欢迎来到美食大冒险，", "先熟悉基本操作吧。",
        "点击攻击塔么于",
        "点击跳过陷阱",
        "跳跃躲过刺球",
        "再次点击跳跃",
        "点击攻击偏口陈",
        "好厚血!再攻击一次",
        "空中攻击可滞空",
        "空中点击攻击",
        "多次跳跃，飞檐走壁",
        "再次点击跳跃",
        "最后再跳一下"};

    /// <summary>
    /// Bubble anchors: the left one is used with direction 1 for attack tips, the right one with -1
    /// for jump tips.
    /// </summary>
    readonly Vector3 guideLeftTipsPos = new Vector3(-227f, -47, 0);
    readonly Vector3 guideRightTipsPos = new Vector3(227f, -47, 0);

    /// <summary>
    /// Each call shows the next tutorial step and advances the index by one. BornCoroutine makes
    /// the first call about 2.15 s after Born.
    /// </summary>
    public void NewPlayerGuidePoint()
    {
        if (isNewPlayerGuide == false) {
            return;
        }

        // When the index reaches 12, the last one, the guide is switched off before that step is
        // shown. The final tip still appears, and any later call returns at the check above.
        if (newPlayerGuideIndex >= descTips.Length - 1) {
            isNewPlayerGuide = false;
        }

        // Every step pauses the game. Steps 0 and 1 resume at once and only show text; the other
        // steps leave the game paused while the guide UI is up.
        GameController.Instance.PauseGame();
        switch (newPlayerGuideIndex) {
            case 0:
                GameController.Instance.ResumeGame();
                DialogBox.Instance.ShowDialog(descTips[newPlayerGuideIndex] + "\n" + descTips[newPlayerGuideIndex + 1], 2.5f);
                break;
            case 1:
                GameController.Instance.ResumeGame();
                break;
            case 2:
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideLeftTipsPos, 1);
                UIGuideControllor.Instance.ShowAnim(UIGuideType.GamePlayerUIAttackGuide);
                break;
            case 3:
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideRightTipsPos, -1);
                UIGuideControllor.Instance.ShowAnim(UIGuideType.GamePlayerUIJumpGuide);
                break;
            case 4:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIJumpGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideRightTipsPos, -1);
                break;
            case 5:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIJumpGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideRightTipsPos, -1);
                break;
            case 6:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIAttackGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideLeftTipsPos, 1);
                break;
            case 7:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIAttackGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideLeftTipsPos, 1);
                break;
            case 8:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIJumpGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideRightTipsPos, -1);
                break;
            case 9:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIAttackGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideLeftTipsPos, 1);
                break;
            case 10:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIJumpGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideRightTipsPos, -1);
                break;
            case 11:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIJumpGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideRightTipsPos, -1);
                break;
            case 12:
                UIGuideControllor.Instance.Show(UIGuideType.GamePlayerUIJumpGuide);
                UIGuideControllor.Instance.ShowBubbleTip(descTips[newPlayerGuideIndex], guideRightTipsPos, -1);
                break;
        }
        // Reports the step index before it is incremented, so steps are reported as 0 to 12.
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Guide, new string[] {"Step", newPlayerGuideIndex.ToString()});
        newPlayerGuideIndex++;
    }

	//---------------------------------------------------------------------

	PathologicalGames.SpawnPool particlePool;
	ParticleSystem attack1Particle;
	ParticleSystem attack2Particle;
	ParticleSystem attack3Particle;
	ParticleSystem shieldParticle;
	ParticleSystem speedUpParticle;
	ParticleSystem speedUpRollParticle;
	ParticleSystem magnetParticle;
	ParticleSystem speedUpSlideParticle;
	ParticleSystem restorePowerParticle;
	ParticleSystem bornParticle;
	ParticleSystem deadParticle;
	ParticleSystem flyParticle;
    ParticleSystem flySpeedUpParticle;
	ParticleSystem getGoldParticle;
	ParticleSystem getScoreParticle;
	ParticleSystem getBigGoldParticle;
	ParticleSystem getSilverParticle;
	ParticleSystem getBigScoreParticle;
	ParticleSystem twiceJumpParticle;
	ParticleSystem dustParticle;
	ParticleSystem beAttackParticle;
	ParticleSystem biggerParticle;

	//---------------------------------------------------------------------

	public void Init() {
		// Loads the selected model from the CharactersPool pool and parents it under the player.
		// This must run before Born and before any particle call.
		selectedModelType = IDTool.GetModelType (PlayerData.Instance.GetSelectedModel ());
		PathologicalGames.SpawnPool pools = PathologicalGames.PoolManager.Pools["CharactersPool"];
		Transform model = pools.Spawn(ModelData.Instance.GetPrefabName(selectedModelType));
		model.SetParent(transform);
        model.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		model.localRotation = Quaternion.Euler(0f, 90f, 0f);
		model.position = Vector3.zero;
		animatorManager = model.GetComponent<AnimatorManager>();
		animatorManager.Init();
		ActorModelTrans = model;
		skinTrans = model.GetComponentInChildren<SkinnedMeshRenderer>().transform;
		Material mat = skinTrans.GetComponent<SkinnedMeshRenderer>().material;
		// Sets the rim effect width of the skin material to 0.
		mat.SetFloat("_RimWidth", 0);
		character = GetComponent<CharacterController> ();

        if (PlayerData.Instance.IsWuJinGameMode() && PlayerData.Instance.GetRoleRelaySkill()) {
            // Random.Range with ints excludes the upper bound, so this gives types 1 to 5. The
            // loop redraws until the result differs from the selected type; for example, with type
            // 3 selected, every draw of 3 is repeated.
            relayModelType = UnityEngine.Random.Range(1, 6);
            while (relayModelType == selectedModelType) {
                relayModelType = UnityEngine.Random.Range(1, 6);
            }
            relayModelTrans = pools.Spawn(ModelData.Instance.GetPrefabName (relayModelType));
            relayModelTrans.SetParent(transform);
            relayModelTrans.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            relayModelTrans.localRotation = Quaternion.Euler(0f, 90f, 0f);
            relayModelTrans.position = Vector3.zero;
            relayModelTrans.GetComponent<AnimatorManager>().Init();
            // Stays hidden until RoleRelay swaps it in.
            relayModelTrans.gameObject.SetActive(false);
        }

		isStartRun = false;

		InitParticle ();

        newPlayerGuideIndex = 0;
        isNewPlayerGuide = PlayerData.Instance.GetNewPlayerState();
        jumpDownGraityChangeOrigSpeed = jumpDownGraityChangeSpeed;
	}

    /// <summary>
    /// Rebuilds skinOtherTranList from the direct children of parent, skipping the one named
    /// "renwu". A null parent leaves the list unchanged.
    /// </summary>
    void GetSkinOtherTransform(Transform parent)
    {
        if (parent == null) {
            return;
        }
        skinOtherTranList.Clear();
        for (int i = 0; i < parent.childCount; i++) {
            if (parent.GetChild(i).name.CompareTo("renwu") == 0) {
                continue;
            }
            skinOtherTranList.Add(parent.GetChild(i));
        }
    }

    /// <summary>
    /// The list is rebuilt from ActorModelTrans on every call, so it follows model swaps.
    /// includeSkin decides only whether the skinned mesh is toggled too.
    /// </summary>
    public void ControlSkinAndOtherTransformVisible(bool includeSkin, bool visible)
    {
        GetSkinOtherTransform(ActorModelTrans);
        if (includeSkin) {
            skinTrans.gameObject.SetActive(visible);
        }
        for (int i = 0; i < skinOtherTranList.Count; i++) {
            skinOtherTranList[i].gameObject.SetActive(visible);
        }
    }

	/// <summary>
	/// Hides and freezes the model and plays the birth effect. BornCoroutine then reveals the model
	/// and starts the run.
	/// </summary>
	public void Born () {
        PublicSceneObject.Instance.IsReceiveAndroidBackKeyEvent = false;
        animatorManager.SetSpeed(0f);
        ControlSkinAndOtherTransformVisible(true, false);
		BornParticle (true);
		System.GC.Collect ();
		StartCoroutine (BornCoroutine ());
	}

    void DelayPlayBgMusic()
    {
        AudioManger.Instance.PlayMusic(AudioManger.MusicName.GameBackground);
    }

    IEnumerator BornCoroutine() {
		yield return new WaitForSeconds (0.65f);
		AudioManger.Instance.PlaySoundByName (ModelData.Instance.GetAotemanShowSound(selectedModelType));
        Invoke("DelayPlayBgMusic", 3f);
        animatorManager.SetSpeed(1f);
        ControlSkinAndOtherTransformVisible(true, true);
		GameController.Instance.PlayerDownRoadToRun ();
        animatorManager.OpenScene();
        int shieldNum = PlayerData.Instance.GetItemNum(PlayerData.ItemType.ProtectShield);
        // A shield granted by a skill costs nothing. Otherwise one stored ProtectShield item is
        // used up if any is left.
        if (GameData.Instance.skillUseShield > 0) {
			OnceShield();
		} else if (shieldNum > 0) {
            OnceShield();
            PlayerData.Instance.ReduceItemNum(PlayerData.ItemType.ProtectShield, 1);
        }
		if (GameData.Instance.skillUseMagnet > 0) {
			Magnet (5f, MagnetCheck.MagnetColliderType.Middle);
		}
		yield return new WaitForSeconds (1f);
		BornParticle (false);

		// The start-flight skill is cleared before Fly, so it fires once per grant.
		if (PlayerData.Instance.IsWuJinGameMode () && PlayerData.Instance.GetStartFlySkill ()) {
			PlayerData.Instance.SetStartFlySkill (false);
			Fly(5f);
		} 
		yield return new WaitForSeconds(0.5f);
        // Timeline from Born: 0.65 s to reveal, then 1 s, then 0.5 s, so the first guide step
        // comes 2.15 s of scaled time after Born.
        NewPlayerGuidePoint();
    }

	public void StartRun () {
        PublicSceneObject.Instance.IsReceiveAndroidBackKeyEvent = true;
        isStartRun = true;
        animatorManager.Run ();
	}

    /// <summary>
    /// Reborn clears the death flags first. isDeadFly then makes FixedUpdate set hp to 0 and stop
    /// the run on the first landing after this 5 s flight.
    /// </summary>
    public void DeadFly()
    {
        Reborn(false);
        isDeadFly = true;
        GameData.Instance.curHp = 1;
        Fly(5);
    }

    /// <summary>
    /// The hide call on the next lines still acts on the outgoing model, because ActorModelTrans is
    /// reassigned only afterwards. The later call then shows the incoming one.
    /// </summary>
    public void RoleRelay()
    {
        ActorModelTrans.gameObject.SetActive(false);
        relayModelTrans.gameObject.SetActive(true);
        ControlSkinAndOtherTransformVisible(true, false);
        ActorModelTrans = relayModelTrans;
        skinTrans = ActorModelTrans.GetComponentInChildren<SkinnedMeshRenderer>().transform;
        Material mat = skinTrans.GetComponent<SkinnedMeshRenderer>().material;
        mat.SetFloat("_RimWidth", 0);
        ControlSkinAndOtherTransformVisible(true, true);
        animatorManager = relayModelTrans.GetComponent<AnimatorManager>();
        animatorManager.Init();
        GameData.Instance.RoleRelay(relayModelType);
        Reborn(false);
        animatorManager.OpenScene();
        RefreshPlayerParticle(relayModelType);
    }

	//角色死亡
	public void Dead () {
		if (isFly) { //飞行状态不生效
			isStopRun = false;
            isDeadFly = true;
			return;
		}
        // Dying while flying (handled above) only marks isDeadFly, so the run ends on landing
        // instead of here.
        isDead = true;
        isTouchJump = false;
        isTouchAttack = false;
        // A by-name stop works because AfterDead is started by name. It keeps a second death from
        // running two timers.
        StopCoroutine("AfterDead");
        // When off the road, the rebirth tween in GoBackOnTheRoad handles recovery, so the death
        // animation and AfterDead are skipped.
        if(isOutOfRoad){
            return;
        }

        animatorManager.IsDead = true;
        StartCoroutine("AfterDead");
	}

    /// <summary>
    /// Waits 1.2 s counted only on unpaused frames, then offers a one-time second chance or ends
    /// the game.
    /// </summary>
    IEnumerator AfterDead() {
        float countTime = 1.2f;
        while (countTime > 0) {
            while (GameData.Instance.isPause) {
                yield return null;
            }
            countTime -= Time.deltaTime;
            yield return null;
        }
        // Relay is offered before dead-flight. Each skill flag is cleared when its hint is shown,
        // so each can be used once.
        if (PlayerData.Instance.IsWuJinGameMode() && PlayerData.Instance.GetRoleRelaySkill()) {
            PlayerData.Instance.SetRoleRelaySkill(false);
            HintInGameControllor.Instance.InitData(HintInGameControllor.HintType.RoleRelay, RoleRelay);
            GameUIManager.Instance.ShowModule(UISceneModuleType.HintInGame);
        } else if (PlayerData.Instance.IsWuJinGameMode() && PlayerData.Instance.GetDeadFlySkill()) {
            PlayerData.Instance.SetDeadFlySkill(false);
            HintInGameControllor.Instance.InitData(HintInGameControllor.HintType.DeadFly, DeadFly);
            GameUIManager.Instance.ShowModule(UISceneModuleType.HintInGame);
        } else {
            GameController.Instance.Dead();
        }
    }

    public void Reborn (bool rebornFly = false) {
        isDead = false;
        isStopRun = false;
        animatorManager.IsDead = false;
        ChangeWave(ChangeToCheck.ChangeType.ToSliver);
        // Gives one second of shield without the effect. Shield returns without doing anything if
        // a shield is already active.
        Shield(1, false);
        CameraFollow.Instance.AdjustCameraPos();
    }

    /// <summary>
    /// Called by FixedUpdate once the character has touched down after the rebirth tween.
    /// </summary>
    void RecoverToRun()
    {
        isOutOfRoad = false;
        isReborningGoToRoad = false;
        isRebornDownToRoad = false;
        DeadParticle(false);
    }

    public void Stay() {
        animatorManager.IsMoveForward = false;
        CameraFollow.Instance.AdjustCameraPos();
    }

	//---------------------------------------------------------------------
	//                UpdatePos
	//---------------------------------------------------------------------

	void FixedUpdate() {
		// Physics step: it moves by moveDelta, handles special modes through early returns, and
		// updates landing, stopping and distance.
		GameData gameData = GameData.Instance;
		if (gameData.IsPause || isStopRun || gameData.isMonsterSpaceDisappear) {
			return;
		}
		// After a win, the character keeps running forward with a strong fall of 200 units per
		// second squared, and the background stops.
		if (gameData.IsWin) {
			BackgroundControl.Instance.StopMove();
			moveDelta.x = gameData.curRunSpeed * Time.deltaTime;
			moveDelta.y -= 200 * Time.deltaTime;
			character.Move(moveDelta * Time.deltaTime);
			return;
		}
		CameraFollow.Instance.UpdatePos(transform.position, character.isGrounded);
		// Until the tween sets isRebornDownToRoad nothing moves here. After that, 3 per second is
		// taken from moveDelta.y until the character is grounded, and landing costs 100 hp.
		if (isReborningGoToRoad) {
			if (isRebornDownToRoad) { //重生回到路面
				moveDelta.y -= 3f * Time.deltaTime;
				character.Move (moveDelta * Time.deltaTime);
				if (character.isGrounded) {
					RecoverToRun ();
					gameData.curHp -= 100;
				}
			}
			return;
		}
		// Each step closes 3×deltaTime of the remaining gap. At the default 0.02 s fixed step that
		// is 6%, so from 10 units away it gets under 1 unit in about 38 steps (roughly 0.76 s) and
		// then calls FlyEnd.
		if (isFlyFixPos) {
			transform.position = Vector3.Lerp(transform.position, nearestFlyDownPos, 3 * Time.deltaTime);
			if (Vector3.Distance (transform.position, nearestFlyDownPos) < 1) {
				FlyEnd ();
			}
			return;
		} 
		// Updated before the path and sling returns, so the animator sees the grounded state in
		// those modes too.
		animatorManager.IsGround = character.isGrounded;
        if (isGoingPath) {
            return;
        }
		if (isSling || !isEndSling) {
			if (!isSling) { //飞向舞台
				moveDelta.y -= gameData.curGraity * Time.deltaTime;
				character.Move(moveDelta * Time.deltaTime);
				if (character.isGrounded) { //到达舞台
					StopSling();
				}
			}
			return;
		}
		if (isGotoTarget) {
			Vector3 centerPos = (sunrise + sunset) * 0.5F;
			centerPos -= centerDelta;
			Vector3 sunriseDir = sunrise - centerPos;
			Vector3 sunsetDir = sunset - centerPos;
			// Arc move: both ends become directions from a centre sunk by centerDelta below their
			// midpoint, and Slerp swings one onto the other. Slerp clamps t to 0..1 and also
			// blends lengths. Example: from (0,0,0) to (10,0,0) with curveValue 0.1 gives centre
			// (5,-0.1,0), a near-half-circle, and an apex about 4.9 up. With curveValue 5 the
			// centre is (5,-5,0) and the apex is about 2.1 up, so a larger value gives a flatter
			// arc.
			float fracComplete = (Time.time - startTime) / journeyTime;
			transform.position = Vector3.Slerp(sunriseDir, sunsetDir, fracComplete);
			transform.position += centerPos;
			// On arrival, presses queued during the arc are dropped.
			if (fracComplete >= 1) { //到达
				isGotoTarget = false;
				isTouchJump = false;
				isTouchAttack = false;
				//防止太空速度不对
				animatorManager.SetSpeed(1);
                CameraFollow.Instance.AdjustCameraPos();
            }
			character.Move(Vector3.zero);
			return;
		}

		//悬挂加速下降.
		if (isHanging) {
			// Hang sets gravity to 0. This raises it again by hangDownGraityChangeSpeed per second
			// until it is no longer below originGraity; for example, at 20 per second with an
			// origin of 40 that takes 2 s.
			if (gameData.curGraity < gameData.originGraity)  {
				gameData.curGraity += hangDownGraityChangeSpeed * Time.deltaTime;
			}
		}

		if (!character.isGrounded) {
			moveDelta.y -= gameData.curGraity * Time.deltaTime;
			//攻击时上升时逐渐减小
			if (isAttacking) {
				// While attacking in the air, any vertical speed below 1 is held at 0. That gives
				// a hover once the rise slows, even though gravity is subtracted again each step.
				if (moveDelta.y < 1) {
					moveDelta.y = 0;
				} 
			} else if (isFly) { //飞屏
				moveDelta.y = 0;
			} else if (moveDelta.y < 0 && !isHanging) {	//不准确,如果不悬挂下落
                    // Zero extra fall acceleration applies only when curJumpCount is 3 and
                    // maxJumpTimes is at least 4. Otherwise the falling gravity grows by
                    // jumpDownGraityChangeOrigSpeed per second until landing resets it.
                    if (curJumpCount > 2 && curJumpCount < maxJumpTimes) {
                        jumpDownGraityChangeSpeed = 0;
                    } else {
                        jumpDownGraityChangeSpeed = jumpDownGraityChangeOrigSpeed;
                    }
                gameData.curGraity += jumpDownGraityChangeSpeed * Time.deltaTime;
			}
			//增加上升速度
			if (moveDelta.y > 0 && !isHanging) {
				if (gameData.curGraity < gameData.originGraity) {
					gameData.curGraity += jumpUpGraityChangeSpeed;
				} else {
					gameData.curGraity = gameData.originGraity;
				}
			}

			// Falling faster than 3 without having jumped counts as walking off an edge. The other
			// conditions exclude the rope, arc landings and rebirth.
			if (curJumpCount == 0 && moveDelta.y < -3
                && !isStrop && isGotoTargetEnd && !isOutOfRoad 
                && !isRebornDownToRoad) { //不准确,未表示完全离开平台.
				isNotAtLand = true;
				animatorManager.Drop();
			}
		} else { //着地状态
			// Landing branch: it runs only while grounded with downward velocity, and the one-time
			// work below runs only if the character was marked as off the ground.
			if (moveDelta.y < 0) {//改变状态.
				if (isNotAtLand) {
					isNotAtLand = false;
					PlayDustParticle();
                    CameraFollow.Instance.AdjustCameraPos();
                    moveDelta.y =0;
					animatorManager.ResetDrop();
                    if (!isFly) {
                        gameData.curRunSpeed = gameData.origRunSpeed;
                    }
					isBounce = false;
					isBounceDownToRoad = true;
					isHanging = false;
					isGotoTargetEnd = true;
					animatorManager.IsBounce = false;
					hangJumpCount = 0;
                    // First landing after a death during flight: hp goes to 0 and the run stops.
                    if (isDeadFly) {
                        isDeadFly = false;
                        isStopRun = true;
                        gameData.curHp = 0;
                    }
				}
				// Reset on every grounded step with downward velocity, not only on the first
				// landing.
				gameData.curGraity = gameData.originGraity;
                curJumpCount = 0;
				thisJumpAttackTimesCount = 0;
				if (isDead) {
					isStopRun = true;
				}
			}
		}
        // Flying runs at three times the run speed. Hanging, or bouncing back from a reverse wall,
        // keeps the existing x.
        if (isFly) {
            moveDelta.x = gameData.curRunSpeed * 3 * Time.deltaTime;
        } else if (!isHanging && isBounceDownToRoad) {
            moveDelta.x = gameData.curRunSpeed * Time.deltaTime;
        }
		//向前
		character.Move(moveDelta * Time.deltaTime);

		// Any horizontal speed under 0.1, including negative speed after a wall bounce, counts as
		// blocked. Stay and StopMove run once on entry, and moving again restarts the background.
		if (character.velocity.x < 0.1f) { //x越小位移越小
			if (!isStay) {
				isStay = true;
				Stay();
                BackgroundControl.Instance.StopMove();
            }
		} else {
			isStay = false;
			animatorManager.IsMoveForward = true;
            if (!isFly) {
                BackgroundControl.Instance.StartMove();
            }
		}

        // Falling below y -50 is handled like crossing the road's dead line.
        if (transform.position.y < -50) {
            OutOfRoad();
        }

        // Adds the truncated speed for each moving step; for example, a velocity of 7.8 adds 7.
        if (!isStay) {
			gameData.distance += (int)(character.velocity.x);
		}
	}

	/// <summary>
	/// Turns queued presses into attacks and jumps. It does nothing while paused, dead, reborning,
	/// in an arc or on a path, and drops presses while flying.
	/// </summary>
	void Update () {
		GameData gameData = GameData.Instance;
		if (gameData.IsPause || isDead || gameData.isMonsterSpaceDisappear) {
			return;
		}
        if (isReborningGoToRoad) {
            return;
        }
        if (isGoingPath || isGotoTarget) {
            return;
        }
        if (isFly || isFlyFixPos) {
            isTouchJump = false;
            isTouchAttack = false;
            return;
        }
        // Each press is used up even when it is ignored. Bouncing or an unfinished sling flight
        // blocks attacks, and only the first two presses per spell off the ground attack.
        if (isTouchAttack) {
			isTouchAttack = false;
			if (isBounce || !isEndSling) {
            	return;
			}
			thisJumpAttackTimesCount++;
			if (thisJumpAttackTimesCount <= onceJumpMaxAttackTimes) {
            	isAttacking = true;
				animatorManager.Attack();
				MonsterCheck.Instance.AttackMonster();
			}
        }
        if (isTouchJump) {
			isTouchJump = false;
			if (isSling) {
				moveDelta = slingJumpDelta;
				// A sling turned beyond 90 degrees on z mirrors the launch; for example, (10,15,0)
				// becomes (-10,15,0).
				if (transform.rotation.eulerAngles.z > 90) {
					moveDelta.x = -moveDelta.x;
				}
				animatorManager.IsRoll = true;
				LeaveSling();
			} else if (isHanging) {
                // hangJumpCount rises on each press, but only the press that makes it 1 applies
                // hangJumpDelta. Further presses do nothing until HangExit on a forward wall or
                // landing resets it.
                if (isBounce || isBounceDownToRoad) {
				    hangJumpCount++;
				    if (hangJumpCount < 2) {
					    moveDelta = hangJumpDelta;
					    if (moveDelta.x < 0) {
						    animatorManager.IsBounce = true;
						    isBounce = true;
						    isBounceDownToRoad = false;
					    } else {
						    isBounceDownToRoad = true;
						    animatorManager.BounceJump();
					    }
				    }
                }
			} else if (curJumpCount == 0) {
				PlayDustParticle();
				isNotAtLand = true;
				curJumpCount++;
				moveDelta.y = jumpValue;
				gameData.curGraity = jumpGraityValue;
				animatorManager.Jump();
				AudioManger.Instance.PlaySound(AudioManger.SoundName.Jump);
			} else if (curJumpCount == 1) {
                PlayTwiceJumpParticle(true);
				curJumpCount++;
				moveDelta.y = twiceJumpValue;
				gameData.curGraity = gameData.originGraity * 3;
				animatorManager.JumpTwice();
				AudioManger.Instance.PlaySound(AudioManger.SoundName.SecondJump);
			} else if (curJumpCount > 1 && curJumpCount < maxJumpTimes) {
				curJumpCount++;
				moveDelta.y = multiJumpValue;
				gameData.curGraity = gameData.originGraity * 2;
                if (!isAttacking) {
						animatorManager.JumpTwice();
				}
				AudioManger.Instance.PlaySound(AudioManger.SoundName.Exert);
			}
		}

		// Counts only frames that get past the early returns above. Every 20 s of such time it
		// resets and starts a score wave.
		if (PlayerSelfSkill.Instance.changeScoreProp) {
		    PlayerSelfSkill.Instance.changeScorePropTime += Time.deltaTime;
            if (PlayerSelfSkill.Instance.changeScorePropTime >= 20f)
            {
                AudioManger.Instance.PlaySound(AudioManger.SoundName.RoleMidLevelSkill);
                PlayerSelfSkill.Instance.changeScorePropTime = 0;
                Instance.ChangeWave(ChangeToCheck.ChangeType.ToScoreGroup);
                DropItemManage.Instance.ShowSkillTips("SelfSkillGetScore");
            }
		}
	}

    /// <summary>
    /// True during death, death-flight, flight or rebirth. Hang, GoPath, GoStrop and GoSling do
    /// nothing in these states.
    /// </summary>
    bool IsUnEffectState() {
        return (isDead || isDeadFly || isFly || isReborningGoToRoad || isRebornDownToRoad);
    }
    //--------------------------------------------------------------------------
    //                      状态
    //--------------------------------------------------------------------------

    float journeyTime = 1.0F;
	/// <summary>
	/// Starts an arc from the current position to delta that lasts useTime seconds; for example,
	/// with useTime 0.8, after 0.4 s fracComplete is 0.5. The very-short animation wins over the
	/// forward flag, and side is used only when both are false.
	/// </summary>
	public void GoToTarget(Vector3 delta, float curveValue = 0.1f, float useTime = 1, bool isSpringForward = true, bool isSpringVeryShort = false) { 
		startTime = Time.time;
        sunset = delta;
        sunrise = transform.position;
		centerDelta = new Vector3(0, curveValue, 0);
		journeyTime = useTime;
		isGotoTarget = true;
		isGotoTargetEnd = false;
		isTouchJump = false;
		isTouchAttack = false;
		if (isSpringVeryShort) {
			animatorManager.SpringVeryShort(useTime);
		} else if (isSpringForward) {
			animatorManager.SpringForward(useTime);
		} else {
			animatorManager.SpringSide(useTime);
		}
    }

	public void StartSlide() {}
	public void StopSlide() {}

	public void StartLoopSlide() {
	}

	public void StopLoopSlide() {
	}
		
	/// <summary>
	/// Stops vertical motion and gravity. A negative jumpDelta.x turns on the climb animation and
	/// keeps the current hang jump count; otherwise the count is reset.
	/// </summary>
	public void Hang(Vector3 jumpDelta) {
		if (IsUnEffectState()) {
			return;
		}
		GameData.Instance.curGraity = 0;
		moveDelta.y = 0;
		hangJumpDelta = jumpDelta;
		isHanging = true;
		if (jumpDelta.x < 0) { //x为-1,为反向墙壁
			animatorManager.IsClimb = true;
		} else {
			hangJumpCount = 0;
		}
	}

	/// <summary>
	/// Restores full gravity. After a forward wall, a hang jump that did not head back to the road
	/// also zeroes the horizontal speed.
	/// </summary>
	public void HangExit() {
        GameData.Instance.curGraity = GameData.Instance.originGraity;
		if (hangJumpDelta.x < 0) {
			animatorManager.IsClimb = false;
		} else {
			isBounce = false;
			animatorManager.IsBounce = false;
			hangJumpCount = 0;
			if (!isBounceDownToRoad) {
				moveDelta.x = 0;
			}
		}
    }

	/// <summary>
	/// Moves the transform along a smoothed path with DOTween instead of physics. isGoingPath makes
	/// Update and FixedUpdate return early until StopGoPath is called.
	/// </summary>
	public void GoPath(Vector3[] pathPoints, float time, Vector3 cameraDeltaPos, GoPathAnimationType animType) {
		if (IsUnEffectState()) {
			return;
		}
		isGoingPath = true;
        CameraFollow.Instance.ChangeFollowSpeed(new Vector3(10, 10, 10));
        if (animType == GoPathAnimationType.Slide) {
            // The path passes through the given points at constant speed and is stepped in the
            // fixed update. Only the slide variant turns to face along the path and removes roll
            // in GoPathUpdate.
            transform.DOPath(pathPoints, time, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetEase(Ease.Linear)
                .SetUpdate(UpdateType.Fixed, false)
                .SetLookAt(0.01f)
				.OnUpdate(GoPathUpdate);
            ActorModelTrans.localRotation = Quaternion.Euler (0f, 0f, 0f);
			animatorManager.IsSlide = true;
			PlaySpeedUpSlideParticle(true);
        } else if (animType == GoPathAnimationType.Roll) {
			transform.DOPath(pathPoints, time, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetEase(Ease.Linear)
				.SetUpdate(UpdateType.Fixed, false);
            animatorManager.IsRoll = true;
            SpeedUpRollParticle(true);
        }

		transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
        AudioManger.Instance.PlaySound(AudioManger.SoundName.Roll);
    }

	void GoPathUpdate() {
		transform.localRotation = Quaternion.Euler (transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);
	}

    /// <summary>
    /// Kills the path tween and clears both path animations and effects. It also puts the model
    /// back at its 90-degree yaw and drops presses made during the ride.
    /// </summary>
    public void StopGoPath() {
        transform.DOKill();
        isGoingPath = false;
        CameraFollow.Instance.RecoverFollowSpeed(1);
        CameraFollow.Instance.AdjustCameraPos();
        animatorManager.IsSlide = false;
        animatorManager.IsRoll = false;
		isTouchAttack = false;
		isTouchJump = false;
		SpeedUpRollParticle(false);
		PlaySpeedUpSlideParticle(false);
        ActorModelTrans.localRotation = Quaternion.Euler(0f, 90f, 0f);
        transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		AudioManger.Instance.StopSound(AudioManger.SoundName.Roll);
	}

	public void GoStrop() {
		if (IsUnEffectState()) {
			return;
		}
		isStrop = true;
		animatorManager.IsStrop = true;
	}

	public void StopStrop() {
		isStrop = false;
		animatorManager.IsStrop = false;
	}

	/// <summary>
	/// Parents the character to the sling and pulls it to a local offset over 0.3 s. While isSling
	/// is set, FixedUpdate leaves position to the parent.
	/// </summary>
	public void GoSling(Transform slingObj, Vector3 jumpDelta) {
        if (IsUnEffectState()) {
            return;
        }
        isSling = true;
		isEndSling = false;
		slingJumpDelta = jumpDelta;
        animatorManager.IsStrop = true;
		transform.SetParent(slingObj);
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		transform.DOLocalMove(new Vector3(-0.8f, -9f), 0.3f);
    }

	public void LeaveSling() {
		isSling = false;
		// Stops the pull-in tween before unparenting, so the launch is not overridden.
		transform.DOKill ();
		animatorManager.IsStrop = false;
		transform.SetParent(null);
		transform.localRotation = Quaternion.Euler(Vector3.zero);
	}

	public void StopSling() {
		isEndSling = true;
		animatorManager.IsRoll = false;
    }

	/// <summary>
	/// Starts the rebirth sequence unless in monster space. Any pending AfterDead is cancelled
	/// because rebirth replaces it.
	/// </summary>
	public void OutOfRoad() {
        if (GameData.Instance.isMonsterSpace) {
            return;
        }
        Debug.Log("OutOfRoad");
		isOutOfRoad = true;
		StopCoroutine("AfterDead");
		AudioManger.Instance.PlaySound(AudioManger.SoundName.AotemanDiaokeng);
		GamePlayerUIControllor.Instance.ShowGetInjuredEffect();
		GoBackOnTheRoad();
    }
    public void GoBackOnTheRoad() {
		isReborningGoToRoad = true;
		isRebornDownToRoad = false;
		DeadParticle(true);
        rebornSafePos = CreateSectionManage.Instance.GetNearestSafeRebornPointPos(transform.position);
		transform.DOKill();
		// Two tweens: a vertical move to the safe height over 1.5 s, then a full move to the safe
		// point over 1.2 s. The second completion hands over to FixedUpdate's drop (2.7 s of
		// tweening in all).
		transform.DOMoveY(rebornSafePos.y, 1.5f).OnStart(()=> {
			animatorManager.IsDead = false;
			animatorManager.RebornUpToRoad();
		}).OnComplete(()=> {
			Debug.Log("rebornSafePos" + rebornSafePos);
			transform.DOMove(rebornSafePos, 1.2f).OnStart(()=> {
				animatorManager.RebornDownToRoad();
			}).OnComplete(()=> {
				isRebornDownToRoad = true;
			});
		});
    }

	public void Sprint(float speed, float time) {}

	/// <summary>
	/// A one-hit shield with no timer. A second call while it is active does nothing.
	/// </summary>
	public void OnceShield() {
		if (isOnceShield) {return;}
		isOnceShield = true;
		ShieldParticle(true);
		AudioManger.Instance.PlaySound(AudioManger.SoundName.Shield);
        DropItemManage.Instance.ShowSkillTips("SelfSkillShield");
	}

	/// <summary>
	/// When the one-hit shield breaks, it is re-armed at once if a stored shield item is left, and
	/// one item is used up.
	/// </summary>
	public void EndOnceShield() {
		isOnceShield = false;
		ShieldParticle (false);
		ChangeToCheck.Instance.StartWave (ChangeToCheck.ChangeType.ToNone);
		AudioManger.Instance.PlaySound (AudioManger.SoundName.ShieldBroken);
		int shieldNum = PlayerData.Instance.GetItemNum(PlayerData.ItemType.ProtectShield);
		if (shieldNum > 0) {
			OnceShield ();
			PlayerData.Instance.ReduceItemNum (PlayerData.ItemType.ProtectShield, 1);
		}
	}

	/// <summary>
	/// A timed shield. It does nothing while either shield is active or when time is below the
	/// leftover timeShield, so a shorter grant never cuts a longer one.
	/// </summary>
	public void Shield(float time, bool showParticle = true) {
        if (isOnceShield || isShield) {return;}
		if (time < timeShield) {return;}
		isShield = true;
		ShieldParticle (showParticle);
		timeShield = time;
		StartCoroutine("IEShield");
        AudioManger.Instance.PlaySound(AudioManger.SoundName.Shield);
	}

	IEnumerator IEShield() {
		// Ends once the remaining time is no more than one frame; for example, Shield(1) at 60 fps
		// lasts about 59 unpaused frames.
		while (timeShield > Time.deltaTime) {
            while (GameData.Instance.IsPause) {
                yield return null;
            }
            timeShield -= Time.deltaTime;
			yield return null;
		}
		isShield = false;
		ShieldParticle (false);
	}

    /// <summary>
    /// A grant shorter than the remaining magnet time is ignored. A longer one restarts the
    /// countdown; for example, with 4 s left, Magnet(3) is ignored and Magnet(5) restarts at 5 s.
    /// </summary>
    public void Magnet(float time, MagnetCheck.MagnetColliderType type = MagnetCheck.MagnetColliderType.Middle) {
		if (time < timeMagnet) {return;}
		isMagnet = true;
		timeMagnet = time;
		MagnetCheck.Instance.Magnet (type);
		StopCoroutine ("IEMagnet");
		StartCoroutine ("IEMagnet");
		MagnetParticle(true);
		AudioManger.Instance.PlaySound(AudioManger.SoundName.Magnet);
		if (timeMagnet >= 3) {
            DropItemManage.Instance.ShowSkillTips("SelfSkillMagnet");
        }
    }

	IEnumerator IEMagnet() {
		while (timeMagnet > Time.deltaTime) {
            while (GameData.Instance.IsPause) {
                yield return null;
            }
            timeMagnet -= Time.deltaTime;
			yield return null;
		}
		MagnetCheck.Instance.Magnet (MagnetCheck.MagnetColliderType.Small);
		isMagnet = false;
		MagnetParticle (false);
	}

	/// <summary>
	/// Lifts the character 2 up and 15 back on z over 0.5 s, switches to a large magnet collider
	/// and starts the countdown.
	/// </summary>
	public void Fly(float time) {
		if (isFly) {
            Debug.Log("No double fly");
            return;
        }
        ChangeWave(ChangeToCheck.ChangeType.ToSliver);
		animatorManager.Fly();
		if (!isFly) {
			transform.DOMove(transform.position + new Vector3(0, 2, -15), 0.5f);
		}
        timeFly = time;
		isFly = true;
		BackgroundControl.Instance.FastMove();
		isFlyFixPos = false;
		isNotAtLand = true;
		// The flight ends the magnet: its countdown stops and FlyEnd sets the small collider, so
		// the magnet's remaining time is not resumed.
		StopCoroutine("IEMagnet");
		isMagnet = false;
		timeMagnet = 0;
		MagnetParticle(false);
		MagnetCheck.Instance.Magnet(MagnetCheck.MagnetColliderType.Large);
		StartCoroutine("IEFly");
		FlyParticle(true);
		AudioManger.Instance.PlaySound(AudioManger.SoundName.Fly);
	}

	/// <summary>
	/// The shield effect is hidden on every flying frame and shown again in FlyEnd. When the time
	/// runs out, FixedUpdate glides to the nearest landing point.
	/// </summary>
	IEnumerator IEFly() {
		while (timeFly > Time.deltaTime) {
            while (GameData.Instance.IsPause) {
                yield return null;
            }
            timeFly -= Time.deltaTime;
            if (isShield || isOnceShield) {
				ShieldParticle(false);
			}
			yield return null;
		}
        BackgroundControl.Instance.StartMove();
		isFlyFixPos = true;
        nearestFlyDownPos = CreateSectionManage.Instance.GetNearestFlyDownPointPos(transform.position);
        ChangeWave(ChangeToCheck.ChangeType.ToSliver);
    }

	/// <summary>
	/// Called by FixedUpdate once within 1 unit of the landing point. It sets the small magnet
	/// collider and the drop animation, and FixedUpdate's landing branch finishes the landing.
	/// </summary>
	void FlyEnd() {
		isFlyFixPos = false;
		isFly = false;
        if (isShield || isOnceShield) {
			ShieldParticle(true);
		}
		MagnetCheck.Instance.Magnet(MagnetCheck.MagnetColliderType.Small);
		FlyParticle(false);
		animatorManager.Drop();
        ChangeWave(ChangeToCheck.ChangeType.ToSliver);
	}

	public void ChangeWave(ChangeToCheck.ChangeType type) {
		ChangeToCheck.Instance.StartWave(type);
	}
	//---------------------------------------------------------------------
	//                        Monster
	//---------------------------------------------------------------------

    //进入怪物空间
    public void EnterMonsterSpace() {
        shieldCheck.SetActive(true);
    }

    //退出怪物空间
    public void ExitMonsterSpace() {
        shieldCheck.SetActive(false);
        // Puts back the normal scale and stops the growth effect.
        transform.localScale = Vector3.one;
        PlayBiggerParticle(false);
    }

	public void TouchObstacle(bool beHit) {
		animatorManager.Behit();
		GamePlayerUIControllor.Instance.ShowGetInjuredEffect ();
		AudioManger.Instance.PlaySound(AudioManger.SoundName.Hurt);
	}

	public void JumpDouble(float time) {}

	public void Multiply(float time) {}

	public void Win() {
		animatorManager.OpenScene();
	}
	public void WinStopRun() {
		isStopRun = true;
	}

	//---------------------------------------------------------------------
	//                        Particle
	//---------------------------------------------------------------------

	void InitParticle() {
		// Spawns every effect from the ParticlePool pool. All are parented to the player except
		// the birth and dust effects; PlayDustParticle moves the dust to the player each time it
		// plays.
		particlePool = PathologicalGames.PoolManager.Pools["ParticlePool"];
		Transform attack1 = particlePool.Spawn(ParticleData.Instance.GetAttack1(selectedModelType));
		Transform attack2 = particlePool.Spawn(ParticleData.Instance.GetAttack2(selectedModelType));
		Transform attack3 = particlePool.Spawn(ParticleData.Instance.GetAttack3(selectedModelType));
		Transform shield = particlePool.Spawn(ParticleData.Instance.GetShield(selectedModelType));
		Transform born = particlePool.Spawn("LuoDi");
		Transform goldGet = particlePool.Spawn("C_JB");
		Transform scoreGet = particlePool.Spawn("C_JF");
		Transform speedUp = particlePool.Spawn("JiaSu_Pao");
		Transform speedUpRoll = particlePool.Spawn("JiaSu_Zhuan");
		Transform magnet = particlePool.Spawn("XiFu");
		Transform goldGetMuch = particlePool.Spawn("C_D_JB");
		Transform silverGet = particlePool.Spawn("C_YB");
		Transform scoreGetMuch = particlePool.Spawn("C_D_JF");
		Transform twiceJump = particlePool.Spawn("Tiao_02"); 
		Transform dust = particlePool.Spawn("HuiChen_FX");
		Transform speedUpSlide = particlePool.Spawn("JiaSu_Chan");
		Transform restorePower = particlePool.Spawn("HuiFu_TiLi");
		Transform beAttack = particlePool.Spawn("NPC_BaoDian");
		Transform dead = particlePool.Spawn("Role_Death_FX");
		Transform fly = particlePool.Spawn("SuDu_BJ_FX");
        Transform bigger = particlePool.Spawn("BianShen_C");
        Transform flyLight = particlePool.Spawn("FeiXing_FX");
		attack1.SetParent(transform);
		attack2.SetParent(transform);
		attack3.SetParent(transform);
		shield.SetParent(transform);
		goldGet.SetParent(transform);
		scoreGet.SetParent(transform);
		speedUp.SetParent(transform);
		speedUpRoll.SetParent(transform);
		magnet.SetParent(transform);
		goldGetMuch.SetParent(transform);
		silverGet.SetParent(transform);
		scoreGetMuch.SetParent(transform);
		twiceJump.SetParent(transform);
		speedUpSlide.SetParent(transform);
		restorePower.SetParent(transform);
		beAttack.SetParent(transform);
		dead.SetParent(transform);
		fly.SetParent(transform);
		bigger.SetParent(transform);
		flyLight.SetParent (transform);
		goldGet.localPosition = new Vector3 (0, 0, -0.6f);
		scoreGet.localPosition = new Vector3 (0, 0, -0.6f);
		magnet.localPosition = new Vector3 (0.6f, -0.6f, -0.6f);
		shield.localPosition = new Vector3 (0.9f, 0.5f, 0);
		beAttack.localPosition = new Vector3 (2.0f, 3f, 0);
		speedUp.localPosition = new Vector3 (0.4f, 0.3f, 0);
		bigger.localPosition = new Vector3 (-1.1f, 3.2f, 0);
		flyLight.localRotation = Quaternion.Euler (new Vector3 (0, 0, -90f));
		flyLight.localPosition = new Vector3 (0.6f, 3.3f, 0);
		attack1Particle = attack1.GetComponent<ParticleSystem>();
		attack2Particle = attack2.GetComponent<ParticleSystem>();
		attack3Particle = attack3.GetComponent<ParticleSystem>();
		shieldParticle = shield.GetComponent<ParticleSystem>();
		bornParticle = born.GetComponent<ParticleSystem>();
		getGoldParticle = goldGet.GetComponent<ParticleSystem>();
		getScoreParticle = scoreGet.GetComponent<ParticleSystem>();
		speedUpParticle = speedUp.GetComponent<ParticleSystem>();
		speedUpRollParticle = speedUpRoll.GetComponent<ParticleSystem>();
		magnetParticle = magnet.GetComponent<ParticleSystem>();
		getBigGoldParticle = goldGetMuch.GetComponent<ParticleSystem>();
		getSilverParticle = silverGet.GetComponent<ParticleSystem>();
		getBigScoreParticle = scoreGetMuch.GetComponent<ParticleSystem>();
		twiceJumpParticle = twiceJump.GetComponent<ParticleSystem>();
		dustParticle = dust.GetComponent<ParticleSystem>();
		speedUpSlideParticle = speedUpSlide.GetComponent<ParticleSystem>();
		restorePowerParticle = restorePower.GetComponent<ParticleSystem>();
		beAttackParticle = beAttack.GetComponent<ParticleSystem>();
		deadParticle = dead.GetComponent<ParticleSystem>();
		flyParticle = fly.GetComponent<ParticleSystem>();
		biggerParticle = bigger.GetComponent<ParticleSystem>();
        flySpeedUpParticle = flyLight.GetComponent<ParticleSystem>();

        // The gold, score, silver, dust and hit effects stay active and are only played, while the
        // others are shown on demand.
        shieldParticle.gameObject.SetActive(false);
        speedUpParticle.gameObject.SetActive(false);
		speedUpRollParticle.gameObject.SetActive(false);
        magnetParticle.gameObject.SetActive(false);
        bornParticle.gameObject.SetActive(false);
        twiceJumpParticle.gameObject.SetActive(false);
        speedUpSlideParticle.gameObject.SetActive(false);
        deadParticle.gameObject.SetActive(false);
        flyParticle.gameObject.SetActive(false);
        biggerParticle.gameObject.SetActive(false);
		restorePowerParticle.gameObject.SetActive (false);
		attack1Particle.gameObject.SetActive (false);
		attack2Particle.gameObject.SetActive (false);
		attack3Particle.gameObject.SetActive (false);
        getBigGoldParticle.gameObject.SetActive(false);
		getBigScoreParticle.gameObject.SetActive(false);
        flySpeedUpParticle.gameObject.SetActive(false);
	}

    /// <summary>
    /// Spawns new attack effects for the relay model, placed at the player's origin and left hidden
    /// until played.
    /// </summary>
    void RefreshPlayerParticle(int modelType) {
        Transform attack1 = particlePool.Spawn(ParticleData.Instance.GetAttack1(modelType));
        Transform attack2 = particlePool.Spawn(ParticleData.Instance.GetAttack2(modelType));
        Transform attack3 = particlePool.Spawn(ParticleData.Instance.GetAttack3(modelType));
        attack1.SetParent(transform);
        attack2.SetParent(transform);
        attack3.SetParent(transform);
        attack1.localPosition = Vector3.zero;
        attack2.localPosition = Vector3.zero;
        attack3.localPosition = Vector3.zero;
        attack1Particle = attack1.GetComponent<ParticleSystem>();
        attack2Particle = attack2.GetComponent<ParticleSystem>();
        attack3Particle = attack3.GetComponent<ParticleSystem>();
        attack1Particle.gameObject.SetActive (false);
        attack2Particle.gameObject.SetActive (false);
        attack3Particle.gameObject.SetActive (false);
    }

	public void PlayBeAttackParticle() {
		beAttackParticle.Play();
	}

	public void PlayRestorePowerParticle() {
		restorePowerParticle.gameObject.SetActive(true);
		restorePowerParticle.Play();
		StartCoroutine (HideParticle(restorePowerParticle, 1.5f));
	}

	public void PlaySpeedUpSlideParticle(bool isPlay) {
		speedUpSlideParticle.gameObject.SetActive(isPlay);
		if (isPlay) {
			speedUpSlideParticle.Play();
		}
	}

	public void PlayDustParticle() {
        dustParticle.transform.position = transform.position;
		dustParticle.Play();
	}

    /// <summary>
    /// The 1 s hide timer is started even when isPlay is false.
    /// </summary>
    public void PlayTwiceJumpParticle(bool isPlay) {
        twiceJumpParticle.gameObject.SetActive(isPlay);
        if (isPlay) {
            twiceJumpParticle.Play();
        }
        StartCoroutine(HideParticle(twiceJumpParticle, 1f));
	}

	public void PlayGetBigGoldParticle() {
        // Stopping the pending hide first means repeated pickups keep the effect shown until 1 s
        // after the last one.
        StopCoroutine("HideBigGoldParticle");
        getBigGoldParticle.gameObject.SetActive(true);
		getBigGoldParticle.Play();
        StartCoroutine("HideBigGoldParticle");
    }

	IEnumerator HideBigGoldParticle() {
		yield return new WaitForSeconds(1);
		getBigGoldParticle.gameObject.SetActive(false);
	}

	public void PlayGetSilverParticle() {
		getSilverParticle.Play();
	}

	public void PlayGetBigScoreParticle() {
        StopCoroutine("HideBigScoreParticle");
        getBigScoreParticle.gameObject.SetActive(true);
		getBigScoreParticle.Play();
        StartCoroutine("HideBigScoreParticle");
    }	

    IEnumerator HideBigScoreParticle() {
		yield return new WaitForSeconds(1);
		getBigScoreParticle.gameObject.SetActive(false);
	}

    public void PlayAttack1Particle() {
		attack1Particle.gameObject.SetActive(true);
		attack1Particle.Play ();
    }

	IEnumerator HideAttack1Particle() {
		yield return new WaitForSeconds(2);
		attack1Particle.gameObject.SetActive(false);
	}

	public void PlayAttack2Particle() {
		attack2Particle.gameObject.SetActive(true);
		attack2Particle.Play ();
	}

	IEnumerator HideAttack2Particle() {
		yield return new WaitForSeconds(2);
		attack2Particle.gameObject.SetActive(false);
	}

	public void PlayAttack3Particle() {
		attack3Particle.gameObject.SetActive(true);
		attack3Particle.Play ();
	}

	IEnumerator HideAttack3Particle() {
		yield return new WaitForSeconds(2);
		attack3Particle.gameObject.SetActive(false);
	}

	public void PlayGetGoldParticle() {
		if (getGoldParticle != null) {
			getGoldParticle.Play ();
		}
	}

	public void PlayGetScoreParticle() {
		if (getScoreParticle != null) {
			getScoreParticle.Play ();
		}
	}

	public void ShieldParticle(bool isPlay) {
		shieldParticle.gameObject.SetActive(isPlay);
		if (isPlay) {
			shieldParticle.Play();
        }
	}
   
	void FlyParticle(bool isPlay) {
		flyParticle.gameObject.SetActive(isPlay);
        flySpeedUpParticle.gameObject.SetActive(isPlay);
        if (isPlay) {
			flyParticle.Play();
            flySpeedUpParticle.Play();
        }
	}

    void SpeedUpParticle(bool isPlay) {
        speedUpParticle.gameObject.SetActive(isPlay);
        if (isPlay) {
            speedUpParticle.Play();
        }
    }

	public void SpeedUpRollParticle(bool isPlay) {
		speedUpRollParticle.gameObject.SetActive(isPlay);
		if (isPlay) {
			speedUpRollParticle.Play();
		}
	}

	void MagnetParticle(bool isPlay) {
        magnetParticle.gameObject.SetActive(isPlay);
        if (isPlay) {
            magnetParticle.Play();
        }
	}

    void BornParticle(bool isPlay) {
        bornParticle.gameObject.SetActive(isPlay);
        if (isPlay) {
            bornParticle.Play();
        }
    }

    void DeadParticle(bool isPlay) {
        deadParticle.gameObject.SetActive(isPlay);
        if (isPlay) {
            deadParticle.Play();
        }
    }

	/// <summary>
	/// Stops the effect and hides it after time seconds of scaled time.
	/// </summary>
	IEnumerator HideParticle(ParticleSystem par, float time) {
		yield return new WaitForSeconds(time);
		par.Stop();
		par.gameObject.SetActive(false);
	}

    public void PlayBiggerParticle(bool isPlay = true) {
        biggerParticle.gameObject.SetActive(isPlay);
        if (isPlay) {
            biggerParticle.Play();
        } else {
            biggerParticle.Stop();
        }
    }

    /**
     * for ui touch
     */


    public void BtnDownJump() {
        // Presses are ignored while paused or during the tutorial. Update handles them later, so
        // presses before the next Update merge into one.
        if (GameData.Instance.IsPause || isNewPlayerGuide) {
            return;
        }
        isTouchJump = true;
    }

    public void BtnDownAttack() {
        if (GameData.Instance.IsPause || isNewPlayerGuide) {
            return;
        }
        isTouchAttack = true;
    }

    public void PauseGame()
    {
        // Slows the animator to a near-zero speed; ResumeGame sets it back to 1.
        animatorManager.SetSpeed(0.001f);
    }

    public void ResumeGame()
    {
        animatorManager.SetSpeed(1f);
    }
}
