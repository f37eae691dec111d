/*
 * Shows a localized reward message when the aid kit is touched and settles the player's choice.
 * Start caches the text, so OnTouch relies on Start having run first. OnTouch opens a message
 * window with OK and close buttons and dims the game UI with UIActive(false, false, true) until
 * either button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using App;

public class AidKit : MonoBehaviour
{
    private string windowMsg;

    // Start is called before the first frame update
    void Start()
    {
        // Looked up once here, so the text stays as it was when Start ran.
        windowMsg = I2.Loc.ScriptLocalization.Get("RewardMsgAid");
        Debug.Log("windowMsg On Start: " + windowMsg);
    }

    public void OnTouch()
    {
        Debug.Log("windowMsg On Touch: " + windowMsg);

        var msgWindow = Instantiate(GameDataManager.Instance.GetGUIObject("MessageWindow"));
        msgWindow.GetComponent<MessageWindow>().Init(windowMsg, "OK", true);

        var okBtn = msgWindow.GetComponent<MessageWindow>().okButton;
        var closeBtn = msgWindow.GetComponent<MessageWindow>().closeButton;

        SoundManager.Instance.PlaySE(SoundManager.SE.Button);

        GameUIManager.Instance.UIActive(false, false, true);

        // Both buttons destroy this object, call UIActive(true, false, true) to restore the UI and
        // clear RewardManager.isSettleItem. Destroy takes effect at the end of the frame, so the
        // lines after it still run.
        okBtn.onClick.AddListener(() => {
            RewardManager.Instance.RewardForAidKit();
            Destroy(gameObject);
            GameUIManager.Instance.UIActive(true, false, true);
            RewardManager.isSettleItem = false;
        });

        // Close grants no reward, and it calls SwitchGenTime, which OK does not.
        closeBtn.onClick.AddListener(() => {
            Destroy(gameObject);
            GameUIManager.Instance.UIActive(true, false, true);

            RewardManager.isSettleItem = false;
            RewardManager.Instance.SwitchGenTime();
        });
    }
}
