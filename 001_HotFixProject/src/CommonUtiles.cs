/*
 * Turns game data into display values: it looks up hero icons and experience rows in the
 * DataManager tables, maps class, item quality and FuZhouType enums to text, colour codes and
 * image names, and formats numbers, vectors and templated descriptions. GetSprite keeps a static
 * cache of Addressables sprites in SpritePool, shared by every caller, so a key is normally loaded
 * synchronously only once. The two timestamp methods are instance members, and everything else is
 * static and holds no state apart from that cache.
 */
using SkillBridge.Message;
using System.Linq;
using UnityEngine.AddressableAssets;
using System.Collections.Generic;
using UnityEngine;
using HotFix_Project;

namespace HotFix_Project
{
    public class CommonUtiles : Singleton<CommonUtiles>
    {

        public static string GetHeadImageName(CharacterClass characterClass, Gender gender)
        {
            // Filters the CreateHeros table by both sex and profession and takes the first match
            // in the dictionary's value order. With no match the method returns an empty string
            // instead of null.
            CreateHeroDefine heroDefine = Singleton<DataManager>.Instance.CreateHeros.Values.Where(e => e.Sex == (int)gender).Where(e => e.Profession == (int)characterClass).FirstOrDefault();
            return heroDefine == null ? "" : heroDefine.Icon;
        }

        public static string GetClassStr(CharacterClass characterClass)
        {
            // None and any value not listed both yield an empty string, and each listed class
            // returns its own enum name as display text.
            switch (characterClass)
            {
                case CharacterClass.None:
                    return "";

                case CharacterClass.道仙:
                    return "道仙";

                case CharacterClass.邪魔:
                    return "邪魔";

                case CharacterClass.鬼灵:
                    return "鬼灵";

                case CharacterClass.妖兽:
                    return "妖兽";

                case CharacterClass.佛禅:
                    return "佛禅";

                default:
                    return "";
            }
        }

        public static string GetItemQualityColor(ItemQuality quality)
        {
            string color = "";
            // None shares the 下品 branch and unknown values also fall to white, so the result is
            // always a hex colour string (for example "#FF0000" for 天品至尊) ready for
            // RichText.GetColorText.
            switch (quality)
            {
                case ItemQuality.None:
                case ItemQuality.下品:

                    color = "#FFFFFF";
                    break;
                case ItemQuality.下品玄器:
                    color = "#87CEEB";
                    break;

                case ItemQuality.极品:
                    //紫
                    color = "#DB70DB";
                    break;

                case ItemQuality.下品传说:
                    // 土槽色
                    color = "#BC8F8F";
                    break;

                case ItemQuality.天品传说:
                    //橙
                    color = "#FF7F00";
                    break;

                case ItemQuality.天品至尊:
                    //红色
                    color = "#FF0000";
                    break;
                default:
                    color = "#FFFFFF";
                    break;
            }
            return color;
        }

        public static string GetItemQualityName(ItemQuality quality)
        {
            string qualityName = "";
            // Mirrors GetItemQualityColor case for case, so a quality's name and colour stay
            // paired, and None and unknown values get the same name as 下品.
            switch (quality)
            {
                case ItemQuality.None:
                case ItemQuality.下品:

                    qualityName = "普通";
                    break;
                case ItemQuality.下品玄器:
                    qualityName = "精良";
                    break;

                case ItemQuality.极品:
                    //紫
                    qualityName = "稀有";
                    break;

                case ItemQuality.下品传说:
                    // 土槽色
                    qualityName = "罕见";
                    break;

                case ItemQuality.天品传说:
                    //橙
                    qualityName = "绝世";
                    break;

                case ItemQuality.天品至尊:
                    //红色
                    qualityName = "超凡";
                    break;
        
                default:
                    qualityName = "普通";
                    break;
            }
            return qualityName;
        }

