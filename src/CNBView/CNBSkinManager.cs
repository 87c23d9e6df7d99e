using System;
using System.Collections.Generic;
using System.Linq;
using BelmeRix;
using BelmeRixModel;
using CNBData;

namespace CNBView
{
    /// <summary>
    /// Plane (cannon), bullet and map skins from the CNBSkinConfig table, and the ids the player has
    /// unlocked, kept in CNBPrefsHelper as a comma list. Skins with no price and no condition are
    /// owned from the start.
    /// </summary>
    public class CNBSkinManager : Singleton<CNBSkinManager>
    {
        public enum CannonType
        {
            Wheel,
            Tank,
        }

        //皮肤配置(解锁条件与加成)
        public class SkinConditionModel
        {
            public int ID;
            //Cannon, Bullet 或 Map
            public string Type;
            public string Name;
            public int Order;
            public int TypeCoinsNum;
            public int TypeDiamondsNum;
            //飞机解锁需要达到的关卡
            public int UnlockLevel;
            //子弹和地图在射速等级达到时可领取
            public int FireSpeedLevel;
            //飞机威力加成(百分比)
            public int FirePower;
            //飞机金币加成(百分比)
            public int Coins;
            public bool BGIsBlack;
            public string BrickParticle;
        }

        private const string UNITY_CNB_UNLOCKED_SKIN_ID_LIST = "UNITY_CNB_UNLOCKED_SKIN_ID_LIST";
        private const string ConditionMetColor = "#7CE85AFF";
        private const string ConditionUnmetColor = "#FF5A5AFF";

        public List<int> CannonAllIdList = new List<int>();
        public Dictionary<int, SkinConditionModel> CannonConditionDic = new Dictionary<int, SkinConditionModel>();
        public Dictionary<int, SkinConditionModel> BulletConditionDic = new Dictionary<int, SkinConditionModel>();
        public Dictionary<int, SkinConditionModel> MapConditionDic = new Dictionary<int, SkinConditionModel>();
        private string _defaultUnlockedIds;

        public CNBSkinManager()
        {
            CSVTable csvTable = new CSVLoader().LoadCSV("CSVTable/" + CNBDivideGroupManager.Instance.AdjustResourcePath("CNBSkinConfig"));
            foreach (CSVRecord rec in csvTable.Records)
            {
                SkinConditionModel model = new SkinConditionModel();
                foreach (String h in csvTable.Headers)
                {
                    string field = rec.GetField(h);
                    switch (h)
                    {
                        case "ID": model.ID = Convert.ToInt32(field); break;
                        case "Type": model.Type = field; break;
                        case "Name": model.Name = field; break;
                        case "Order": model.Order = Convert.ToInt32(field); break;
                        case "TypeCoinsNum": model.TypeCoinsNum = Convert.ToInt32(field); break;
                        case "TypeDiamondsNum": model.TypeDiamondsNum = Convert.ToInt32(field); break;
                        case "UnlockLevel": model.UnlockLevel = Convert.ToInt32(field); break;
                        case "FireSpeedLevel": model.FireSpeedLevel = Convert.ToInt32(field); break;
                        case "FirePower": model.FirePower = Convert.ToInt32(field); break;
                        case "Coins": model.Coins = Convert.ToInt32(field); break;
                        case "BGIsBlack": model.BGIsBlack = field == "1"; break;
                        case "BrickParticle": model.BrickParticle = field; break;
                    }
                }
                switch (model.Type)
                {
                    case "Cannon":
                        CannonAllIdList.Add(model.ID);
                        CannonConditionDic.Add(model.ID, model);
                        break;
                    case "Bullet":
                        BulletConditionDic.Add(model.ID, model);
                        break;
                    case "Map":
                        MapConditionDic.Add(model.ID, model);
                        break;
                }
            }

            _defaultUnlockedIds = string.Join(",", AllSkins().Where(m => m.TypeCoinsNum == 0 && m.TypeDiamondsNum == 0 &&
                                                                         m.UnlockLevel == 0 && m.FireSpeedLevel == 0).Select(m => m.ID));
        }

