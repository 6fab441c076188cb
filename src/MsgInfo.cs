using System.Collections.Generic;

public class MsgInfo
{
    /// <summary>
    /// 天赋页选中的天赋（最多三个）
    /// </summary>
    public static List<TalentData> _talentData = new List<TalentData>();
    /// <summary>
    /// 本次人生的事件（服务器主接口返回的data）
    /// </summary>
    public static List<HttpData> resetMsg = new List<HttpData>();
}
