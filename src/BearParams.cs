/*
 * Holds four bear need values as public fields. AddPet raises feel, and SetParamsToHalf resets
 * every value except friendship.
 */
using UnityEngine;

public class BearParams : MonoBehaviour
{
//  好感度
    public float friendship;
//  機嫌
    public float feel;
//  空腹
    public float eat;
//  眠気
    public float sleep;

    void Start()
    {
    }

    private void Update() 
    {
    }

    public void AddPet(int times)
    {
        if (feel < 1.0f)
        {
            // For example, 30 pets add 0.03, and the result is clamped at 1.0.
            feel += 0.001f * times;
            if (feel > 1.0f)
            {
                feel = 1.0f;
            }
        }
    }

    public void SetParamsToHalf()
    {
        feel = 0.5f;
        eat = 0.5f;
        sleep = 0.5f;
    }

}
