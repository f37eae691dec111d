/*
 * Button component that, when clicked, writes the state chosen in the inspector into
 * GameStateManager.currentState. It expects a Button on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateChange : MonoBehaviour
{
    public GameStateManager.CurrentState currentState;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(() => {
            OnClick();
        });

    }

    void OnClick()
    {
        Singleton<GameStateManager>.Instance.currentState = currentState;
    }
}
