/*
 * Keeps the current game state as a public enum field that other code reads and sets; Init does
 * nothing here.
 */
using UnityEngine;

public class GameStateManager : Singleton<GameStateManager>, ManagerBase
{
    public enum CurrentState
    {
        None,
        BearMoveAround,
        Feeding,
        Petting,
        Sleeping,
        Fighting,
        ReadyForFighting,
        Training,
        Equipment,
        Settings,
        Dead
    }

    // Fields
    bool isInitFinished;
    /// <summary>
    /// Starts at None, the enum's first value, until it is assigned.
    /// </summary>
    public CurrentState currentState;


    // Methods

    public void Init()
    {

    }


    public void InitFinished()
    {
        isInitFinished = true;

        Debug.Log("initialized " + GetType().Name);
    }

    public bool GetInitFinished()
    {
        return isInitFinished;
    }

    // Use this for initialization
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
    }

}
