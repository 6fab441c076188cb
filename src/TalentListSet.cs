/*
 * Plain data holders: TalentHttpData keeps a status code, success flag, message and talent list in
 * static properties, TalentListData is one talent's record, and TalentListId holds a static id
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TalentHttpData
{
    public static int code { get; set; }
    public static bool success { get; set; }
    public static string msg  { get; set; }
    public static List<TalentListData> data { get; set; }= new List<TalentListData>();
}
         
   
public class TalentListData
{
    public int id;
    public string name;
    public string content;
    public int weight;
    public int str;
    public int wit;
    public int msg;
    public int fam;
    public int phy;
    public int lick;
    public int agi;
    public int charm;
}

public class TalentListId
{
    public static List<int> _talentListId = new List<int>();
}
