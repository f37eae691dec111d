/*
 * Button component that asks SceneTransitionManager to load the scene chosen in the inspector.
 * OnClick is public, so other code can also call it directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    public SceneTransitionManager.eScene scene;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    public void OnClick()
    {
        Singleton<SceneTransitionManager>.Instance.LoadScene(scene);
    }
}
