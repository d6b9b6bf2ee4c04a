/*
 * Holds the player's profile and stores it in PlayerPrefs under "Personal." keys. The profile
 * covers name, coins, tickets, score, cleared mission ids, owned gear and character records. Every
 * save and load method returns at once while login is true. Load reads the keys back, relinks each
 * gear to its catalog record through GoodsInfo.GetResource, and falls back to SetDefault when no
 * gear was loaded; Save writes the same keys. Cleared missions are a comma-separated id string
 * handled by AddClearMission and IsClearedMission.
 */
using UnityEngine;
using System.Collections;

public class PersonalInfo
{
    public string name = string.Empty;

    public bool login = false;

    // 持ち金
    public int coin;

    // にゃんビットの個数
    public int ticket;

    // スコア
    public int score;

    // クリアしたミッションのリスト（ID）
    public string clearedMissions = string.Empty;

    // もらった報酬のリスト（ID）
    public string reward = string.Empty;

    /// <summary>
    /// Sized by ConstantValues.CharactorNumber, but its elements start as null. Save and Load both
    /// use the existing elements, so each must be assigned before either method is called.
    /// </summary>
    public CharactorInfo2[] charactorsInfo = new CharactorInfo2[ConstantValues.CharactorNumber];

    public ArrayList gearsList = new ArrayList();

    public void Save()
    {
        if (login)
        {
            return;
        }

        PlayerPrefs.SetString("Personal.Name", name);

        PlayerPrefs.SetInt("Personal.coin", coin);
        PlayerPrefs.SetInt("Personal.ticket", ticket);
        PlayerPrefs.SetInt("Personal.score", score);
        PlayerPrefs.SetString("Personal.clearedMissions", clearedMissions);

        // The count tells Load how many "Personal.GearsInfo.N" keys to read. Keys past it left
        // over from a longer list stay in PlayerPrefs but are never read.
        PlayerPrefs.SetInt("Personal.GearsNumber", gearsList.Count);
        int index = 0;
        foreach (GearsInfo gearsInfo in gearsList)
        {
            PlayerPrefs.SetString("Personal.GearsInfo." + index, gearsInfo.GetPrefabText());
            ++index;
        }

        index = 0;
        foreach (CharactorInfo2 charactorInfo in charactorsInfo)
        {
            PlayerPrefs.SetString("Personal.CharactorInfo." + index, charactorInfo.GetPrefabText());
            ++index;
        }
    }

    public void CoinSave()
    {
        if (login)
        {
            return;
        }

        // Writes only the coin key; the rest of the profile stays as last saved.
        PlayerPrefs.SetInt("Personal.coin", coin);
    }

    public void TicketSave()
    {
        if (login)
        {
            return;
        }

        PlayerPrefs.SetInt("Personal.ticket", ticket);
    }

    public void Load()
    {
        if (login)
        {
            return;
        }

        name = PlayerPrefs.GetString("Personal.Name", "Guest");

        coin = PlayerPrefs.GetInt("Personal.coin", 0);
        ticket = PlayerPrefs.GetInt("Personal.ticket", 0);
        score = PlayerPrefs.GetInt("Personal.score", 0);
        clearedMissions = PlayerPrefs.GetString("Personal.clearedMissions", string.Empty);

        int gearsNumber = PlayerPrefs.GetInt("Personal.GearsNumber", 0);

        gearsList.Clear();
        for (int i = 0; i < gearsNumber; ++i)
        {
            GearsInfo gearsInfo = new GearsInfo();

            // A gear whose text fails the field check is dropped, so the list can end up shorter
            // than gearsNumber.
            if (gearsInfo.SetPrefabText(PlayerPrefs.GetString("Personal.GearsInfo." + i)))
            {
                gearsList.Add(gearsInfo);
            }
        }

        for (int i = 0; i < charactorsInfo.Length; ++i)
        {
            CharactorInfo2 charactorInfo = new CharactorInfo2();

            // A missing key reads as "", which splits into one field and fails the 12-field check,
            // so that character keeps its current values.
            if (charactorInfo.SetPrefabText(PlayerPrefs.GetString("Personal.CharactorInfo." + i)))
            {
                charactorsInfo[i].Copy(charactorInfo);
            }
        }

        // GearsInfo.itemInfo のリンクを再生成
        ArrayList allGoodsInfo = new ArrayList();
        GoodsInfo.GetResource(allGoodsInfo);
        // Replaces each placeholder made by GearsInfo.SetPrefabText with the catalog record of the
        // same id; an id with no catalog entry keeps its placeholder.
        foreach (GearsInfo gearsInfo in gearsList)
        {
            foreach (GoodsInfo goodsInfo in allGoodsInfo)
            {
                if (gearsInfo.itemInfo.id == goodsInfo.id)
                {
                    gearsInfo.itemInfo = goodsInfo;
                    break;
                }
            }
        }

        // セーブデータがないときは、デフォルト値
        if (gearsList.Count <= 0)
        {
            // Also reached when every saved gear failed to parse.
            SetDefault();
        }
    }

