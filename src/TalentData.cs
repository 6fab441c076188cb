/*
 * One selectable talent entry. Start writes its label into the child Text and colours it by
 * rarity. OnPointerClick adds this entry to the shared MsgInfo._talentData list or removes it,
 * capped at three, and then mirrors the state on the child Selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 天赋条目：显示标签，颜色按稀有度；可点击时选中/取消，最多选三个
/// </summary>
public class TalentData : MonoBehaviour, IPointerClickHandler
{
    public int _rarity;//稀有度
    public string _lable;
    public int _id;
    public bool _isOn;//是否选中
    public bool _isClick;//是否可点击

    // 调用方在AddComponent之后才设置字段，所以在Start里显示
    void Start()
    {
        Text text = transform.Find("Text").GetComponent<Text>();
        text.text = _lable;
        switch (_rarity)
        {
            case 2:
                text.color = new Color(0.3f, 0.6f, 1f);//蓝
                break;
            case 3:
                text.color = new Color(0.7f, 0.4f, 1f);//紫
                break;
            case 4:
                text.color = new Color(1f, 0.6f, 0.1f);//橙
                break;
            // Rarity 0, 1 or any value outside 2 to 4 shows white.
            default:
                text.color = Color.white;
                break;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_isClick)
        {
            return;
        }
        // Deselecting is checked first, so a full list still lets a chosen talent be removed.
        if (_isOn)
        {
            _isOn = false;
            MsgInfo._talentData.Remove(this);
        }
        else if (MsgInfo._talentData.Count >= 3)
        {
            // 已选满三个，提示
            UIMgr.Instace.OpenTalentTips();
            return;
        }
        else
        {
            _isOn = true;
            MsgInfo._talentData.Add(this);
        }
        transform.Find("Selected").gameObject.SetActive(_isOn);
    }
}
