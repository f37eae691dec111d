/*
 * Bear action that plays the Animator's Idle state and succeeds, or fails when the object has no
 * Animator.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Bear")]
[TaskDescription("Bear Idle Action")]
public class BearIdle : Action
{
	Animator animator;

	public override void OnStart()
	{
		// Looked up again each time the task starts.
		animator = GetComponent<Animator>();
	}

	public override TaskStatus OnUpdate()
	{
		if( animator != null )
		{
			animator.Play("Idle");
			return TaskStatus.Success;
		}
		else
		{
			return TaskStatus.Failure;
		}
	}
}
