/*
 * Handles full-screen scene changes. A fade image is raised to opaque, a loading logo is shown,
 * and then the target scene is loaded asynchronously by name. On Start the overlay fades back out.
 * Init must fill the static Scene name table before LoadScene is used, because FadeOutAndScene
 * indexes that table by eScene value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class SceneTransitionManager : Singleton<SceneTransitionManager>, ManagerBase
{
	bool isInitFinished = false;

	/// <summary>
	/// Values double as indexes into Scene, and Max (6) sizes that array, so a new scene needs an
	/// entry before Max and a name in InitSceneName.
	/// </summary>
	public enum eScene
	{
		Title,
		Room,
		InHospital,
		Death,
		Training,
		Settings,

		Max,
    }

    // フェード処理などに使用するやつ
    public GameObject fade;
    // ローディンググラフィック
    public GameObject logo;

    // flag.
    public static bool isFedeFinished;

    public static string[] Scene;

	public void Init()
	{
        // シーンの名前を登録する
        InitSceneName();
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

    private void Start()
    {
        StartCoroutine(FadeIn());
    }

    private void InitSceneName()
    {
        Scene = new string[(int)eScene.Max];
        Scene[0] = "Title";
        Scene[1] = "Room";
        // InHospital loads the same scene name as Room.
        Scene[2] = "Room";
        Scene[3] = "Death";
        Scene[4] = "Training";
        Scene[5] = "Settings";
    }

    /// <summary>
    /// シーン遷移処理開始
    /// </summary>
    /// <param name="scene"></param>
    public void LoadScene(eScene scene)
    {
        StartCoroutine(FadeOutAndScene(scene));
    }

    /// <summary>
    ///  シーン遷移とフェードアウト処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator FadeOutAndScene(eScene scene)
    {
        isFedeFinished = false;
        fade.gameObject.SetActive(true);
        Image fd = fade.GetComponent(typeof(Image)) as Image;
        Color c = fd.color;
        c.a = 0;
        fd.color = c;
        // Alpha rises by deltaTime each frame, so the overlay reaches opaque after about one
        // second regardless of frame rate.
        while (c.a < 1f)
        {
            c.a = Mathf.Clamp01( c.a + Time.deltaTime);
            fd.color = c;
            yield return null;
        }

        logo.gameObject.SetActive(true);
        // From() makes the logo tween from alpha 0 up to its current alpha over 0.35 seconds.
        logo.GetComponent<Image>().DOFade(0.0f, 0.35f).From();
        Debug.Log("escene : " + scene);
        SceneManager.LoadSceneAsync(Scene[(int)scene]);
    }

	public IEnumerator FadeIn()
	{
        fade.gameObject.SetActive(true);
        Image fd = fade.GetComponent(typeof(Image)) as Image;
        Color c = fd.color;
        c.a = 1;
        fd.color = c;
        Color lc = logo.GetComponent<Image>().color;
        lc.a = 1;
        logo.GetComponent<Image>().color = lc;
        logo.GetComponent<Image>().DOFade(0.0f, 0.25f);
        // The fade image drops at one alpha unit per second. The extra one-second wait keeps the
        // overlay active briefly before it is disabled.
        while (c.a > 0f)
        {
            c.a = Mathf.Clamp01(c.a - Time.deltaTime );
            fd.color = c;
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        fade.gameObject.SetActive(false);
    }
}
