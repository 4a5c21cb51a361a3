/*
 * Builds resource names for item voice clips and plays them through one AudioSource. GetSoundName
 * reads the item's type. Types in the common group use a shared prefix, and fruit can add its id
 * to it. Other types add the item's itemId to a type prefix. Commodity items take a name from
 * their id range. GetPaySoundNameLst splits a price into a sequence of clip names.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundName : MonoBehaviour
{
    static SoundName _instance;
    public static SoundName Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundName>();
            }
            return _instance;
        }
    }

    public AudioSource AS;

    private AudioClip clip;

    public void PlaySound(int id, bool isCommon = true)
    {
        // The clip is loaded from Resources under Sound/UI, and the clip field is replaced on
        // every call.
        clip = Resources.Load<AudioClip>("Sound/UI/" + GetSoundName(id, isCommon));
        AS.clip = clip;
        AS.Play();
    }

    public static string GetSoundName(int id, bool isCommon = true)
    {
        string soundNmae = string.Empty;
        ZWItem item = itemManager.Instace.GetItem(id);
        // item.type is stored as a string, so int.Parse throws if it is not numeric.
        ItemType type = (ItemType)(int.Parse(item.type));
        // 是否是共同的词条
        if (IsCommonSound(type))
        {
            // 是否需要特殊的词条
            if (!isCommon && type == ItemType.FRUIT)
            {
                // Only fruit, and only when isCommon is false, gets a specific clip. For example,
                // id 105 gives "fruitCommon105".
                soundNmae = GetFrontName(type, id) + id;
            }
            else
            {
                soundNmae = GetFrontName(type, id);
            }
        }
        else
        {
            // Non-common types add itemId, not the lookup id. For example, a snack gives "snack"
            // followed by its itemId.
            soundNmae = GetFrontName(type, id) + item.itemId.ToString();
        }
        return soundNmae;
    }

    static string GetFrontName(ItemType type, int id)
    {
        switch (type)
        {
            case ItemType.CAKE:
                return "cakeCommon";
            case ItemType.FRUIT:
                return "fruitCommon";
            case ItemType.FISH:
                return "fishCommon";
            case ItemType.COOK:
                return "cookCommon";
            case ItemType.CLOTHES:
                return "clothesCommon";
            case ItemType.SNACK:
                return "snack";
            case ItemType.DRINK:
                return "drink";
            case ItemType.DRESSER:
                return "dresser";
            case ItemType.COMMODITY:
                // Commodity counts as common, so this range name is used with no suffix.
                return GetCommoditySoundName(id);
            case ItemType.TOY:
                return "toy";
        }

        // A type not in the list gives an empty name.
        return string.Empty;
    }

    public static bool IsCommonSound(ItemType type)
    {
        switch (type)
        {
            case ItemType.CAKE:
            case ItemType.FRUIT:
            case ItemType.FISH:
            case ItemType.COOK:
            case ItemType.CLOTHES:
                return true;
            case ItemType.SNACK:
            case ItemType.DRINK:
            case ItemType.DRESSER:
            case ItemType.TOY:
                return false;
            case ItemType.COMMODITY:
                return true;
        }

        // A type not in the list counts as not common.
        return false;
    }

    static string GetCommoditySoundName(int id)
    {
        // Ids from 150 to 167 form six groups of three. Any other id returns null, and
        // GetSoundName then returns null too.
        if (id >= 150 && id <= 152)
        {
            return "Cup";
        }
        else if(id >= 153 && id <= 155)
        {
            return "Paper";
        }
        else if (id >= 156 && id <= 158)
        {
            return "HandWash";
        }
        else if (id >= 159 && id <= 161)
        {
            return "Package";
        }
        else if (id >= 162 && id <= 164)
        {
            return "Candy";
        }
        else if (id >= 165 && id <= 167)
        {
            return "Blower";
        }

        return null;
    }

    // 组合出需要放置的零食声音
    public static List<string> GetPaySoundNameLst(int price)
    {
        List<string> lst = new List<string>();
        lst.Add("pay");

        // Traced examples: price 10 gives pay,10,yuan. Price 15 gives pay,10,5,yuan. Price 30
        // gives pay,3,10,yuan. Price 37 gives pay,3,10,7,yuan. Price 7 gives pay,7,yuan. Price 0
        // gives pay,0,yuan. A price of -10 or lower matches no branch and returns null.
        int countTen = price / 10;
        int yu = price % 10;

        if (countTen == 1 && yu == 0)
        {
            lst.Add("10");
            lst.Add("yuan");
            return lst;
        }
        
        if (countTen == 1 && yu != 0)
        {
            lst.Add("10");
            lst.Add(yu.ToString());
            lst.Add("yuan");
            return lst;
        }

        if (countTen > 1 && yu == 0)
        {
            lst.Add(countTen.ToString());
            lst.Add("10");
            lst.Add("yuan");
            return lst;
        }

        if (countTen > 1 && yu != 0)
        {
            lst.Add(countTen.ToString());
            lst.Add("10");
            lst.Add(yu.ToString());
            lst.Add("yuan");
            return lst;
        }

        if(countTen == 0)
        {
            lst.Add(yu.ToString());
            lst.Add("yuan");
            return lst;
        }

        return null;
    }
}
