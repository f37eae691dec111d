/*
 * Popup message window. Init fills in the texts and decides whether the close button shows. Start
 * then hides the close button if needed, scales the window in and parents it to the main canvas.
 * Callers call Init right after Instantiate, before Start runs, as AidKit does.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MessageWindow : MonoBehaviour
{

    public Text   messageText;
    public Button closeButton;
    public Button okButton;
    public Text   okButtonMessage;
    private bool  isShowCloseButton;

    // Start is called before the first frame update
    void Start()
    {
        if( isShowCloseButton == false)
        {
            closeButton.gameObject.SetActive(false);
        }

        this.gameObject.transform.localScale = Vector3.one;

        // From() reverses the tween, so the scale grows from 0 up to the value of one set above,
        // over 0.25 seconds.
        gameObject.transform.DOScale(0f, 0.25f).From();

        // SetParent keeps the world position by default, so the local position is set afterwards,
        // placing the window 300 units below the canvas center.
        gameObject.transform.SetParent(GameUIManager.Instance.mainCanvas.rectTransform());

        gameObject.transform.rectTransform().localPosition = new Vector2( 0f, -300f );
    }

    public void CloseWindow()
    {
        Destroy(gameObject);
    }

    private void setMessageTxt( string text )
    {
        messageText.text = text;
        Debug.Log("messageText.text : " + text);
    }

    private void setOkButtonMessage( string text )
    {
        okButtonMessage.text = text;
    }

    /// <summary>
    /// The close button stays hidden unless isShowClose is passed as true.
    /// </summary>
    public void Init(string messageTxt, string okButtonTxt = "OK", bool isShowClose = false )
    {
        setMessageTxt(messageTxt);
        Debug.Log( "messageTxt : " + messageTxt );
        setOkButtonMessage(okButtonTxt);
        isShowCloseButton = isShowClose;
    }
}
