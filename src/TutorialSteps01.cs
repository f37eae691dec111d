/*
 * Runs the first tutorial step: the bear enters Visit, the UI is reduced and a localized message
 * is shown. After OK and a finger-pointer animation, InviteBear drops the bear into place, shakes
 * the camera, sets the starting parameters and starts the tutorial attack coroutine.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSteps01 : TutorialSteps
{
    static TweenCallback io;

    public override void Init()
    {
        Debug.Log("Tutorial Step 01");
        BearManager.isTachable = false;
        // Visit places the bear at its standing position before it is invited.
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Visit);
        
        Singleton<GameUIManager>.Instance.UIActive(false, false, true);

        GameObject messageWindowObject = Instantiate(Singleton<GameDataManager>.Instance.GetGUIObject("MessageWindow"));
        messageWindowObject.GetComponent<MessageWindow>().Init(I2.Loc.ScriptLocalization.Get("TutorialSteps01Msg"), "OK", false);
        Button oneButton = messageWindowObject.GetComponent<MessageWindow>().okButton;
        oneButton.onClick.AddListener(() =>
        {
            // InviteBear is passed as one of the pointer's callbacks, so it runs from the pointer
            // and not directly from the OK click.
            Singleton<GameUIManager>.Instance.ShowFingerPointer(new Vector2(-60, 0), new Vector2(-60, 40), 0, 0.5f, UIAnchor.CenterMiddle, true, null, () =>
            {
                InviteBear();
            }, Ease.OutCirc);
        });
    }
    public void InviteBear()
    {
        Singleton<BearStateManager>.Instance.ChangeState(BearState.CurrentBearState.Idle);
        // The origin is set first because From() tweens from (0, 0.35, 0) to the current position,
        // giving a 0.5 second bounce down to the origin.
        Singleton<GameManager>.Instance.bear.transform.position = Vector3.zero;
        Singleton<GameManager>.Instance.bear.transform.DOMove(new Vector3(0, 0.35f, 0), 0.5f).From().SetEase(Ease.OutBounce);
        SoundManager.Instance.PlaySE(SoundManager.SE.Sleep);
        SoundManager.Instance.PlaySE(SoundManager.SE.Shocked);
        // The ground particle appears only after the 0.35 second shake completes.
        Singleton<GameManager>.Instance.mainVurtualCamera.DOShakePosition(0.35f, 0.25f, 5, 90).OnComplete(() =>
        {
            Singleton<BearManager>.Instance.GroundParticle(-1f);
        });
        
        Singleton<GameManager>.Instance.SetInitParams();
        Singleton<GameUIManager>.Instance.SetAllParams();
        StartCoroutine(Singleton<BearAttackManager>.Instance.TutorialStep01Attack());
    }
}
