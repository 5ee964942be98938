/*
 * Holds one set param in memory and saves it into a DbSetParam that belongs to its parent WrapSet.
 * A param is built either from a database row, copying its fields, or new from a ParamDef with all
 * other fields empty. SaveData links the param to the parent's object, so the parent must be saved
 * first, and it takes removed params out of the parent's set. CompareTo orders params by creation
 * order.
 */
using System;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Обертка класса входной параметр набора уставок
    /// </summary>
    public class WrapSetParam : WrapObjectEx, IComparable
    {
        /// <summary>
        /// Объект БД
        /// </summary>
        public new DbSetParam Object
        {
            get => (DbSetParam)base.Object;
            protected set => base.Object = value;
        }

        /// <summary>
        /// Родительский класс
        /// </summary>
        public WrapSet WrapSet { get; private set; }

        /// <summary>
        /// Shared by all instances; each new param takes the next value (1, 2, 3 and so on), which
        /// gives CompareTo its order.
        /// </summary>
        private static int lastNamber = 0;

        /// <summary>
        /// Счетчик создания объекта
        /// </summary>
        private readonly int number = ++lastNamber;

        public ParamDef EquipTypeParam { get; private set; }

        public int? EquipId { get; set; }
        public int? ChannelNumber { get; set; }

        public string Name { get; set; }
        public string Value { get; set; }

        #region from EquipTypeParam

        public int? ReadCode { get; set; }
        public int? WriteCode { get; set; }

        public int? MeasureUnit { get; set; }
        public int? DataType { get; set; }

        #endregion

        /// <summary>
        /// Конструктор для объекта в памяти
        /// </summary>
        /// <param name="wrapSet">объект родителя</param>
        /// <param name="equipTypeParam">параметр оборудования</param>
        public WrapSetParam(WrapSet wrapSet, ParamDef equipTypeParam) : this(wrapSet, (DbSetParam)null)
        {
            // Chains to the database constructor with no row, so only the parent and the ParamDef
            // are set.
            EquipTypeParam = equipTypeParam;
        }

        /// <summary>
        /// Конструктор из базы данных
        /// </summary>
        /// <param name="obj">объект БД</param>
        public WrapSetParam(WrapSet wrapSet, DbSetParam obj) : base(obj)
        {
            WrapSet = wrapSet;

            if (obj != null)
            {
                // Only the equipment id is kept, not the related object, and SaveData looks the
                // equipment up again.
                if (obj.EquipId != null) EquipId = obj.EquipId.Id;
                Name = obj.Name;
                EquipTypeParam = ParamDef.FromDb(obj.EquipTypeParamId);
                Value = obj.Value;
                ChannelNumber = obj.ChannelNumber;

                ReadCode = obj.ReadCode;
                WriteCode = obj.WriteCode;

                MeasureUnit = obj.MeasureUnit;
                DataType = obj.DataType;
            }
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                // Because a removed param takes itself out of the parent's set here,
                // WrapSet.SaveData loops over a copy.
                WrapSet.WrapSetParams.Remove(this);
                if (!saveAs)
                {
                    Delete();
                }
                return;
            }

            // DbSetParam
            if (saveAs || Object == null)
            {
                Object = new DbSetParam(session);
            }

            // Links to whatever object the parent holds now; with saveAs this is the new copy the
            // parent has just created.
            Object.SetId = WrapSet.Object;

            if (EquipId != null) Object.EquipId = session.GetObjectByKey<DbEquip>(EquipId, true);
            else Object.EquipId = null;
            Object.Name = Name;

            // EquipTypeParam must be set at this point, since a null value throws.
            Object.EquipTypeParamId = session.GetObjectByKey<DbEquipTypeParam>(EquipTypeParam.Id, true);
            Object.Value = Value;
            Object.ChannelNumber = ChannelNumber;

            Object.ReadCode = ReadCode;
            Object.WriteCode = WriteCode;

            Object.MeasureUnit = MeasureUnit;
            Object.DataType = DataType;
        }

        public int CompareTo(object obj)
        {
            // This param sorts before any object that is not a WrapSetParam.
            if (!(obj is WrapSetParam other)) return -1;
            return number.CompareTo(other.number);
        }
    }
}
