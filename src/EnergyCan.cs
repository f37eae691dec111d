/*
 * Shows a localized reward dialog when the energy can is touched and removes the can whether the
 * player accepts or closes the dialog.
 */
using UnityEngine.UI;
using I2.Loc;
using UnityEngine;

public class EnergyCan : MonoBehaviour
{
	string windowMsg;
    void Start(){
		windowMsg = ScriptLocalization.Get("RewardMsgEnergy");
    }
    public void OnTouch() {
		GameObject dialogObj = Instantiate (Singleton<GameDataManager>.Instance.GetGUIObject ("MessageWindow"));
		dialogObj.GetComponent<MessageWindow>().Init(windowMsg, "OK", true);
		Button okButton = dialogObj.GetComponent<MessageWindow> ().okButton;
		Button closeButton = dialogObj.GetComponent<MessageWindow> ().closeButton;
		SoundManager.Instance.PlaySE (SoundManager.SE.Button);
		Singleton<GameUIManager>.Instance.UIActive (false,false,true);
		// Accepting grants the sleep reward, then destroys the can, restores the UI and clears
		// RewardManager.isSettleItem.
		okButton.onClick.AddListener (() => {
			Singleton<RewardManager>.Instance.RewardForBearSleep ();
            Destroy (this.gameObject);
            Singleton<GameUIManager>.Instance.UIActive(true,false,true);
            RewardManager.isSettleItem = false;
		});
		// Closing skips the reward but does the same cleanup, then calls SwitchGenTime.
		closeButton.onClick.AddListener (() => {
            Destroy (this.gameObject);
            Singleton<GameUIManager>.Instance.UIActive(true,false,true);
            RewardManager.isSettleItem = false;
			Singleton<RewardManager>.Instance.SwitchGenTime();
		});
    }
}
