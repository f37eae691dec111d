/*
 * Drives the bear's behaviour through a MonsterLove state machine keyed by
 * BearState.CurrentBearState. Init binds this object's Name_Enter, Name_Update and Name_Exit
 * methods and picks the first state, and after that ChangeState or the coroutines switch states.
 * Most Enter methods store their Animator bool in the shared animatorHash and call Enable, and the
 * matching Exit calls Disable, so the hash must still name that state when Exit runs. Other
 * callbacks play sounds, move the bear transform, lock the UI, grant eating rewards or advance the
 * tutorial.
 */
using MonsterLove.StateMachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BearStateManager : Singleton<BearStateManager>, ManagerBase
{
    /// <summary>
    /// Public static so other classes can poll progress without the singleton: Run_Update keeps it
    /// true while the bear is still above the stop position and clears it on arrival.
    /// </summary>
    public static bool isRunning = false;
    public static bool isRunBack = false;
    /// <summary>
    /// True from the start of an animation coroutine below until its wait ends; if a coroutine is
    /// stopped early, the lines that clear it never run.
    /// </summary>
    public static bool isAnimationPlaying = false;
    /// <summary>
    /// Taken from the bear GameObject in Init and used for Play and the waits; Enable and Disable
    /// go through BearManager's animator instead.
    /// </summary>
    Animator bearAnimator;
    /// <summary>
    /// Null until Init runs, so ChangeState, CurrentState and the coroutines must not be called
    /// before Init.
    /// </summary>
    StateMachine<BearState.CurrentBearState> fsm;

    /// <summary>
    /// Animator bool of the current state, shared by all callbacks; whichever method assigned it
    /// last decides which bool Enable and Disable set.
    /// </summary>
    int animatorHash;

    /// <summary>
    /// Serialized copy for the Inspector; the coroutines assign it only after fsm.ChangeState
    /// returns.
    /// </summary>
    [SerializeField] BearState.CurrentBearState currentBearState;
    /// <summary>
    /// Attack sub-state kept apart from the machine; it changes only through ChangeAttackState and
    /// runs no callbacks.
    /// </summary>
    [SerializeField] BearState.CurrentBearAttackState currentAttackBearState;

    /// <summary>
    /// Time.time stamps taken on entering Eat and Sleep and compared against BearManager spans in
    /// the Update callbacks.
    /// </summary>
    float eatingTime;
    float sleepTransitionTime;
    float standingTime;

    bool isInitFinished;

    /// <summary>
    /// Sets the bool named by animatorHash on BearManager's animator, and does nothing when that
    /// animator is null.
    /// </summary>
    public void Enable()
    {
        if(Singleton<BearManager>.Instance.bearAnimator != null)
            Singleton<BearManager>.Instance.bearAnimator.SetBool(animatorHash,true);
    }
    /// <summary>
    /// Clears the same bool that Enable sets, so animatorHash must still hold the exiting state's
    /// hash.
    /// </summary>
    public void Disable()
    {
        if (Singleton<BearManager>.Instance.bearAnimator != null)
            Singleton<BearManager>.Instance.bearAnimator.SetBool(animatorHash, false);
    }
    #region Attack
    void Attack_Enter()
    {
        animatorHash = Animator.StringToHash("Attack");
        Enable();
    }
    void Attack_Exit()
    {
        Disable();
    }
    #endregion
    #region Bark
    void Bark_Enter()
    {
        // Bark sets no animator bool; it only starts the UILock coroutine with 6 seconds and plays
        // the bark sound.
        StartCoroutine(Singleton<GameUIManager>.Instance.UILock(6f));
        SoundManager.Instance.PlaySE(SoundManager.SE.Bark);
    }
    #endregion
    #region Eat
    void Eat_Enter()
    {
        // Eat is played directly instead of through Enable; the coroutine waits for the clip and
        // then moves to Idle, and that transition runs Eat_Exit.
        animatorHash = Animator.StringToHash("Eat");
        StartCoroutine(Singleton<GameUIManager>.Instance.UILock(BearManager.eatingTimeSpan));
        eatingTime = Time.time;
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationAndStateChange(animatorHash, BearState.CurrentBearState.Idle));
    }

    void Eat_Update()
    {
        // Once eatingTimeSpan has passed since entry, the food object is destroyed; the check
        // repeats every frame until the state is left.
        if(Time.time - eatingTime >= BearManager.eatingTimeSpan)
        {
            Destroy(Singleton<FoodManager>.Instance.food);
        }
    }
    void Eat_Exit()
    {
        // Rewards are found by casting currentFoodID to an index, so both food tables need an
        // entry for every ID. They are granted on leaving Eat, whatever state follows.
        Singleton<BearManager>.Instance.AddFriendShipPoint(Singleton<FoodManager>.Instance.friendShipPointByFoods[(int)(Singleton<FoodManager>.Instance.currentFoodID)]);
        SaveDataManager.BearData.AddCurrentEat(Singleton<FoodManager>.Instance.eatPointByItems[(int)Singleton<FoodManager>.Instance.currentFoodID]);
        Singleton<BearManager>.Instance.SetCurrentParams();
        Singleton<GameUIManager>.Instance.SetEat();
        // Before Done2, the step advances only after TutorialSteps02 has counted down its food
        // clicks: from 3, the third click brings eatTimesCount to 0, and the next Eat exit calls
        // NextStep.
        if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial())
        {
            if (Singleton<TutorialManager>.Instance.currentDoneSteps < TutorialManager.Steps.Done2)
            {
                if(TutorialSteps02.eatTimesCount <= 0)
                {
                    Singleton<TutorialManager>.Instance.NextStep();
                }
            }
        }
        Disable();
    }
    #endregion
    #region Growl
    void Growl_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Growl);
        animatorHash = Animator.StringToHash("Growl");
        Debug.Log("Enter Growl " + animatorHash);
        // The return to Idle is scheduled only when friendship has reached the maximum; below it,
        // no transition is started here.
        if (Singleton<GameManager>.Instance.bear.petParams.friendship >= BearManager.maxFriendShipValue)
        {
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationAndStateChange(animatorHash, BearState.CurrentBearState.Idle));
        }
        else
        {
        }
    }
    void Growl_Exit()
    {

    }
    #endregion
    #region Idle
    void Idle_Enter()
    {
        // The saved music mute setting is read again on every entry to Idle.
        SoundManager.isMuteMusic = SaveDataManager.CommonData.GetMusicMute();
        animatorHash = Animator.StringToHash("Idle");
        // Game music restarts only while the player is in the Default state, and any track that is
        // playing is stopped first.
        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() == PlayerState.CurrentPlayerState.Default)
        {
            if (SoundManager.Instance.currentMusic != SoundManager.Music.Null)
            {
                SoundManager.Instance.StopMusic();
            }
            SoundManager.Instance.PlayMusic(SoundManager.Music.Game);
        }
        Enable();
    }
    void Idle_Update()
    {

    }
    void Idle_Exit()
    {
        // Yawn and Hungry are cleared when leaving Idle so they do not carry into the next state.
        if (Singleton<BearManager>.Instance.bearAnimator != null)
        {
            Singleton<BearManager>.Instance.bearAnimator.SetBool("Yawn", false);
            Singleton<BearManager>.Instance.bearAnimator.SetBool("Hungry", false);
        }
        // Reset because PlayAnimationWithStateChange assigns the next state's hash before changing
        // state; without it, Disable would clear that state's bool instead of Idle.
        animatorHash = Animator.StringToHash("Idle");

        Disable();
    }
    #endregion
    #region LookAt
    void LookAt_Enter()
    {
        animatorHash = Animator.StringToHash("LookAt");
        // Plays LookAt, waits for it and returns to Idle; that transition runs LookAt_Exit, which
        // destroys the food.
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationAndStateChange(animatorHash, BearState.CurrentBearState.Idle));
        StartCoroutine(Singleton<GameUIManager>.Instance.UILock(2.5f));
    }

    void LookAt_Exit()
    {
        Destroy(Singleton<FoodManager>.Instance.food);
    }
    #endregion
    #region Pet
    void Pet_Enter()
    {
        animatorHash = Animator.StringToHash("Pet");
        SoundManager.Instance.PlaySE(SoundManager.SE.Pet);
        Enable();
    }

    void Pet_Exit()
    {
        Disable();
    }
    #endregion
    #region PlayWithBall
    void PlayWithBall_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Sofa);
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
    }
    void PlayWithBall_Exit()
    {

    }
    #endregion
    #region PlayWithHulaHoop
    void PlayWithHulaHoop_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
    }

    void PlayWithHulaHoop_Exit()
    {
        // The bear goes back to the world origin when this state ends.
        Singleton<GameManager>.Instance.bear.transform.position = Vector3.zero;
    }
    #endregion
    #region PlayWithKickScooter
    void PlayWithKickScooter_Enter()
    {
        // Shifts the bear to z 0.5; PlayWithKickScooter_Exit leaves the position as it is.
        Singleton<GameManager>.Instance.bear.transform.position = new Vector3(0, 0, 0.5f);
        SoundManager.Instance.PlaySE(SoundManager.SE.Bed);
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
    }
    void PlayWithKickScooter_Exit()
    {

    }
    #endregion
    #region PlayWithPiano
    void PlayWithPiano_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Sofa);
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
    }
    #endregion
    #region PlayWithTeddy
    void PlayWithTeddy_Enter()
    {
    }
    #endregion
    #region PlayWithTire
    void PlayWithTire_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
        SoundManager.Instance.PlaySE(SoundManager.SE.Bed);
    }
    #endregion
    #region PlayWithTrumpet
    void PlayWithTrumpet_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
    }
    void PlayWithTrumpet_Exit()
    {
        Singleton<GameManager>.Instance.bear.transform.position = Vector3.zero;
    }
    #endregion
    #region RightHandAttack
    void RightHandAttack_Enter()
    {
        switch (Singleton<PlayerStateMangaer>.Instance.CurrentState())
        {
            case PlayerState.CurrentPlayerState.GetAttack:
                break;
            case PlayerState.CurrentPlayerState.Death:
                break;
        }
    }
    void RightHandAttack_Exit()
    {

    }
    #endregion
    #region Run
    void Run_Enter()
    {
        isRunning = true;
        SoundManager.Instance.PlaySE(SoundManager.SE.Breath);
    }
    void Run_Update()
    {
        // Translate moves along the bear's local forward at 3 units per second (0.05 per frame at
        // 60 fps) while its world z is above stopPosition. On arrival only isRunning is cleared;
        // this method changes no state.
        if (Singleton<GameManager>.Instance.bear.transform.position.z > BearAttackManager.stopPosition)
        {
            isRunning = true;
            Singleton<GameManager>.Instance.bear.transform.Translate(Vector3.forward * Time.deltaTime * 3);
        }
        else
        {
            isRunning = false;
        }
    }

    void Run_Exit()
    {
        SoundManager.Instance.StopSE(SoundManager.SE.Breath);
    }
    #endregion
    #region RunBack
    void RunBack_Enter()
    {
        isRunBack = true;
        SoundManager.Instance.PlaySE(SoundManager.SE.Breath);
    }
    void RunBack_Update()
    {
        // Moves along local backward at 2 units per second until world z reaches 0, then clears
        // isRunBack; this method changes no state.
        if (Singleton<GameManager>.Instance.bear.transform.position.z < 0f)
        {
            Singleton<GameManager>.Instance.bear.transform.Translate(-Vector3.forward * Time.deltaTime * 2);
            isRunBack = true;
        }
        else
        {
            isRunBack = false;
        }
    }

    void RunBack_Exit()
    {
        SoundManager.Instance.StopSE(SoundManager.SE.Breath);
    }
    #endregion
    #region Sleep
    void Sleep_Enter()
    {
        sleepTransitionTime = Time.time;
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
        // Game music stops before the sleep track starts.
        SoundManager.Instance.StopMusic();
        SoundManager.Instance.PlayMusic(SoundManager.Music.Sleep);
        animatorHash = Animator.StringToHash("Sleep");
        Enable();
    }
    void Sleep_Update()
    {
        // Once sleepTimeSpan has passed, NextStep is called every frame for as long as the
        // tutorial is unfinished and currentDoneSteps is below Done7.
        if(Time.time - sleepTransitionTime > BearManager.sleepTimeSpan)
        {
            if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial())
            {
                if (Singleton<TutorialManager>.Instance.currentDoneSteps < TutorialManager.Steps.Done7)
                {
                    Singleton<TutorialManager>.Instance.NextStep();
                }
            }
        }
    }
    void Sleep_Exit()
    {
        Disable();
    }
    #endregion
    #region Sleeping
    void Sleeping_Enter()
    {
        animatorHash = Animator.StringToHash("Sleeping");
        // Sleeping is both played directly and set as a bool, so it shows at once on entry, for
        // example when Init restores a saved sleep.
        Singleton<BearStateManager>.Instance.PlayAnimation(animatorHash);
        Enable();
    }
    void Sleeping_Exit()
    {
        Disable();
    }
    #endregion
    #region Standing
    void Standing_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Shocked);
    }
    void Standing_Exit()
    {

    }
    #endregion
    #region StandingBark
    void StandingBark_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Growl);
    }
    void StandingBark_Update()
    {
    }
    void StandingBark_Exit()
    {
    }
    #endregion
    #region TakeDamage
    void TakeDamage_Enter()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.GetAttack);
    }
    #endregion
    #region Visit
    void Visit_Enter()
    {
        // Visit uses the Standing bool and puts the bear at BearManager's visitStandingPosition.
        animatorHash = Animator.StringToHash("Standing");
        Singleton<GameManager>.Instance.bear.transform.position = Singleton<BearManager>.Instance.visitStandingPosition;
        Enable();
    }
    void Visit_Update()
    {

    }
    void Visit_Exit()
    {
        // Disable runs before the hash changes, so Standing is the bool cleared; Idle is then
        // played directly.
        Disable();
        animatorHash = Animator.StringToHash("Idle");
        Singleton<BearStateManager>.Instance.PlayAnimation(animatorHash);
    }
    #endregion
    #region Walk
    void Walk_Enter()
    {
        animatorHash = Animator.StringToHash("Walk");
        Enable();
    }
    void Walk_Update()
    {
        // Moves the bear along local backward at 1 unit per second while its world z is below 0.
        if (Singleton<GameManager>.Instance.bear.transform.position.z < 0f)
        {
            Singleton<GameManager>.Instance.bear.transform.Translate(Vector3.back * Time.deltaTime);
        }
        else
        {
            // On arrival the player goes back to Default unless in hospital. The bear then goes
            // Idle, which runs Walk_Exit and Idle_Enter before the tutorial check below.
            if (Singleton<PlayerStateMangaer>.Instance.CurrentState() != PlayerState.CurrentPlayerState.BeInHospital)
            {
                Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);
            }
            Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);
            if (!Singleton<TutorialManager>.Instance.IsFinishedTutorial())
            {
                if (Singleton<TutorialManager>.Instance.currentDoneSteps < TutorialManager.Steps.Done3)
                {
                    Singleton<TutorialManager>.Instance.NextStep();
                }
            }
        }
    }
    void Walk_Exit()
    {
        Disable();
    }
    #endregion
    public void Init()
    {
        // Initialize binds this object's methods by name, so every state's callbacks must follow
        // the State_Enter, State_Update, State_Exit naming.
        fsm = StateMachine<BearState.CurrentBearState>.Initialize(this);

        bearAnimator = Singleton<GameManager>.Instance.bear.GetComponent<Animator>();

        bool isLighting = SaveDataManager.RoomData.GetIsLighting();
        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() != PlayerState.CurrentPlayerState.BeInHospital 
            && Singleton<PlayerStateMangaer>.Instance.CurrentState() != PlayerState.CurrentPlayerState.Death)
        {
           // Sleeping resumes only with the lights off, the saved sleeping flag set and sleep
           // below 0.95. At 0.9 the bear sleeps; at 0.95 it goes Idle, starts an idle action and
           // clears the flag.
           if (!isLighting && SaveDataManager.BearData.GetIsSleeping() && SaveDataManager.BearData.GetCurrentSleep() < 0.95f)
            {
                ChangeState(BearState.CurrentBearState.Sleeping);
            }
            else
            {
                ChangeState(BearState.CurrentBearState.Idle);
                Singleton<BearManager>.Instance.SwitchIdleAction();
                SaveDataManager.BearData.SetIsSleeping(false);
            }
        }
        else
        {
            // Hospital and Death start in Idle with no idle action and leave the saved sleeping
            // flag as it is.
            ChangeState(BearState.CurrentBearState.Idle);
        }
    }

    public void ChangeState(BearState.CurrentBearState state)
    {
        // The log shows the field's old value before it is overwritten; the machine then runs the
        // old state's Exit and the new state's Enter.
        Debug.Log(string.Format("Change State {0} to {1}", currentBearState, state));
        currentBearState = state;
        fsm.ChangeState(state);
    }
    public BearState.CurrentBearState CurrentState()
    {
        // Reads the machine rather than currentBearState, which can still hold the old value while
        // the coroutines' transition callbacks run.
        return fsm.State;
    }

    public void ChangeAttackState(BearState.CurrentBearAttackState state)
    {
        Debug.Log(string.Format("Change State {0} to {1}", currentAttackBearState, state));
        // Only records the value; no callbacks run for attack states.
        currentAttackBearState = state;
    }
    public BearState.CurrentBearAttackState CurrentAttackState()
    {
        return currentAttackBearState;
    }

    #region Manager
    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    /// <summary>
    /// Sets the flag that GetInitFinished reports; nothing in this class calls it.
    /// </summary>
    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("initialized " + this.GetType().Name);
    }
    #endregion
    #region AnimationCoroutine
    public IEnumerator PlayAnimationAndStateChange(int animationHash,BearState.CurrentBearState bearState)
    {
        isAnimationPlaying = true;
        bearAnimator.Play(animationHash);
        // The one-frame yield lets the Animator start the played state before WaitForAnimation is
        // used on layer 0; the state changes only after both waits.
        yield return null;
        yield return new WaitForAnimation(bearAnimator, 0);

        Debug.Log("Change State To :" + bearState);
        fsm.ChangeState(bearState);
        currentBearState = bearState;
        isAnimationPlaying = false;
    }
    #endregion
    public void PlayAnimationWithState(int animationHash, BearState.CurrentBearState bearState)
    {
        // Plays the animation and switches state in the same frame, with no wait.
        bearAnimator.Play(animationHash);
        fsm.ChangeState(bearState);
        currentBearState = bearState;
    }
    public void PlayAnimation(int animationHash)
    {
        bearAnimator.Play(animationHash);
    }
    public bool IsAnimationFinished(string animationName, int animLayer = 0)
    {
        // Layer 0 past its end (normalizedTime above 1 and not blending) counts as done; otherwise
        // the animation is unfinished only while the given layer is in the named state. For
        // example, 1.2 returns true, 0.5 in the named state returns false, and 0.5 in another
        // state returns true.
        if (bearAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !bearAnimator.IsInTransition(0))
            return true;

        if (bearAnimator.GetCurrentAnimatorStateInfo(animLayer).IsName(animationName))
            return false;

        return true;
    }
    public IEnumerator PlayState(BearState.CurrentBearState bearState)
    {
        Debug.Log("Play State : " + bearState + " Time : " + Time.time);
        isAnimationPlaying = true;
        // Relies on the new state's Enter to start any animation; the flag covers that Enter and
        // the wait.
        fsm.ChangeState(bearState);
        currentBearState = bearState;
        yield return null;
        yield return new WaitForAnimation(bearAnimator, 0);

        isAnimationPlaying = false;
    }
    public IEnumerator PlayAnimationWithStateChange(BearState.CurrentBearState bearState)
    {
        isAnimationPlaying = true;
        // The Animator state name must match the enum name, so Sleep hashes "Sleep". animatorHash
        // is set before ChangeState, so the exiting state's Exit sees the new hash.
        animatorHash = Animator.StringToHash(bearState.ToString());
        bearAnimator.Play(animatorHash);
        fsm.ChangeState(bearState);
        currentBearState = bearState;
        yield return null;
        yield return new WaitForAnimation(bearAnimator, 0);

        Debug.Log("Change State To :" + bearState);
        isAnimationPlaying = false;
    }
}
