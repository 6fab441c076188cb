/*
 * Plays the world transition each time the object is enabled. GameMgr.WorldIndex picks a prefab to
 * instantiate. Invoke timers then show the loading icon at 0.7 s, start the prefab's opening
 * animation and hide the icon at 1.5 s, and switch the game to Playing at 1.7 s.
 */
using DG.Tweening;
using UnityEngine;

public class CutToUi : MonoBehaviour
{
    public GameObject[] CutToObj;

    float loadXiuXianIcon = 0.7f, loadXiuXianAnimTime = 1.5f, xiuXianOfffCutToTime = 1.7f;
    float loadFantasyIcon = 0.7f, loadFantasyAnimTime = 1.5f, fantasyOfffCutToTime = 1.7f;
    float loadCityIcon = 0.7f, loadCityAnimTime = 1.5f, CityOfffCutToTime = 1.7f;

    private void OnEnable()
    {
        CutToFunc();
    }
    void CutToFunc()
    {
        // World 1 uses CutToObj[1], world 2 uses CutToObj[2] and world 3 uses CutToObj[0]. Any
        // other index instantiates and schedules nothing, so the state is not changed here.
        switch (GameMgr.Instance.WorldIndex)
        {
            case 1:
                Instantiate(CutToObj[1], transform);
                Invoke("OpenLoadIcon", loadFantasyIcon);
                Invoke("OpenFantasyFunc", loadFantasyAnimTime);
                Invoke("OfffCutToFunc", fantasyOfffCutToTime);
                break;
            case 2:
                Instantiate(CutToObj[2], transform);
                Invoke("OpenLoadIcon", loadXiuXianIcon);
                Invoke("OpenXiuXianFun", loadXiuXianAnimTime);
                Invoke("OfffCutToFunc", xiuXianOfffCutToTime);
                break;
            case 3:
                Instantiate(CutToObj[0], transform);
                Invoke("OpenLoadIcon", loadCityIcon);
                Invoke("OpenCityFunc", loadCityAnimTime);
                Invoke("OfffCutToFunc", CityOfffCutToTime);
                break;
        }
    }
    void OpenXiuXianFun()
    {
        // Relies on the instantiated prefab being child 0 of this transform.
        transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
        GameMgr.Instance.LoadingIcon.SetActive(false);
    }
    void OpenFantasyFunc()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
        GameMgr.Instance.LoadingIcon.SetActive(false);
    }
    void OpenCityFunc()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
        GameMgr.Instance.LoadingIcon.SetActive(false);
    }

    void OpenLoadIcon()
    {
        GameMgr.Instance.LoadingIcon.SetActive(true);
    }

    void OfffCutToFunc()
    {
        GameMgr.Instance._gameStates = Tools.GameStates.Playing;
    }
}
