using UnityEngine;

public class BleedAnimation : MonoBehaviour
{
    public float bleedAmount;

    // Start is called before the first frame update
    void Start()
    {
        // The value is static, so the BleedAnimation that starts last sets it for all of them.
        BleedBehavior.BloodAmount = bleedAmount;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
