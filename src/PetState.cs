/*
 * Abstract base that stores a pet's current state as any enum, assigned through SetState.
 */
using UnityEngine;

public abstract class PetState : MonoBehaviour
{
    public System.Enum currentState { get; private set; }
	protected abstract System.Enum CurrentState{get;}

	public void SetState(System.Enum state){
		currentState = state;
	}
}
