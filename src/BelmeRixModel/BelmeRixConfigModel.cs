/*
 * Loads four tables of brick and drop tuning from CSV files under CSVTable/. Each static loader
 * reads the named file and builds one model per record. It fills fields by matching header names
 * exactly, ignores unknown columns and leaves the fields of missing columns at zero. The two
 * density tables are returned as dictionaries keyed by SmallBricksCount, and the two stage tables
 * as lists in file order. Float columns are parsed with the invariant culture and integer columns
 * with Convert.ToInt32.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelmeRixModel
{
    //闯关广告点缺砖块密度模型
    public class BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel
    {
        //小方块的数量
        public int SmallBricksCount;
        //密度
        public float Density;
        /// <summary>
        /// Returns the density for each small-brick count. A row with SmallBricksCount 12 and
        /// Density 0.35 becomes entry 12 with Density 0.35.
        /// </summary>
        public static Dictionary<int,BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig(string fileName)
        {
            Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> tmpModelList = new Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel>();
            CSVLoader loader = new CSVLoader();
            // fileName is appended to CSVTable/ as given, with no extension added here.
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel tmpModel = new BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel();
                // Matching by header name rather than by position lets the columns appear in any
                // order.
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "SmallBricksCount"))
                    {
                        // Non-numeric text throws FormatException and ends the whole load.
                        tmpModel.SmallBricksCount = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "Density"))
                    {
                        // Parsed with the invariant culture, so the decimal point is read the same
                        // on every device locale.
                        tmpModel.Density = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                }
                // Dictionary.Add throws ArgumentException on a repeated SmallBricksCount, so each
                // count may appear in only one row.
                tmpModelList.Add(tmpModel.SmallBricksCount, tmpModel);
            }
            return tmpModelList;
        }
    }
    //闯关广告点砸碎砖块后砖块出现密度模型
    public class BrickLaunchOpportunityAfterCrashBrickAppearDensityModel
    {
        //小方块的数量
        public int SmallBricksCount;
        //阶段一的密度
        public float S1_Density;
        //阶段二的密度
        public float S2_Density;
        //阶段三的密度
        public float S3_Density;
        //阶段四的密度
        public float S4_Density;
        /// <summary>
        /// Same loading pattern, holding four stage densities, S1 to S4, for each small-brick
        /// count.
        /// </summary>
        public static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig(string fileName)
        {
            Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> tmpModelList = new Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                BrickLaunchOpportunityAfterCrashBrickAppearDensityModel tmpModel = new BrickLaunchOpportunityAfterCrashBrickAppearDensityModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "SmallBricksCount"))
                    {
                        tmpModel.SmallBricksCount = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "S1_Density"))
                    {
                        // Each stage column is parsed on its own, so a column absent from the file
                        // stays 0 in every row.
                        tmpModel.S1_Density = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S2_Density"))
                    {
                        tmpModel.S2_Density = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if(String.Equals(h, "S3_Density"))
                    {
                        tmpModel.S3_Density = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S4_Density"))
                    {
                        tmpModel.S4_Density = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                }
                // A repeated SmallBricksCount throws here as well.
                tmpModelList.Add(tmpModel.SmallBricksCount, tmpModel);
            }
            return tmpModelList;
        }

    }
  
    //闯关广告点砸碎阶段砖块数量模型
    public class CNBBrickLaunchOpportunityStageCountModel
    {
        //阶段ID(1,2,3,4)
        public int ID;
        //砖块数量起始百分比
        public float StartPercent;
        //砖块数量结束百分比
        public float EndPercent;

        /// <summary>
        /// Stages keep file order. Nothing here sorts them by ID or checks that each ID is between
        /// 1 and 4.
        /// </summary>
        public static List<CNBBrickLaunchOpportunityStageCountModel> GetBrickLaunchOpportunityStageCountConfig(string fileName)
        {
            List<CNBBrickLaunchOpportunityStageCountModel> tmpModelList = new List<CNBBrickLaunchOpportunityStageCountModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                CNBBrickLaunchOpportunityStageCountModel tmpModel = new CNBBrickLaunchOpportunityStageCountModel();
                foreach (String h in csvTable.Headers)
                {
                    // ID is stored but not used as a key, so rows with the same ID are all kept.
                    if (String.Equals(h, "ID"))
                    {
                        tmpModel.ID = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "StartPercent"))
                    {
                        // Start and end percentages are stored as read, with no check that the
                        // start lies below the end.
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
    //砸碎砖块掉金币阶段配置
    public class CNBBrickSplitDropCoinStageDensityModel
    {
        //阶段ID(1,2,3,4)
        public int ID;
        //砖块数量起始百分比
        public float StartPercent;
        //砖块数量结束百分比
        public float EndPercent;
        //硬币10个概率
        public int DropCoinType1;
        //硬币2个概率
        public int DropCoinType2;
        //钻石概率
        public int DropCoinType3;
        //炮台皮肤概率
        public int DropCoinType4;
        //体力概率
        public int DropCoinType5;
        //炮弹皮肤
        public int DropCoinType6;
        //BBALL
        public int DropCoinType7;
        /// <summary>
        /// Each row pairs a brick-count percentage range with seven integer values, one for each
        /// drop kind.
        /// </summary>
        public static List<CNBBrickSplitDropCoinStageDensityModel> GetBrickSplitDropCoinStageDensityConfig(string fileName)
        {
            List<CNBBrickSplitDropCoinStageDensityModel> tmpModelList = new List<CNBBrickSplitDropCoinStageDensityModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                CNBBrickSplitDropCoinStageDensityModel tmpModel = new CNBBrickSplitDropCoinStageDensityModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "ID"))
                    {
                        tmpModel.ID = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "StartPercent"))
                    {
                        tmpModel.StartPercent = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "EndPercent"))
                    {
                        tmpModel.EndPercent = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if(String.Equals(h, "DropCoinType1"))
                    {
                        // DropCoinType columns must hold whole numbers; text such as 12.5 fails to
                        // parse and ends the load.
                        tmpModel.DropCoinType1 = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropCoinType2"))
                    {
                        tmpModel.DropCoinType2 = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropCoinType3"))
                    {
                        tmpModel.DropCoinType3 = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropCoinType4"))
                    {
                        tmpModel.DropCoinType4 = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropCoinType5"))
                    {
                        tmpModel.DropCoinType5 = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropCoinType6"))
                    {
                        tmpModel.DropCoinType6 = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "DropCoinType7"))
                    {
                        tmpModel.DropCoinType7 = Convert.ToInt32(rec.GetField(h));
                    }
                }
                // Rows are appended in file order, so a table with no records yields an empty list
                // rather than null.
                tmpModelList.Add(tmpModel);
            }
            return tmpModelList;
        }
    }
}
