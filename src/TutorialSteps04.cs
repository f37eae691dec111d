/*
 * Tutorial step that makes the bear touchable, applies UIActive(false, false, true), enables only
 * the Eat button and shows a localized message window. No finger pointer is created here, so this
 * class never assigns its static fingerPointer field.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TutorialSteps04 : TutorialSteps
{
    public static GameObject fingerPointer;

    #region implemented abstract members of TutorialSteps
    public override void Init()
    {
        Debug.Log("Tutorial Step 04");
        BearManager.isTachable = true;

        Singleton<GameUIManager>.Instance.UIActive(false, false, true);
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Eat);

        GameObject messageWindow = GameObject.Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindow.GetComponent<MessageWindow>().Init(ScriptLocalization.Get("TutorialSteps04Msg"), "OK");
        Button okButton = messageWindow.GetComponent<MessageWindow>().okButton;
        // Destroying the window before calling NextStep removes it from the scene as the tutorial
        // moves on.
        okButton.onClick.AddListener(() =>
            {
                GameObject.Destroy(messageWindow);
                Singleton<TutorialManager>.Instance.NextStep();
            });

    }
    #endregion
}
