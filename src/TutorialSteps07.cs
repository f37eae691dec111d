using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Tutorial step that shows a localized message. When OK is pressed, it enables four buttons, Eat,
/// Feel, AidKit and Sleep, and points at buttons[2] near the bottom right. It passes a callback
/// along with that target.
/// </summary>
public class TutorialSteps07 : TutorialSteps
{
    public static GameObject fingerPointer;

    #region implemented abstract members of TutorialSteps
    public override void Init()
    {
        Debug.Log("Tutorial Step 07");
        BearManager.isTachable = true;
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);

        GameObject messageWindow = GameObject.Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindow.GetComponent<MessageWindow>().Init(ScriptLocalization.Get("TutorialSteps07Msg"), "OK");
        Button okButton = messageWindow.GetComponent<MessageWindow>().okButton;
        okButton.onClick.AddListener(() =>
            {
                ShowFingerPointer();
            });

    }

    public void ShowFingerPointer()
    {
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Eat);
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Feel);
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.AidKit);
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Sleep);
        // The lambda is handed to ShowFingerPointer together with buttons[2]. When GameUIManager
        // invokes it, it repeats the UIActive(false, false, true) call that Init began with. This
        // step calls no NextStep itself.
        Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(-100, 400), new Vector2(-100, 350), -180, 0.5f, UIAnchor.RightBottom, false, Singleton<GameUIManager>.Instance.buttons[2], () => {
            Singleton<GameUIManager>.Instance.UIActive(false, false, true);
        });
    }
    #endregion
}
