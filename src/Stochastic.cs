/*
 * Splits a pool of attribute points at random among power, wit, magic and fam when the button is
 * pressed, and logs the result. AdvInc enlarges the pool for later splits.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Stochastic : MonoBehaviour
{
    int undist;     //未分配属性值 
    int advInc;     //广告累积奖励 
    int intDist;    //初始属性分配
    int power;      //力量
    int wit;        //智慧
    int magic;      //魔力
    int fam;        //家境

    public Button distributed;      //分配属性按钮

    void Start()
    {
        distributed.onClick.AddListener(Distributed);
        intDist = 20;
    }

    void Distributed()
    {
        //未分配属性值
        undist = intDist;
        //随机力量
        power = Random.Range(0, undist);
        // The int Random.Range excludes its maximum and returns 0 when the remainder is 0. The
        // four values always sum to intDist; for example, 20 splits as 7, 5, 3, 5.
        undist -= power;
        //随机智慧
        wit = Random.Range(0, undist);
        undist -= wit;
        //随机魔力
        magic = Random.Range(0, undist);
        undist -= magic;
        //剩余属性值给家境
        fam = undist;
        //获得随机属性值
        Debug.Log("力量：" + power.ToString());
        Debug.Log("智慧：" + wit.ToString());
        Debug.Log("魔力：" + magic.ToString());
        Debug.Log("家庭：" + fam.ToString());
    }

    void AdvInc()
    {
        Debug.Log("播放广告");
        // advInc starts at 0, so successive calls add 0, 1, 2 and so on.
        intDist += advInc;
        advInc++;
    }



}
