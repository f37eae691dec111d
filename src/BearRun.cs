/*
 * Bear action that fires the Animator's Run trigger once, when the task starts.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Bear")]
[TaskDescription("Bear Run Action")]
public class BearRun : Action
{
    public override void OnStart()
	{
		GetComponent<Animator>().SetTrigger("Run");
	}

	void Update()
	{

	}
}
