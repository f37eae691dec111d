/*
 * Extension shortcuts that tween a CanvasGroup's alpha to fully transparent or fully opaque over a
 * given duration, returning the DOTween tweener.
 */
using DG.Tweening;
using UnityEngine;

public static class CanvasGrouopExtensions
{
    public static Tweener FadeOut(this CanvasGroup canvasGroup, float duration)
    {
        return canvasGroup.DOFade(0, duration);
    }

    public static Tweener FadeIn(this CanvasGroup canvasGroup, float duration)
    {
        return canvasGroup.DOFade(1, duration);
    }
}
