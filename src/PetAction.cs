/*
 * Abstract component whose subclasses each implement one DoAction.
 */
using UnityEngine;

public abstract class PetAction : MonoBehaviour
{
    public abstract void DoAction();
}
