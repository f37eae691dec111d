/*
 * Conditional task that succeeds while the static RoomManager.isLighting flag is false and fails
 * while it is true, reading the flag again on every update.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Pelnevio.Bear.BehaviorDesigner.Conditions
{
    [TaskCategory("Bear")]
    [TaskDescription("Bear is Sleeping?")]
    public class IsUnLighting : Conditional
    {
        public override void OnStart()
        {
            
        }

        public override TaskStatus OnUpdate()
        {
            if(RoomManager.isLighting == false )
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
