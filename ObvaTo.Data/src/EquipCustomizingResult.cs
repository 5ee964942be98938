/*
 * Collects the outcome of comparing a device's settings against the Standart and Project sets.
 * Callers pass each compared parameter to SetResultItem, and a call may record a set's overall
 * flag. When detail is wanted, it also merges the values into a row keyed by parameter id and
 * channel, so the Standart and Project calls for one parameter fill the same row. The return value
 * tells the caller when it can stop checking a set.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Результат проверки настроечных параметров прибора по наборам (эталонный, проектный):
    /// итог по каждому набору и, при детализации, строки по параметрам.
    /// </summary>
    public class EquipCustomizingResult
    {
        public bool? StandartIsEqual { get; private set; }

        public bool? ProjectIsEqual { get; private set; }

        public List<EquipCustomizingResultItem> Items { get; private set; } = new List<EquipCustomizingResultItem>();

        /// <summary>
        /// Записывает итог набора (resultFlag, если задан) и, при детализации, строку параметра.
        /// Возвращает true, когда проверку набора можно прекратить (несоответствие без детализации).
        /// </summary>
        public bool SetResultItem(bool? resultFlag, EquipCustomizingSetEnum set, bool isDetailNeeded, bool? isEqual,
            WrapEquipSetParam wrapSetParam, MeasureValue curParsed, MeasureValue setParsed)
        {
            if (resultFlag.HasValue)
            {
                if (set == EquipCustomizingSetEnum.Standart)
                    StandartIsEqual = resultFlag;
                else if (set == EquipCustomizingSetEnum.Project)
                    ProjectIsEqual = resultFlag;
            }

            if (isDetailNeeded && wrapSetParam != null)
            {
                var setParam = wrapSetParam.SetParam;
                int equipTypeParamId = setParam.EquipTypeParamId.Id;
                // A missing channel number is stored as -1, so channel-less entries with the same
                // parameter id share one row.
                int channelNumber = setParam.ChannelNumber ?? -1;
                var item = Items.FirstOrDefault(it => it.EquipTypeParamId == equipTypeParamId && it.ChannelNumber == channelNumber);
                if (item == null)
                {
                    item = new EquipCustomizingResultItem { EquipTypeParamId = equipTypeParamId, ChannelNumber = channelNumber, Name = setParam.Name };
                    Items.Add(item);
                }
                // A null current value keeps whatever an earlier call recorded for this row.
                if (curParsed != null)
                    item.Current = curParsed;
                if (set == EquipCustomizingSetEnum.Standart)
                {
                    item.Standart = setParsed;
                    item.StandartIsEqual = isEqual;
                }
                else if (set == EquipCustomizingSetEnum.Project)
                {
                    item.Project = setParsed;
                    item.ProjectIsEqual = isEqual;
                }
            }

            // Example: resultFlag false with isDetailNeeded false returns true. The same flag with
            // detail wanted returns false, so the caller keeps filling rows. A null or true flag
            // never returns true.
            return resultFlag == false && !isDetailNeeded;
        }
    }
}
