/*
 * Runs the startup consent page. The splash image in info_1 fades out. The game then moves to the
 * Loading state if three Android permissions are already granted; otherwise the info_2 panel asks
 * the player to accept or quit. The agreement buttons open web views under WebViewClass, and these
 * are destroyed again when the page is disabled. Accepting initialises ads and switches to
 * Loading, and a passing permission check also initialises ads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;

public class AdvicePageUI : MonoBehaviour
{
    GameObject _info_1;
    GameObject _info_2;
    Transform _webClass;
    public GameObject _webViewPrefab;
    /// <summary>
    /// Set by GetAuthorize in Start and read when the splash fade completes. It is true only when
    /// all three permissions are granted.
    /// </summary>
    bool HasAuthorize;
    void Awake()
    {
        //退出游戏
        transform.Find("info_2/tips/ctr/exit").GetComponent<Button>().onClick.AddListener(ExitGame);
        //同意游戏，跳转到下一页
        transform.Find("info_2/tips/ctr/sumbit").GetComponent<Button>().onClick.AddListener(SubmitGame);
        _webClass = transform.Find("WebViewClass");
        
        //用户协议
        transform.Find("info_2/tips/btn_1").GetComponent<Button>().onClick.AddListener(UserAgreement);

        //隐私政策
        transform.Find("info_2/tips/btn_2").GetComponent<Button>().onClick.AddListener(Privacy);
    }
    void Start()
    {
        _info_1 = transform.Find("info_1").gameObject;
        _info_2 = transform.Find("info_2").gameObject;

        //获取权限
        GetAuthorize();
        //图片闪屏
        FirstImageClose();
    }
    void GoToNextPage()
    {
        GameMgr.Instance._gameStates = Tools.GameStates.Loading;
    }
    private void OnDisable()
    {
        // Child 0 is kept, and every later child (the web views added by UserAgreement and
        // Privacy) is destroyed. Destroy is deferred to the end of the frame, so indexing by
        // childCount stays valid during the loop.
        for (int j = 0; j < _webClass.childCount; j++)
        {
            
            if (j==0)
            {
                continue;
            }
            Destroy(_webClass.GetChild(j).gameObject);
        }
    }

    //用户协议
    void UserAgreement()
    {
        
        GameObject temp = Instantiate(_webViewPrefab, _webClass);
        UniWebView _web = temp.GetComponent<UniWebView>();
        _web.url = "https://legal.example/user-agreement.html";
       
    }

    //用户隐私
    void Privacy() 
    {
        
        GameObject temp = Instantiate(_webViewPrefab, _webClass);
        UniWebView _web = temp.GetComponent<UniWebView>();
        _web.url = "https://legal.example/privacy-policy.html";
    }

    //获取权限
    void GetAuthorize()
    {
        // All three checks must pass for the page to skip the consent panel; any one missing
        // permission leaves HasAuthorize false.
        if (!Permission.HasUserAuthorizedPermission(Permission.FineLocation)
            || !Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite)
            || !Permission.HasUserAuthorizedPermission("android.permission.READ_PHONE_STATE"))
        {
            HasAuthorize = false;
        }
        else
        {
            HasAuthorize = true;
            ADMgr.Instance.InitAdMgr();
        }
    }
    //接受用户协议
    void SubmitGame() 
    {
        ADMgr.Instance.InitAdMgr();
        GameMgr.Instance._gameStates = Tools.GameStates.Loading;
    }
    
    //拒绝用户协议，退出游戏
    void ExitGame()
    {
        
        Application.Quit();
    }

    //底部两张图之前的闪屏
    void FirstImageClose()
    {
        // Fades the splash image to zero alpha over 2.5 seconds. The branch runs only after the
        // fade finishes.
        _info_1.GetComponent<Image>().DOFade(0, 2.5f).OnComplete(() =>
        {
            if (HasAuthorize)
            {
                GameMgr.Instance._gameStates = Tools.GameStates.Loading;
            }
            else
            {
                _info_2.SetActive(true);
                _info_1.SetActive(false);
            }
        });
    }
}
