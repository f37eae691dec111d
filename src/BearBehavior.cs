/*
 * A pet behavior that always reports the bear as Idle; its Start coroutine only waits one second
 * and does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

public class BearBehavior : PetBehavior
{
	public override System.Enum DoBehave(){
		return BearState.CurrentBearState.Idle;
	}

	IEnumerator Start(){
		yield return new WaitForSeconds (1f);
	}
}
