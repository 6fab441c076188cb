/*
 * Keeps one comma-separated save record in Config.txt under persistentDataPath, loads it into
 * Properties on Awake and reloads it after every write. SetExp creates a twelve-field record when
 * no usable one exists and otherwise replaces the current-experience field. Each load checks the
 * stored level against the attribute fields and repairs it in memory.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;
using LitJson;
using System.Linq;

public class ExperienceMgr : MonoBehaviour
{
    private static ExperienceMgr Inst;
    public static ExperienceMgr Instance { get { return Inst; } }

    public List<string> Properties { get; private set; }
    public string temp{get; private set;}
    public DateTime ConfigCreateTime { get; private set; }
    public DateTime ConfigLastWriteTime { get; private set; }
    public float UpExp { get; private set; }
    string ConfigPath; 

    private void Awake()
    {
        Inst = this;
        ConfigPath = string.Format("{0}/Config.txt", Application.persistentDataPath);
        Debug.Log(ConfigPath);
        ReadConfig();
        temp = "0";
    }

    private void Start()
    {

    }


    public void ReadConfig()
    {
        // A missing file is created empty and Properties is left untouched, so on first run it
        // stays null.
        if (!File.Exists(ConfigPath))
        {
            File.Create(ConfigPath).Dispose();
        }
        else if (File.ReadAllText(ConfigPath) != null)
        {
            string config = File.ReadAllText(ConfigPath);
            Properties = new List<string>(config.Split(','));
            InspectSavedFile();
        }
    }



    private void InspectSavedFile()
    {
        // The level must equal fields 0-3 plus field 8. With 2,1,0,0 and 1 it is 4, so a stored 5
        // becomes 4 and field 7 becomes 192. The repair reaches the file only on the next write.
        if (Properties.Count < 9) return;
        //死检测当前等级是否正确
        int filelv = int.Parse(Properties[4]);//比较的等级
        int lv = int.Parse(Properties[0]) + int.Parse(Properties[1]) + int.Parse(Properties[2]) + int.Parse(Properties[3]) + int.Parse(Properties[8]);
        if (filelv != lv)
        {
            Debug.Log("等级异常");
            Properties[4] = lv.ToString();
            Properties[7] = GetAllExperience(lv).ToString();
        }
    }

    public void WriteConfig(List<string> list)
    {
        File.WriteAllText(ConfigPath, string.Join(",",list.ToArray()));
        ReadConfig();
    }

    /// <summary>
    /// Properties is emptied rather than set to null, and SetExp's count check still treats that as
    /// no save.
    /// </summary>
    public void ClearConfig()
    {
        File.Delete(ConfigPath);
        Properties?.Clear();
    }

    public void GetCreateTime()
    {
        ConfigCreateTime = File.GetCreationTime(ConfigPath);
        Debug.Log(ConfigCreateTime);
    }



    public DateTime GetLastWriteTime()
    {
        ConfigLastWriteTime = File.GetLastWriteTime(ConfigPath);
        return ConfigLastWriteTime;
    }

    public int GetAllExperience(int nowLevel)
    {
        // Equals 5n² + 3n + 100, so level 1 needs 108 and level 4 needs 192; the float value is
        // also kept in UpExp.
        UpExp = (Mathf.Pow(nowLevel, 2) * 2) + (Mathf.Pow(nowLevel, 2) * 3) + (nowLevel * 3) + 100;
        return (int)UpExp;
    }


    /// <summary>
    /// Needs a loaded record of at least seven fields; the change is written at once.
    /// </summary>
    public void SetUnExperience(int value)
    {
        Properties[6] = value.ToString();
        WriteConfig(Properties);
    }

    //设置经验数据
    public void SetExp(string value)
    {
        // 如果存档不存在就新建
        if (Instance.Properties == null || Instance.Properties.Count <= 1)
        {
            // A count of 1 covers an empty file, which reads back as a single empty field.
            temp = value;
            List<string> _property = new List<string>();
            _property.Add("0"); // 智慧 0
            _property.Add("0"); // 法术 1
            _property.Add("0");  // 3、力量
            _property.Add("0"); //增加的最后的生命 作为一个缓冲区 x
            _property.Add("1");  // 实际的等级数值
            _property.Add(temp); // 当前经验
            _property.Add("0"); //将要下降的经验
            _property.Add(GetAllExperience(1).ToString()); //最大经验
            _property.Add("1");  // 敏捷
            _property.Add("1"); // 1、魅力
            // Fields 10 and 11 hold the current time and the next midnight, in the current
            // culture's date format.
            _property.Add(DateTime.Now.ToString()); //创建时间 当前时间
            _property.Add(DateTime.Today.AddHours(24).ToString()); //当前时间
            WriteConfig(_property);
        }
        else
        {
            Instance.Properties[5] = value;
            WriteConfig(Properties);
        }
    }
}
