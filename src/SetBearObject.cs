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
        // Sets the value of the tree's shared variable, so the other tasks see the bear.
        bear.Value = GameManager.Instance.bear.gameObject;
	}

	void Update()
	{

	}
}
