using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Tutorial step that shows a localized message. When OK is pressed, it opens the bear-name input
/// panel and attaches a NextStep call to the panel's button, so submitting a name advances the
/// tutorial.
/// </summary>
public class TutorialSteps08 : TutorialSteps
{
    public static GameObject fingerPointer;

    #region implemented abstract members of TutorialSteps
    public override void Init()
    {
        Debug.Log("Tutorial Step 08");
        BearManager.isTachable = true;
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);

        GameObject messageWindow = GameObject.Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindow.GetComponent<MessageWindow>().Init(ScriptLocalization.Get("TutorialSteps08Msg"), "OK");
        Button okButton = messageWindow.GetComponent<MessageWindow>().okButton;
        okButton.onClick.AddListener(() =>
            {
                // The panel is shown before SetNextStepToButton looks up its button.
                // GetComponentInChildren without arguments skips inactive objects.
                Singleton<GameUIManager>.Instance.ShowInputBearName(true);
                SetNextStepToButton();
            });

    }

    public void SetNextStepToButton()
    {
        // The first Button found in the panel hierarchy gets the listener. AddListener adds to any
        // existing handlers rather than replacing them.
        Button okButton = Singleton<GameUIManager>.Instance.inputBearNamePanel.GetComponentInChildren<Button>();
        Debug.Log("Button is " + okButton.gameObject.name);
        okButton.onClick.AddListener(() =>
            {
                Singleton<TutorialManager>.Instance.NextStep();
            });
    }
    #endregion
}
