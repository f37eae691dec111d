/*
 * Abstract pet component holding animator, parameters and state; subclasses implement SetState.
 */
using UnityEngine;

public abstract class Pet : MonoBehaviour
{
    public Animator animator;
    public PetParams petParams;
    public PetState petState;
    public abstract void SetState(PetState petState);
}
