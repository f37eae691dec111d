using UnityEngine;
using UnityEngine.UI;

public class SetFoodID : MonoBehaviour
{
    public FoodManager.FoodID currentfoodID;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = GetComponent<Button>();
        // Each button feeds the food ID set on it in the inspector.
        btn.onClick.AddListener(OnItemClick);
    }

    void OnItemClick()
    {
        FoodManager.Instance.Feed(currentfoodID);
    }
}
