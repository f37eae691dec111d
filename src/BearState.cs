/*
 * Holds two enums that name the bear's states; the class itself has no fields or methods.
 */
using UnityEngine;

public class BearState : MonoBehaviour
{
    /// <summary>
    /// Groups named for hunger, feeling and sleep, with None first as the default value 0.
    /// </summary>
    public enum CurrentBearAttackState
    {
        None,
        Hungry,
        Feeling,
        Sleep,
    }
    /// <summary>
    /// Members get implicit values from 0, so Max, the last member, equals 37, which is the count
    /// of states listed before it. Inserting a member shifts every value after it.
    /// </summary>
    public enum CurrentBearState
    {
        Idle,
        Walk,
        Run,
        Sit,
        Standing,
        StandingBark,
        Sleep,
        Eat,
        Pet,
        Bark,
        TakeDamage,
        Growl,
        RightHandAttack,
        Sleeping,
        PlayWithItem01,
        PlayWithItem02,
        PlayWithItem03,
        PlayWithItem04,
        PlayWithItem05,
        LookAt,
        Visit,
        LeftHandAttack,
        BiteAttack,
        Threat,
        Feint,
        RunBack,
        BiteOffAttack,
        Pushing,
        BiteOff,
        PlayWithTeddy,
        PlayWithTire,
        PlayWithPiano,
        PlayWithTrumpet,
        PlayWithHulaHoop,
        PlayWithBall,
        PlayWithKickScooter,
        Ending,
        Max,
    }
}
