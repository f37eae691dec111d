// Stand-in for DOTween's settings and control extensions (DG.Tweening.TweenSettingsExtensions,
// TweenExtensions): ease, loops, delay, update type, link, From, callbacks, Play.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops = -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>Waits before starting; no effect once the tween has started.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started) t.delay = delay;
            return t;
        }

        /// <summary>true: runs on unscaled time, ignoring Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        /// <summary>Kills the tween once the object is destroyed.</summary>
        public static T SetLink<T>(this T t, UnityEngine.GameObject gameObject) where T : Tween
        {
            t.target = gameObject;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play as soon as they are made; Play keeps them playing.</summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }
}
