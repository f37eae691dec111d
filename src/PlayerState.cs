/*
 * Holds the player state enum used by the bear and tutorial code.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour
{
    public enum CurrentPlayerState
    {
        Default,
        GetAttack,
        BeInHospital,
        Complete,
        Death,
        Dodge,
        Block,
        PushingBack
    }

}
