/*
 * Conditional task that mirrors BearManager.IsAttack(): it returns Success when that call is true
 * and Failure otherwise, checking again on every update.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Pelnevio.Bear.BehaviorDesigner.Conditions
{
    [TaskCategory("Bear")]
    [TaskDescription("Bear is Attack?")]
    public class IsAttack : Conditional
    {
        private float isAttack;

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            if ( Singleton<BearManager>.Instance.IsAttack() )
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
