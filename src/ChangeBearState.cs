/*
 * Bear action with an inspector-set target state. Its start does nothing, and its update succeeds
 * without reading that field.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("Bear")]
[TaskDescription("Bear Eat and Exit")]
public class ChangeBearState : Action
{
	public BearState.CurrentBearState currentBearState;

	public override void OnStart()
	{
		
	}

	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Success;
	}
}