        public static Vector3 StringToVector3(string str)
        {
            // Brackets become spaces rather than being removed, and float.Parse accepts leading
            // and trailing whitespace, so "(1.5, 2, -3)" parses to (1.5, 2, -3). The invariant
            // culture keeps '.' as the decimal point on any device locale. Fewer than three
            // comma-separated parts throws an index exception, and a malformed number throws a
            // FormatException.
            str = str.Replace("(", " ").Replace(")", " ");
            string[] poss = str.Split(',');
            return new Vector3(float.Parse(poss[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(poss[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(poss[2], System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Works recursively on the decimal digits: the first digit becomes its character, a unit
        /// character is chosen by digit count, and then the remainder is converted the same way.
        /// Trace 1005: "一" + "千", then rest = 5, whose length 1 is under 3, so "零" precedes "五",
        /// giving 一千零五. With 120, the remainder 20 gives 二十, and its trailing zero is dropped
        /// because rest 0 stops recursion.
        /// </summary>
        public static string NumberToChinese(int number)
        {
            string Chs = string.Empty;
            string number_str = number.ToString();
            // '0' and any non-digit first character, such as the minus sign of a negative number,
            // take the default branch.
            string key_number = number_str.Substring(0, 1);
            switch (key_number)
            {
                case "1": Chs = "一"; break;
                case "2": Chs = "二"; break;
                case "3": Chs = "三"; break;
                case "4": Chs = "四"; break;
                case "5": Chs = "五"; break;
                case "6": Chs = "六"; break;
                case "7": Chs = "七"; break;
                case "8": Chs = "八"; break;
                case "9": Chs = "九"; break;
                default: Chs = "零"; break;
            }
            if (number_str.Length > 1)
            {
                // Lengths 6 and 7 reuse 十 and 百 and rely on the remainder's recursive 万 to
                // complete them: 150000 gives 一十 followed by 五万. Lengths of 8 or more add no unit.
                switch (number_str.Length)
                {
                    case 2:
                    case 6://十万
                        Chs += "十"; break;
                    case 3:
                    case 7://百万
                        Chs += "百"; break;
                    case 4://千
                        Chs += "千"; break;
                    case 5://万
                        Chs += "万"; break;
                    default:
                        Chs = Chs ?? "";
                        break;
                }
                // Trailing zeros are dropped, and a gap of zeros before the rest is read as one 零.
                int rest = int.Parse(number_str.Substring(1, number_str.Length - 1));
                if (rest != 0)
                    Chs += (rest.ToString().Length < number_str.Length - 1 ? "零" : "") + NumberToChinese(rest);

            }
            return Chs;
        }
        /// <summary>
        /// Static, so every caller shares one cache for the life of the process, and the shown code
        /// never removes an entry after a successful load.
        /// </summary>
        public static Dictionary<string, Sprite> SpritePool = new Dictionary<string, Sprite>();
        /// <summary>
        /// Returns the cached sprite when the key is present. Otherwise it blocks the calling
        /// thread on WaitForCompletion until Addressables finishes. On an exception the key is
        /// dropped and null is returned, so a later call tries the load again.
        /// </summary>
        public static Sprite GetSprite(string addressableName)
        {
            Sprite addressable = null;
            if (SpritePool.TryGetValue(addressableName,out addressable))
            {
                return addressable;
            }
            try
            {
                addressable = Addressables.LoadAssetAsync<Sprite>(addressableName).WaitForCompletion();
                SpritePool[addressableName] = addressable;              
            }
            catch (System.Exception ex)
            {
                SpritePool.Remove(addressableName);

                Debug.LogErrorFormat("load sprite error : {0}", ex.Message);
            }
            return addressable;
        }

        //获取时间戳（单位：秒）
        public long GetTimeStamp()
        {
            // Seconds since the Unix epoch in UTC. Convert.ToInt64 rounds the fractional seconds
            // to the nearest whole number instead of truncating them.
            return System.Convert.ToInt64(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }

        //获取时间戳（单位：毫秒）
        public long GetTimeStamps()
    {
            // Same epoch arithmetic at millisecond resolution, also rounded to the nearest whole
            // value.
            return System.Convert.ToInt64(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
        }

        internal static string GetFuZhouTypeImageName(FuZhouType fuZhouType)
        {
            // None and unlisted values return an empty string, and Type2 to Type6 each map to a
            // distinct image name.
            switch (fuZhouType)
            {
                case FuZhouType.None:
                    return "";                   
                case FuZhouType.Type2:
                    return "背包_普通";
                case FuZhouType.Type3:
                    return "背包_罕见";
                case FuZhouType.Type4:
                    return "背包_稀有";
                case FuZhouType.Type5:
                    return "背包_超凡";               
                case FuZhouType.Type6:
                    return "背包_精良";
                default:
                    return "";
            }
        }
        internal static string GetFuZhouTypeWuXingName(FuZhouType fuZhouType)
        {
            // Gives each of Type2 to Type6 one single-character name, in the same order as
            // GetFuZhouTypeImageName.
            switch (fuZhouType)
            {
                case FuZhouType.None:
                    return "";
                case FuZhouType.Type2:
                    return "金";
                case FuZhouType.Type3:
                    return "木";
                case FuZhouType.Type4:
                    return "水";
                case FuZhouType.Type5:
                    return "火";
                case FuZhouType.Type6:
                    return "土";
                default:
                    return "";
            }
        }

        internal static ExpDefine GetFuZhouLevelExpDefine(FuZhouDefine fuZhouDefine, int fuZhouLevel)
        {
            // The level limit picks the experience curve: 20 selects FuZhou1, 5 FuZhou2 and 3
            // FuZhou3, and any other limit keeps the FuZhou1 default. The method returns the row
            // for that curve and level, or null when none exists.
            LevelType levelType = LevelType.FuZhou1;
            if (fuZhouDefine.LevelLimit == 20)
                levelType = LevelType.FuZhou1;
            else if (fuZhouDefine.LevelLimit == 5)
                levelType = LevelType.FuZhou2;
            else if (fuZhouDefine.LevelLimit == 3)
                levelType = LevelType.FuZhou3;
            return Singleton<DataManager>.Instance.ExpDefine.Values.Where(e=>e.LevelType == levelType && e.Level == fuZhouLevel).FirstOrDefault();

        }

        internal static string GetFuZhouDescription(FuZhouDefine fuZhouDefine, int fuZhouLevel)
        {

            // Each value grows linearly as base + (level - 1) × addition, so level 1 uses the base
            // unchanged. A base of 10 with addition 2 gives 10 + 3 × 2 = 16 at level 4.
            double Condition1Value = fuZhouDefine.Condition1Value + (fuZhouLevel - 1) * fuZhouDefine.Condition1ValueAddtion;

            double Effect1Value = fuZhouDefine.Effect1Value + (fuZhouLevel - 1) * fuZhouDefine.Effect1ValueAddtion;
            double Effect1BuffValue = fuZhouDefine.Effect1BuffValue + (fuZhouLevel - 1) * fuZhouDefine.Effect1ValueAddtion;

            double Condition2Value = fuZhouDefine.Condition2Value + (fuZhouLevel - 1) * fuZhouDefine.Condition2ValueAddtion;

            double Effect2Value = fuZhouDefine.Effect2Value + (fuZhouLevel - 1) * fuZhouDefine.Effect2ValueAddtion;
            double Effect2BuffValue = fuZhouDefine.Effect2BuffValue + (fuZhouLevel - 1) * fuZhouDefine.Effect2ValueAddtion;

            double Condition3Value = fuZhouDefine.Condition3Value + (fuZhouLevel - 1) * fuZhouDefine.Condition3ValueAddtion;

            double Effect3Value = fuZhouDefine.Effect3Value + (fuZhouLevel - 1) * fuZhouDefine.Effect3ValueAddtion;
            double Effect3BuffValue = fuZhouDefine.Effect3BuffValue + (fuZhouLevel - 1) * fuZhouDefine.Effect3ValueAddtion;
            // ZQExpend is the only value that does not scale with level.
            double ZQExpend = fuZhouDefine.ZQExpend;
            string desc = fuZhouDefine.Description;

            // Tokens are replaced by literal text match, so a token missing from the description
            // is simply skipped. double.ToString formats with the current culture.
            desc = desc.Replace("{Condition1Value}", Condition1Value.ToString())
                         .Replace("{Effect1Value}", Effect1Value.ToString())
                         .Replace("{Effect1BuffValue}", Effect1BuffValue.ToString())
                         .Replace("{Condition2Value}", Condition2Value.ToString())
                         .Replace("{Effect2Value}", Effect2Value.ToString())
                         .Replace("{Effect2BuffValue}", Effect2BuffValue.ToString())
                         .Replace("{Condition3Value}", Condition3Value.ToString())
                         .Replace("{Effect3Value}", Effect3Value.ToString()).
                         Replace("{Effect3BuffValue}", Effect3BuffValue.ToString()).
                         Replace("{ZQExpend}", ZQExpend.ToString());

            return desc;
        }

        public CommonUtiles()
        {
        }
    }
}
