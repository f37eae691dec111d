/*
 * Bear action that sets the Animator's Sleep trigger on each update and succeeds, or fails when
 * the object has no Animator.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Bear")]
[TaskDescription("Bear Sleep Action")]
public class BearSleep : Action
{
    Animator animator;

    public override void OnStart()
	{
		animator = GetComponent<Animator>();
	}

	public override TaskStatus OnUpdate()
	{
		if( animator != null )
		{
			animator.SetTrigger("Sleep");
			return TaskStatus.Success;
		}
		else
		{
			return TaskStatus.Failure;
		}
	}
}
