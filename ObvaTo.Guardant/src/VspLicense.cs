using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using DevExpress.Xpo;
using ObvaTo.Services;
using ObvaTo.Services.Remote.Spl;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Guardant
{
    /// <summary>
    /// Лицензия для комплекса
    /// </summary>
    [VspContentIdent("License")]
    public sealed partial class VspLicense : VspContent
    {
        /// <summary>
        /// Names of the system-property rows in the database. LoadToken looks up the token row by
        /// this exact name.
        /// </summary>
        public const string DbNameOfToken = "License.Token";
        public const string DbNameOfFile = "License.File";
        public const string SubscriptionEndTimeName = "License.SubscriptionEndTime";

        /// <summary>
        /// Matches the Version value set in the constructor.
        /// </summary>
        public const ushort LastVersion = 1;

        private const string FailWork = "Невозможно проверить лицензионные ограничения";
        public const string FailReadLocal = "Не удалось прочитать сведения о лицензии";
        private const string FailReadRemote = "Не удалось получить сведения о лицензии";
        private const string FailCheck = "Не удалось проверить лицензионные ограничения";

        /// <summary>
        /// Состояние.
        /// <para><see cref="VspLicenseStateEnum.Valid"/> - Лицензия есть и он корректен</para>
        /// <para><see cref="VspLicenseStateEnum.Invalid"/> - Лицензия есть, но она не корректна (некорректная либо истекла)</para>
        /// <para><see cref="VspLicenseStateEnum.None"/> - Лицензия отсутствует</para>
        /// </summary>
        public VspLicenseStateEnum State { get; private set; }

        /// <summary>
        /// Сообщение, связанное с состоянием (в основном для ошибки).
        /// </summary>
        public string StateMessage { get; private set; }

        /// <summary>
        /// Дополнительное сообщение, связанное с состоянием (в основном для ошибки).
        /// </summary>
        public ReadOnlyCollection<string> StateAddLines { get; private set; }

        /// <summary>
        /// Версия содержимого лицензии.
        /// <para>0 - значение по умолчанию, не использовать</para>
        /// <para>1 - Предполагается использовать для чтения текущей версии</para>
        /// </summary>
        internal ushort Version { get; private set; }

        /// <summary>
        /// Продуктовая версия лицензии.
        /// </summary>
        internal LcProductVersionEnum ProductVersion { get; private set; }

        /// <summary>
        /// Тип источника загрузки лицензии.
        /// </summary>
        public LicenseStorageTypeEnum StoreType { get; private set; }

        /// <summary>
        /// Лицензия в режиме демонстрации.
        /// <para>Активные средства защиты не проверяются.</para>
        /// </summary>
        internal bool IsDemoMode { get; private set; }

        /// <summary>
        /// Лицензия для внутреннего использования.
        /// </summary>
        internal bool IsInternalUse { get; private set; }

        /// <summary>
        /// Лицензия на чтение данных на рабочих станциях.
        /// </summary>
        internal bool IsArchiveReader { get; private set; }

        /// <summary>
        /// Номер лицензии.
        /// </summary>
        internal uint Number { get; private set; }

        /// <summary>
        /// Номер соответствующего обновления.
        /// </summary>
        internal uint UpdateNumber { get; private set; }

        /// <summary>
        /// Лицензионное кол. оборудования
        /// </summary>
        internal uint EquipCount { get; private set; }

        /// <summary>
        /// Время окончания **подписки** (продления)"/>
        /// </summary>
        internal DateTime? SubscriptionEndTime { get; private set; }

        /// <summary>
        /// кол-во - Подписки на продление
        /// </summary>
        internal uint? SubscriptionEquipCount { get; private set; }

        /// <summary>
        /// Время окончания активации лицензии (продления)"/>
        /// </summary>
        internal DateTime? ActivateEndTime { get; private set; }

        /// <summary>
        /// Вычисления выполнены согласно нормам и стандартам
        /// </summary>
        internal bool IsCalcGalleza { get; private set; }

        /// <summary>
        /// Активность подписки на обновлений
        /// <para>false - обновления подписки истекло и не оплачено</para>
        /// </summary>
        public bool IsActiveSubscription { get; private set; }

        /// <summary>
        /// Общее к-во оборудования
        /// </summary>
        internal uint TotalEquipCount { get; private set; }

        /// <summary>
        /// к-во свободного оборудования
        /// </summary>
        internal uint TotalEquipCountFree { get; private set; }

        /// <summary>
        /// к-во оборудования для квартирных счетчиков
        /// </summary>
        internal uint TotalEquipCountApartment { get; private set; }

        /// <summary>
        /// к-во оборудования для собственных приборов
        /// </summary>
        internal uint TotalEquipCountGalleza { get; private set; }

        /// <summary>
        /// к-во оборудования для приборов иных производителей
        /// </summary>
        internal uint TotalEquipCountOther { get; private set; }

        /// <summary>
        /// к-во используемого оборудования
        /// </summary>
        internal uint UsedEquipCount { get; private set; }

        /// <summary>
        /// Обработанные значения по использованию лицензии.
        /// </summary>
        internal VspLicenseUsing Using { get; private set; }

        /// <summary>
        /// Copied to the model but neither written to nor read from XML, so it keeps its default
        /// after a round trip through XML.
        /// </summary>
        internal DongleTypeEnum DongleType { get; private set; }

        internal uint DongleSerialNumber { get; private set; }

        /// <summary>
        /// Имеется ли какой-либо ключ
        /// </summary>
        public bool ExistAnyDongle { get; private set; }

        /// <summary>
        /// Имеется ли ключ с Логин-паролем
        /// </summary>
        public bool ExistLogin { get; private set; }

        /// <summary>
        /// Имеется ли ключ СП3 и его уровень
        /// </summary>
        public int ExistSp3Level { get; private set; }

        /// <summary>
        /// Имеется ли ключ СП4 и его уровень
        /// </summary>
        public int ExistSp4Level { get; private set; }

        /// <summary>
        /// The defaults describe an absent licence: state None with the generic failure text, all
        /// counts zero, and no extra lines. The empty StateAddLines collection lets callers read
        /// Count without a null check.
        /// </summary>
        public VspLicense()
        {
            Version = 1;
            ProductVersion = LcProductVersionEnum.Unknown;
            State = VspLicenseStateEnum.None;
            StateMessage = FailWork;

            IsDemoMode = IsInternalUse = IsArchiveReader = false;
            IsCalcGalleza = true;
            Number = 0;
            UpdateNumber = EquipCount = 0;
            StateAddLines = new ReadOnlyCollection<string>(new List<string>());
        }

        #region [ Static ]
        /// <summary>
        /// Создать лицензию с присвоением превдонима ошибки
        /// </summary>
        /// <param name="license"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static VspLicense MakeError(VspLicense license, string errorMessage)
        {
            VspLicense lic = license ?? new VspLicense();

            // A null or blank message leaves the existing StateMessage unchanged. For a new
            // licence that is the generic failure text.
            if(!StringHelper.IsNullOrWhiteSpace(errorMessage))
                lic.StateMessage = errorMessage;

            // The flag is forced back to true even when the passed licence had read it as false.
            lic.IsCalcGalleza = true;
            return lic;
        }

        #endregion

        #region [ From Xml/Xml ]
        protected override void OnToXml(XElement xObject)
        {
            XElement xData = new XElement("Data");
            xData.Add(new XAttribute("State", (int)State));
            xData.Add(new XAttribute("StateMessage", StateMessage));

            xData.Add(new XAttribute("ProductVersion", (int)ProductVersion));
            xData.Add(new XAttribute("IsDemoMode", IsDemoMode));
            xData.Add(new XAttribute("IsInternalUse", IsInternalUse));
            xData.Add(new XAttribute("IsCalcGalleza", IsCalcGalleza));
            xData.Add(new XAttribute("IsArchiveReader", IsArchiveReader));
            xData.Add(new XAttribute("Number", Number));
            xData.Add(new XAttribute("UpdateNumber", UpdateNumber));
            xData.Add(new XAttribute("EquipCount", EquipCount));

            if(SubscriptionEndTime != null)
                xData.Add(new XAttribute("TimeEndOfSubscription", SubscriptionEndTime.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));

            if (SubscriptionEquipCount != null)
                xData.Add(new XAttribute("SubscriptionEquipCount", SubscriptionEquipCount.Value));

            if(ActivateEndTime != null)
                xData.Add(new XAttribute("ActivateEndTime", ActivateEndTime.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));

            // Unknown is never written, so a licence read back without this attribute keeps the
            // StoreType it already had.
            if(StoreType != LicenseStorageTypeEnum.Unknown)
                xData.Add(new XAttribute("StoreType", ((int)StoreType).ToString()));

            xData.Add(new XAttribute("IsActiveSubscription", IsActiveSubscription));

            xData.Add(new XAttribute("TotalEquipCount", TotalEquipCount));
            xData.Add(new XAttribute("TotalEquipCountFree", TotalEquipCountFree));
            xData.Add(new XAttribute("TotalEquipCountApartment", TotalEquipCountApartment));
            xData.Add(new XAttribute("TotalEquipCountGalleza", TotalEquipCountGalleza));
            xData.Add(new XAttribute("TotalEquipCountOther", TotalEquipCountOther));
            xData.Add(new XAttribute("UsedEquipCount", UsedEquipCount));

            // The list element is written only when there are lines. An empty list therefore
            // round-trips as a missing element, and the reader then keeps the existing collection.
            if(StateAddLines.Count > 0)
            {
                XElement xList = new XElement("StateAddLines");
                foreach (string s in StateAddLines)
                    xList.Add(new XElement("Line", s));
                xData.Add(xList);
            }

            if(Using != null)
                xData.Add(Using.ToXml());

            // The whole Data element, including the nested Using element, is stored as one
            // encrypted string in the element's text. The last three arguments must match the
            // decrypting call in OnFromXml apart from the first flag, or the text cannot be read
            // back.
            xObject.Value = CryptHelper.CryptStringToStringUTF8(xData.ToString(), false, false, null);
        }

        protected override void OnFromXml(XElement xObject)
        {
            // The text is decrypted first and then parsed. If the stored text was written with
            // different crypt arguments, XElement.Parse fails here.
            XElement xData = XElement.Parse(CryptHelper.CryptStringToStringUTF8(xObject.Value, true, false, null));
            FromXmlInternal(xData);
        }

        /// <summary>
        /// Only attributes that are present overwrite the current values. Everything absent keeps
        /// what the constructor or an earlier read left, except IsCalcGalleza. A malformed number,
        /// bool or date throws a FormatException from Parse and stops the read part-way.
        /// </summary>
        private void FromXmlInternal(XElement xData)
        {
            // Anything other than a "Data" root is rejected with InvalidCastException before any
            // property is touched.
            if (xData.Name != "Data")
                throw new InvalidCastException();

            XAttribute attr;

            if ((attr = xData.Attribute("State")) != null)
                State = (VspLicenseStateEnum)int.Parse(attr.Value);

            if ((attr = xData.Attribute("StateMessage")) != null)
                StateMessage = attr.Value;

            if ((attr = xData.Attribute("ProductVersion")) != null)
                ProductVersion = (LcProductVersionEnum)int.Parse(attr.Value);

            if ((attr = xData.Attribute("IsDemoMode")) != null)
                IsDemoMode = bool.Parse(attr.Value);

            if ((attr = xData.Attribute("IsInternalUse")) != null)
                IsInternalUse = bool.Parse(attr.Value);

            // A missing IsCalcGalleza attribute reads as false, while the constructor and
            // MakeError set true. A document written without this attribute therefore loads with
            // the flag cleared, not at the constructor default.
            if ((attr = xData.Attribute("IsCalcGalleza")) != null)
                IsCalcGalleza = bool.Parse(attr.Value);
            else
                IsCalcGalleza = false;

            if ((attr = xData.Attribute("IsArchiveReader")) != null)
                IsArchiveReader = bool.Parse(attr.Value);

            if ((attr = xData.Attribute("Number")) != null)
                Number = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("UpdateNumber")) != null)
                UpdateNumber = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("EquipCount")) != null)
                EquipCount = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("TimeEndOfSubscription")) != null)
                SubscriptionEndTime = DateTime.ParseExact(attr.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);

            if ((attr = xData.Attribute("SubscriptionEquipCount")) != null)
                SubscriptionEquipCount = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("ActivateEndTime")) != null)
                ActivateEndTime = DateTime.ParseExact(attr.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);

            if ((attr = xData.Attribute("StoreType")) != null)
                StoreType = (LicenseStorageTypeEnum)int.Parse(attr.Value);

            if ((attr = xData.Attribute("IsActiveSubscription")) != null)
                IsActiveSubscription = bool.Parse(attr.Value);

            if ((attr = xData.Attribute("TotalEquipCount")) != null)
                TotalEquipCount = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("TotalEquipCountFree")) != null)
                TotalEquipCountFree = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("TotalEquipCountApartment")) != null)
                TotalEquipCountApartment = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("TotalEquipCountGalleza")) != null)
                TotalEquipCountGalleza = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("TotalEquipCountOther")) != null)
                TotalEquipCountOther = uint.Parse(attr.Value);

            if ((attr = xData.Attribute("UsedEquipCount")) != null)
                UsedEquipCount = uint.Parse(attr.Value);

            XElement xUde = xData.Element("StateAddLines");
            if(xUde != null)
            {
                List<string> lines = new List<string>();

                // Blank or whitespace-only lines are dropped when reading, so the restored list
                // can be shorter than the one written.
                foreach (XElement xl in xUde.Elements("Line"))
                {
                    if (!StringHelper.IsNullOrWhiteSpace(xl.Value))
                        lines.Add(xl.Value);
                }

                StateAddLines = new ReadOnlyCollection<string>(lines);
            }

            XElement xu = xData.Element("Using");
            // Using is replaced only when the element exists. Otherwise it keeps its previous
            // value, which may be null.
            if (xu != null)
                Using = FromXml<VspLicenseUsing>(xu);
        }
        #endregion

        #region [ CopyTo ]
        /// <summary>
        /// Unsigned counters are cast to int without a checked context. A value above int.MaxValue,
        /// for example 3000000000, arrives in the model as a negative number. The model's
        /// TimeEndOfSubscription is filled from SubscriptionEndTime. ActivateEndTime,
        /// IsActiveSubscription and the dongle presence flags are not copied here.
        /// </summary>
        public void CopyToModel(SpInstanceModel model)
        {
            model.TotalEquipCount = (int)TotalEquipCount;
            model.TotalEquipCountFree = (int)TotalEquipCountFree;
            model.TotalEquipCountApartment = (int)TotalEquipCountApartment;
            model.TotalEquipCountGalleza = (int)TotalEquipCountGalleza;
            model.TotalEquipCountOther = (int)TotalEquipCountOther;
            model.UsedEquipCount = (int)UsedEquipCount;

            // Version is never read from XML, so the model always receives the value set in the
            // constructor.
            model.LicenseVersion = (int)Version;
            model.Number = (int)Number;
            model.UpdateNumber = (int)UpdateNumber;
            model.EquipCount = (int)EquipCount;
            model.TimeEndOfSubscription = SubscriptionEndTime;
            model.SubscriptionEquipCount = (int?)SubscriptionEquipCount;

            model.IsDemoMode = IsDemoMode;
            model.IsInternalUse = IsInternalUse;
            model.IsCalcGalleza = IsCalcGalleza;
            model.IsArchiveReader = IsArchiveReader;

            model.StorageType = StoreType;
            model.DongleType = DongleType;
            model.DongleSerialNumber = DongleSerialNumber;
        }

        #endregion

        /// <summary>
        /// Returns the stored token text, or null when no property with this name exists. When
        /// several rows share the name, only the first one the query yields is used.
        /// </summary>
        public static string LoadToken(Session dbSession)
        {
            // FirstOrDefault runs against the XPO session, so this is a database query on every
            // call.
            DbSystemProperty systemProperty = dbSession.Query<DbSystemProperty>().FirstOrDefault(p => p.Name == DbNameOfToken);
            return systemProperty == null ? null : systemProperty.Value;
        }
    }
}
