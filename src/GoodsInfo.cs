/*
 * Reads the shop catalog from the "Goods" XML text resource into GoodsInfo records. It also
 * defines GearsInfo, an owned item with a count and a use flag, plus its semicolon save format.
 * GetResource walks the XML with a forward-only reader: an item element opens a new record,
 * attributes of content and format inside it fill the fields, and the closing item tag appends the
 * record to the caller's list. GearsInfo.SetPrefabText rebuilds only a placeholder GoodsInfo
 * carrying the id, which PersonalInfo.Load swaps for the matching catalog record.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections;
using System.Globalization;

public class GoodsInfo
{
    /// <summary>
    /// A goodstype value in the XML that matches none of the four names leaves None.
    /// </summary>
    public enum GoodsType
    {
        None,
        Charactor,
        Costume,
        Ball,
        Item,
    }

    public int id;
    public GoodsInfo.GoodsType goodsType;
    public int price;
    public string iconName = string.Empty;
    public bool soldOut;
    public string description = string.Empty;
    /// <summary>
    /// Stays -1 unless the item's content element has a dedicated attribute.
    /// </summary>
    public int dedicated = -1;

    // format
    public int serial;
    public string resourceName = string.Empty;
    public string equipment = string.Empty;
    public float value;

    /// <summary>
    /// Appends to destList without clearing it, and returns at once for a null list. Element and
    /// attribute names compare case-insensitively, and unknown attributes are ignored. For an item
    /// holding content id="3" goodstype="Ball" price="100" and format serial="1" value="0.5", one
    /// record is added with id 3, type Ball, price 100, serial 1 and value 0.5. Any exception logs
    /// an error and stops reading; records already added stay.
    /// </summary>
    public static void GetResource(ArrayList destList)
    {
        if (destList == null)
        {
            return;
        }

        TextAsset tmpSheet = Object.Instantiate(Resources.Load("Goods", typeof(TextAsset))) as TextAsset;
        if (tmpSheet != null)
        {
            XmlTextReader reader = new XmlTextReader(new StringReader(tmpSheet.text));
            // With no resolver, external entities and DTDs are not fetched.
            reader.XmlResolver = null;
            try
            {
                // inItem gates the content and format branches, so those elements outside an item
                // are ignored.
                bool inItem = false;
                GoodsInfo goodsInfo = null;

                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // タグ名を調べる
                            if (reader.Name.ToLower() == "item")
                            {
                                inItem = true;
                                goodsInfo = new GoodsInfo();
                            }
                            if (inItem)
                            {
                                // 属性あり
                                if (reader.Name.ToLower() == "content" && reader.MoveToFirstAttribute())
                                {
                                    // 最初の属性でループ開始
                                    do
                                    {
                                        // 属性をチェック
                                        switch (reader.Name.ToLower())
                                        {
                                            case "id":
                                                goodsInfo.id = int.Parse(reader.Value);
                                                break;
                                            case "goodstype":
                                                switch (reader.Value.ToLower())
                                                {
                                                    case "charactor":
                                                        goodsInfo.goodsType = GoodsInfo.GoodsType.Charactor;
                                                        break;
                                                    case "costume":
                                                        goodsInfo.goodsType = GoodsInfo.GoodsType.Costume;
                                                        break;
                                                    case "ball":
                                                        goodsInfo.goodsType = GoodsInfo.GoodsType.Ball;
                                                        break;
                                                    case "item":
                                                        goodsInfo.goodsType = GoodsInfo.GoodsType.Item;
                                                        break;
                                                }
                                                break;
                                            case "price":
                                                goodsInfo.price = int.Parse(reader.Value);
                                                break;
                                            case "iconname":
                                                goodsInfo.iconName = reader.Value;
                                                break;
                                            case "soldout":
                                                goodsInfo.soldOut = bool.Parse(reader.Value);
                                                break;
                                            case "description":
                                                goodsInfo.description = reader.Value;
                                                break;
                                            case "dedicated":
                                                goodsInfo.dedicated = int.Parse(reader.Value);
                                                break;
                                        }
                                    }
                                    while (reader.MoveToNextAttribute());
                                }
                                else if (reader.Name.ToLower() == "format" && reader.MoveToFirstAttribute())
                                {
                                    // 最初の属性でループ開始
                                    do
                                    {
                                        // 属性をチェック
                                        switch (reader.Name.ToLower())
                                        {
                                            case "serial":
                                                goodsInfo.serial = int.Parse(reader.Value);
                                                break;
                                            case "resourcename":
                                                goodsInfo.resourceName = reader.Value;
                                                break;
                                            case "equipment":
                                                goodsInfo.equipment = reader.Value;
                                                break;
                                            case "value":
                                                // Invariant culture makes "0.5" parse the same under
                                                // any device locale.
                                                goodsInfo.value = float.Parse(reader.Value, CultureInfo.InvariantCulture);
                                                break;
                                        }
                                    }
                                    while (reader.MoveToNextAttribute());
                                }
                            }
                            break;
                        case XmlNodeType.Text:
                            break;
                        case XmlNodeType.EndElement:
                            // Only here is a record added, so an item written as an empty element,
                            // which has no end tag, never reaches the list.
                            if (reader.Name.ToLower() == "item" && inItem)
                            {
                                if (goodsInfo != null)
                                {
                                    destList.Add(goodsInfo);
                                }
                                inItem = false;
                                goodsInfo = null;
                            }
                            break;
                    }
                }
            }
            catch
            {
                Debug.LogError("Goods XML Load Error.");
            }
            finally
            {
                // Closing in finally releases the reader whether or not parsing failed.
                reader.Close();
            }
        }
    }

}

/// <summary>
/// An owned copy of a catalog item: number counts how many are held, and inUse is its use flag.
/// </summary>
public class GearsInfo
{
    public GoodsInfo itemInfo;
    public int number;
    public bool inUse;

    /// <summary>
    /// Reads "id;number;inUse"; fewer than 3 fields returns false, and extra fields are ignored.
    /// The new GoodsInfo carries only the id, with every other field at its default, until it is
    /// relinked to a catalog record. Bad numbers or booleans throw.
    /// </summary>
    public bool SetPrefabText(string prefabText)
    {
        string[] infos = prefabText.Split(';');
        if (infos.Length < 3)
        {
            return false;
        }

        itemInfo = new GoodsInfo();
        itemInfo.id = int.Parse(infos[0]);
        number = int.Parse(infos[1]);
        inUse = bool.Parse(infos[2]);

        return true;
    }

    /// <summary>
    /// Writes "0" for the id when itemInfo is null; id 12, number 2, in use gives "12;2;True".
    /// </summary>
    public string GetPrefabText()
    {
        string str = string.Empty;

        if (itemInfo != null)
        {
            str += itemInfo.id.ToString();
        }
        else
        {
            str += "0";
        }
        str += ";";

        str += number.ToString();

        str += ";";
        
        str += inUse.ToString();

        return str;
    }
}
