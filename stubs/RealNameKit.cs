// Stand-in for the real-name (anti-addiction) kit: logs an account in, reports the user type it is
// set to, and raises its time-limit event after the login of a player who is not an adult.
using System;
using UnityEngine;

namespace RealNameKit
{
    public class RealNameClient
    {
        /// <summary>
        /// 测试开关：登录后的用户类型，4 为成年人
        /// </summary>
        public static int UserType = 4;
        /// <summary>
        /// 未成年人的游戏时间到了
        /// </summary>
        public event Action TimeLimit;
        private string _account;

        /// <summary>
        /// 登录前为 0
        /// </summary>
        public int GetUserType(string account)
        {
            return _account != null && _account == account ? UserType : 0;
        }

        public void Login(string account, Action<int> onLogin)
        {
            _account = account;
            Debug.Log("RealNameKit: login " + account + " userType=" + UserType);
            onLogin(UserType);
            if (UserType != 4 && TimeLimit != null)
            {
                Debug.Log("RealNameKit: time limit for " + account);
                TimeLimit();
            }
        }
    }
}
