/*
 * Each Space press moves this object along a cubic Bezier curve from the begin to the end
 * transform over duration seconds.
 */
using System.Collections;
using UnityEngine;

public class CurveMove : MonoBehaviour
{
    public AnimationCurve ac;
    public Transform transformBegin;
    public Transform transformEnd;
    public float duration;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(Move(transformBegin.position , transformEnd.position , ac ,duration));
        }
    }

    IEnumerator Move(Vector3 pos1,Vector3 pos2,AnimationCurve ac,float time)
    {
        float timer = 0;
        while (timer <= time)
        {
            // t is elapsed time over total time, so 1 of 2 seconds gives 0.5.
            transform.position = GetBezierPosition(timer / time);
            timer += Time.deltaTime;
            yield return null;
        }
    }

    Vector3 GetBezierPosition(float t)
    {
        Vector3 p0 = transformBegin.position;
        // Control points lie 20 units along +z from the start and 20 units along -x from the end.
        Vector3 p1 = p0 + new Vector3(0, 0, 20);
        Vector3 p3 = transformEnd.position;
        Vector3 p2 = p3 - new Vector3(20, 0, 0);
        return Mathf.Pow(1 - t, 3) * p0 + 3 * Mathf.Pow(1 - t ,2) * t * p1 + 3 * (1-t) * Mathf.Pow(t,2) * p2 + Mathf.Pow(t,3) * p3;
    }
}
