using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// This component has empty Start and Update, so attaching it adds no behaviour.
/// </summary>
[TaskCategory("Bear")]
[TaskDescription("Bear Right Hand Attack Action")]
public class BearRightHandAttack : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