        public List<int> UnlockedSkinIdList
        {
            get
            {
                string saved = CNBPrefsHelper.Instance.GetValue(UNITY_CNB_UNLOCKED_SKIN_ID_LIST, _defaultUnlockedIds);
                return saved.Split(',').Where(s => s.Length > 0).Select(int.Parse).ToList();
            }
        }

        //射速等级已达到、尚未领取的子弹和地图
        public Dictionary<int, SkinConditionModel> ReadyUnlockSkinDic
        {
            get
            {
                int speedLevel = BelmeRixData.Instance.CurSpeedLevel;
                List<int> unlocked = UnlockedSkinIdList;
                return BulletConditionDic.Values.Concat(MapConditionDic.Values)
                    .Where(m => m.FireSpeedLevel > 0 && speedLevel >= m.FireSpeedLevel && !unlocked.Contains(m.ID))
                    .ToDictionary(m => m.ID);
            }
        }

        public void AddUnlockedSkinName(int id)
        {
            List<int> unlocked = UnlockedSkinIdList;
            if (!unlocked.Contains(id))
            {
                unlocked.Add(id);
                CNBPrefsHelper.Instance.SaveValue(UNITY_CNB_UNLOCKED_SKIN_ID_LIST, string.Join(",", unlocked));
                CNBPrefsHelper.Instance.SaveToDisk();
            }
        }

        public List<int> GetCannonUnlockId()
        {
            List<int> unlocked = UnlockedSkinIdList;
            return CannonAllIdList.FindAll(id => unlocked.Contains(id));
        }

        public List<int> GetCannonLockID()
        {
            List<int> unlocked = UnlockedSkinIdList;
            return CannonAllIdList.FindAll(id => !unlocked.Contains(id));
        }

        //金币足够且关卡达到
        public bool CanGetPlaneWithCoin(int id)
        {
            SkinConditionModel condition = CannonConditionDic[id];
            return CNBDataMananger.Instance.Coin >= condition.TypeCoinsNum && BelmeRixData.Instance.GameLevel >= condition.UnlockLevel;
        }

        //未解锁飞机中最低的钻石价格,全部解锁时为int.MaxValue
        public int GetCheapestPlaneDiamondPrice()
        {
            return GetCannonLockID().Select(id => CannonConditionDic[id].TypeDiamondsNum).DefaultIfEmpty(int.MaxValue).Min();
        }

        /// <summary>
        /// [0] holds the condition texts and [1] their colours: met conditions green, unmet red.
        /// </summary>
        public List<List<string>> GetPlaneUnlockCondition(int id)
        {
            List<string> texts = new List<string>();
            List<string> colors = new List<string>();
            SkinConditionModel condition = CannonConditionDic[id];
            if (condition.UnlockLevel > 1)
            {
                texts.Add("REACH LEVEL " + condition.UnlockLevel);
                colors.Add(BelmeRixData.Instance.GameLevel >= condition.UnlockLevel ? ConditionMetColor : ConditionUnmetColor);
            }
            return new List<List<string>> { texts, colors };
        }

        public List<string> GetPlaneAddtionDescription(int id)
        {
            List<string> descriptions = new List<string>();
            SkinConditionModel condition = CannonConditionDic[id];
            if (condition.FirePower > 0)
            {
                descriptions.Add("FIRE POWER +" + condition.FirePower + "%");
            }
            if (condition.Coins > 0)
            {
                descriptions.Add("COINS +" + condition.Coins + "%");
            }
            return descriptions;
        }

        public bool BGIsBlack(int mapId)
        {
            return MapConditionDic[mapId].BGIsBlack;
        }

        //当前地图砖块碎裂粒子,"0"为无
        public string GetCurMapBrickParticle()
        {
            return MapConditionDic[CNBDataMananger.Instance.CurrentMapSkinID].BrickParticle;
        }

        private IEnumerable<SkinConditionModel> AllSkins()
        {
            return CannonConditionDic.Values.Concat(BulletConditionDic.Values).Concat(MapConditionDic.Values);
        }
    }
}
