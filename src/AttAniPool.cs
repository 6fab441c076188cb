/*
 * Pools icons under this object: GetAtt reactivates the first inactive pooled icon or, when all
 * are active, instantiates _iconPrefab here and adds it to the pool; hiding an icon returns it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 飞行图标对象池：重用隐藏的图标，不够时复制模板
/// </summary>
public class AttAniPool : MonoBehaviour
{
    public GameObject _iconPrefab;
    List<GameObject> _pool = new List<GameObject>();

    public GameObject GetAtt()
    {
        foreach (GameObject obj in _pool)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
                return obj;
            }
        }
        GameObject att = Instantiate(_iconPrefab, transform);
        _pool.Add(att);
        return att;
    }
}
