/*
 * Serves as the single UI helper that other scripts reach through Instace. It handles a sliding
 * quit message, a debug console built from prefabs, a modal factory, page toggles, a talent tip
 * fade, and a lazily built loading page.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Device;
using UnityEngine.UI;

public class UIMgr : MonoBehaviour
{
    private static UIMgr Inst;
    public GameObject _logText;
    public GameObject _debugConsole;
    public GameObject _modal;
    public GameObject _ExperPage;
    public GameObject _talentTips;
    public GameObject _writeingPage;
    public GameObject _threadObj;

    private GameObject _debugObj;
    private Text _debugLog;
    private GameObject _quitText;
    private Vector3 _pos;
    private GameObject _curLoading;

    public static UIMgr Instace
    {
        get { return Inst; }
    }

    void Awake()
    {
        // The last instance to wake wins. Callers that run before this Awake see null.
        Inst = this;
        // The console is built in Awake, so _debugConsole must be assigned in the inspector, or
        // Instantiate fails.
        CreateDebugWindow();
    }

    void Start()
    {
        _quitText = transform.Find("QuitText").gameObject;
        // The resting position is stored so CloseQuitText can slide the text back to it.
        _pos = _quitText.transform.localPosition;
    }


    public void ShowQuitText(string str, Color color, int fontSize = 24, float Ypox = 100, float speed = 1)
    {
        _quitText.transform.GetComponent<Text>().text = str;
        _quitText.transform.GetComponent<Text>().color = color;
        _quitText.transform.GetComponent<Text>().fontSize = fontSize;
        // The text slides from x 0 up by Ypox over speed seconds; speed is a duration. With the
        // defaults it rises 100 units in 1 second.
        _quitText.transform.DOLocalMove(new Vector3(0, _pos.y + Ypox, 0), speed, false);
    }

    public void CloseQuitText()
    {
        _quitText.transform.DOLocalMove(new Vector3(0, _pos.y, 0), 1, false);
    }

    /// <summary>
    /// 创建debug窗口
    /// </summary>
    public void CreateDebugWindow()
    {
        // CloseDebugWindow right after creation hides the console and empties any log entries the
        // prefab came with.
        _debugObj = Instantiate(_debugConsole, transform);
        CloseDebugWindow();
    }

    /// <summary>
    /// 打开debug窗口
    /// </summary>
    /// <param name="log"></param>
    public void OpenDebugWindow(string log)
    {
        if (_debugObj != null)
        {
            _debugObj.SetActive(true);
            ShowDebugLog(log);
        }
    }

    /// <summary>
    /// 关闭debug窗口
    /// </summary>
    public void CloseDebugWindow()
    {
        if (_debugObj != null)
        {
            _debugObj.SetActive(false);
        }

        ClearLog();
    }

    /// <summary>
    /// 更新debug log
    /// </summary>
    /// <param name="log"></param>
    public void ShowDebugLog(string log)
    {
        // The template's own Text is set first, and then it is cloned into the console. Each entry
        // is a copy carrying that log line.
        _debugLog = _logText.GetComponent<Text>();
        _debugLog.text = log;
        Instantiate(_logText, _debugObj.transform.Find("Scroll View/Viewport/Content"));
    }

    public void ClearLog()
    {
        var debugContent = _debugObj.transform.Find("Scroll View/Viewport/Content");
        if (debugContent.childCount == 0)
        {
            return;
        }

        // Destruction happens at the end of the frame, so the fixed childCount lets the loop visit
        // each entry.
        for (var i = 0; i < debugContent.childCount; i++)
        {
            Destroy(debugContent.GetChild(i).gameObject);
        }
    }

    public ModlUI CreateMoeal()
    {
        return Instantiate(_modal, transform).GetComponent<ModlUI>();
    }

    public void OpenExperPage()
    {
        _ExperPage.SetActive(true);
    }

    public void CloseExperPage()
    {
        _ExperPage.SetActive(false);
    }

    public void OpenTalentTips()
    {
        StartCoroutine(TalentShow());
    }

    private IEnumerator TalentShow()
    {
        // The fade out starts 1 second after the 0.5 second fade in begins, so the tip is fully
        // visible for about half a second.
        _talentTips.GetComponent<Image>().DOFade(1, 0.5f);
        yield return new WaitForSeconds(1f);
        _talentTips.GetComponent<Image>().DOFade(0, 0.5f);
    }

    public void OpenLoadingPage()
    {
        // The loading page is created once and reused. Later calls only reactivate it.
        if (_curLoading == null)
        {
            _curLoading = Instantiate(_writeingPage, transform);
            _curLoading.SetActive(true);
        }
        else
        {
            _curLoading.SetActive(true);
        }
    }

    public void CloseLoadingPage()
    {
        // CloseLoadingPage and ShowLoadingText work on the cached page, so OpenLoadingPage must
        // have run at least once first.
        _curLoading.SetActive(false);
    }


    public void ShowLoadingText(string str)
    {
        _curLoading.transform.Find("Text").gameObject.SetActive(true);
        _curLoading.transform.Find("Text").GetComponent<Text>().text = str;
    }
}
