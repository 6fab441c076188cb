/*
 * Drives the life-event story. All records from AllData.json are loaded into an id-keyed
 * dictionary. Each ThreadStartFunc call then picks the next event, applies its effects to
 * PlayerMod, and queues the event and an attribute snapshot. The next event comes from the current
 * event's yes/no branch once the player has answered through EventSystem.PlayerBtnClick. Failing
 * that, it comes from the jump list, and failing that, from root events valid for the current
 * year. Candidates then pass profession, talent and attribute filters before a weighted random
 * pick. An event of type "1" ends the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using LitJson;
using System.IO;
using System;
using UnityEngine.Networking;

public class ThreadMgr : MonoBehaviour
{ 
    private static ThreadMgr Inst;
    public static ThreadMgr Instance{ get { return Inst; } }
    private string str= "";
    JsonData jsonData;
    /// <summary>
    /// Every record keyed by its id. Ids must be unique, since Dictionary.Add throws on a
    /// duplicate, and every id used in yes, no or jump must be present, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int,JsonData> data = new Dictionary<int, JsonData>();
    [HideInInspector]
    public Queue<JsonData> randerList = new Queue<JsonData>();  // 产出的事件队列
    /// <summary>
    /// One snapshot per produced event in str, wit, mag, fam, phy, lick, agi, charm order, so it
    /// stays in step with randerList entry for entry.
    /// </summary>
    public Queue<int[]> attributeQueue = new Queue<int[]>();
    /// <summary>
    /// Year used to select root events; StarThread advances it after every produced event.
    /// </summary>
    int _year;
    /// <summary>
    /// A two-option step adds 2 and any other produced step adds 1.
    /// </summary>
    public int getNumber = 0; // 从Json中获取的数量
    Thread thread;


    private void Awake()
    {
        Inst = this;
        // Removed again in OnDestroy, because the static event would otherwise keep this destroyed
        // component referenced.
        EventSystem.PlayerBtnClick += OnPlayerClick;
    }
    private void Start()
    {
       ReadJson();
    }
    private void OnDestroy()
    {
        EventSystem.PlayerBtnClick -= OnPlayerClick;
    }


    /// <summary>
    /// Fallback that reads the bundled copy from StreamingAssets through UnityWebRequest, because
    /// on some platforms that folder cannot be read with File APIs.
    /// </summary>
    IEnumerator ReadLocalPath()
    {
        var filePath = Path.Combine(Application.streamingAssetsPath, "AllData.json");
        using UnityWebRequest request = UnityWebRequest.Get(new Uri(filePath));
        yield return request.SendWebRequest();
        Debug.Log(request.downloadedBytes);

        jsonData = JsonMapper.ToObject(request.downloadHandler.text);  // 获取Json数组
        yield return new WaitForSeconds(1);
        for (int i = 0; i < jsonData["data"].Count; i++)
        {
            data.Add(int.Parse(jsonData["data"][i]["id"].ToString()), jsonData["data"][i]);
        }

        // On this path InitThread runs at least one second after Start, and ThreadStartFunc must
        // not be called before then.
        InitThread();
    }


    public void ReadJson()
    {
        // The persisted copy is used unless GameMgr reports an HTTP error or the file is absent.
        if (GameMgr.Instance.HttpError || !File.Exists(Application.persistentDataPath + "/AllData.json")) //  判空，查看persistentDataPath是否有Json
        {
            StartCoroutine(ReadLocalPath());
            return;
        }
            using StreamReader sr = new StreamReader(Application.persistentDataPath + "/AllData.json");   // 读取外部路径下的文件
            str = sr.ReadToEnd();
            jsonData = JsonMapper.ToObject(str);  // 获取Json数组

            for (int i = 0; i < jsonData["data"].Count; i++)
            {
                data.Add(int.Parse(jsonData["data"][i]["id"].ToString()), jsonData["data"][i]);
            }

        InitThread();
    }

    /// <summary>
    /// Resets the counters and queues, then makes the first record whose years is "0" the current
    /// event. If there is none, atloaddata keeps its previous value. The data dictionary is not
    /// rebuilt.
    /// </summary>
    public void InitThread()  // 初始化
    {
        getNumber = 0;
        _year = 0;
        randerList.Clear();
        attributeQueue.Clear();
        for (int i = 0; i < jsonData["data"].Count; i++)
        {
            if (jsonData["data"][i]["years"].ToString() == "0")
            {
                atloaddata = jsonData["data"][i];
                return;
            }
        }
        
    }

    public void YearAdd(int lastYear)  // 不等赋值，相等加1
    {
        // StarThread always passes _year itself, so in that use this always increments. For
        // example, after a jump to a year-5 event, _year becomes 6.
        if (lastYear != _year)
        {
            _year = lastYear;
        }
        else
        {
            _year++;
        }
    }


    /// <summary>
    /// Each call adds at most one event to randerList and one snapshot to attributeQueue.
    /// </summary>
    public void ThreadStartFunc()
    {
        StarThread();
    }

    /// <summary>
    /// Current event; each produced step replaces it with the chosen next record.
    /// </summary>
    JsonData atloaddata;

    /// <summary>
    /// Set by any player click and cleared when an answered branch is used. While the current event
    /// has yes/no branches and this is false, StarThread produces nothing, which makes the story
    /// wait for the player.
    /// </summary>
    bool buttonRander;
    bool playerChose;
                                                                                              // 根据管理器的类型和天赋、年份进行排
    private void StarThread()
    {
        // After a type "1" event, further calls do nothing until InitThread sets a new starting
        // event.
        if (atloaddata["type"].ToString() == "1") return;  // true 产出 end.体现在Curing 中
        // JudButtonYear is called again inside this branch, and each call rebuilds the same pair
        // and returns the same record for the unchanged playerChose.
        if (JudButtonYear(atloaddata, playerChose) != null)
        {
            if (buttonRander)          // 处理2个选项
            {
                _year = int.Parse(JudButtonYear(atloaddata, playerChose)["years"].ToString());
                atloaddata = JudButtonYear(atloaddata, playerChose);
                EachUpdatePlayerMod(atloaddata);
                randerList.Enqueue(atloaddata);
                getNumber+=2;
                buttonRander = false;
            }
            else
                return;
        }
        else if (JudJumpYear(atloaddata) != null)  // 处理是否跳转
        {
            atloaddata = JudJumpYear(atloaddata);
            _year = int.Parse(atloaddata["years"].ToString());
            EachUpdatePlayerMod(atloaddata);       // 玩家属性更新
            randerList.Enqueue(atloaddata);       // true 存储
            getNumber++;
        }
        else                                         // false
        {
            // With neither branches nor jumps, the next event is drawn from every root record
            // valid for _year.
            atloaddata = ExclAllFather(jsonData["data"]);
            EachUpdatePlayerMod(atloaddata);
            randerList.Enqueue(atloaddata);
            getNumber++;
        }
        YearAdd(_year);                                    // 年份增加
    }

    /// <summary>
    /// Returns null unless yes or no is non-empty. When either is set, ExclButton parses both, so
    /// both must then hold a hyphenated id.
    /// </summary>
    JsonData JudButtonYear(JsonData atloaddata, bool playerChose)
    {
        if (!atloaddata["yes"].ToString().Equals("")||!atloaddata["no"].ToString().Equals(""))
        {
            JsonData yesData = ExclButton(atloaddata)[0]; // 是
            JsonData noData = ExclButton(atloaddata)[1]; // 否
            if (playerChose)
            {
                return yesData;
            }
            else
                return noData;
        }
        return null;
    }

    void OnPlayerClick(bool isClick)  // 监听玩家的是或否
    {
        // If the current event has no branches, the flag stays set and is used at once by the next
        // event that does.
        buttonRander = true;
        if (isClick)
            playerChose = true;
        else
            playerChose = false;
    }

    /// <summary>
    /// The id is the second hyphen-separated part of each field. For example, yes "1-1005" and no
    /// "2-1006" return records 1005 and 1006 in that order. These records skip every filter.
    /// </summary>
    List<JsonData> ExclButton(JsonData exclButton) // 轮一遍Json在加上条件
    {
        List<JsonData> atBtnList = new List<JsonData>();
        string[] atBtnArray = exclButton["yes"].ToString().Split('-');
        atBtnList.Add(ExclAllBtnId(int.Parse(atBtnArray[1])));
        string[] atBtnArray2 = exclButton["no"].ToString().Split('-');
        atBtnList.Add(ExclAllBtnId(int.Parse(atBtnArray2[1])));
        return atBtnList;
    }

    JsonData ExclAllBtnId(int atBtn)
    {
        return data[atBtn];
    }

    JsonData JudJumpYear(JsonData atloaddata)
    {
        if (!atloaddata["jump"].ToString().Equals(""))
        {
            
            return ExclJump(atloaddata);
        }
        return null;
    }

    /// <summary>
    /// jump holds comma-separated ids such as "1003,1004". The looked-up records skip the year
    /// filter but pass the profession, talent, attribute and weight steps.
    /// </summary>
    JsonData ExclJump(JsonData exclJump)  // 对不同Json轮一遍，然后转化成List集合
    {
        List<JsonData> jumpList = new List<JsonData>();
        string[] jumpArray = exclJump["jump"].ToString().Split(',');
        foreach (string atJumpStr in jumpArray)
        {
            int atJump = int.Parse(atJumpStr);
            jumpList.Add(ExclAllJumpId(atJump));
        }
        return ExclProfession(jumpList);
    }

    JsonData ExclAllJumpId(int atJump)
    {
        return data[atJump];
    }





    /// <summary>
    /// Records whose pid is 2000001 or 0 are the root candidates, taken from the whole data array
    /// before ExclYears narrows them by year.
    /// </summary>
    JsonData ExclAllFather(JsonData exclFather)
    {
        List<JsonData> fatherList = new List<JsonData>();
        for (int i = 0; i < exclFather.Count; i++)
        {
            if (int.Parse(exclFather[i]["pid"].ToString()) == 2000001 || int.Parse(exclFather[i]["pid"].ToString()) == 0) // pid
            {
                fatherList.Add(exclFather[i]);
            }                  
        }
        return ExclYears(fatherList);
    }



    /// <summary>
    /// Keeps records whose years equals _year or whose branchyears range contains it.
    /// </summary>
    JsonData ExclYears(List<JsonData> exclYear)
    {
        List<JsonData> jsonData = new List<JsonData>();
        for (int i = 0; i < exclYear.Count; i++)
        {
            if (int.Parse(exclYear[i]["years"].ToString()) == _year)
            {
                jsonData.Add(exclYear[i]);
            }
            else if (ExclBranchyYears(exclYear[i]))
            {
                jsonData.Add(exclYear[i]);
            }
        }
        return ExclProfession(jsonData);
    }
    /// <summary>
    /// branchyears is an inclusive "from-to" range, so "3-7" accepts _year 3 through 7, and an
    /// empty value accepts nothing.
    /// </summary>
    bool ExclBranchyYears(JsonData branchy)
    {
        if (branchy["branchyears"].ToString() != "")
        {
            string[] branchyArray = branchy["branchyears"].ToString().Split('-');
            if (int.Parse(branchyArray[0]) <= _year && _year <= int.Parse(branchyArray[1]))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// An isprofession of 0 accepts any profession. Any other value must equal
    /// PlayerMod.isProfession, which EachUpdatePlayerMod sets from an event's profession field.
    /// </summary>
    JsonData ExclProfession(List<JsonData> exclPro)
    {
        List<JsonData> jsonData = new List<JsonData>();
        for (int i = 0; i < exclPro.Count; i++)
        {
            if (int.Parse(exclPro[i]["isprofession"].ToString()) == 0)
            {
                jsonData.Add(exclPro[i]);
            }
            else
            {
                if (int.Parse(exclPro[i]["isprofession"].ToString()) == PlayerMod.isProfession)
                {
                    jsonData.Add(exclPro[i]);
                }
            }
        }
        return ExclTalentId(jsonData);
    }


    /// <summary>
    /// A talent_id of "0" or empty always passes. Otherwise the record is added once per matching
    /// entry in PlayerMod.talentId, so a talent held twice adds it twice and gives it two draws in
    /// ExclWeight.
    /// </summary>
    JsonData ExclTalentId(List<JsonData> exclTal)
    {
        List<JsonData> jsonData = new List<JsonData>();
        for (int i = 0; i < exclTal.Count; i++)
        {
            if (exclTal[i]["talent_id"].ToString() == "0" || exclTal[i]["talent_id"].ToString() == "")
            {
                jsonData.Add(exclTal[i]);
            }
            else
            {
                for (int j = 0; j < PlayerMod.talentId.Count; j++)
                {
                    if (PlayerMod.talentId[j] == int.Parse(exclTal[i]["talent_id"].ToString()))// 天赋id通过
                    {
                        jsonData.Add(exclTal[i]);
                    }
                }
            }
        }
        return ExclAtt(jsonData);
    }


    /// <summary>
    /// For each attribute, a record passes when the player's value lies in the half-open range
    /// [is*, less*). A null is* value gives a lower bound of -1, while less* must hold a number. A
    /// record is kept only when all eight attributes pass; for example, isstr 5 and lessstr 10
    /// accept str 5 to 9.
    /// </summary>
    JsonData ExclAtt(List<JsonData> exclAtt)
    {
        List<JsonData> attList = new List<JsonData>();
        for (int i = 0; i < exclAtt.Count; i++)
        {
            // 判空
            int str, wit, mag, fam, phy, lick, agi, charm; //　是否排除标签
            if (exclAtt[i]["isstr"] == null)
                str = -1;
            else
                str = int.Parse(exclAtt[i]["isstr"].ToString());
            if (exclAtt[i]["iswit"] == null)
                wit = -1;
            else
                wit = int.Parse(exclAtt[i]["iswit"].ToString());
            if (exclAtt[i]["ismag"] == null)
                mag = -1;
            else
                mag = int.Parse(exclAtt[i]["ismag"].ToString());
            if (exclAtt[i]["isfam"] == null)
                fam = -1;
            else
                fam = int.Parse(exclAtt[i]["isfam"].ToString());
            if (exclAtt[i]["isphy"] == null)
                phy = -1;
            else
                phy = int.Parse(exclAtt[i]["isphy"].ToString());
            if (exclAtt[i]["islick"] == null)
                lick = -1;
            else
                lick = int.Parse(exclAtt[i]["islick"].ToString());
            if (exclAtt[i]["isagi"] == null)
                agi = -1;
            else
                agi = int.Parse(exclAtt[i]["isagi"].ToString());
            if (exclAtt[i]["ischarm"] == null)
                charm = -1;
            else
                charm = int.Parse(exclAtt[i]["ischarm"].ToString());

            bool rStr, rWit, rMag, rFam, rPhy, rLick, rAgi, rCharm;

            if (int.Parse(exclAtt[i]["lessstr"].ToString()) > PlayerMod.str && PlayerMod.str >= str)
            {
                rStr = true;
            }
            else
            {
                rStr = false;
            }
            if (int.Parse(exclAtt[i]["lesswit"].ToString()) > PlayerMod.wit && PlayerMod.wit >= wit)
            {
                rWit = true;
            }
            else
            {
                rWit = false;
            }
            if (int.Parse(exclAtt[i]["lessmag"].ToString()) > PlayerMod.mag && PlayerMod.mag >= mag)
            {
                rMag = true;
            }
            else
            {
                rMag = false;
            }
            if (int.Parse(exclAtt[i]["lessfam"].ToString()) > PlayerMod.fam && PlayerMod.fam >= fam)
            {
                rFam = true;
            }
            else
            {
                rFam = false;
            }
            if (int.Parse(exclAtt[i]["lessphy"].ToString()) > PlayerMod.phy && PlayerMod.phy >= phy)
            {
                rPhy = true;
            }
            else
            {
                rPhy = false;
            }
            if (int.Parse(exclAtt[i]["lesslick"].ToString()) > PlayerMod.lick && PlayerMod.lick >= lick)
            {
                rLick = true;
            }
            else
            {
                rLick = false;
            }
            if (int.Parse(exclAtt[i]["lessagi"].ToString()) > PlayerMod.agi && PlayerMod.agi >= agi)
            {
                rAgi = true;
            }
            else
            {
                rAgi = false;
            }
            if (int.Parse(exclAtt[i]["lesscharm"].ToString()) > PlayerMod.charm && PlayerMod.charm >= charm)
            {
                rCharm = true;
            }
            else
            {
                rCharm = false;
            }

            if (rStr && rWit && rMag && rFam && rPhy && rLick && rAgi && rCharm)
            {
                attList.Add(exclAtt[i]);  // 加入过滤合集
            }
        }
        // If no record passes, the whole input list goes on instead, so an attribute mismatch
        // alone does not stall the story.
        if (attList.Count > 0){
            return ExclWeight(attList);
        }else{
            return ExclWeight(exclAtt);
        }
    }


    /// <summary>
    /// Each candidate scores its weight + 1 + a random integer in [0, total weight), and the
    /// highest score wins. With weights 10 and 30 (total 40), the first scores 11-50 and the second
    /// 31-70. The list must not be empty, because kvpList[0] is read.
    /// </summary>
    JsonData ExclWeight(List<JsonData> exclWeight) // 最后比较器
    {
        int sumWeight = 0;
        System.Random ran = new System.Random();
        for (int i = 0; i < exclWeight.Count; i++) // 总权重
        {
            sumWeight += int.Parse(exclWeight[i]["weight"].ToString());
        }
        List<KeyValuePair<int, int>> kvpList = new List<KeyValuePair<int, int>>();
        for (int j = 0; j < exclWeight.Count; j++)
        {
            int rouletteWeight = int.Parse(exclWeight[j]["weight"].ToString()) + 1 + ran.Next(0, sumWeight);
            kvpList.Add(new KeyValuePair<int, int>(j, rouletteWeight));
        }
        // Subtracting first from second sorts scores in descending order, so index 0 holds the
        // winner.
        kvpList.Sort((kvp1, kvp2) => kvp2.Value - kvp1.Value);
        return exclWeight[kvpList[0].Key];
    }

    public void StopThread()
    {
    }

    /// <summary>
    /// Applies an event's effects to the static PlayerMod. It adds the istalent_id talent, switches
    /// the profession when profession is non-zero, and adds each non-empty attribute delta with the
    /// result clamped at 0; for example, str 3 with delta -5 becomes 0. The emptiness checks read
    /// the parameter, while the deltas come from the atloaddata field. Every caller passes
    /// atloaddata, so both refer to the same record.
    /// </summary>
    private void EachUpdatePlayerMod(JsonData atLoadData) //更改每天玩家属性
    {

        int[] attributeArray= new int[8];
        if (atLoadData["istalent_id"].ToString() != ""&& atLoadData["istalent_id"].ToString() != "0")
        {
            PlayerMod.talentId.Add(int.Parse(atLoadData["istalent_id"].ToString())); // 加入Json中的天赋
        }
        if (int.Parse(atLoadData["profession"].ToString()) != 0)  // 更新职业路线
        {
            PlayerMod.isProfession = int.Parse(atLoadData["profession"].ToString());
        }

        if (atLoadData["str"].ToString() != "")
        {
            PlayerMod.str += int.Parse(atloaddata["str"].ToString());
            if (PlayerMod.str < 0) PlayerMod.str = 0;
        }
        if (atLoadData["wit"].ToString() != "")
        {
            PlayerMod.wit += int.Parse(atloaddata["wit"].ToString());
            if (PlayerMod.wit < 0) PlayerMod.wit = 0;
        }
        if (atLoadData["mag"].ToString() != "")
        {
            PlayerMod.mag += int.Parse(atloaddata["mag"].ToString());
            if (PlayerMod.mag < 0) PlayerMod.mag = 0;
        }

        if (atLoadData["fam"].ToString() != "")
        {
            PlayerMod.fam += int.Parse(atloaddata["fam"].ToString());
            if (PlayerMod.fam < 0) PlayerMod.fam = 0;
        }

        if (atLoadData["phy"].ToString() != "")
        {
            PlayerMod.phy += int.Parse(atloaddata["phy"].ToString());
            if (PlayerMod.phy < 0) PlayerMod.phy = 0;
        }

        if (atLoadData["lick"].ToString() != "")
        {
            PlayerMod.lick += int.Parse(atloaddata["lick"].ToString());
            if (PlayerMod.lick < 0) PlayerMod.lick = 0;
        }

        if (atLoadData["agi"].ToString() != "")
        {
            PlayerMod.agi += int.Parse(atloaddata["agi"].ToString());
            if (PlayerMod.agi < 0) PlayerMod.agi = 0;
        }

        if (atLoadData["charm"].ToString() != "")
        {
            PlayerMod.charm += int.Parse(atloaddata["charm"].ToString());
            if (PlayerMod.charm < 0) PlayerMod.charm = 0;
        }

        attributeArray[0] = PlayerMod.str;
        attributeArray[1] = PlayerMod.wit;
        attributeArray[2] = PlayerMod.mag;
        attributeArray[3] = PlayerMod.fam;
        attributeArray[4] = PlayerMod.phy;
        attributeArray[5] = PlayerMod.lick;
        attributeArray[6] = PlayerMod.agi;
        attributeArray[7] = PlayerMod.charm;
        // A fresh array per event, so later events do not change snapshots that are already
        // queued.
        attributeQueue.Enqueue(attributeArray);
    }
}
