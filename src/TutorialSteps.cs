/*
 * Abstract base for tutorial step components, each started through Init.
 */
using UnityEngine;

public abstract class TutorialSteps : MonoBehaviour
{
    public abstract void Init();
}
