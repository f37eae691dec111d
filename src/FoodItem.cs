/*
 * Calls BearManager.Instance.EatFood on every collision, whatever the other object is.
 */
using UnityEngine;

public class FoodItem : MonoBehaviour
{
    public FoodItem()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        BearManager.Instance.EatFood();
    }
}
