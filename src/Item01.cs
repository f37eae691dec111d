/*
 * Any collision moves the bear into PlayWithItem01, unless it is already in that state.
 */
using UnityEngine;

public class Item01 : MonoBehaviour
{
	void OnCollisionEnter(Collision collision){
		if (Singleton<BearStateManager>.Instance.CurrentState () != BearState.CurrentBearState.PlayWithItem01) {
			Singleton<BearStateManager> .Instance.ChangeState (BearState.CurrentBearState.PlayWithItem01);
		}
	}
}
