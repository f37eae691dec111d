/*
 * Conditional that succeeds while the bear's sleep value is below 1 and fails otherwise. For
 * example, a sleep of 0.5 gives Success and a sleep of exactly 1 gives Failure. BearParams is read
 * from the task's own object.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Pelnevio.Bear.BehaviorDesigner.Conditions
{
    [TaskCategory("Bear")]
    [TaskDescription("Bear is Sleeping?")]
    public class IsSleeping : Conditional
    {

        BearParams bearParams;

        public override void OnStart()
        {
            bearParams = GetComponent<BearParams>();
        }

        public override TaskStatus OnUpdate()
        {
            if( bearParams.sleep < 1f )
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
