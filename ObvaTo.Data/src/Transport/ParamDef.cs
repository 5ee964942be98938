using System;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data.Transport
{
    /// <summary>Описание параметра оборудования</summary>
    public class ParamDef : IEquatable<ParamDef>, ICloneable
    {
        /// <summary> Тип оборудования </summary>
        public EquipTypeCodeEnum? EquipTypeCode { get; set; }

        /// <summary>Идентификатор</summary>
        public int Id;

        /// <summary>Формат отображения</summary>
        public int Format;

        /// <summary>Битовый массив свойств</summary>
        public int Property;

        /// <summary>
        /// Код чтения и записи параметра (номер команды/запроса), если параметр используется и для чтения, и для записи
        /// </summary>
        public int ReadCode;

        /// <summary>
        /// Код записи параметра (номер команды/запроса), если параметр используется только для записи
        /// </summary>
        public int WriteCode;

        /// <summary>
        /// Тип значения данных (скалярный/массив). Коды описаны константами
        /// </summary>
        public int DataType;

        /// <summary>
        /// Номер функции. 
        /// Дополнительный параметр для кодирования запросов (напрмер, номер таблицы для записи таблиц СПТ)
        /// </summary>
        public int FunctionNumber;

        /// <summary>
        /// Тип сырых данных (для чисел - длина в байтах (число)). Коды описаны константами
        /// </summary>
        public int RawDataType;

        /// <summary>
        /// Размер сырых данных (длина поля). 
        /// Для текстовых параметров надо брать с учетом. Если размер не определяется (например при парсинге они разделены запятыми) - 0
        /// </summary>
        public int RawDataSize;

        /// <summary>
        /// Смещение данных в поле, может быть NULL, значения рассчитываются относительно 0
        /// </summary>
        public int? RawDataOffset;

        /// <summary>
        /// Номер канала для которого запрашиваются данные (0 - для данных не относящихся к каналам)
        /// </summary>
        public int ChannelNumber;

        /// <summary>
        /// Номер параметра (0 - для данных имеющих таблицы, например настройки РС)
        /// </summary>
        public int ParamNumber;

        /// <summary>
        /// Тип канала для одноканальных счетчиков (как в ChanTypes)
        /// </summary>
        public int ChannelCode;

        /// <summary>
        /// Тип алгоритма (Тепло/ХВС/ГВС/Давление)
        /// </summary>
        public int AlgorithmCode;

        /// <summary>Код архива</summary>
        public int ArrayCode;
        /// <summary>Начальный код архива</summary>
        public int ArrayStart;
        /// <summary>Конечный код архива</summary>
        public int ArrayCount;
        /// <summary>Формат кадра архива</summary>
        public int ArrayFormat;
        /// <summary>Интервал записи в архиве</summary>
        public int ArrayPeriod;
        /// <summary>Код дополнительного параметра для формирования пакета архива</summary>
        public int ArrayParam;

        /// <summary>Код единицы измерения параметра, значение из словаря Microkos</summary>
        public int MeasureUnitCode;

        /// <summary>Тип фактора, в котором применяется единица измерения (для ЭЛДИС - структура FACTOR_TYPE, заполняется из параметра 0x0C, если счетчик не ответил, то из общего количества факторов)</summary>
        public int? MeasureUnitGroup;

        /// <summary>Единица измерения параметра</summary>
        public string sUnit = "";

        /// <summary>Версия описания в пакете обновлений</summary>
        public int RowVersion { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ParamDef()
        {
        }

        /// <summary>
        /// Конструктор копии
        /// </summary>
        /// <param name="newPar">Образец параметра</param>
        public ParamDef(ParamDef newPar)
        {
            // A null sample gives an object with default values instead of throwing.
            if (newPar == null)
                return;

            // sUnit is not copied here, so the copy keeps the initial empty string for it.
            Id = newPar.Id;
            EquipTypeCode = newPar.EquipTypeCode;
            Format = newPar.Format;
            Property = newPar.Property;
            ReadCode = newPar.ReadCode;
            WriteCode = newPar.WriteCode;
            DataType = newPar.DataType;
            FunctionNumber = newPar.FunctionNumber;
            RawDataType = newPar.RawDataType;
            RawDataSize = newPar.RawDataSize;
            RawDataOffset = newPar.RawDataOffset;
            ChannelNumber = newPar.ChannelNumber;
            ParamNumber = newPar.ParamNumber;
            ChannelCode = newPar.ChannelCode;
            AlgorithmCode = newPar.AlgorithmCode;
            ArrayCode = newPar.ArrayCode;
            ArrayStart = newPar.ArrayStart;
            ArrayCount = newPar.ArrayCount;
            ArrayFormat = newPar.ArrayFormat;
            ArrayPeriod = newPar.ArrayPeriod;
            ArrayParam = newPar.ArrayParam;
            MeasureUnitCode = newPar.MeasureUnitCode;
            MeasureUnitGroup = newPar.MeasureUnitGroup;

            // RowVersion has a private setter, so only this class can copy it; the copy keeps the
            // sample's version.
            RowVersion = newPar.RowVersion;
        }

        /// <summary>
        /// Сравнение параметров
        /// </summary>
        /// <param name="other">Параметр</param>
        /// <returns>True, если равны</returns>
        public bool Equals(ParamDef other)
        {
            // Equality rests on Id alone: two definitions with the same Id but different fields
            // compare equal.
            if (other == null) return false;

            // Параметры совпадают, если id совпадают (по XML не сравниваем)
            if (this.Id == other.Id)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Uses Id as the hash, consistent with Equals, so sets and dictionaries treat same-Id
        /// definitions as one entry.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }
        /// <summary>
        /// Выгрузка объекта в XML узел (для протокола обмена с сервером)
        /// </summary>
        /// <returns>XML узел объекта</returns>
        public XElement ToXml()
        {
            // The element is named Param, which is the only name FromXml accepts.
            XElement elm = null;

            elm = new XElement("Param");

            // All values are plain attributes; sUnit is not written, so it is empty after FromXml.
            elm.Add(new XAttribute("Id", Id.ToString()));

            // EquipTypeCode is written as its integer value and left out when null, so FromXml
            // leaves it null.
            if (EquipTypeCode != null)
                elm.Add(new XAttribute("EquipTypeCode", ((Int32)EquipTypeCode.Value).ToString()));

            elm.Add(new XAttribute("Format", Format.ToString()));
            elm.Add(new XAttribute("Property", Property.ToString()));
            elm.Add(new XAttribute("ReadCode", ReadCode.ToString()));
            elm.Add(new XAttribute("WriteCode", WriteCode.ToString()));
            elm.Add(new XAttribute("DataType", DataType.ToString()));
            elm.Add(new XAttribute("FunctionNumber", FunctionNumber.ToString()));
            elm.Add(new XAttribute("RawDataType", RawDataType.ToString()));
            elm.Add(new XAttribute("RawDataSize", RawDataSize.ToString()));
            // RawDataOffset is written only when set, so null and 0 stay distinct after a round
            // trip.
            if (RawDataOffset != null)
                elm.Add(new XAttribute("RawDataOffset", RawDataOffset.Value.ToString()));
            elm.Add(new XAttribute("ChannelNumber", ChannelNumber.ToString()));
            elm.Add(new XAttribute("ParamNumber", ParamNumber.ToString()));
            elm.Add(new XAttribute("ChannelCode", ChannelCode.ToString()));
            elm.Add(new XAttribute("AlgorithmCode", AlgorithmCode.ToString()));

            elm.Add(new XAttribute("ArrayCode", ArrayCode.ToString()));
            elm.Add(new XAttribute("ArrayStart", ArrayStart.ToString()));
            elm.Add(new XAttribute("ArrayCount", ArrayCount.ToString()));
            elm.Add(new XAttribute("ArrayFormat", ArrayFormat.ToString()));
            elm.Add(new XAttribute("ArrayPeriod", ArrayPeriod.ToString()));
            elm.Add(new XAttribute("ArrayParam", ArrayParam.ToString()));

            elm.Add(new XAttribute("MeasureUnitCode", MeasureUnitCode.ToString()));
            // MeasureUnitGroup is likewise written only when set, keeping null apart from 0.
            if (MeasureUnitGroup != null)
                elm.Add(new XAttribute("MeasureUnitGroup", MeasureUnitGroup.Value.ToString()));

            // RowVersion travels with the definition so the receiver can see which catalogue
            // version it holds.
            elm.Add(new XAttribute("RowVersion", RowVersion.ToString()));

            return elm;
        }

        /// <summary>
        /// Создание объекта из узла XML документа
        /// </summary>
        /// <param name="xObject">XML узел объекта</param>
        /// <returns>Объект</returns>
        public static ParamDef FromXml(XElement xObject)
        {
            // Only a Param element is accepted; any other name throws with that name as the
            // message.
            if (xObject.Name != "Param")
                throw new ArgumentException(xObject.Name.LocalName);

            XAttribute xAtt;

            var param = new ParamDef();

            // A missing attribute leaves the default value, so absent integer fields read as 0 and
            // absent nullable ones as null; text that is not an integer makes Parse throw.
            if ((xAtt = xObject.Attribute("Id")) != null)
                param.Id = Int32.Parse(xAtt.Value);

            // The integer is cast to the enum without a range check.
            if ((xAtt = xObject.Attribute("EquipTypeCode")) != null)
                param.EquipTypeCode = (EquipTypeCodeEnum)Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("Format")) != null)
                param.Format = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("Property")) != null)
                param.Property = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ReadCode")) != null)
                param.ReadCode = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("WriteCode")) != null)
                param.WriteCode = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("DataType")) != null)
                param.DataType = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("FunctionNumber")) != null)
                param.FunctionNumber = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("RawDataType")) != null)
                param.RawDataType = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("RawDataSize")) != null)
                param.RawDataSize = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("RawDataOffset")) != null)
                param.RawDataOffset = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ChannelNumber")) != null)
                param.ChannelNumber = Int32.Parse(xAtt.Value);
            
            if ((xAtt = xObject.Attribute("ParamNumber")) != null)
                param.ParamNumber = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ChannelCode")) != null)
                param.ChannelCode = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("AlgorithmCode")) != null)
                param.AlgorithmCode = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ArrayCode")) != null)
                param.ArrayCode = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ArrayStart")) != null)
                param.ArrayStart = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ArrayCount")) != null)
                param.ArrayCount = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ArrayFormat")) != null)
                param.ArrayFormat = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ArrayPeriod")) != null)
                param.ArrayPeriod = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("ArrayParam")) != null)
                param.ArrayParam = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("MeasureUnitCode")) != null)
                param.MeasureUnitCode = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("MeasureUnitGroup")) != null)
                param.MeasureUnitGroup = Int32.Parse(xAtt.Value);

            if ((xAtt = xObject.Attribute("RowVersion")) != null)
                param.RowVersion = Int32.Parse(xAtt.Value);

            return param;
        }

        /// <summary>
        /// Создание объекта из базы данных
        /// </summary>
        /// <param name="session">Сессия БД</param>
        /// <param name="paramId">ID параметра</param>
        /// <returns>Объект</returns>
        public static ParamDef FromDb(Session session, int paramId)
        {
            // Looks the row up by primary key; the true argument asks XPO to bypass its cache and
            // read fresh from the database.
            var dbEquipTypeParam = session.GetObjectByKey<SpDef.DbEquipTypeParam>(paramId, true);
            // An unknown Id returns null instead of throwing.
            if (dbEquipTypeParam == null)
                return null;

            return FromDb(dbEquipTypeParam);
        }

        public static ParamDef FromDb(SpDef.DbEquipTypeParam dbEquipTypeParam)
        {
            // The passed row must not be null, and its EquipTypeId must be set, or reading Code
            // throws.
            var item = new ParamDef()
            {
                Id = dbEquipTypeParam.Id,
                EquipTypeCode = dbEquipTypeParam.EquipTypeId.Code == 0 ? null : (EquipTypeCodeEnum)dbEquipTypeParam.EquipTypeId.Code,

                Format = dbEquipTypeParam.Format,
                Property = dbEquipTypeParam.Property,
                ReadCode = dbEquipTypeParam.ReadCode ?? 0,
                WriteCode = dbEquipTypeParam.WriteCode ?? 0,
                DataType = dbEquipTypeParam.DataType ?? 0,
                FunctionNumber = dbEquipTypeParam.FunctionNumber ?? 0,
                RawDataType = dbEquipTypeParam.RawDataType ?? 0,
                RawDataSize = dbEquipTypeParam.RawDataSize ?? 0,
                RawDataOffset = dbEquipTypeParam.RawDataOffset,

                ChannelNumber = dbEquipTypeParam.ChannelNumber,
                ParamNumber = dbEquipTypeParam.ParamNumber,
                ChannelCode = dbEquipTypeParam.ChannelCode ?? 0,
                AlgorithmCode = dbEquipTypeParam.AlgorithmCode ?? 0,
                MeasureUnitCode = dbEquipTypeParam.MeasureUnitCode,
                MeasureUnitGroup = dbEquipTypeParam.MeasureUnitGroup,

                ArrayCode = dbEquipTypeParam.ArrayCode ?? 0,
                ArrayStart = dbEquipTypeParam.ArrayStart ?? 0,
                ArrayCount = dbEquipTypeParam.ArrayCount ?? 0,
                ArrayFormat = dbEquipTypeParam.ArrayFormat ?? 0,
                ArrayPeriod = dbEquipTypeParam.ArrayPeriod ?? 0,
                ArrayParam = dbEquipTypeParam.ArrayParam ?? 0,

                RowVersion = VspDataHelper.GetRowVersion<ObvaTo.Data.SpDef.DbEquipTypeParam>(dbEquipTypeParam),
            };
            return item;
        }

        /// <summary>Клонирование параметра</summary>
        /// <returns>Копия параметра</returns>
        public object Clone()
        {
            // A shallow copy: every field is a value type or a string, so the copy shares no
            // mutable state, and unlike the copy constructor it also keeps sUnit.
            return this.MemberwiseClone();
        }
    }

}
