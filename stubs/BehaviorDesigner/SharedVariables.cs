// Stand-in for Behavior Designer's shared variables (BehaviorDesigner.Runtime): a value a tree's
// tasks share, made implicitly from a plain value.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable { }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
    }

    public class SharedGameObject : SharedVariable<GameObject>
    {
        public static implicit operator SharedGameObject(GameObject value) => new SharedGameObject { Value = value };
    }

    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value) => new SharedFloat { Value = value };
    }
}
