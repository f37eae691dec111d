/*
 * Swaps in-game result panels under a full-screen fade. The overlay rises to opaque, the chosen
 * panel is shown or hidden while covered, and then the overlay fades away. Panels are taken from
 * GameUIManager during Init. Init must run before LoadPanel, because FadeIn indexes the static
 * Panel array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIPanelTransitionManager : Singleton<UIPanelTransitionManager>, ManagerBase {
	bool isInitFinished = false;

	public enum ePanel
	{
		/// <summary>
		/// Values index Panel in the order InitPanelName fills it.
		/// </summary>
		InHospital,		// 入院時
		Death,      // しんだ
		Complete,	    // 入院終了時の実績解除などの計算

		Max,
    }

    // フェード処理などに使用するやつ
    public GameObject fade;

    // パネルのトランジション
    public static RectTransform[] Panel;

    // フェードの時間
    private const float fadeSpeed = 0.5f;

    // flag.
    public static bool isFedeFinished;

	public void Init()
	{
        // パネルを登録する
        InitPanelName();
	}

	public bool GetInitFinished()
	{
		return isInitFinished;
	}

	public void InitFinished()
	{
		isInitFinished = true;
		Debug.Log("initialized " + GetType().Name);
	}

    private void InitPanelName()
    {
        Panel = new RectTransform[(int)ePanel.Max];
        Panel[0] = Singleton<GameUIManager>.Instance.inHospitalPanel;
        Panel[1] = Singleton<GameUIManager>.Instance.deathPanel;
        Panel[2] = Singleton<GameUIManager>.Instance.resultPanel;
    }

    // 指定したPanelを呼び出す
    public void LoadPanel( ePanel panel, bool isShow = true)
    {
        StartCoroutine(FadeOutAndLoadPanel(panel, isShow));
    }

    public void UnLoadPanel(ePanel panel)
    {

    }

    public IEnumerator FadeOutAndLoadPanel(ePanel panel, bool isShow = true)
    {
        isFedeFinished = false;
        fade.gameObject.SetActive(true);
        Image fd = fade.GetComponent(typeof(Image)) as Image;
        Color c = fd.color;
        c.a = 0;
        fd.color = c;
        while (c.a < 1f)
        {
            // fadeSpeed 0.5 halves the rate, so fading up takes about two seconds, while FadeIn
            // fades down in about one.
            c.a = Mathf.Clamp01( c.a + Time.deltaTime * fadeSpeed);
            fd.color = c;
            yield return null;
        }

        // A new coroutine is started rather than yielded, so this coroutine ends as soon as the
        // fade-in begins.
        StartCoroutine(FadeIn(panel, isShow));
    }

    public IEnumerator FadeIn(ePanel panel, bool isShow = true)
    {
        // The panel is toggled while the overlay is fully opaque, which hides the switch.
        Panel[(int)panel].gameObject.SetActive(isShow);
        fade.gameObject.SetActive(true);
        Image fd = fade.GetComponent(typeof(Image)) as Image;
        Color c = fd.color;
        c.a = 1;
        fd.color = c;
        while (c.a > 0f)
        {
            c.a = Mathf.Clamp01(c.a - Time.deltaTime );
            fd.color = c;
            yield return null;
        }
        fade.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the overlay up and leaves it opaque and active; nothing here fades it back.
    /// </summary>
    private IEnumerator fadeOut()
    {
        fade.gameObject.SetActive(true);
        Image fd = fade.GetComponent(typeof(Image)) as Image;
        Color c = fd.color;
        c.a = 0;
        fd.color = c;

        while (c.a < 1f)
        {
            c.a = Mathf.Clamp01( c.a + Time.deltaTime * fadeSpeed);
            fd.color = c;
            yield return null;
        }
    }

    public void FadeOut()
    {
        StartCoroutine(fadeOut());
    }
}
