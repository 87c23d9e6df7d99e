/*
 * Reads the score stage table from Resources under CSVTable/ into a list kept in file order. Each
 * row yields one model with an integer ID and two float percents, matched by header name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelmeRixModel
{
    //单个砖块分值阶段模型
    public class DALTALINSingleBrickScoreStageCountModel
    {
        //阶段ID(1,2,3,4)
        public int ID;
        //砖块数量起始百分比
        public float StartPercent;
        //砖块数量结束百分比
        public float EndPercent;
        public static List<DALTALINSingleBrickScoreStageCountModel> GetSingleBrickScoreStageCountConfig(string fileName)
        {
            List<DALTALINSingleBrickScoreStageCountModel> tmpModelList = new List<DALTALINSingleBrickScoreStageCountModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                DALTALINSingleBrickScoreStageCountModel tmpModel = new DALTALINSingleBrickScoreStageCountModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "ID"))
                    {
                        // A null ID from a short row becomes 0 through Convert.ToInt32; because
                        // rows go into a list, repeated IDs are all kept.
                        tmpModel.ID = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "StartPercent"))
                    {
                        // Percents parse with the invariant culture, so "37.5" reads as 37.5
                        // everywhere; an empty cell throws.
                        tmpModel.StartPercent = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "EndPercent"))
                    {
                        tmpModel.EndPercent = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                }
                tmpModelList.Add(tmpModel);
            }
            return tmpModelList;
        }
    }
}
