using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("Bear")]
[TaskDescription("Set Bear Object to SharedTransform variable")]
public class SetBearObject : Action
{
    public SharedGameObject bear;
    public SharedFloat friendShip;
    public SharedFloat feel;
    public SharedFloat eat;
    public SharedFloat sleep;

    public override void OnStart()
	{
        // Assigning a GameObject creates a new SharedGameObject, which replaces the reference this
        // field held.
        bear = GameManager.Instance.bear.gameObject;
	}

	void Update()
	{

	}
}
