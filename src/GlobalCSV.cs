/*
 * Loads the names and translate CSV text assets in a coroutine, storing each row under its first
 * column. Lookups then return the column whose index equals the current language value. A missing
 * key logs a warning and returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalCSV
{
    static Dictionary<string, string[]> nameDic = new Dictionary<string, string[]>();
    static List<string> nameKeyList = new List<string>();
    static Dictionary<string, string[]> translateDic = new Dictionary<string, string[]>();
    
    /// <summary>
    /// Lookups only work after this finishes and calls callback. A second run, or a key repeated in
    /// a file, throws on Dictionary.Add.
    /// </summary>
    public static IEnumerator Initialize(Action callback)
    {
        Debug.Log("开始CSV数据读取" + Time.time);
        ResourceRequest req = Resources.LoadAsync<TextAsset>("CSV/names");
        while (!req.isDone)
        {
            yield return null;
        }
        TextAsset names = req.asset as TextAsset;
        // Splits on either line ending and skips blank lines, such as the one after a final
        // line break.
        string[] s = names.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var ss in s)
        {
            // A plain comma split with no quoting, so a field cannot hold an ASCII comma.
            var sEach = ss.Split(',');
            nameDic.Add(sEach[0], sEach);
            nameKeyList.Add(sEach[0]);
        }
        ResourceRequest reqT = Resources.LoadAsync<TextAsset>("CSV/translate");
        while (!reqT.isDone)
        {
            yield return null;
        }
        TextAsset trans = reqT.asset as TextAsset;
        string[] sT = trans.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var ssT in sT)
        {
            var sEach = ssT.Split(',');
            // Only in columns 1 and 2, a full-width comma becomes an ASCII comma, and a full-width
            // slash becomes a line break in either column. This is how text carries the commas
            // that the split would otherwise cut.
            if (sEach[1].Contains("，"))
            {
                sEach[1] = sEach[1].Replace("，", ",");
            }
            if (sEach[1].Contains("／"))
            {
                sEach[1] = sEach[1].Replace("／", "\n");
            }
            if (sEach[2].Contains("／"))
            {
                sEach[2] = sEach[2].Replace("／", "\n");
            }
            translateDic.Add(sEach[0], sEach);
        }
        Debug.Log("完成CSV数据读取" + Time.time);
        if (callback != null) callback();
    }

    public static string RandomNameKey()
    {
        if (nameKeyList.Count <= 0) return null;
        // The int overload of Random.Range excludes its upper bound, so every index stays valid.
        return nameKeyList[UnityEngine.Random.Range(0, nameKeyList.Count)];
    }

    public static string NameWithKey(string key)
    {
        if (nameDic.ContainsKey(key))
        {
            // Column 0 holds the key, so a language value of 1 reads column 1. A row with fewer
            // columns throws IndexOutOfRangeException.
            return nameDic[key][(int)GlobalConfig.language];
        }
        else
        {
            Debug.LogWarning("名字未找到Name：" + key);
            return null;
        }
    }

    public static string Translate(string key)
    {
        if (translateDic.ContainsKey(key))
        {
            return translateDic[key][(int)GlobalConfig.language];
        }
        else
        {
            Debug.LogWarning("翻译失败Key：" + key);
            return null;
        }
    }
}
