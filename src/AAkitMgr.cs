/*
 * Keeps one RealNameClient for the account held in _userAccount. Awake subscribes two handlers to
 * the client's TimeLimit event, and AAkitLogin signs the profile in through UmengMgr once the
 * login callback reports a user type.
 */
using RealNameKit;
using UnityEngine;

/// <summary>
/// 实名认证（防沉迷）
/// </summary>
public class AAkitMgr : MonoBehaviour
{
    private static AAkitMgr Inst;
    public static AAkitMgr Instance { get { return Inst; } }

    [HideInInspector] public string _userAccount;
    private RealNameClient _kit = new RealNameClient();

    void Awake()
    {
        Inst = this;
        // 时间到了：统计账号登出，交给 LoginUI 处理
        _kit.TimeLimit += () => UmengMgr.Instance.ProfileSignOff();
        _kit.TimeLimit += EventSystem.AntiAddictionKitFunc;
    }

    /// <summary>
    /// 4 成年人，登录前 0
    /// </summary>
    public int GetAAkitUserType()
    {
        return _kit.GetUserType(_userAccount);
    }

    public void AAkitLogin()
    {
        _kit.Login(_userAccount, userType =>
        {
            UmengMgr.Instance.ProfileSignIn();
            // Only type 4 jumps straight to the Talent state; any other type leaves the current
            // state as it was.
            if (userType == 4)
            {
                GameMgr.Instance._gameStates = Tools.GameStates.Talent;
            }
        });
    }
}
