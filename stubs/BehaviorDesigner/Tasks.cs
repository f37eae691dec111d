// Stand-in for Behavior Designer's task API (BehaviorDesigner.Runtime.Tasks): the base task with
// its lifecycle (OnStart, OnUpdate, OnReset), Action and Conditional, TaskStatus, and the editor's
// TaskCategory and TaskDescription attributes. No tree runner: the host runs one task at a time.
using System.Reflection;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        /// <summary>The object the task runs on.</summary>
        protected GameObject gameObject;

        /// <summary>
        /// Not a library API: the host calls it to put the task on an object (the tree's owner).
        /// Like a tree loaded from the editor, it leaves no shared-variable field empty.
        /// </summary>
        public void Bind(GameObject owner)
        {
            gameObject = owner;
            for (var t = GetType(); t != typeof(Task); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(SharedVariable).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(this) == null)
                        f.SetValue(this, System.Activator.CreateInstance(f.FieldType));
        }

        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnReset() { }

        protected T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>The given object, or the task's own when none is given.</summary>
        protected GameObject GetDefaultGameObject(GameObject go) => go == null ? gameObject : go;
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class TaskCategoryAttribute : System.Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class TaskDescriptionAttribute : System.Attribute
    {
        public TaskDescriptionAttribute(string description) { }
    }
}
