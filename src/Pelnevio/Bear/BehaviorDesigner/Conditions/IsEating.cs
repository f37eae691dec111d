/*
 * Conditional that caches the BearParams and BearState components on start, but its update returns
 * Failure every time, whatever their values.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Pelnevio.Bear.BehaviorDesigner.Conditions
{
    [TaskCategory("Bear")]
    [TaskDescription("Bear is Eating?")]
    public class IsEating : Conditional
    {

        BearParams bearParams;
        BearState bearState;

        public override void OnStart()
        {
            bearParams = GetComponent<BearParams>();
            bearState = GetComponent<BearState>();
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Failure;
        }
    }
}
