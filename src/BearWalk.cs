/*
 * Bear action that fires the Animator's Walk trigger once, when the task starts.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Bear")]
[TaskDescription("Bear Walk Action")]
public class BearWalk : Action
{
	public override void OnStart()
	{
		GetComponent<Animator>().SetTrigger("Walk");
	}

	void Update()
	{

	}
}
