/*
 * Named normalized anchor points for a RectTransform, running from (0,0) bottom-left to (1,1)
 * top-right. The fields are static but not readonly, so assigning one changes it for every user.
 */
using UnityEngine;

// RectTranceformのアンカー位置プリセット
public class UIAnchor
{
    public static Vector2 LeftTop = new Vector2(0.0f, 1.0f);
    public static Vector2 CenterTop = new Vector2(0.5f, 1.0f);
    public static Vector2 RightTop = new Vector2(1.0f, 1.0f);


    public static Vector2 LeftMiddle = new Vector2(0.0f, 0.5f);
    public static Vector2 CenterMiddle = new Vector2(0.5f, 0.5f);
    public static Vector2 RightMiddle = new Vector2(1.0f, 0.5f);


    public static Vector2 LeftBottom = new Vector2(0.0f, 0.0f);
    public static Vector2 CenterBottom = new Vector2(0.5f, 0.0f);
    public static Vector2 RightBottom = new Vector2(1.0f, 0.0f);
}
