/*
 * Bear action task whose Start and Update methods are both empty.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Bear")]
[TaskDescription("Bear Stand Action")]
public class BearStand : Action
{
	void Start()
	{

	}

	void Update()
	{

	}
}
