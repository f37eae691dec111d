// Stand-in for the Bleed screen effect (BleedBehavior): a camera effect that overlays blood by
// BloodAmount. Nothing is drawn here; while the effect is on an active camera object, the blood
// fades over scaled time down to minBloodAmount, the floor the game sets from the missing life.
using UnityEngine;

public class BleedBehavior : MonoBehaviour
{
    public static float BloodAmount;
    public static float minBloodAmount;

    /// <summary>Blood that fades away each second, down to minBloodAmount.</summary>
    private const float FadePerSecond = 0.1f;

    static BleedBehavior()
    {
        Engine.ResetStatics += () => BloodAmount = minBloodAmount = 0f;
    }

    void Update()
    {
        BloodAmount = Mathf.Clamp01(BloodAmount);
        if (BloodAmount > minBloodAmount)
            BloodAmount = Mathf.Max(minBloodAmount, BloodAmount - FadePerSecond * Time.deltaTime);
    }
}
