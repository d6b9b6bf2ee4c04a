/*
 * Holds one playable character's stats, profile, unlock flag and costume list, and converts the
 * record to and from text. Costumes live in costumesName as comma-separated "category:item"
 * entries, which AddCostumeName, GetWearName and RemoveCostumeName edit and read. GetPrefabText
 * and SetPrefabText form a 12-field semicolon format used for saving. SetInfo reads a
 * newline-separated profile that sets only the first six fields and the profile text.
 */
using UnityEngine;
using System.Globalization;

public class CharactorInfo2
{
    public string prefabName;
    public int power;
    public int spin;
    public int technique;
    public int love;
    public string name;
    public string profileText;
    public int bestScore;
    public bool unlock;
    public string costumesName;
    public string ballName;
    public float ballMass;

    public CharactorInfo2()
    {
        prefabName = string.Empty;
        power = 300;
        spin = 300;
        technique = 300;
        love = 300;
        name = string.Empty;
        profileText = string.Empty;
        bestScore = 0;
        unlock = false;
        costumesName = "wear:Player 0,ball:ball001";
        ballName = "ball001";
        ballMass = 5.44f;
    }
    /// <summary>
    /// Copies every field from target, which must not be null.
    /// </summary>
    public void Copy(CharactorInfo2 target)
    {
        prefabName = target.prefabName;
        power = target.power;
        spin = target.spin;
        technique = target.technique;
        love = target.love;
        name = target.name;
        profileText = target.profileText;
        bestScore = target.bestScore;
        unlock = target.unlock;
        costumesName = target.costumesName;
        ballName = target.ballName;
        ballMass = target.ballMass;
    }

    /// <summary>
    /// Appends without replacing anything: from the default, adding ("wear", "Player 1") gives
    /// "wear:Player 0,ball:ball001,wear:Player 1". GetWearName still returns "Player 0" because it
    /// takes the first wear entry.
    /// </summary>
    public void AddCostumeName(string equipsName, string addName)
    {
        if (costumesName != string.Empty)
        {
            costumesName += ",";
        }
        costumesName = costumesName + equipsName + ":" + addName;
    }

    /// <summary>
    /// The match on "wear" is case-sensitive, and only the part after the first colon is returned.
    /// </summary>
    public string GetWearName()
    {
        // 装備カテゴリーで区切る
        string[] equipsNames = costumesName.Split(',');
        foreach (string equipsName in equipsNames)
        {
            // 装備カテゴリー名と項目名で区切る
            string[] names = equipsName.Split(':');
            // 項目名が入ってない
            if (names.Length < 2)
            {
                continue;
            }

            // 元々は,ball:〜も記録される仕様で入ったのだが変更があったため廃止。
            if (names[0] == "wear")
            {
                return names[1];
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Removes by category, case-insensitively: an entry is dropped when any of its parts before
    /// the last colon equals any colon-separated piece of equipsName. RemoveCostumeName("Wear") on
    /// the default leaves "ball:ball001", and "wear:x" also removes only wear entries, since item
    /// names are never compared. Entries without a colon are always kept.
    /// </summary>
    public void RemoveCostumeName(string equipsName)
    {
        equipsName = equipsName.ToLower();

        string[] removeNames = equipsName.Split(':');

        // 装備カテゴリーで区切る
        string[] equipsNames = costumesName.Split(',');
        string newCostumesName = string.Empty;
        foreach (string costumeName in equipsNames)
        {
            bool wasRemoved = false;

            // 除外対象になるか
            string[] names = costumeName.Split(':');
            for (int i = 0; i < names.Length - 1; ++i)
            {
                for (int k = 0; k < removeNames.Length; ++k)
                {
                    if (names[i].ToLower() == removeNames[k])
                    {
                        wasRemoved = true;
                        break;
                    }
                }

                if (wasRemoved)
                {
                    break;
                }
            }

            if (wasRemoved)
            {
                continue;
            }
            else
            {
                if (newCostumesName != string.Empty)
                {
                    newCostumesName += ",";
                }
                newCostumesName += costumeName;
            }
        }
        costumesName = newCostumesName;
    }

    # region "セーブ用"
    /// <summary>
    /// Needs exactly 12 fields, so a ';' inside the name, profile or costume text makes this return
    /// false with nothing changed. A non-numeric or non-boolean field throws after the fields
    /// before it have already been assigned.
    /// </summary>
    public bool SetPrefabText(string prefabText)
    {
        string[] infos = prefabText.Split(';');

        if (infos.Length != 12)
        {
            return false;
        }

        prefabName = infos[0];
        power = int.Parse(infos[1]);
        spin = int.Parse(infos[2]);
        technique = int.Parse(infos[3]);
        love = int.Parse(infos[4]);
        name = infos[5];
        profileText = infos[6];
        bestScore = int.Parse(infos[7]);
        unlock = bool.Parse(infos[8]);
        costumesName = infos[9];
        ballName = infos[10];
        // Saved without the culture's separator; saves from before that may hold a comma.
        ballMass = float.Parse(infos[11].Replace(',', '.'), CultureInfo.InvariantCulture);

        return true;
    }

    /// <summary>
    /// Writes the fields in the order SetPrefabText reads them; unlock becomes "True" or "False",
    /// which bool.Parse accepts.
    /// </summary>
    public string GetPrefabText()
    {
        string str = string.Empty;

        str += prefabName;
        str += ";";

        str += power.ToString();
        str += ";";

        str += spin.ToString();
        str += ";";

        str += technique.ToString();
        str += ";";

        str += love.ToString();
        str += ";";

        str += name;
        str += ";";

        str += profileText;
        str += ";";

        str += bestScore.ToString();
        str += ";";

        str += unlock.ToString();
        str += ";";

        str += costumesName;
        str += ";";

        str += ballName;
        str += ";";

        str += ballMass.ToString(CultureInfo.InvariantCulture);

        return str;
    }
    # endregion

    public void SetInfo(string rawText)
    {
        string[] infos = rawText.Split('\n');
        if (infos != null && infos.Length > 5)
        {
            prefabName = infos[0];
            power = int.Parse(infos[1]);
            spin = int.Parse(infos[2]);
            technique = int.Parse(infos[3]);
            love = int.Parse(infos[4]);
            name = infos[5];
            profileText = string.Empty;
            for (int i = 6; i < infos.Length; ++i)
            {
                if (i != 6)
                {
                    profileText += "\n";
                }
                profileText += infos[i];
            }
        }
    }
}
