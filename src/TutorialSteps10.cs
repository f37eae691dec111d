using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Final tutorial step. It shows a localized message, puts a finger pointer on the OK button and
/// passes TutorialFinish as the callback.
/// </summary>
public class TutorialSteps10 : TutorialSteps
{
    public static GameObject fingerPointer;

    #region implemented abstract members of TutorialSteps
    public override void Init()
    {
        Debug.Log("Tutorial Step 10");
        BearManager.isTachable = true;
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);

        GameObject messageWindow = GameObject.Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindow.GetComponent<MessageWindow>().Init(ScriptLocalization.Get("TutorialSteps10Msg"), "OK");
        Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(100, -380), new Vector2(100, -330), 0f, 0.5f, UIAnchor.LeftTop, false, messageWindow.GetComponent<MessageWindow>().okButton, TutorialFinish);
    }

    /// <summary>
    /// NextStep is called before UIActive(true, false, true). The first argument is true here,
    /// while every earlier step passes false.
    /// </summary>
    void TutorialFinish()
    {
        Singleton<TutorialManager>.Instance.NextStep();
        Singleton<GameUIManager>.Instance.UIActive(true, false, true);
    }
    #endregion
}
