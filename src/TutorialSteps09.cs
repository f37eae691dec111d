using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

/// <summary>
/// Tutorial step that shows a localized message and then runs WarningAllGauge. Instead of wiring
/// the OK button itself, it passes that button and a NextStep callback to ShowFingerPointer. The
/// pointer object is kept in the static field.
/// </summary>
public class TutorialSteps09 : TutorialSteps
{
	public static GameObject fingerPointer;
    #region implemented abstract members of TutorialSteps
    public override void Init()
    {
        Debug.Log("Tutorial Step 09");
        BearManager.isTachable = true;
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);

        GameObject messageWindow = GameObject.Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindow.GetComponent<MessageWindow>().Init(ScriptLocalization.Get("TutorialSteps09Msg"), "OK");
        // The pointer slides horizontally from x -100 to x 130 at y -305, using DOTween's
        // Ease.Linear rather than the default easing.
        fingerPointer = Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(-100, -305), new Vector2(130, -305), 0, 1f, UIAnchor.CenterTop, false, messageWindow.GetComponent<MessageWindow>().okButton, () => {
            Singleton<TutorialManager>.Instance.NextStep();
        }, Ease.Linear);
        Singleton<GameUIManager>.Instance.WarningAllGauge();
    }
    #endregion
}
