using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward popup showing a title and an experience amount; the left button grants it once, the right
/// grants three times after an ad, then points fly in and the number counts up.
/// </summary>
public class ModlUI : MonoBehaviour
{
    public List<Sprite> _citySprites;
    public List<Sprite> _fantasySprites;
    public List<Sprite> _xiuXianSprites;
    public List<Sprite> _mulSprites;
    [HideInInspector] public string _titleValue;
    [HideInInspector] public string _contentValue;
    private int _newValue;
    private GameObject _bg;
    private GameObject _titleComponent;
    private GameObject _contentComponent;
    private GameObject _mulImage;
    private GameObject _leftBtn;
    private GameObject _rightBtn;
    private Image _mul;

    private GameObject prop;

    // 获取起点位置的坐标信息
    private Vector3 startPos;
    // 获取中间点位置的坐标信息
    private Vector3 curvePos;
    // 获取结束点位置的坐标信息
    private Vector3 endPos;
    //判断按的是左右按钮
    // 按左按钮为1_true ,按右按钮为3_false;
    private bool oneOrThree = false;
    // 判断是否是主场景触发的动画
    private bool isMain = false;

    private int result;



    void Awake()
    {
        Init();
        // Subscribed in Awake but removed in OnDisable, and Init disables the object straight
        // away, so these stay subscribed only after OpenModal reactivates it and until the next
        // close.
        EventSystem.ScoreChange += AdCallBackFunc;
        EventSystem.PlayingAni += CloseReturnAdv;
    }

    // Start is called before the first frame update
    void Start()
    {
        _titleComponent.GetComponent<Text>().text = _titleValue;
        _contentComponent.GetComponent<Text>().text = string.Format("{0}点", _contentValue);
    }

    // Update is called once per frame
    void Update()
    {
        // CloseReturnAdv can arrive from outside the main thread's frame flow, so it only sets a
        // flag and the animation runs here on the next frame.
        if (isMain)
        {
            isMain = false;
            PlayingAni(15);
        }
        // In the editor, the K key also starts the animation and adds experience, with no button
        // press.
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.K))
        {
            PlayingAni(15);
        }
