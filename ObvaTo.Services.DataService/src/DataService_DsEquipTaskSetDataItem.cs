using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Элемент данных в DsEquipTaskSetData и его источнике
    /// </summary>
    public class DsEquipTaskSetDataItem
    {
        /// <summary>
        /// параметр
        /// </summary>
        public ParamDef ParamDef { get; private set; }
        /// <summary>
        /// установочное значение
        /// </summary>
        public MeasureValue Value { get; private set; }
        /// <summary>
        /// Тип опроса по даннным
        /// </summary>
        public PollDataTypeEnum PollDataType { get; private set; }
        /// <summary>
        /// прочитанное значение из прибора для проверки (=null: ошибка при чтении !!!)
        /// </summary>
        public MeasureValue ReadValue { get; set; } = null;
        /// <summary>
        /// Номер канала, -1: для прибора
        /// </summary>
        public int ChannelNumber { get; private set; } = -1;
        /// <summary>
        /// Ошибка чтения (unknownError поумолчанию)
        /// </summary>
        public ErrorEnum Error { get; set; } = ErrorEnum.UnknownError;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="param">параметр</param>
        /// <param name="value">установочное значение</param>
        /// <param name="pollDataType">тип опроса по данным</param>
        public DsEquipTaskSetDataItem(ParamDef param, MeasureValue value, PollDataTypeEnum pollDataType)
        {
            // ReadValue stays null and Error stays unknownError until a read-back result is
            // assigned, so an unchecked item never looks successful.
            this.ParamDef = param;
            this.Value = value;
            this.PollDataType = pollDataType;
        }
    }

    /// <summary>
    /// Резделение установок на разные источники
    /// </summary>
    internal class DsSetDataSource
    {
        internal SetDataPurposeEnum Purpose { get; set; }

        internal HashSet<CommonParamEnum> CommonParams { get; set; }

        internal DsSetDataSource(SetDataPurposeEnum purpose)
        {
            this.Purpose = purpose;
            // A HashSet is used so an item repeated for the same common parameter is stored once.
            this.CommonParams = new();
        }

        /// <summary>
        /// With a null id list every source and every item is loaded; an empty list yields an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<int, DsSetDataSource> FromDb(DevExpress.Xpo.Session session, List<int> setDataSourceIds = null)
        {
            IQueryable<DbSetDataSource> dbObjs = session.Query<DbSetDataSource>();
            IQueryable<DbSetDataSourceItem> dbObjItems = session.Query<DbSetDataSourceItem>();
            if (setDataSourceIds != null)
            {
                dbObjs = dbObjs.Where(it => setDataSourceIds.Contains(it.Id));
                dbObjItems = dbObjItems.Where(it => setDataSourceIds.Contains(it.SetDataSourceId.Id));
            }
            // Every requested source gets an entry, even one with no items, so callers can look up
            // any returned id without a missing-key check.
            var result = dbObjs.ToArray().ToDictionary(it => it.Id, it => new DsSetDataSource((SetDataPurposeEnum)it.Purpose));
            // Items are indexed by their owning source id; an item whose source was not loaded
            // into the dictionary throws KeyNotFoundException here.
            foreach (var it in dbObjItems)
            {
                // Text CommonParam исключаем, т.к. он хранится как MeasureList
                if (it.Type > 0)
                    result[it.SetDataSourceId.Id].CommonParams.Add((CommonParamEnum)it.CommonParam);
            }
            return result;
        }
    }

    /// <summary>
    /// Задача PreTask---DsEquipTask: Чтение Данных, с установкой полного опроса
    /// </summary>
    internal class PreTaskSetData : PreTaskBase
    {
        // тип опроса архивов
        internal PollDataTypeEnum PollDataType { get; set; }
        // долситься принудительного опроса уставок
        internal bool ForcePollEquipSettings { get; set; }
        // конструктор
        internal PreTaskSetData() : base(DsEquipTaskTypeEnum.SetData) { }
    }
}
