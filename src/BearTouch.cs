/*
 * Handles touch gestures on the bear: a swipe can pet it, and a quick tap can start its
 * counter-attack. OnTapStart records the time that OnTapUp measures against, so a tap needs
 * OnTapStart to fire first. Both gesture handlers return at once while BearManager.isTachable is
 * false.
 */
using UnityEngine;

public class BearTouch : MonoBehaviour
{
    private float tapStartTime;

    public void OnTapStart()
    {
        tapStartTime = Time.time;
    }

    public void OnSwipe()
    {
        if (BearManager.isTachable == false) return;

        // Petting can start only from Idle with the room lit, but it continues from Pet whatever
        // the lighting.
        if( ( RoomManager.isLighting == true && Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Idle )
           || Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Pet )
        {
            Singleton<GameManager>.Instance.Pet();
        }
    }

    public void OnTapUp()
    {
        Debug.Log("tapTimeSpan : " + ( Time.time - tapStartTime ).ToString() );

        if (BearManager.isTachable == false) return;

        // Releasing ends petting by returning to Idle. This runs before the check below, so a
        // short tap that ends petting can then count as a tap on an Idle bear.
        if ( Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Pet )
        {
            Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);
        }
        
        // A tap is short when it is held for less than BearManager.attackTapTime seconds. It also
        // needs an Idle bear, a player in Default state and a finished tutorial.
        if ( ( Time.time - tapStartTime < BearManager.attackTapTime) && ( Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Idle ) && ( Singleton<PlayerStateMangaer>.Instance.CurrentState() == PlayerState.CurrentPlayerState.Default ) && TutorialManager.Instance.IsFinishedTutorial() )
        {
            Debug.Log("Bear Take Damage");
            Debug.Log("Bear CurrentState : " + Singleton<BearStateManager>.Instance.CurrentState());
            Debug.Log("Player CurrentState : " + Singleton<PlayerStateMangaer>.Instance.CurrentState());
            // The coroutine runs on this component, so it stops if this object is deactivated or
            // destroyed.
            StartCoroutine(Singleton<BearAttackManager>.Instance.AttackBack());
        }
    }
}
