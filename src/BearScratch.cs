/*
 * Bear action task with empty Start and Update methods and no task overrides.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Bear")]
[TaskDescription("Bear Scratch Action")]
public class BearScratch : Action
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
