/*
 * Wraps a MonsterLove state machine for the player and restores saved status at startup: a dead
 * player is reborn through GameManager, and a hospitalized player enters BeInHospital. ChangeState
 * keeps an inspector-visible copy of the state next to the machine.
 */
using UnityEngine;
using MonsterLove.StateMachine;

public class PlayerStateMangaer : Singleton<PlayerStateMangaer>, ManagerBase {

    bool isInitFinished;

    private StateMachine<PlayerState.CurrentPlayerState> fsm;
    [SerializeField]
    private PlayerState.CurrentPlayerState currentPlayerState;

    // Use this for initialization
    public void Init () {

        // The machine must exist before ChangeState or CurrentState is called; Default is entered
        // before the saved flags are checked.
        fsm = StateMachine<PlayerState.CurrentPlayerState>.Initialize(this);
        fsm.ChangeState(PlayerState.CurrentPlayerState.Default);

        if (SaveDataManager.PlayerData.GetIsDead())
        {
            Singleton<GameManager>.Instance.Reborn();
        }

        if (SaveDataManager.PlayerData.GetIsHospital())
        {
            ChangeState(PlayerState.CurrentPlayerState.BeInHospital);
        }
	}

    public void ChangeState(PlayerState.CurrentPlayerState state)
    {
        // The log shows the previous value of the mirrored field, which is updated next;
        // CurrentState reads the machine, not this field.
        Debug.Log(string.Format("Change Player State {0} to {1}", currentPlayerState, state));
        currentPlayerState = state;
        fsm.ChangeState(state);
    }

    public PlayerState.CurrentPlayerState CurrentState()
    {
        return fsm.State;
    }

    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("initialized " + this.GetType().Name);
    }

}
