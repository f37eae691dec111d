/*
 * Abstract base for per-state bear components. Subclasses implement enter, update and exit and set
 * animatorHash, which Enable and Disable use to set that bool on BearManager's animator, skipping
 * a null animator.
 */
using UnityEngine;
namespace Pelnevio.Bear.States
{
    public abstract class State : MonoBehaviour
    {
        protected int animatorHash;
        public abstract void State_Enter();
        public abstract void State_Update();
        public abstract void State_Exit();
        public void Disable()
        {
            if (Singleton<BearManager>.Instance.bearAnimator != null)
                Singleton<BearManager>.Instance.bearAnimator.SetBool(animatorHash, false);
        }
        public void Enable()
        {
            if (Singleton<BearManager>.Instance.bearAnimator != null)
                Singleton<BearManager>.Instance.bearAnimator.SetBool(animatorHash, true);
        }
    }
}
