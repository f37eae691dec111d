// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI module):
// DO* tweens on Transform, RectTransform, Graphic (Image, Text, TextMeshProUGUI) and CanvasGroup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(target, () => target.position, v => target.position = v,
                endValue, duration, TweenMath.LerpVector3);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            new ValueTweener<float>(target, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z),
                endValue, duration, TweenMath.LerpFloat);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                endValue, duration, TweenMath.LerpVector3);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);

        /// <summary>Shakes the local position around where it is at the start, back there at the end.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping = false)
        {
            // Unlike DOTween, strength, vibrato and randomness have no defaults in this stub and
            // there is no fadeOut argument; the offsets always fall in strength.
            Vector3[] offsets = null;
            return new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping),
                Vector3.zero, duration, (start, unused, f) =>
                {
                    offsets ??= TweenMath.ShakeOffsets(duration, strength, vibrato, randomness);
                    int n = offsets.Length - 1;
                    float x = Mathf.Clamp01(f) * n;
                    int i = System.Math.Min((int)x, n - 1);
                    return start + TweenMath.LerpVector3(offsets[i], offsets[i + 1], x - i);
                }).SetEase(Ease.Linear);
        }

        /// <summary>Moves the world position from where it is through the waypoints at constant speed.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            // pathMode is ignored in this stub; in DOTween it only changes the orientation set
            // with SetLookAt, which this stub does not offer.
            Vector3[] waypoints = (Vector3[])path.Clone();
            List<Vector3> line = null;
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v,
                Vector3.zero, duration, (start, unused, f) =>
                {
                    line ??= TweenMath.BuildPath(start, waypoints, pathType);
                    return TweenMath.PointAt(line, f);
                });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, TweenMath.LerpVector2);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            new ValueTweener<float>(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Mathf.RoundToInt(y) : y),
                endValue, duration, TweenMath.LerpFloat);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new ValueTweener<float>(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; },
                endValue, duration, TweenMath.LerpFloat);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new ValueTweener<float>(target, () => target.alpha, a => target.alpha = a,
                endValue, duration, TweenMath.LerpFloat);

        private static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z)) : v;
    }
}
