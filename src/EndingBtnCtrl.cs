/*
 * Wires two child buttons found by name: one instantiates _endingPage under this object's parent,
 * and the other waits half a second, loads scene 0 asynchronously and clears both MsgInfo
 * collections.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndingBtnCtrl : MonoBehaviour
{
    public GameObject _endingPage;
    // Start is called before the first frame update
    void Start()
    {
        transform.Find("fenx").GetComponent<Button>().onClick.AddListener(SheraBtn);
        transform.Find("chongl").GetComponent<Button>().onClick.AddListener(RestartBtn);
    }
    private void SheraBtn()
    {
        Instantiate(_endingPage, transform.parent);
    }

    private void RestartBtn()
    {
        Invoke("RestartGame", 0.5f);
    }

    private void RestartGame()
    {
        SceneManager.LoadSceneAsync(0);
        MsgInfo._talentData.Clear();
        MsgInfo.resetMsg.Clear();
    }
}
