using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// This component has empty Start and Update, so attaching it changes nothing.
/// </summary>
[TaskCategory("Bear")]
[TaskDescription("Bear Sit Action")]
public class BearSit : MonoBehaviour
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
