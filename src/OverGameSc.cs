/*
 * Fills the ending text from the static age and overGameContent when the page awakes, so both must
 * be set before it is instantiated or activated; the return button destroys this page.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 人生分析页：显示享年和结局，返回按钮关闭本页
/// </summary>
public class OverGameSc : MonoBehaviour
{
    public static int age;
    public static string overGameContent;
    public static bool gameOverJudg;
    public static bool victoryJudgment;

    void Awake()
    {
        transform.Find("OverBg/OverText").GetComponent<Text>().text = string.Format("享年{0}岁\n结局：{1}", age, overGameContent);
        transform.Find("OverBg/ReturnBtn").GetComponent<Button>().onClick.AddListener(ReturnBtn);
    }

    void ReturnBtn()
    {
        Destroy(gameObject);
    }
}
