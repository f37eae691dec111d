/*
 * Runs the third tutorial step: BearManager.isTachable is set true, the Eat UI is enabled and,
 * once the message is confirmed, a finger pointer is shown at the screen center.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSteps03 : TutorialSteps
{
    /// <summary>
    /// Static, so the pointer can be reached without an instance of this step.
    /// </summary>
    public static GameObject fingerPointer;
    public override void Init()
    {
        Debug.Log("Tutorial Step 03");
        BearManager.isTachable = true;
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Eat);

        GameObject messageWindowObject = Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindowObject.GetComponent<MessageWindow>().Init(I2.Loc.ScriptLocalization.Get("TutorialSteps03Msg"), "OK", false);
        Button oneButton = messageWindowObject.GetComponent<MessageWindow>().okButton;
        oneButton.onClick.AddListener(() =>
        {
            ShowFingerPointer();
        });
    }

    public void ShowFingerPointer()
    {
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Eat);
        // Called with points (50, 0) and (-50, 0), 1f and linear easing; each call overwrites the
        // stored reference.
        fingerPointer = Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(50, 0), new Vector2(-50, 0), 0, 1f, UIAnchor.CenterMiddle, false, null, null, Ease.Linear);
    }
}
