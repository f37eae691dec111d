/*
 * Runs the second tutorial step: once the message is confirmed, the Eat UI is enabled, a pointer
 * is shown and every food button counts eatTimesCount down. BearStateManager's Eat_Exit reads that
 * counter to decide when to advance the tutorial.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSteps02 : TutorialSteps
{
    /// <summary>
    /// Static, so BearStateManager can read it and the count is shared across instances; nothing
    /// here resets it.
    /// </summary>
    public static int eatTimesCount = 3;
    public override void Init()
    {
        Debug.Log("Tutorial Step 02");
        BearManager.isTachable = false;
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);

        GameObject messageWindowObject = Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindowObject.GetComponent<MessageWindow>().Init(I2.Loc.ScriptLocalization.Get("TutorialSteps02Msg"), "OK", false);
        Button oneButton = messageWindowObject.GetComponent<MessageWindow>().okButton;
        oneButton.onClick.AddListener(() =>
        {
            ShowFingerPointer();
        });
    }
    public void ShowFingerPointer()
    {
        Singleton<GameUIManager>.Instance.UIActive(true, GameUIManager.UIButtons.Eat);
        GameObject fingerPointer = Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(0, 400), new Vector2(0, 350), -180, 0.5f, UIAnchor.CenterBottom, false, null, null, Ease.OutCirc);
        for (int i = 0; i < Singleton<GameUIManager>.Instance.foodItems.Length; i++)
        {
            Button foodItem = Singleton<GameUIManager>.Instance.foodItems[i];
            // Every lambda captures the same fingerPointer. From 3, clicks give 2, 1 and 0, and
            // the third destroys the pointer; later clicks go below 0, and Unity's null check on
            // the destroyed object prevents a second Destroy.
            foodItem.onClick.AddListener(() =>
            {
                eatTimesCount--;
                if(fingerPointer != null && eatTimesCount <= 0)
                {
                    Destroy(fingerPointer);
                }
            });
        }
    }
}
