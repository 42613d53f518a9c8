/*
 * Holds shared constants and static helpers: the block colours, the level count, and PlayerPrefs
 * storage for the passed-level list, the sound setting and the guide flag. Passed levels are
 * stored as one comma-joined string. InitGameData must run before passLevelList is read, and
 * SavePassLevel writes the list back after each change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Umeng;
using UnityEngine;

public class CommonDefine
{
    public static Color kuaiColor1 = new Color(35f / 255f, 133f / 255f, 156f / 255);
    public static Color kuaiColor2 = new Color(31f / 255f, 180f / 255f, 99f / 255f);
    public static Color kuaiColor3 = new Color(160f / 255f, 30f / 255f, 30f / 255f);
    public const enChannelId channelId = enChannelId.TapTap;

    /// <summary>
    /// Clearing first stops a second call from duplicating entries, because ReadPassLevel only
    /// appends.
    /// </summary>
    public static void InitGameData()
    {
        passLevelList.Clear();
        ReadPassLevel();
    }

    /// <summary>
    /// 通过的关卡
    /// </summary>
    public static List<int> passLevelList = new List<int>();
    public const char splitChar = ',';
    const string PassLevelKey = "PassLevelKeyYXMP";

    /// <summary>
    /// Parses the stored string back into integers, so "1,2,5" becomes [1, 2, 5]. A missing key
    /// leaves the list empty, and int.Parse throws on any piece that is not a number.
    /// </summary>
    static void ReadPassLevel()
    {
        if (!PlayerPrefs.HasKey(PassLevelKey))
        {
            return;
        }

        string guankaStrings = PlayerPrefs.GetString(PassLevelKey);
        foreach (string guankaString in guankaStrings.Split(splitChar))
        {
            passLevelList.Add(int.Parse(guankaString));
        }
    }

    /// <summary>
    /// Joins the list with splitChar, so [1, 2, 5] becomes "1,2,5". An empty list deletes the key
    /// instead, so ReadPassLevel later finds no key and leaves the list empty.
    /// </summary>
    public static void SavePassLevel()
    {
        string guankaString = string.Empty;
        foreach (var guanKaNumber in passLevelList)
        {
            if (guankaString != string.Empty)
            {
                guankaString += splitChar;
            }

            guankaString += guanKaNumber;
        }
        if (guankaString == string.Empty)
        {
            PlayerPrefs.DeleteKey(PassLevelKey);
        }
        else
        {
            PlayerPrefs.SetString(PassLevelKey, guankaString);
        }

        PlayerPrefs.Save();
    }

    const string SoundKey = "SoundKey";
    /// <summary>
    /// Sound counts as on until SaveSound has stored 0.
    /// </summary>
    public static bool GetSound()
    {
        return !PlayerPrefs.HasKey(SoundKey) || PlayerPrefs.GetInt(SoundKey) == 1;
    }

    public static void SaveSound(bool isOpenSound)
    {
        PlayerPrefs.SetInt(SoundKey, isOpenSound ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only whether this key exists matters, and the stored 0 is never read.
    /// </summary>
    const string IsZhiDaoKey = "IsZhiDaoKey";
    public static void SaveIsZhiDao()
    {
        PlayerPrefs.SetInt(IsZhiDaoKey, 0);
        PlayerPrefs.Save();
    }
    public static bool GetIsZhiDao()
    {
        return PlayerPrefs.HasKey(IsZhiDaoKey);
    }

    /// <summary>
    /// Splits seconds into hours, minutes and whole seconds and drops the fraction. For example,
    /// 3725.9 gives 1, 2 and 5, shown as "01:02:05".
    /// </summary>
    public static string TimeToString(float time)
    {
        int h = (int)(time / 3600);
        time -= h * 3600;
        int m = (int)(time / 60);
        time -= m * 60;
        int s = (int)time;
        return IntToString(h, 2) + ":" + IntToString(m, 2) + ":" + IntToString(s, 2);
    }

    /// <summary>
    /// Pads on the left with zeros to len digits; a longer number is left as it is.
    /// </summary>
    static string IntToString(int number, int len)
    {
        string numberString = number.ToString();
        while (numberString.Length < len)
        {
            numberString = "0" + numberString;
        }
        return numberString;
    }

    /// <summary>
    /// FileMode.Create replaces any existing file, and the text is encoded with Encoding.Default.
    /// </summary>
    public static void WriteFile(string text, string path)
    {
        FileStream fs = new FileStream(path, FileMode.Create);
        byte[] bytes = Encoding.Default.GetBytes(text);
        fs.Write(bytes, 0, bytes.Length);
        fs.Flush();
        fs.Close();
    }

    public const int sumLevel = 100; 
}
