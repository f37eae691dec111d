using UnityEngine;

/// <summary>
/// The RectTransform of any UI component or transform; null when it has a plain Transform.
/// </summary>
public static class RectTransformExtensions
{
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
