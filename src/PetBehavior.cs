/*
 * Abstract component whose subclasses return an enum value from DoBehave.
 */
using UnityEngine;

public abstract class PetBehavior : MonoBehaviour
{
    public abstract System.Enum DoBehave();
}
