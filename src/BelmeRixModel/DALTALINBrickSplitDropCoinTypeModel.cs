/*
 * Reads the drop type table from Resources under CSVTable/ into a dictionary keyed by ID, one
 * model per row. Columns are matched by header name in any order; unknown ones are skipped and a
 * missing one leaves its field at its default.
 */
using System;
using System.Collections.Generic;
using BelmeRix;
using System.Globalization;

namespace BelmeRixModel
{
    //砸碎砖块掉落类型模型
    public class DALTALINBrickSplitDropCoinTypeModel
    {
        //类型ID(金币1-7,钻石101-104)
        public int ID;
        //掉落类型(1金币,2钻石)
        public BelmeRixCoinCollectionLauncher.DropType DropType;
        //生效关卡
        public int EffectiveCondition;
        //最少掉落基数
        public float DropCountMinBase;
        //最少掉落倍率
        public float DropCountMinMagnification;
        //最多掉落基数
        public float DropCountMaxBase;
        //最多掉落倍率
        public float DropCountMaxMagnification;
        public static Dictionary<int, DALTALINBrickSplitDropCoinTypeModel> GetBrickSplitDropCoinTypeConfig(string fileName)
        {
            Dictionary<int, DALTALINBrickSplitDropCoinTypeModel> tmpModelList = new Dictionary<int, DALTALINBrickSplitDropCoinTypeModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                DALTALINBrickSplitDropCoinTypeModel tmpModel = new DALTALINBrickSplitDropCoinTypeModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "ID"))
                    {
                        // Convert.ToInt32 maps a null field to 0 and throws on non-integer text
                        // such as "1.5".
                        tmpModel.ID = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropType"))
                    {
                        // The integer is cast to BelmeRixCoinCollectionLauncher.DropType without a
                        // range check, so a number with no matching member is still stored.
                        tmpModel.DropType = (BelmeRixCoinCollectionLauncher.DropType)Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "EffectiveCondition"))
                    {
                        tmpModel.EffectiveCondition = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropCountMinBase"))
                    {
                        // Floats use the invariant culture, so "0.5" means one half on every
                        // locale; a null field from a short row throws.
                        tmpModel.DropCountMinBase = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DropCountMinMagnification"))
                    {
                        tmpModel.DropCountMinMagnification = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DropCountMaxBase"))
                    {
                        tmpModel.DropCountMaxBase = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DropCountMaxMagnification"))
                    {
                        tmpModel.DropCountMaxMagnification = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                }
                // Dictionary.Add throws when an ID repeats, so IDs must be unique across rows;
                // rows without an ID column all key to 0.
                tmpModelList.Add(tmpModel.ID, tmpModel);
            }
            return tmpModelList;
        }
    }
}
