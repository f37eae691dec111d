/*
 * Drives the bear's needs for one session. On Init it applies the decay owed for the time since
 * the last saved exit, copies the saved friendship, feel, eat and sleep values into the bear's
 * BearParams, then starts a coroutine that keeps draining them every five seconds.
 * SaveDataManager.BearData holds the stored values; SetCurrentParams and AddFriendShipPoint copy
 * them into BearParams and refresh the UI, and the attack checks read BearParams. Feeding,
 * stroking and light switching come in through EatFood, Pet and SwitchSleepState, which hand state
 * changes to BearStateManager and attacks to BearAttackManager. Init must run before anything
 * reads bearParams or bearAnimator, since both are fetched there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BearManager : Singleton<BearManager>, ManagerBase
{
	private bool isInitFinished = false;
	public static bool isTachable = true;

	/// <summary>
	/// Stats are compared on a 0-to-1 scale; friendship at or above 1 makes every attack and death
	/// check below return false.
	/// </summary>
	public const float maxFriendShipValue = 1f;
	public const float maxFeelValue = 1f;
	public const float maxSleepValue = 1f;
	public const float maxEatValue = 1f;

	public const float eatingTimeSpan = 2.5f;
	public const float sleepTimeSpan = 3.5f;
	public const float attackTimeSpan = 6f;
	public const float growlTimeSpan = 2.5f;

	/// <summary>
	/// Petting is counted per call, so feel changes only in batches of callByStrokeTimes strokes,
	/// and friendship only in batches of callByFriendShipForStrokeTimes.
	/// </summary>
	public const float feelValueByStroke = 0.001f;
	public const int callByStrokeTimes = 30;
	private int counterForStroke = 0;
	public const int callByFriendShipForStrokeTimes = 100;
	private int counterFriendShipForStroke = 0;

	/// <summary>
	/// Seconds between decay ticks; the three decrease values below are applied once per tick, both
	/// live and when catching up offline.
	/// </summary>
	public const float decreaseTime = 5f;
	public const float decreaseEatByMinite = 0.0027f;
	public const float decreaseFeelByMinite = 0.0055f;
	public const float decreaseSleepByMinite = 0.00185f;
	public const float addStrokeFriendShipPoints = 0.004f;
	public const float addCleanUpFriendShipPoints = 0.004f;

	/// <summary>
	/// One day in seconds, measured from the saved exit time.
	/// </summary>
	public const float deathTimeSpan = 24*60*60;
	/// <summary>
	/// A comeback attack needs all three stats at or below 0.01 at the same time.
	/// </summary>
	public const float attackableHungerForComeBack = 0.01f;
	public const float attackableSleepingForComeBack = 0.01f;
	public const float attackableFeelingForComeBack = 0.01f;
	public const float damageForComeBackAttack = 0.5f;

	/// <summary>
	/// For a timed attack, one stat must be at or below 0.2 and its limit in seconds must have
	/// passed since comeBackTime.
	/// </summary>
	public const float attackableHungerInTime = 0.2f;
	public const float attackableSleepingInTime = 0.2f;
	public const float attackableFeelingInTime = 0.2f;
	public const float damageForTimeLimitAttack = 0.3f;
	public const float attackableFeeling = 0.35f;
	public const int attackableHungerTimeLimit = 15;
	public const int attackableSleepingTimeLimit = 25;
	public const int attackableFeelingTimeLimit = 20;

	public const float attackInterval = 60f;
	public const float attackTapTime = 0.2f;
	public const float barkTimeSpan = 1.5f;
	public const float standingTime = 1.5f;
	public const int rightHandAttackDamage = 45;
	public const int leftHandAttackDamage = 55;
	public const int biteAttackDamage = 35;
	public const float standingPositionZ = 0.5f;

	public const float switchIdleAnimationVaule = 0.25f;

	public const float pianoPositionZ = -0.5f;

	public Vector3 visitStandingPosition;
	/// <summary>
	/// Time.time at which the timed-attack clock last restarted; Init and every timed attack that
	/// fires reset it.
	/// </summary>
	private float comeBackTime = 0f;
	public float lastAttackTime = 0f;

	public GameObject groundParticles;

	private BearParams bearParams;
	private IEnumerator decreaseTimer;

	public Animator bearAnimator;

	public void Init()
	{
		bearParams = Singleton<GameManager>.Instance.bear.GetComponent<BearParams>();
		bearAnimator = Singleton<GameManager>.Instance.bear.GetComponent<Animator>();

		// Offline decay must run before SetCurrentParams so the bear and the UI start from the
		// caught-up values.
		float pastTime = GetPastTime();
		DecreaseBearParams(pastTime);
		SetCurrentParams();

		// Stopping the earlier coroutine stops a repeated Init from running two decay loops, which
		// would drain the stats at double speed.
		if (decreaseTimer != null)
		{
			StopCoroutine(decreaseTimer);
		}
		// Resets the in-session attack clock before the timer's first tick, so the timed attacks
		// need their 15/20/25 second grace periods measured from this point.
		comeBackTime = Time.time;
		decreaseTimer = DecreaseBearParams();
		StartCoroutine(decreaseTimer);

		// Clothes are shown only once the game has been completed, and hidden otherwise.
		bool isComplete = SaveDataManager.CommonData.GetCompleteGame();
		if (isComplete)
		{
			WearClothes(true);
		}
		else
		{
			WearClothes(false);
		}
	}

	public bool GetInitFinished()
	{
		return isInitFinished;
	}

	public void InitFinished()
	{
		isInitFinished = true;
		Debug.Log("initialized " + GetType().Name);
	}

	/// <summary>
	/// The comeback check runs first, and the timed check is reached only when it fails; that timed
	/// check can change the attack state and restart the clock as a side effect.
	/// </summary>
	public bool IsAttack()
	{
		if (IsComeBackAttack())
		{
			return true;
		}
		if (IsTimeLimitAttack())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Example: returning 90000 seconds after the saved exit gives a past time above 86400, so this
	/// returns true if friendship is below 1 and the tutorial is done.
	/// </summary>
	public bool IsComeBackDeath()
	{
		if (Singleton<GameManager>.Instance.bear.petParams.friendship >= BearManager.maxFriendShipValue)
		{
			return false;
		}

		if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial())
		{
			return false;
		}

		float pastTime = GetPastTime();
		if (pastTime > BearManager.deathTimeSpan)
		{
			Debug.Log("IsComeBackDeath is true");
			return true;
		}

		return false;
	}

	public bool IsComeBackAttack()
	{
		if (Singleton<GameManager>.Instance.bear.petParams.friendship >= BearManager.maxFriendShipValue)
		{
			return false;
		}

		if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial())
		{
			return false;
		}

		if (bearParams.eat <= BearManager.attackableHungerForComeBack && bearParams.sleep <= BearManager.attackableSleepingForComeBack && bearParams.feel <= BearManager.attackableFeelingForComeBack)
		{
			Debug.Log("IsComeBackAttack is true");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlike the other checks this one ignores the tutorial, so it can fire during it; when it
	/// returns true it also records Feeling as the attack state.
	/// </summary>
	public bool IsFeelAttack()
	{
		if (Singleton<GameManager>.Instance.bear.petParams.friendship >= BearManager.maxFriendShipValue)
		{
			return false;
		}

		if (bearParams.feel <= BearManager.attackableFeeling)
		{
			Singleton<BearStateManager>.Instance.ChangeAttackState(BearState.CurrentBearAttackState.Feeling);
			Debug.Log("IsFeelAttack is true");
			return true;
		}
		return false;
	}

	public bool IsTimeLimitAttack()
	{
		if (Singleton<GameManager>.Instance.bear.petParams.friendship >= BearManager.maxFriendShipValue)
		{
			return false;
		}

		if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial())
		{
			return false;
		}

		if (RewardManager.isAdPlaying)
		{
			return false;
		}

		// No timed attack is raised while the player is in hospital or dead.
		if (Singleton<PlayerStateMangaer>.Instance.CurrentState() != PlayerState.CurrentPlayerState.BeInHospital
			&& Singleton<PlayerStateMangaer>.Instance.CurrentState() != PlayerState.CurrentPlayerState.Death)
		{
			float pastTime = Time.time - comeBackTime;
			// Hunger is checked first, then sleep, then feel, so a bear that is both hungry and
			// sleepy 30 seconds in attacks for hunger; the first match restarts the clock, so the
			// next timed attack needs a fresh grace period.
			if (pastTime > BearManager.attackableHungerTimeLimit && bearParams.eat <= BearManager.attackableHungerInTime)
			{
				Debug.Log("attackableHungerInTime is true");
				Singleton<BearStateManager>.Instance.ChangeAttackState(BearState.CurrentBearAttackState.Hungry);
				comeBackTime = Time.time;
				return true;
			}
			if (pastTime > BearManager.attackableSleepingTimeLimit && bearParams.sleep <= BearManager.attackableSleepingInTime)
			{
				Debug.Log("attackableSleepingInTime is true");
				Singleton<BearStateManager>.Instance.ChangeAttackState(BearState.CurrentBearAttackState.Sleep);
				comeBackTime = Time.time;
				return true;
			}
			if (pastTime > BearManager.attackableFeelingTimeLimit && bearParams.feel <= BearManager.attackableFeelingInTime)
			{
				Debug.Log("attackableFeelingInTime is true");
				Singleton<BearStateManager>.Instance.ChangeAttackState(BearState.CurrentBearAttackState.Feeling);
				comeBackTime = Time.time;
				return true;
			}
		}
		return false;
	}

	public void EatFood()
	{
		// Food is eaten only while eat is below 0.95; a fuller bear just looks at it.
		if (Singleton<GameManager>.Instance.bear.petParams.eat < BearManager.maxEatValue - 0.05f)
		{
			Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Eat);
			SwitchIdleAction();
		}
		else
		{
			Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.LookAt);
		}
	}

	public void Pet()
	{
		if (RoomManager.isLighting)
		{
			// The counter passes 30 only on the 32nd call, so feel rises by 30 × 0.001 = 0.03 once
			// every 32 stroke calls, and then the counter restarts.
			if (counterForStroke > BearManager.callByStrokeTimes)
			{
				Singleton<GameManager>.Instance.bear.petParams.AddPet(BearManager.callByStrokeTimes);
				SaveDataManager.BearData.AddCurrentFeel(BearManager.callByStrokeTimes * BearManager.feelValueByStroke);
				Singleton<GameUIManager>.Instance.SetFeel();
				counterForStroke = 0;
				// If IsFeelAttack reports feel at or below 0.35, the stroke provokes an attack
				// instead of the pet reaction; before tutorial step Done3 the tutorial attack runs
				// and its finger pointer is removed.
				if (IsFeelAttack())
				{
					if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial() && Singleton<TutorialManager>.Instance.currentDoneSteps < TutorialManager.Steps.Done3)
					{
						if (TutorialSteps03.fingerPointer != null)
						{
							Destroy(TutorialSteps03.fingerPointer);
						}
						StartCoroutine(Singleton<BearAttackManager>.Instance.TutorialStep03Attack());
					}
					else
					{
						StartCoroutine(Singleton<BearAttackManager>.Instance.PetAttackBack());
					}
				}
				else
				{
					Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Pet);
				}
			}
			else
			{
				counterForStroke++;
			}

			// Stroking earns friendship only while feel is below full; 0.004 is added on every
			// 102nd qualifying call, and each of those is also counted as a petting for the
			// results.
			if (bearParams.feel < BearManager.maxFeelValue)
			{
				if (counterFriendShipForStroke > BearManager.callByFriendShipForStrokeTimes)
				{
					AddFriendShipPoint(BearManager.addStrokeFriendShipPoints);
					counterFriendShipForStroke = 0;
					Singleton<ResultManager>.Instance.AddNumberPetting();
				}
				else
				{
					counterFriendShipForStroke++;
				}
			}
		}
	}

	/// <summary>
	/// Endless loop with one tick every decreaseTime seconds: feel and eat always fall, while sleep
	/// falls with the lights on and recovers by the same amount with them off.
	/// </summary>
	private IEnumerator DecreaseBearParams()
	{
		while(true)
		{
			SaveDataManager.BearData.AddCurrentFeel(-BearManager.decreaseFeelByMinite);
			SaveDataManager.BearData.AddCurrentEat(-BearManager.decreaseEatByMinite);


			int sleepSign = RoomManager.isLighting ? -1 : 1;
			SaveDataManager.BearData.AddCurrentSleep(sleepSign * BearManager.decreaseSleepByMinite);
			SwitchIdleAction();
			SetCurrentParams();

			// A timed attack starts only while the bear is idle and its state manager is ready;
			// IsTimeLimitAttack is evaluated last, so its clock reset happens only when the other
			// two conditions hold.
			if (
				Singleton<BearStateManager>.Instance.GetInitFinished()
				&& Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Idle
				&& IsTimeLimitAttack()
				)
			{
				StartCoroutine(Singleton<BearAttackManager>.Instance.HugryAttack());

				// IsTimeLimitAttack has just recorded which need triggered, so the gauge warning
				// shakes for that need.
				BearState.CurrentBearAttackState nextAttackState = Singleton<BearStateManager>.Instance.CurrentAttackState();
				Singleton<GameUIManager>.Instance.WarningShakeGauge(nextAttackState);
			}

			yield return new WaitForSeconds(BearManager.decreaseTime);
		}
	}

	/// <summary>
	/// Offline catch-up applies pastSeconds / 5 ticks of decay at once; for example, 3600 seconds
	/// gives 720 ticks, so eat drops by 720 × 0.0027 = 1.944. The direction of the sleep change
	/// comes from the saved sleeping flag, not from the lights.
	/// </summary>
	private void DecreaseBearParams(float pastSeconds)
	{
		SaveDataManager.BearData.AddCurrentFeel(-BearManager.decreaseFeelByMinite*pastSeconds/BearManager.decreaseTime);
		SaveDataManager.BearData.AddCurrentEat(-BearManager.decreaseEatByMinite*pastSeconds/BearManager.decreaseTime);

		bool isSleeping = SaveDataManager.BearData.GetIsSleeping();
		int isSleepingInt = isSleeping == true ? 1 : -1;
		SaveDataManager.BearData.AddCurrentSleep(isSleepingInt*BearManager.decreaseSleepByMinite*pastSeconds/BearManager.decreaseTime);
	}

	public static float GetPastTime()
	{
		long dateTimeTicks = System.DateTime.Now.Ticks;
		long lastExitTime = SaveDataManager.GetLastExitTime();
		// Ticks are 100 ns each, and the long division keeps only whole seconds, so 2.5 seconds
		// reads as 2.
		float pastTime = (dateTimeTicks - lastExitTime) / 10000000;

		return pastTime;
	}

	public void SetCurrentParams()
	{
		float friendShip = SaveDataManager.BearData.GetCurrentFriendShip();
		float feel = SaveDataManager.BearData.GetCurrentFeel();
		float eat = SaveDataManager.BearData.GetCurrentEat();
		float sleep = SaveDataManager.BearData.GetCurrentSleep();

		bearParams.friendship = friendShip;
		bearParams.feel = feel;
		bearParams.eat = eat;
		bearParams.sleep = sleep;

		Singleton<GameUIManager>.Instance.SetAllParams();
	}

	/// <summary>
	/// The value is added in the save data and then read back, so the bear and the UI show the
	/// stored result.
	/// </summary>
	public void AddFriendShipPoint(float friendPoints)
	{
		SaveDataManager.BearData.AddCurrentFriendShip(friendPoints);

		float currentFriendShip = SaveDataManager.BearData.GetCurrentFriendShip();
        bearParams.friendship = currentFriendShip;
		Singleton<GameUIManager>.Instance.SetFriendShip();
        
		SoundManager.Instance.PlaySE(SoundManager.SE.FriendShipCollect);

		// The collect sound plays for any change, but the heart effect plays only for gains.
		if (friendPoints > 0f){
			Singleton<GameUIManager>.Instance.HeartExp();
		}
		
		// Completion is handled once: the saved complete flag is set right away, so later calls,
		// and the analytics check below, skip it.
		if (currentFriendShip >= BearManager.maxFriendShipValue && !SaveDataManager.CommonData.GetCompleteGame())
		{
			StartCoroutine(Singleton<GameManager>.Instance.PlayCompleteTimeline());
            SaveDataManager.CommonData.SetCompleteGame(true);
			Singleton<ResultManager>.Instance.SetResult();
			Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Ending);
		}

		// Friendship is scaled to 0–100 for unlock thresholds, so 0.5 meets a threshold of 50.
		// AddNewOwnToys runs only while the item is not yet owned; AddOwnToys runs on every
		// qualifying call.
		if (currentFriendShip * 100 >= Singleton<ItemManager>.Instance.unlockItems[(int)ItemManager.ItemID.Item02].unlockFriendShip)
		{
			if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item02))
			{
				SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item02);
			}
			SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item02);
		}
		if (currentFriendShip * 100 >= Singleton<ItemManager>.Instance.unlockItems[(int)ItemManager.ItemID.Item03].unlockFriendShip)
		{
			if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item03))
			{
				SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item03);
			}
			SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item03);
		}

		if (currentFriendShip <= BearManager.maxFriendShipValue && !SaveDataManager.CommonData.GetCompleteGame())
		{
			AnalyticsManager.FriendShip();
		}
	}

	/// <summary>
	/// Cubic Bézier from the bear, bent by its up direction, to the friendship gauge; t runs from 0
	/// at the bear to 1 at the gauge.
	/// </summary>
	private Vector3 GetBezierPosition(float t)
	{
		var bear = Singleton<GameManager>.Instance.bear.transform;
		RectTransform rect = Singleton<GameUIManager>.Instance.friendShipGauge.rectTransform();

		//頂点0の位置
		Vector3 p0 = bear.position;
		//制御点0の位置
		Vector3 p1 = p0 + bear.up;
		//頂点1の位置
		Vector3 p3 = rect.position;
		//制御点1の位置
		Vector3 p2 = p3 - -rect.up;

		return Mathf.Pow(1 - t, 3) * p0 + 3 * Mathf.Pow(1 - t, 2) * t * p1 + 3 * (1 - t) * Mathf.Pow(t, 2) * p2 + Mathf.Pow(t, 3) * p3;
	}

	public void SwitchIdleAction()
	{
		// Only an idle bear changes its idle animation; hunger at or below 0.25 takes precedence
		// over sleepiness, so when both are low the bear shows Hungry.
		if (Singleton<BearStateManager>.Instance.GetInitFinished() && Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Idle)
		{
			float currentEat = SaveDataManager.BearData.GetCurrentEat();
			float currentSleep = SaveDataManager.BearData.GetCurrentSleep();

			if (currentEat <= switchIdleAnimationVaule)
			{
				bearAnimator.SetBool("Hungry", true);
				bearAnimator.SetBool("Yawn", false);
			}
			else if (currentSleep <= switchIdleAnimationVaule) {
				bearAnimator.SetBool("Yawn", true);
				bearAnimator.SetBool("Hungry", false);
			}
			else 
			{
				bearAnimator.SetBool("Yawn", false);
				bearAnimator.SetBool("Hungry", false);
			}
		}
	}

	public void SwitchSleepState()
	{
		// With the lights off, the bear goes to sleep only when sleep is below 0.8 and it is not
		// already sleeping; the UI locks for 3.5 seconds, and an interstitial ad wait starts once
		// the tutorial is finished.
		if (RoomManager.isLighting == false)
		{
			if(Singleton<GameManager>.Instance.bear.petParams.sleep < BearManager.maxSleepValue - 0.2f && Singleton<BearStateManager>.Instance.CurrentState() != BearState.CurrentBearState.Sleeping)
			{
				StartCoroutine(Singleton<GameUIManager>.Instance.UILock(BearManager.sleepTimeSpan));
				SaveDataManager.BearData.SetIsSleeping(true);
				Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Sleep);
				if (SaveDataManager.CommonData.GetTutorialFinished())
				{
					StartCoroutine(Singleton<GameManager>.Instance.WaitForInterstitialAd(RewardManager.waitForInterstitialTime));
				}
			}
		}
		else
		{
			// With the lights on, a sleeping bear wakes only when the player is in the Default
			// state; the saved flag is cleared either way, so offline time afterwards counts as
			// sleep decay.
			if(Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Sleeping || Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Sleep)
			{
				if(Singleton<PlayerStateMangaer>.Instance.CurrentState() == PlayerState.CurrentPlayerState.Default)
				{
					Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);
					StartCoroutine(Singleton<GameUIManager>.Instance.UILock(BearManager.sleepTimeSpan));
				}
			}
			Singleton<BearManager>.Instance.SwitchIdleAction();
			SaveDataManager.BearData.SetIsSleeping(false);
		}
	}

	public void GroundParticle(float zPos = -1f)
	{
		// Keeps the prefab's x and y and places the copy at zPos, which is -1 unless given.
		Vector3 particlePos = new Vector3(
			Singleton<BearManager>.Instance.groundParticles.transform.position.x,
			Singleton<BearManager>.Instance.groundParticles.transform.position.y,
			zPos);
		UnityEngine.Object.Instantiate(
			Singleton<BearManager>.Instance.groundParticles,
			particlePos,
			Quaternion.identity);
	}

	public void WearClothes(bool isWear)
	{
		Bear bear = Singleton<GameManager>.Instance.bear.GetComponent<Bear>();
		for (int i = 0; i < bear.clothes.Length; i++)
		{
			bear.clothes[i].SetActive(isWear);
		}
	}
}
