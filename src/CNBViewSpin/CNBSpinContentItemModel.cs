using System;
using System.Collections.Generic;
using BelmeRixModel;
using CNBData;

namespace CNBViewSpin
{
    //转盘内容模型
    public class CNBSpinContentItemModel
    {
        //转盘内容类型
        public CNBSpinDataManager.SpinContentType ContentType;

        public static List<CNBSpinContentItemModel> GetSpinContentItemConfig(string fileName)
        {
            List<CNBSpinContentItemModel> tmpModelList = new List<CNBSpinContentItemModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                CNBSpinContentItemModel tmpModel = new CNBSpinContentItemModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "ContentType"))
                    {
                        tmpModel.ContentType = (CNBSpinDataManager.SpinContentType)Enum.Parse(typeof(CNBSpinDataManager.SpinContentType), rec.GetField(h));
                    }
                }
                tmpModelList.Add(tmpModel);
            }
            return tmpModelList;
        }
    }
}
