using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
    public SoundManager.SE se;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a Button on this GameObject. Plays the chosen sound effect on every click.
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(() => {
            OnClick();
        });
    }

    void OnClick()
    {
        SoundManager.Instance.PlaySE(se);
    }
}
