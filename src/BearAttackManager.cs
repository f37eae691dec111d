/*
 * Runs the bear's attacks on the player and judges the player's guard. Each reaction coroutine
 * sets the player to GetAttack, hides UI and plays bear animations, waiting on BearStateManager's
 * shared flags. Depending on friendship it either runs Attack or only growls, then restores the
 * UI, idles the bear and resets the player unless they are hospitalised or dead. AttackAction
 * stamps startAttackTime and clears the guard flags. CheckAttackBlock times the guard tap against
 * that stamp, and GetAttackDamage skips damage when the guard succeeded. Init must run first to
 * fill the attack table.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BearAttackManager : Singleton<BearAttackManager>,ManagerBase
{
    //初期化関数実行チェック
    private bool isInitFinished;

    //攻撃前の咆哮
    private const float barkInAction = 0.3f;
    //熊攻撃範囲
    public const float biteOffAttackPosition = -1.0f;
    /// <summary>
    /// Stop depth for every attack except BiteOffAttack; the death and first tutorial runs use it
    /// as well.
    /// </summary>
    public const float handAttackPosition = -1.5f;
    /// <summary>
    /// Written before each Run animation is started, to either the hand depth or the bite-off
    /// depth.
    /// </summary>
    public static float stopPosition;
    /// <summary>
    /// Order must match the bearAttack indices and the range in Attack, which picks only the first
    /// three values. Max is the array size.
    /// </summary>
    public enum BearAttack
    {
        RightHandAttack,
        LeftHandAttack,
        BiteAttack,
        /// <summary>
        /// Attack's random range stops at BiteAttack, so this value is used only when AttackAction
        /// receives it directly; it then keeps an attack point time of 0.
        /// </summary>
        BiteOffAttack,
        Max
    }
    /// <summary>
    /// Set by AttackAction and read by CheckAttackBlock to pick the timing reference for the guard
    /// tap.
    /// </summary>
    public BearAttack currentBearAttack;

    //最大連続攻撃回数
    private int attackMaxTimes;
    /// <summary>
    /// Lower bound of the combo count. Integer Random.Range excludes its top, so Attack adds one to
    /// attackMaxTimes to make the maximum reachable.
    /// </summary>
    private int attackMinTimes = 1;
    
    //攻撃開始時間
    public static float startAttackTime;

    //攻撃ボタン成功判定参照点
    public const float handAttackPointTime = 1.05f;
    /// <summary>
    /// A bite is judged 0.05 s earlier than a hand strike (1.0 s against 1.05 s).
    /// </summary>
    public const float biteAttackPointTime = 1.0f;
    //攻撃前の成功時間
    public const float attackSaveBufferTime = 0.0625f;
    //猶予時間
    public const float saveDetectionTime = 0.25f;

    //攻撃防御成功フラグ
    public static bool isBlockSucess;

    //攻撃ボタンタップ済みフラグ
    public static bool isButtonTap;

    //攻撃中フラグ
    public static bool isAttack;
    
    /// <summary>
    /// Maps a BearAttack index to the animation state to play. It stays empty until Init fills it,
    /// so an AttackAction before Init would play the zero value of CurrentBearState.
    /// </summary>
    BearState.CurrentBearState[] bearAttack = new BearState.CurrentBearState[(int)BearAttack.Max];

    /// <summary>
    /// Attack sets this false on entry and true on both its normal end and its early hospital exit.
    /// Callers poll it to wait for the whole sequence.
    /// </summary>
    public static bool isFinishAllAttacks;

    /// <summary>
    /// Reaction to the player hitting back. Below max friendship the bear takes damage, growls with
    /// the guard button shown, then attacks. At max friendship it only takes damage and growls, and
    /// the second UI flag stays off.
    /// </summary>
    public IEnumerator AttackBack()
    {
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.GetAttack);

        if (Singleton<GameManager>.Instance.bear.petParams.friendship < BearManager.maxFriendShipValue)
        {
            Singleton<GameUIManager>.Instance.UIActive(false, true, true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            // The animation runs as its own coroutine. This method then waits on the shared
            // isAnimationPlaying flag, so the next step starts only after BearStateManager clears
            // it.
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.TakeDamage));
            while (BearStateManager.isAnimationPlaying)
                yield return null;

            Singleton<GameUIManager>.Instance.GuardButtonActive(true);
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            
            // Attack runs independently, and this loop is the only wait. It relies on Attack
            // setting isFinishAllAttacks on every exit.
            StartCoroutine(Attack());
            while (!isFinishAllAttacks)
                yield return null;

            Singleton<GameUIManager>.Instance.GuardButtonActive(false);
            Singleton<GameUIManager>.Instance.UIActive(true, true, true);
        }
        else
        {
            Singleton<GameUIManager>.Instance.UIActive(false, false, true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.TakeDamage));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            Singleton<GameUIManager>.Instance.UIActive(true, false, true);
        }

        // Shared tail of both branches: the clean-up points come back and the bear returns to
        // Idle.
        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(true);
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);

        // A hit during Attack may have sent the player to hospital or killed them. Those states
        // are kept instead of being overwritten with Default.
        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.BeInHospital &&
            Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.Death)
        {
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);
        }
    }

    /// <summary>
    /// Attack on returning after the bear last attacked. The bear stands, waits standingTime, then
    /// barks while standing before the attack sequence. The high-friendship branch takes damage and
    /// growls instead, and, unlike AttackBack, makes no further UIActive call before the shared
    /// tail.
    /// </summary>
    public IEnumerator ComeBackAttack()
    {
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.GetAttack);

        if (Singleton<GameManager>.Instance.bear.petParams.friendship < BearManager.maxFriendShipValue)
        {
            Singleton<GameUIManager>.Instance.UIActive(false, true, true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Standing));
            // The fixed wait runs first; the flag loop then covers any animation time left beyond
            // standingTime.
            yield return new WaitForSeconds(BearManager.standingTime);
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.StandingBark));
            while (BearStateManager.isAnimationPlaying)
                yield return null;

            Singleton<GameUIManager>.Instance.GuardButtonActive(true);
            
            StartCoroutine(Attack());
            while (!isFinishAllAttacks)
                yield return null;

            Singleton<GameUIManager>.Instance.GuardButtonActive(false);
            Singleton<GameUIManager>.Instance.UIActive(true,true , true);
        }
        else
        {
            Singleton<GameUIManager>.Instance.UIActive(false, false, true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.TakeDamage));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
        }

        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(true);
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);

        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.BeInHospital &&
            Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.Death)
        {
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);
        }
    }

    /// <summary>
    /// Fatal return sequence. It stops the music, marks the player dead in state and save data, and
    /// counts the death. The bear then stands, barks, runs to the hand depth and starts the death
    /// timeline. There is no guard window or friendship check, and the player state stays at Death.
    /// </summary>
    public IEnumerator ComeBackDeath()
    {
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Death);
        
        SoundManager.Instance.StopMusic();
        
        SaveDataManager.PlayerData.SetIsDead(true);
        Singleton<ResultManager>.Instance.AddNumberDeath();
        
        Singleton<GameUIManager>.Instance.UIActive(false, true, true);
        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Standing));
        yield return new WaitForSeconds(BearManager.standingTime);
        while (BearStateManager.isAnimationPlaying)
            yield return null;
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.StandingBark));
        while (BearStateManager.isAnimationPlaying)
            yield return null;
        
        // Run stops at stopPosition, so the depth is set before Run is started.
        stopPosition = handAttackPosition;

        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Run));
        while (BearStateManager.isAnimationPlaying)
            yield return null;

        SoundManager.Instance.PlaySE(SoundManager.SE.GameOver);
        StartCoroutine(Singleton<GameManager>.Instance.PlayDeathTimeline());
        
        // Gives the death timeline 0.35 s before the hit sound and the life loss.
        yield return new WaitForSeconds(0.35f);
        
        SoundManager.Instance.PlaySE(SoundManager.SE.Attack);
        // Passes the full maximum life as damage in a single call.
        Singleton<LifeManager>.Instance.ReduceLife(LifeManager.maxLifes);
        // Fixed heavy blood values, the same ones GetAttackDamage uses when IsComeBackDeath is
        // true.
        BleedBehavior.BloodAmount = 0.7f;
        BleedBehavior.minBloodAmount = 0.5f;

    }

    /// <summary>
    /// Same flow as the other reactions with the friendship test reversed. At or above max
    /// friendship the bear only takes damage and growls. Below it, the guard button is shown before
    /// the growl and then Attack runs.
    /// </summary>
    public IEnumerator HugryAttack()
    {
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.GetAttack);

        if (Singleton<GameManager>.Instance.bear.petParams.friendship >= BearManager.maxFriendShipValue)
        {
            Singleton<GameUIManager>.Instance.UIActive(false, false, true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.TakeDamage));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
        }
        else
        {
            Singleton<GameUIManager>.Instance.UIActive(false,true,true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);

            Singleton<GameUIManager>.Instance.GuardButtonActive(true);
            
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            
            StartCoroutine(Attack());
            while (!isFinishAllAttacks)
                yield return null;


            Singleton<GameUIManager>.Instance.GuardButtonActive(false);
            Singleton<GameUIManager>.Instance.UIActive(true,true, true);
        }

        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(true);
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);

        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.BeInHospital &&
            Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.Death)
        {
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);
        }
    }

    /// <summary>
    /// Reaction to petting when friendship is below max: one bark with the guard button shown, then
    /// Attack. At max friendship the bear takes damage and growls instead.
    /// </summary>
    public IEnumerator PetAttackBack()
    {
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.GetAttack);

        if (Singleton<GameManager>.Instance.bear.petParams.friendship < BearManager.maxFriendShipValue)
        {
            Singleton<GameUIManager>.Instance.UIActive(false,true,true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);

            Singleton<GameUIManager>.Instance.GuardButtonActive(true);
            
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Bark));
            while (BearStateManager.isAnimationPlaying)
                yield return null;

            StartCoroutine(Attack());
            while (!isFinishAllAttacks)
                yield return null;


            Singleton<GameUIManager>.Instance.GuardButtonActive(false);
            Singleton<GameUIManager>.Instance.UIActive(true,true,true);
        }
        else
        {
            Singleton<GameUIManager>.Instance.UIActive(false,false,true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.TakeDamage));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
        }

        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(true);
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);

        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.BeInHospital &&
            Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.Death)
        {
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);
        }
    }

    /// <summary>
    /// Follows the same flow as PetAttackBack, except the warning before the attack sequence is a
    /// growl instead of a bark.
    /// </summary>
    public IEnumerator SleepyAttack()
    {
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.GetAttack);
        if (Singleton<GameManager>.Instance.bear.petParams.friendship < BearManager.maxFriendShipValue)
        {
            Singleton<GameUIManager>.Instance.UIActive(false, true, true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            Singleton<GameUIManager>.Instance.GuardButtonActive(true);

            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            
            StartCoroutine(Attack()); 
            while (!isFinishAllAttacks)
                yield return null;


            Singleton<GameUIManager>.Instance.GuardButtonActive(false);
            Singleton<GameUIManager>.Instance.UIActive(true, true, true);
        }
        else
        {
            Singleton<GameUIManager>.Instance.UIActive(false, false, true);
            Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.TakeDamage));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
            StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
            while (BearStateManager.isAnimationPlaying)
                yield return null;
        }

        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(true);
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);

        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.BeInHospital &&
            Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.Death)
        {
            Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);
        }
    }

    /// <summary>
    /// First tutorial hit. After a 1 s wait the bear growls, runs to the hand depth, strikes with
    /// the right hand and walks back. It plays the states directly and bypasses AttackAction, so
    /// startAttackTime and the guard flags are left as they were, and no guard button or UI change
    /// is made.
    /// </summary>
    public IEnumerator TutorialStep01Attack()
    {
        yield return new WaitForSeconds(1.0f);
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.GetAttack);
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Growl));
        while (BearStateManager.isAnimationPlaying)
            yield return null;
        // Set before Run so the run stops at the hand-attack depth.
        stopPosition = handAttackPosition;
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Run));
        while (BearStateManager.isAnimationPlaying)
            yield return null;
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.RightHandAttack));
        while (BearStateManager.isAnimationPlaying)
            yield return null;
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Walk));
        while (BearStateManager.isAnimationPlaying)
            yield return null;
        
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);
    }

    /// <summary>
    /// Tutorial guard practice. It shows the guard button, barks, then runs exactly one right-hand
    /// AttackAction so the tap is timed as in a real attack, and walks back.
    /// </summary>
    public IEnumerator TutorialStep03Attack()
    {
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.GetAttack);


        Singleton<GameUIManager>.Instance.UIActive(false,true, true);
        Singleton<GameUIManager>.Instance.SetAllCleanUpPoints(false);

        Singleton<GameUIManager>.Instance.GuardButtonActive(true);
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Bark));
        while (BearStateManager.isAnimationPlaying)
            yield return null;

        StartCoroutine(AttackAction(BearAttack.RightHandAttack));
        // AttackAction clears isAttack only after its attack animation has finished.
        while (isAttack)
            yield return null;
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Walk));
        while (BearStateManager.isAnimationPlaying)
            yield return null;

        Singleton<GameUIManager>.Instance.GuardButtonActive(false);
        Singleton<GameUIManager>.Instance.UIActive(true ,true ,true);
        Singleton<PlayerStateMangaer>.Instance.ChangeState(PlayerState.CurrentPlayerState.Default);

    }

    /// <summary>
    /// Fills the attack table first, since AttackAction indexes it. Then, if the player is neither
    /// hospitalised nor dead, it starts a return sequence; a death return is checked before a plain
    /// return attack.
    /// </summary>
    public void Init()
    {
        bearAttack[(int)BearAttack.RightHandAttack] = BearState.CurrentBearState.RightHandAttack;
        bearAttack[(int)BearAttack.LeftHandAttack] = BearState.CurrentBearState.LeftHandAttack;
        bearAttack[(int)BearAttack.BiteAttack] = BearState.CurrentBearState.BiteAttack;
        bearAttack[(int)BearAttack.BiteOffAttack] = BearState.CurrentBearState.BiteOffAttack;
        
        if (Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.BeInHospital &&
            Singleton<PlayerStateMangaer>.Instance.CurrentState() !=
            PlayerState.CurrentPlayerState.Death)
        {
            if (Singleton<BearManager>.Instance.IsComeBackDeath())
            {
                StartCoroutine(Singleton<BearAttackManager>.Instance.ComeBackDeath());
                //死亡帰り
            }
            else if (Singleton<BearManager>.Instance.IsComeBackAttack())
            {
                //攻撃帰り
                StartCoroutine(Singleton<BearAttackManager>.Instance.ComeBackAttack());
                Singleton<GameUIManager>.Instance.WarningShakeGauge(BearState.CurrentBearAttackState.None);
            }
        }
    }
    public bool GetInitFinished()
    {
        return isInitFinished;
    }
    /// <summary>
    /// Init does not call this, so callers must call it separately before GetInitFinished reports
    /// true.
    /// </summary>
    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("initialized " + GetType().Name);
    }

    /// <summary>
    /// Rolls a combo length from the saved friendship. For each attack it may first threaten, then
    /// runs one AttackAction and retreats. Between attacks it plays RunBack and pauses 0.5 s; after
    /// the last one it plays Walk. A hospital trip ends the loop early.
    /// </summary>
    private IEnumerator Attack()
    {
//      最大回数を決め回数ループ
        isFinishAllAttacks = false;

        // Reads the saved friendship, not the petParams.friendship value that the callers test.
        float currentFriendship = SaveDataManager.BearData.GetCurrentFriendShip();

        // Friendship bands: below 0.35 allows 1 attack, below 0.5 up to 2, below 0.75 up to 3,
        // otherwise up to 4. For example, 0.6 sets attackMaxTimes to 3, so attackTimes is 1, 2 or
        // 3.
        if (currentFriendship < 0.35f)
        {
            attackMaxTimes = 1;
        }
        else if (currentFriendship < 0.5f)
        {
            attackMaxTimes = 2;
        }
        else if (currentFriendship < 0.75f)
        {
            attackMaxTimes = 3;
        }
        else
        {
            attackMaxTimes = 4;
        }
        
        int attackTimes  = Random.Range(attackMinTimes, attackMaxTimes + 1);

        for (int i = 0; i < attackTimes; i++)
        {
            // Integer Random.Range excludes its top, so (0, 3) yields 0, 1 or 2: right hand, left
            // hand or bite.
            int attackType = Random.Range((int)BearAttack.RightHandAttack, (int)BearAttack.BiteAttack + 1);

//          ランダムで噛みつきまたは攻撃、または咆哮
            float threat = Random.Range(0, 1.0f);

            // The threat roll is a float in [0, 1], so about 30% of attacks are preceded by the
            // threat animation, bark, sofa sound and camera shake.
            if (threat < barkInAction)
            {
                StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Threat));
                SoundManager.Instance.PlaySE(SoundManager.SE.Bark);
                Singleton<GameManager>.Instance.mainVurtualCamera.DOShakePosition(0.35f, .125f, 5, 90f, false);
                SoundManager.Instance.PlaySE(SoundManager.SE.Sofa);
                while (BearStateManager.isAnimationPlaying)
                    yield return null;
            }

//          攻撃開始
            StartCoroutine(AttackAction((BearAttack)attackType));
            // The retreat starts only after AttackAction clears isAttack.
            while (isAttack)
                yield return null;
//          runback
            if (i < attackTimes - 1)
            {
                StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.RunBack));

                // Waits on isRunBack rather than isAnimationPlaying, then forces Idle before the
                // pause.
                while (BearStateManager.isRunBack)
                    yield return null;
                Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);
                //少し待つ
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Walk));
                while (BearStateManager.isAnimationPlaying)
                    yield return null;
            }

            // Checked after each attack and its retreat. A hospital trip ends the sequence early,
            // and the caller then restores the room around the hospital panel.
            if (Singleton<PlayerStateMangaer>.Instance.CurrentState() == PlayerState.CurrentPlayerState.BeInHospital)
            {
                isFinishAllAttacks = true;
                yield break;
            }
        }
        
        isFinishAllAttacks = true;
    }

    /// <summary>
    /// Starts one attack. It stamps startAttackTime, clears the guard flags so a tap from an
    /// earlier attack does not carry over, and sets the stop depth. It then moves the UI claw to
    /// the attack's timing point, plays Run and the mapped attack state, and clears isAttack when
    /// both have ended.
    /// </summary>
    private IEnumerator AttackAction(BearAttack attack)
    {
        float attackPointTime = 0;
        
        isAttack = true;
        
        // The guard window is measured from here, before Run starts, so the attack point times
        // include the run.
        startAttackTime = Time.time;

        currentBearAttack = attack;
        
        isBlockSucess = false;
        isButtonTap = false;
        
        if (attack != BearAttack.BiteOffAttack)
        {
            stopPosition = handAttackPosition;
        }
        else
        {
            stopPosition = biteOffAttackPosition;
        }

        // Hand attacks use 1.05 s and the bite uses 1.0 s; BiteOffAttack matches neither and keeps
        // 0.
        if (currentBearAttack == BearAttack.LeftHandAttack ||
            currentBearAttack == BearAttack.RightHandAttack)
        {
            attackPointTime = handAttackPointTime;
        }

        if (currentBearAttack == BearAttack.BiteAttack)
        {
            attackPointTime = biteAttackPointTime;
        }

        Debug.Log("attackPointTime : " + attackPointTime);
        Singleton<GameUIManager>.Instance.MoveBearCraw(attackPointTime);

        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange(BearState.CurrentBearState.Run));
        while(BearStateManager.isAnimationPlaying)
            yield return null;
        StartCoroutine(Singleton<BearStateManager>.Instance.PlayAnimationWithStateChange( bearAttack[(int)attack]));
        while(BearStateManager.isAnimationPlaying)
            yield return null;
        
        isAttack = false;
    }

    public void GetLeftHandAttackDamage()
    {
        GetAttackDamage(BearManager.leftHandAttackDamage);
    }
    public void GetRightHandAttackDamage()
    {
        GetAttackDamage(BearManager.rightHandAttackDamage);
    }
    public void GetBiteAttackDamage()
    {
        GetAttackDamage(BearManager.biteAttackDamage);
    }
    
    /// <summary>
    /// Applies a hit unless the latest guard succeeded. On a hit it plays the sound, reduces life,
    /// raises the blood overlay, shakes the camera at 1.0, updates the life gauge and counts the
    /// attack. If the player is not dead, it lets GameManager check for hospital. On a guard it
    /// plays the guard sound with a 0.125 shake. Both paths report the result in the feedback text.
    /// </summary>
    public void GetAttackDamage(int damage)
    {
        if (!isBlockSucess)
        {
            //音
            SoundManager.Instance.PlaySE(SoundManager.SE.Attack);
            //ライフを減らす
            Singleton<LifeManager>.Instance.ReduceLife(damage); 

            //血糊
            if (Singleton<BearManager>.Instance.IsComeBackDeath())
            {
                BleedBehavior.BloodAmount = 0.7f;
                BleedBehavior.minBloodAmount = 0.5f;
            }
            else
            {
                // Blood grows by damage/100 per hit; for example, 20 damage adds 0.2.
                BleedBehavior.BloodAmount += damage / 100.0f;
                // The blood floor follows lost life. With current life 60, minBloodAmount is (40 /
                // 100) * 0.5 = 0.2.
                BleedBehavior.minBloodAmount = ((100 - SaveDataManager.PlayerData.GetCurrentLife()) / 100.0f) * 0.5f;
            }

            //カメラ震わせる
            Singleton<GameManager>.Instance.ShakeCamera(1.0f);
            //ライフゲージ変動
            Singleton<GameUIManager>.Instance.SetPlayerLife();
            //リザルト用加算
            Singleton<ResultManager>.Instance.AddNumberAttack();
            // Skips the hospital check once the player is marked dead, as ComeBackDeath does
            // before its hit.
            if (!SaveDataManager.PlayerData.GetIsDead())
            {
                Singleton<GameManager>.Instance.CheckInHospital();
            }
        }
        else
        {   
            //音
            SoundManager.Instance.PlaySE(SoundManager.SE.Guard);
            //カメラ震わせる
            Singleton<GameManager>.Instance.ShakeCamera(0.125f);
        }
        //テキスト変動
        Singleton<GameUIManager>.Instance.FeedBackAttackText(isBlockSucess);
    }

    /// <summary>
    /// Judges only the first guard tap of the current attack; later taps are ignored until the next
    /// AttackAction clears isButtonTap. A tap blocks when the time since startAttackTime lies in
    /// [point - 0.0625, point + 0.125]. For a hand attack that is 0.9875 to 1.175 s, and for a bite
    /// 0.9375 to 1.125 s.
    /// </summary>
    public void CheckAttackBlock()
    {
        //攻撃済みフラグがまだfalseだったら
        if (!isButtonTap)
        {
            float attackPointTime = 0;

            if (currentBearAttack == BearAttack.LeftHandAttack ||
                currentBearAttack == BearAttack.RightHandAttack)
            {
                attackPointTime = handAttackPointTime;
            }

            if (currentBearAttack == BearAttack.BiteAttack)
            {
                attackPointTime = biteAttackPointTime;
            }

            float now = Time.time;

            // Example: a bite tapped 1.1 s after the start falls inside 0.9375 to 1.125, so it
            // blocks.
            float progress = now - startAttackTime;
            
            Debug.Log("block Time : " + progress);
                
            //攻撃参照位置から　成功判定範囲
            if (progress >= attackPointTime - attackSaveBufferTime
                 && progress <= attackPointTime + 0.125f
            )
            {
                Debug.Log("block is success");
                isBlockSucess = true;

            }
            else
            {
                Debug.Log("block is failed");
            }

            // Set whether or not the tap succeeded, so a mistimed tap cannot be retried within the
            // same attack.
            isButtonTap = true;

        }
        
    }
}
