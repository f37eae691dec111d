using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Tutorial step that shows a localized message. When OK is pressed, it enables the Eat, Feel and
/// AidKit buttons and points at the first entry of GameUIManager.items. Unlike step 05, it does not
/// enable Eat before the message appears.
/// </summary>
public class TutorialSteps06 : TutorialSteps
{
    public static GameObject fingerPointer;

    #region implemented abstract members of TutorialSteps
    public override void Init()
    {
        Debug.Log("Tutorial Step 06");
        BearManager.isTachable = true;
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);

        GameObject messageWindow = GameObject.Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindow.GetComponent<MessageWindow>().Init(ScriptLocalization.Get("TutorialSteps06Msg"), "OK");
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
        // The return value is discarded, so the static fingerPointer stays unassigned by this
        // step. The pointer targets items[0] with no callback, and it moves between y 400 and 350
        // from the bottom-left anchor.
        Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(100, 400), new Vector2(100, 350), -180, 0.5f, UIAnchor.LeftBottom, false, Singleton<GameUIManager>.Instance.items[0]);

    }
    #endregion
}
