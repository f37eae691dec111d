/*
 * Tutorial step that makes the bear touchable, enables the Eat button and shows a localized
 * message. Pressing OK does not advance the tutorial. It calls ShowFingerPointer instead, which
 * enables Eat and AidKit and shows an animated pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TutorialSteps05 : TutorialSteps
{
    public static GameObject fingerPointer;

    #region implemented abstract members of TutorialSteps
    public override void Init()
    {
        Debug.Log("Tutorial Step 05");
        BearManager.isTachable = true;

        Singleton<GameUIManager>.Instance.UIActive(false, false, true);
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Eat);

        GameObject messageWindow = GameObject.Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindow.GetComponent<MessageWindow>().Init(ScriptLocalization.Get("TutorialSteps05Msg"), "OK");
        Button okButton = messageWindow.GetComponent<MessageWindow>().okButton;
        // This handler makes no NextStep call, so this class does not advance the tutorial.
        okButton.onClick.AddListener(() =>
            {
                ShowFingerPointer();
            });

    }

    public void ShowFingerPointer()
    {
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Eat);
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.AidKit);
        // The returned pointer is kept in the static field. The two positions differ only in y,
        // from -200 to -150, relative to UIAnchor.RightTop.
        fingerPointer = Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(-50, -200), new Vector2(-50, -150), 0f, 0.5f, UIAnchor.RightTop, false);
    }
    #endregion
}
