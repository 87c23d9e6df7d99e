/*
 * Reads a reward multiplier table from Resources under CSVTable/ and turns each row into one
 * model, returned in file order. Columns are matched by header name, so their order does not
 * matter; unknown columns are ignored and a missing column leaves its field at 0 or null. Integers
 * go through Convert.ToInt32, while floats and the pipe-separated lists are parsed with the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelmeRixModel
{
    //关卡结算奖励倍率模型
    public class BelmeRixResultRewardMultipleTypeModel
    {
        //最小关卡
        public int LevelMin;
        //最大关卡
        public int LevelMax;
        //过关视频倍率
        public float LevelUpVideoMultiple;
        //过关钻石倍率
        public float LevelUpDiamondMultiple;
        //失败倍率权重(以|分隔)
        public List<float> Weight;
        //失败视频倍率(以|分隔)
        public List<float> FailLevelUpVideoMultiple;
        //失败钻石倍率(以|分隔)
        public List<float> FailLevelUpDiamondMultiple;
        public static List<BelmeRixResultRewardMultipleTypeModel> GetGameResultRewardMultipleTypeConfig(string fileName)
        {
            List<BelmeRixResultRewardMultipleTypeModel> tmpModelList = new List<BelmeRixResultRewardMultipleTypeModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                BelmeRixResultRewardMultipleTypeModel tmpModel = new BelmeRixResultRewardMultipleTypeModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "LevelMin"))
                    {
                        // Convert.ToInt32 turns a null field, from a row shorter than the header,
                        // into 0; blank or non-numeric text throws.
                        tmpModel.LevelMin = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "LevelMax"))
                    {
                        tmpModel.LevelMax = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "LevelUpVideoMultiple"))
                    {
                        // The invariant culture keeps "." as the decimal point, so "1.5" parses as
                        // 1.5 on any locale; a null field throws.
                        tmpModel.LevelUpVideoMultiple = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "LevelUpDiamondMultiple"))
                    {
                        tmpModel.LevelUpDiamondMultiple = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "Weight"))
                    {
                        tmpModel.Weight = ParseList(rec.GetField(h));
                    }
                    else if (String.Equals(h, "FailLevelUpVideoMultiple"))
                    {
                        tmpModel.FailLevelUpVideoMultiple = ParseList(rec.GetField(h));
                    }
                    else if (String.Equals(h, "FailLevelUpDiamondMultiple"))
                    {
                        tmpModel.FailLevelUpDiamondMultiple = ParseList(rec.GetField(h));
                    }
                }
                tmpModelList.Add(tmpModel);
            }
            return tmpModelList;
        }

        private static List<float> ParseList(string field)
        {
            // Splits on "|" and parses each piece: "1|2.5|4" gives [1, 2.5, 4]; an empty field
            // yields one empty piece, which throws.
            return new List<string>(field.Split('|')).ConvertAll(value => float.Parse(value, CultureInfo.InvariantCulture));
        }
    }
}