    /// <summary>
    /// Adds every catalog item whose soldOut flag is true as one owned, in-use gear, appending to
    /// gearsList without clearing it.
    /// </summary>
    public void SetDefault()
    {
        ArrayList allGoodsInfo = new ArrayList();
        GoodsInfo.GetResource(allGoodsInfo);

        foreach (GoodsInfo goodsInfo in allGoodsInfo)
        {
            if (goodsInfo == null || goodsInfo.soldOut == false)
            {
                continue;
            }

            GearsInfo gearsInfo = new GearsInfo();
            gearsInfo.itemInfo = goodsInfo;
            gearsInfo.number = 1;
            gearsInfo.inUse = true;
            gearsList.Add(gearsInfo);
        }
    }

    /// <summary>
    /// Matches by id: a held item's number goes up by one, and a new one is added with number 1 and
    /// not in use. Every existing gear must have a non-null itemInfo.
    /// </summary>
    public void AddGears(GoodsInfo goodsInfo)
    {
        GearsInfo gears = new GearsInfo();
        bool have = false;
        foreach (GearsInfo g in gearsList)
        {
            if (g.itemInfo.id == goodsInfo.id)
            {
                have = true;
                gears = g;
                break;
            }
        }

        if (have == false)
        {
            gears.itemInfo = goodsInfo;
            gears.number = 1;
            gears.inUse = false;
            gearsList.Add(gears);
        }
        else
        {
            gears.number++;
        }
        GlobalScript.Instance.Save();
    }

    /// <summary>
    /// An empty string splits into one empty piece, whose parse throws and is skipped, so a first
    /// add of 5 gives "5" and a later add of 7 gives "5,7". Returns false without change when the
    /// id is already there. Nothing is written to PlayerPrefs here.
    /// </summary>
    public bool AddClearMission(int missionID)
    {
        string[] missionNumbers = clearedMissions.Split(',');
        foreach (string missionNumber in missionNumbers)
        {
            if (missionNumber == null)
            {
                continue;
            }

            try
            {
                if (int.Parse(missionNumber) == missionID)
                {
                    return false;
                }
            }
            catch
            {
                ;
            }
        }

        if (clearedMissions != string.Empty)
        {
            clearedMissions += ",";
        }
        clearedMissions += missionID.ToString();

        return true;
    }

    /// <summary>
    /// Parses the same way as AddClearMission; pieces that are not integers are skipped.
    /// </summary>
    public bool IsClearedMission(int missionID)
    {
        string[] missionNumbers = clearedMissions.Split(',');
        foreach (string missionNumber in missionNumbers)
        {
            if (missionNumber == null)
            {
                continue;
            }

            try
            {
                if (int.Parse(missionNumber) == missionID)
                {
                    return true;
                }
            }
            catch
            {
                ;
            }
        }

        return false;
    }
}
