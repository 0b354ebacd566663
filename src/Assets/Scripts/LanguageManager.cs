/*
 * Picks the display language and serves localized strings by text id. The constructor maps the
 * game's language enum to Unity's SystemLanguage. OnStart takes the language from saved settings
 * or the device, corrects it to one the map supports and stores it. It then loads every language
 * column from a tab-separated resource into per-language dictionaries, which getLanguageByTID
 * reads under the current language.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager : Singleton<LanguageManager>
{
    public Dictionary<ELanguageType, SystemLanguage> languageMap;

    private SystemLanguage type;

    public Dictionary<SystemLanguage, Dictionary<string, string>> data;

    /// <summary>
    /// Initializes a new instance of the <see cref="LanguageManager"/> class.
    /// </summary>
    public LanguageManager()
    {
        Dictionary<ELanguageType, SystemLanguage> tempMap = new Dictionary<ELanguageType, SystemLanguage>();
        tempMap.Add(ELanguageType.eCN, SystemLanguage.ChineseSimplified);
        tempMap.Add(ELanguageType.eEN, SystemLanguage.English);
        tempMap.Add(ELanguageType.eBaXi, SystemLanguage.Portuguese);
        tempMap.Add(ELanguageType.eES, SystemLanguage.Spanish);
        tempMap.Add(ELanguageType.eRU, SystemLanguage.Russian);
        tempMap.Add(ELanguageType.eCN_TR, SystemLanguage.ChineseTraditional);
        languageMap = tempMap;
        type = SystemLanguage.English;
        data = new Dictionary<SystemLanguage, Dictionary<string, string>>();
    }

    public void OnStart()
    {
        // A stored value of 0 is treated as nothing saved yet, so the device language is used and
        // saved.
        if (Singleton<UserDataManager>.Instance.GetLanguage() == 0)
        {
            setLanguageType(Application.systemLanguage);
            Singleton<UserDataManager>.Instance.SetLanguage(Application.systemLanguage);
        }
        else
        {
            setLanguageType((SystemLanguage)Singleton<UserDataManager>.Instance.GetLanguage());
        }

        //如果本地语言是中文的话，需显示为简体中文
        if (type == SystemLanguage.Chinese)
        {
            // Each correction calls setLanguageType again, so the ads side may get two language
            // changes in one OnStart.
            setLanguageType(SystemLanguage.ChineseSimplified);
            Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.ChineseSimplified);
        }
        //表中没有的语言显示为英文
        else if (!languageMap.ContainsValue(type))
        {
            setLanguageType(SystemLanguage.English);
            Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.English);
        }

        LoadData();
    }

    /// <summary>
    /// 加载所有语言数据
    /// </summary>
    private void LoadData()
    {
        TextAsset ta = Resources.Load("CSV/language") as TextAsset;
        string text = ta.text;
        string[] rows = text.Split(new char[] { '\n' });
        int rowSize = 0;
        // Rows 0 to 3 are header lines, and the last split piece and any empty line are skipped;
        // with 10 pieces, rows 4 to 8 are read.
        for (int i = 4; i < rows.Length - 1; i++)
        {
            if (rows[i] == string.Empty)
                continue;
            rowSize++;
        }
        // The column count comes from row 0. A data row with more tab-separated cells than that
        // throws IndexOutOfRangeException, and shorter rows leave null cells.
        string[] cols = rows[0].Split(new char[] { '\t' });
        int colSize = cols.Length;
        string[,] tempData = new string[rowSize, colSize];
        int row = 0;
        for (int i = 4; i < rows.Length - 1; i++)
        {
            if (rows[i] == string.Empty)
                continue;
            string[] colData = rows[i].Split(new char[] { '\t' });
            for (int j = 0; j < colData.Length; j++)
            {
                tempData[row, j] = colData[j];
            }
            row++;
        }
        Debug.Log("data length:" + tempData.GetLength(1));
        // Column 1 holds the text id, and each column from 3 on holds one language: column j goes
        // under ELanguageType (j - 2), so column 3 uses enum value 1.
        for (int j = 3; j < tempData.GetLength(1); j++)
        {
            Debug.Log("j:" + j);
            Dictionary<string, string> temp = new Dictionary<string, string>();
            for (int i = 0; i < tempData.GetLength(0); i++)
            {
                // Dictionary.Add throws on a repeated text id.
                temp.Add(tempData[i, 1], tempData[i, j]);
            }
            // A column whose enum value has no entry in languageMap throws KeyNotFoundException.
            data.Add(languageMap[(ELanguageType)(j - 2)], temp);
        }
    }

    /// <summary>
    /// Sets the type of the language.
    /// </summary>
    /// <param name="_type">Type.</param>
    public void setLanguageType(SystemLanguage _type)
    {
		AdsUtils.changeLanguage(_type, SystemLanguage.English);
        
        type = _type;
    }

    /// <summary>
    /// Gets the type of the language.
    /// </summary>
    /// <returns>The language type.</returns>
    public SystemLanguage getLanguageType()
    {
        return type;
    }

    /// <summary>
    /// Gets the language by tI.
    /// </summary>
    /// <returns>The language by TI.</returns>
    /// <param name="tid">Tid.</param>
    public string getLanguageByTID(string tid)
    {
        if (!data.ContainsKey(type))
        {
            // A missing language or text id returns a marker string instead of null, so callers
            // still get text to display.
            string ss = "无" + type;
            Debugger.Log(ss);
            return ss;
        }
        else
        {
            if (!data[type].ContainsKey(tid))
            {
                string ss = "无" + type + " - " + tid;
                Debugger.Log(ss);
                return ss;
            }
            return data[type][tid];
        }
    }
}