#endif
    }

    private void OnDisable()
    {
        EventSystem.ScoreChange -= AdCallBackFunc;
        EventSystem.PlayingAni -= CloseReturnAdv;
    }

    private void Init()
    {
        _bg = transform.Find("Bg").gameObject;
        _titleComponent = transform.Find("Bg/Title").gameObject;
        _contentComponent = transform.Find("Bg/Content").gameObject;
        _leftBtn = transform.Find("Bg/LeftBtn").gameObject;
        _rightBtn = transform.Find("Bg/RightBtn").gameObject;
        _mulImage = transform.Find("Bg/Content/Image").gameObject;
        _mul = _mulImage.GetComponent<Image>();

        prop = Resources.Load<GameObject>("Prefabs/Prop/PropIcon");

        _leftBtn.GetComponent<Button>().onClick.AddListener(LeftBtnListener);
        _rightBtn.GetComponent<Button>().onClick.AddListener(RightBtnListener);

        // Start hidden and scaled to zero; OpenModal shows it and grows it back to full size.
        gameObject.SetActive(false);
        _bg.transform.localScale = new Vector3(0, 0, 0);

        // World 1, 2 and 3 pick a sprite set; any other index keeps the prefab look. Each list
        // needs at least three sprites and _mulSprites at least three.
        ChangeOfWorld(GameMgr.Instance.WorldIndex);
    }

    private void ChangeOfWorld(int index)
    {
        switch (index)
        {
            default:
                break;
            case 1:
                _leftBtn.GetComponent<Image>().sprite = _fantasySprites[0];
                _rightBtn.GetComponent<Image>().sprite = _fantasySprites[1];
                _bg.GetComponent<Image>().sprite = _fantasySprites[2];
                _mulImage.GetComponent<Image>().sprite = _mulSprites[1];
                Color fantasyContentColor;
                ColorUtility.TryParseHtmlString("#876435", out fantasyContentColor);
                _contentComponent.GetComponent<Text>().color = fantasyContentColor;
                Color fantasyOutlineColor;
                ColorUtility.TryParseHtmlString("#403e3e", out fantasyOutlineColor);
                _titleComponent.GetComponent<Outline>().effectColor = fantasyOutlineColor;
                break;
            case 2:
                _leftBtn.GetComponent<Image>().sprite = _xiuXianSprites[0];
                _rightBtn.GetComponent<Image>().sprite = _xiuXianSprites[1];
                _bg.GetComponent<Image>().sprite = _xiuXianSprites[2];
                _mulImage.GetComponent<Image>().sprite = _mulSprites[2];
                Color xiuXianContentColor;
                ColorUtility.TryParseHtmlString("#876435", out xiuXianContentColor);
                _contentComponent.GetComponent<Text>().color = xiuXianContentColor;
                _titleComponent.GetComponent<Outline>().enabled = false;
                break;
            case 3:
                _leftBtn.GetComponent<Image>().sprite = _citySprites[0];
                _rightBtn.GetComponent<Image>().sprite = _citySprites[1];
                _bg.GetComponent<Image>().sprite = _citySprites[2];
                _mulImage.GetComponent<Image>().sprite = _mulSprites[0];
                Color cityContentColor;
                ColorUtility.TryParseHtmlString("#ffffff", out cityContentColor);
                _contentComponent.GetComponent<Text>().color = cityContentColor;
                Color cityOutlineColor;
                ColorUtility.TryParseHtmlString("#415f90", out cityOutlineColor);
                _titleComponent.GetComponent<Outline>().effectColor = cityOutlineColor;
                break;
        }
    }

    // 单倍领取的事件
    private void LeftBtnListener()
    {
        Debug.Log("单倍按钮");
        _leftBtn.GetComponent<Button>().interactable = false;
        _rightBtn.GetComponent<Button>().interactable = false;
        oneOrThree = true;
        // _contentValue must parse as an integer or this throws; the single grant animates 5
        // props.
        _newValue = int.Parse(_contentValue);

        PlayingAni(5);
    }

    // 三倍领取的事件
    private void RightBtnListener()
    {
        // Both buttons lock before the ad so the reward can't be claimed twice; with no ad loaded
        // the triple reward is still granted through CloseReturnAdv.
        _newValue = int.Parse(_contentValue) * 3;

        _leftBtn.GetComponent<Button>().interactable = false;
        _rightBtn.GetComponent<Button>().interactable = false;

        if (ADMgr.Instance.isLoad)
        {
            Debug.Log("三倍按钮");
            oneOrThree = false;
            ADMgr.Instance.ShowExpressRewardAd();
        }
        else
        {
            oneOrThree = false;
            CloseReturnAdv();
        }
    }

    private void AdCallBackFunc()
    {
        Debug.Log("广告回调");
    }

    
    /// <summary>
    /// 性格模态框打开
    /// </summary>
    public void OpenModal()
    {
        gameObject.SetActive(true);
        _bg.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
    }

    /// <summary>
    /// 性格模态框关闭
    /// </summary>
    public void CloseModal()
    {
        _bg.transform.DOScale(new Vector3(0, 0, 0), 0.5f).OnComplete(delegate 
        { 
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 销毁模态框
    /// </summary>
    /// <param name="time"></param>
    public void DestroyModal(float time = 0)
    {
        Destroy(gameObject, time);
    }

    // 广告窗口关闭之后的事件
    private void CloseReturnAdv()
    {
        Debug.Log("广告窗口已关闭");

        // 点击轮次播放动画
        isMain = true;

    }

    // 播放飞行的动画
    private void PlayingAni(int value)
    {
        // Every prop is given the same three points; PosLoad reruns on each pass but returns the
        // same values.
        for (int i = 0; i < value; i++)
        {
            GameObject obj = Instantiate(prop, this.transform);

            // 获取组件的位置的调用
            PosLoad();

            obj.transform.localPosition = startPos;
            ExperienceBezierObj propObj = obj.GetComponent<ExperienceBezierObj>();
            propObj.starPos = startPos;
            propObj.curvPos = curvePos;
            propObj.enPos = endPos;
        }
        Debug.Log("动画播放完毕");
        StartCoroutine(JumpNumber(int.Parse(_contentValue),_newValue));

        int newValue = 0;
        // With no property list, or one holding a single entry, the stored base is temp; otherwise
        // it is entry 5, so a list of 2 to 5 entries throws here.
        if (ExperienceMgr.Instance.Properties == null || ExperienceMgr.Instance.Properties.Count == 1)
        {
            newValue = int.Parse(ExperienceMgr.Instance.temp) + _newValue;
        }
        else
        {
            newValue = int.Parse(ExperienceMgr.Instance.Properties[5]) + _newValue;
        }
        // Experience is saved at once, before the count-up that shows it finishes.
        ExperienceMgr.Instance.SetExp(newValue.ToString());
    }

    private void PosLoad()
    {
        if (oneOrThree)
        {
            //  LeftBtn   
            startPos = ChangePosition(transform.Find("Bg/LeftBtn").transform.position);
        }
        else
        {
            //  RightBtn  
            startPos = ChangePosition(transform.Find("Bg/RightBtn").transform.position);
        }  
        curvePos = ChangePosition(transform.position);
        endPos = ChangePosition(transform.Find("Bg/Content").transform.position);
    }

    private Vector3 ChangePosition(Vector3 worldPosition)
    {
        // The bezier points are kept in this popup's local space because the props are its
        // children.
        return transform.InverseTransformPoint(worldPosition);
    }

    /// <summary>
    /// 数字滚动
    /// </summary>
    /// <param name="start">滚动初始</param>
    /// <param name="end">滚动结束</param>
    /// <param name="jump">滚动过程中的帧数</param>
    /// <returns></returns>
    IEnumerator JumpNumber(int start, int end, int jump = 6)
    {
        yield return new WaitForSeconds(1);
        if (!oneOrThree)
        {
            // The multiplier image grows only for the triple grant.
            _mulImage.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        }
        // Integer division may fall short; e.g. 10 to 30 over 6 steps gives steps of 3, reaching
        // 28, so the final value is set directly after the loop.
        int delta = (end - start) / jump;
        result = start;
        for (int i = 0; i < jump; i++)
        {
            result += delta;
            _contentComponent.GetComponent<Text>().text = string.Format("{0}点", result.ToString());
            yield return new WaitForSeconds(0.1f);
        }
        result = end;
        _contentComponent.GetComponent<Text>().text = string.Format("{0}点", result.ToString());
        yield return new WaitForSeconds(1);
        StopCoroutine(JumpNumber(start, end));

        CloseModal();
    }


}
