/*
 * Bear action task that does nothing on start and succeeds on its first update.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("Bear")]
[TaskDescription("Bear Eat and Exit")]
public class BearEat : Action
{
	public override void OnStart()
	{

	}

	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Success;
	}
}
