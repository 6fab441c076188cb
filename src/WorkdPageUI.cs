/*
 * On each enable, instantiates one world prefab under this object, picked from
 * GameMgr.Instance.WorldIndex.
 */
using DG.Tweening;
using LitJson;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Application = UnityEngine.Device.Application;

public class WorkdPageUI : MonoBehaviour
{
    public GameObject[] World;

    private void OnEnable()
    {
        CreateWorld();
    }

    void CreateWorld()
    {
        // WorldIndex is 1-based: values 1 to 3 map to World[0] to World[2], and any other value
        // creates nothing.
        switch (GameMgr.Instance.WorldIndex)
        {
            case 1:
                Instantiate(World[0], transform);
                break;
            case 2:
                Instantiate(World[1], transform);
                break;
            case 3:
                Instantiate(World[2], transform);
                break;
        }
    }
}
