/*
 * Flies this object along a quadratic Bezier in local space from startPos, bending toward cuPos,
 * to endPos over about one second. It then snaps to endPos and deactivates itself so
 * AttAniPool.GetAtt can reuse it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 属性图标沿二次贝塞尔曲线飞行约1秒，结束后隐藏以便对象池重用
/// </summary>
public class SquareBezierObj : MonoBehaviour
{
    [HideInInspector] public Vector3 startPos, endPos, cuPos;
    [HideInInspector] public int world;

    public void StarBezier()
    {
        StartCoroutine(Fly());
    }

    IEnumerator Fly()
    {
        for (float t = 0; t < 1; t += Time.deltaTime)
        {
            transform.localPosition = (1 - t) * (1 - t) * startPos + 2 * t * (1 - t) * cuPos + t * t * endPos;
            yield return null;
        }
        transform.localPosition = endPos;
        gameObject.SetActive(false);
    }
}
