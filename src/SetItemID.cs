/*
 * Hooks this object's Button so that each click puts the item chosen in the inspector through
 * ItemManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetItemID : MonoBehaviour
{
    public ItemManager.ItemID currentItemID;
    void Start()
    {
        Button clicked = GetComponent<Button> ();
        // Start needs a Button component on the same GameObject.
        clicked.onClick.AddListener (OnItemClick);
    }

    void OnItemClick(){
        Singleton<ItemManager> .Instance.PutItem (currentItemID);
    }
}
