/*
 * Holds one equipment record and converts it between three forms: a database DbEquip, an XML
 * element, and this object. OnFromObject fills it from a DbEquip plus five lookup caches. OnToXml
 * writes scalar values as attributes and nests settings and assigns as child elements, and
 * OnFromXml reads that layout back. Both loaders resolve references to equip types, group
 * connections and other equips through the shared Data container, and register each assign they
 * create in Data.EquipAssigns. Every timestamp uses the invariant pattern "dd.MM.yyyy HH:mm:ss",
 * so the writer and the reader must agree on it and fractions of a second are lost.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("Equip")]
    public class ExternalEquip : ExternalDataObject
    {
        public int Id { get; set; }
        public ExternalEquipType EquipType { get; set; }
        public int Properties { get; set; }
        public ExternalGroupConnection GroupConnection { get; internal set; }
        /// <summary>
        /// Another equipment object of the same class, resolved by id. OnToXml writes it out only
        /// when that object reports IsSelected.
        /// </summary>
        public ExternalEquip Equip { get; set; }
        public int? BusAddress { get; set; }
        public bool AutoGetUnits { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public string SerialNumber { get; set; }
        public string Password { get; set; }
        public int Protocol { get; set; }
        public DateTime? TimeCreateUtc { get; set; }
        public DateTime? TimeLastEditUtc { get; set; }
        public DateTime? TimeLastChecking { get; set; }
        public DateTime? TimeNextChecking { get; set; }
        public string NetworkId { get; set; }
        public int? Parity { get; set; }
        public int? StopBits { get; set; }
        public int? Retry { get; set; }
        public int? UserIdLastEdit { get; set; }
        public bool IsVirtual { get; set; }
        /// <summary>
        /// The constructor creates these three lists and the loaders only append to them, so they
        /// are never null, and loading a second time into the same instance adds the entries again.
        /// </summary>
        public List<ExternalEquipTable> Tables { get; private set; }
        public List<EquipSettingsInfo> EquipSettings { get; private set; }
        internal List<ExternalEquipAssign> EquipAssigns { get; private set; }

        /// <summary>
        /// The raw equip type id taken from the source. OnFromXml reads it from its own attribute,
        /// so it keeps a value even when EquipTypeId cannot be resolved to an EquipType.
        /// </summary>
        public int SourceEquipTypeId { get; set; }

        #region EquipProperties

        /// <summary>
        /// Kept as text and written unchanged. OnFromObject fills it only for expense-volume sensor
        /// types that have cached properties.
        /// </summary>
        public string ImpulseWeight { get; set; }

        #endregion

        public ExternalEquip()
            : base()
        {
            IsVirtual = false;
            this.Tables = new List<ExternalEquipTable>();
            this.EquipSettings = new List<EquipSettingsInfo>();
            this.EquipAssigns = new List<ExternalEquipAssign>();
        }

        /// <summary>
        /// Joins the parts with ", " and skips a blank serial number. It leaves out the type name
        /// when it equals Name: Name "Meter", serial "12", type "Pump" gives "Meter, 12, Pump", but
        /// a type named "Meter" gives "Meter, 12". A null Name starts from an empty string, giving
        /// ", 12".
        /// </summary>
        public string FullName
        {
            get
            {
                var name = Name ?? string.Empty;
                if (!(StringHelper.IsNullOrWhiteSpace(SerialNumber)))
                    name = name + ", " + SerialNumber;
                if ((EquipType != null) && (Name != EquipType.Name))
                    name = name + ", " + EquipType.Name;
                return name;
            }
        }

        public override string ToString()
        {
            return FullName;
        }

        /// <summary>
        /// EquipType must be set before this runs, because its Id is written with no null check.
        /// Nullable values and null strings are written only when present, and OnFromXml leaves the
        /// matching property untouched when the attribute is absent.
        /// </summary>
        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            xObject.Add(new XAttribute("SourceEquipTypeId", SourceEquipTypeId.ToString()));
            xObject.Add(new XAttribute("EquipTypeId", EquipType.Id.ToString()));
            xObject.Add(new XAttribute("Properties", Properties.ToString()));
            if (GroupConnection != null)
                xObject.Add(new XAttribute("GroupConnectionId", GroupConnection.Id.ToString()));
            if (BusAddress != null)
                xObject.Add(new XAttribute("BusAddress", BusAddress.ToString()));
            // bool.ToString yields "True" or "False", which Convert.ToBoolean accepts on the way
            // back in OnFromXml.
            xObject.Add(new XAttribute("AutoGetUnits", AutoGetUnits.ToString()));
            xObject.Add(new XAttribute("Protocol", Protocol.ToString()));
            if ((Equip != null) && Equip.IsSelected)
                xObject.Add(new XAttribute("EquipId", Equip.Id.ToString()));
            if (Name != null)
                xObject.Add(new XAttribute("Name", Name));
            if (Note != null)
                xObject.Add(new XAttribute("Note", Note));
            if (Password != null)
                xObject.Add(new XAttribute("Password", Password));
            if (SerialNumber != null)
                xObject.Add(new XAttribute("SerialNumber", SerialNumber));
            // Day-first with seconds precision. OnFromXml parses these with the same pattern
            // through ParseExact, so changing one side breaks the other.
            if (TimeCreateUtc != null)
                xObject.Add(new XAttribute("TimeCreateUtc", TimeCreateUtc.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (TimeLastEditUtc != null)
                xObject.Add(new XAttribute("TimeLastEditUtc", TimeLastEditUtc.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (TimeLastChecking != null)
                xObject.Add(new XAttribute("TimeLastChecking", TimeLastChecking.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (TimeNextChecking != null)
                xObject.Add(new XAttribute("TimeNextChecking", TimeNextChecking.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (NetworkId != null)
                xObject.Add(new XAttribute("NetworkId", NetworkId));
            if (Parity != null)
                xObject.Add(new XAttribute("Parity", Parity.Value.ToString()));
            if (StopBits != null)
                xObject.Add(new XAttribute("StopBits", StopBits.Value.ToString()));
            if (Retry != null)
                xObject.Add(new XAttribute("Retry", Retry.Value.ToString()));

            if (ImpulseWeight != null)
                xObject.Add(new XAttribute("ImpulseWeight", ImpulseWeight));

            // The EquipSettings element is omitted when the list is empty, and OnFromXml treats a
            // missing element as no settings.
            if (EquipSettings.Count > 0)
            {
                var xEquipSettings = new XElement("EquipSettings");
                foreach (var equipSetting in EquipSettings)
                {
                    var xEquipSetting = new XElement("EquipSetting");
                    xEquipSetting.Add(new XAttribute("TimeStart", equipSetting.TimeStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
                    // The enum is written as its numeric value. Enum.TryParse on the reading side
                    // accepts numeric strings, so the value survives a round trip.
                    xEquipSetting.Add(new XAttribute("Properties", ((Int32)equipSetting.Properies).ToString()));
                    if (equipSetting.Count > 0)
                    {
                        var xSettings = new XElement("Settings");
                        // Each entry of the settings info is a name/value pair, written as one
                        // Setting element with Name and Value attributes.
                        foreach (var setting in equipSetting)
                        {
                            var xSetting = new XElement("Setting");
                            xSetting.Add(new XAttribute("Name", setting.Key));
                            xSetting.Add(new XAttribute("Value", setting.Value));
                            xSettings.Add(xSetting);
                        }
                        xEquipSetting.Add(xSettings);
                    }
                    xEquipSettings.Add(xEquipSetting);
                }
                xObject.Add(xEquipSettings);
            }

            // Each assign serialises itself. OnFromXml rebuilds them with
            // FromXml<ExternalEquipAssign> from the EquipAssign children.
            if (EquipAssigns.Count > 0)
            {
                var xEquipAssigns = new XElement("EquipAssigns");
                foreach (var equipAssign in EquipAssigns)
                    xEquipAssigns.Add(equipAssign.ToXml());
                xObject.Add(xEquipAssigns);
            }
        }

        /// <summary>
        /// Int32.Parse, ParseExact and Convert.ToBoolean throw on malformed text instead of
        /// skipping it. Id references are looked up in Data, so the equip types, group connections
        /// and referenced equips must already be loaded there before this element is read.
        /// </summary>
        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;
            if ((xAttr = xObject.Attribute("Id")) != null)
                Id = Int32.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("SourceEquipTypeId")) != null)
                SourceEquipTypeId = Int32.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("EquipTypeId")) != null)
            {
                ExternalEquipType equipType;
                // An unknown type id leaves EquipType null. The check at the end of this method
                // then marks the object with an error instead of throwing.
                EquipType = Data.EquipTypes.TryGetValue(Int32.Parse(xAttr.Value), out equipType) ? equipType : null;
            }
            if ((xAttr = xObject.Attribute("Properties")) != null)
                Properties = Int32.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("GroupConnectionId")) != null)
                GroupConnection = Data.GroupConnections[Int32.Parse(xAttr.Value)];
            if ((xAttr = xObject.Attribute("BusAddress")) != null)
                BusAddress = Int32.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("EquipId")) != null)
            {
                ExternalEquip value;
                // If the referenced equip has not been loaded into Data.Equips yet, Equip becomes
                // null and the link is lost.
                Equip = Data.Equips.TryGetValue(Int32.Parse(xAttr.Value), out value) ? value : null;
            }
            if ((xAttr = xObject.Attribute("AutoGetUnits")) != null)
                AutoGetUnits = Convert.ToBoolean(xAttr.Value);
            if ((xAttr = xObject.Attribute("Protocol")) != null)
                Protocol = Int32.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("Name")) != null)
                Name = xAttr.Value;
            if ((xAttr = xObject.Attribute("Note")) != null)
                Note = xAttr.Value;
            if ((xAttr = xObject.Attribute("Password")) != null)
                Password = xAttr.Value;
            if ((xAttr = xObject.Attribute("SerialNumber")) != null)
                SerialNumber = xAttr.Value;
            if ((xAttr = xObject.Attribute("TimeCreateUtc")) != null)
                TimeCreateUtc = DateTime.ParseExact(xAttr.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            if ((xAttr = xObject.Attribute("TimeLastEditUtc")) != null)
                TimeLastEditUtc = DateTime.ParseExact(xAttr.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            if ((xAttr = xObject.Attribute("TimeLastChecking")) != null)
                TimeLastChecking = DateTime.ParseExact(xAttr.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            if ((xAttr = xObject.Attribute("TimeNextChecking")) != null)
                TimeNextChecking = DateTime.ParseExact(xAttr.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            if ((xAttr = xObject.Attribute("NetworkId")) != null)
                NetworkId = xAttr.Value;
            if ((xAttr = xObject.Attribute("Parity")) != null)
                Parity = Int32.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("StopBits")) != null)
                StopBits = Int32.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("Retry")) != null)
                Retry = Int32.Parse(xAttr.Value);

            if ((xAttr = xObject.Attribute("ImpulseWeight")) != null)
                ImpulseWeight = xAttr.Value;

            XElement xEquipSettings = xObject.Element("EquipSettings");
            if (xEquipSettings != null)
            {
                foreach (var xEquipSetting in xEquipSettings.Elements("EquipSetting"))
                {
                    EquipSettingsInfo equipSettings = null;
                    // TimeStart is required. Attribute returns null when it is missing, and
                    // reading Value on that null throws NullReferenceException.
                    var timeStart = DateTime.ParseExact(xEquipSetting.Attribute("TimeStart").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    string properties;
                    // Properties is optional. When it is absent or fails to parse, the settings
                    // info is built from TimeStart alone.
                    if (xEquipSetting.TryGetAttributeValue("Properties", out properties) && Enum.TryParse(properties, out EquipSettingPropertyEnum equipSettingPropertyEnum))
                    {
                        equipSettings = new EquipSettingsInfo(timeStart, equipSettingPropertyEnum);
                    }
                    else
                    {
                        equipSettings = new EquipSettingsInfo(timeStart);
                    }

                    // The settings info is added to the list before its values are filled. The
                    // list holds the same object, so the values assigned below appear in it.
                    EquipSettings.Add(equipSettings);
                    XElement xSettings = xEquipSetting.Element("Settings");
                    if (xSettings != null)
                    {
                        foreach (var xSetting in xSettings.Elements("Setting"))
                        {
                            var name = xSetting.Attribute("Name").Value;
                            var value = xSetting.Attribute("Value").Value;
                            equipSettings[name] = value;
                        }
                    }
                }
            }

            XElement xEquipAssigns = xObject.Element("EquipAssigns");
            if (xEquipAssigns != null)
            {
                foreach (var xEquipAssign in xEquipAssigns.Elements("EquipAssign"))
                {
                    // After FromXml builds the assign, its back-reference is set to this equip,
                    // and it is registered by Id in the shared Data.EquipAssigns.
                    var equipAssign = FromXml<ExternalEquipAssign>(Data, xEquipAssign);
                    equipAssign.Equip = this;
                    EquipAssigns.Add(equipAssign);
                    Data.EquipAssigns.Add(equipAssign.Id, equipAssign);
                }
            }

            // These checks run after every attribute and child element has been read, so a flagged
            // object is still fully populated. Error records the reason instead of an exception.
            if (EquipType is null)
            {
                Error = ErrorEnum.IncorrectData_EquipTypeNotFound;
                return;
            }

            // Any type whose code is not Undefined must carry Info. Otherwise the record counts as
            // structurally incomplete.
            if (EquipType.Code != EquipTypeCodeEnum.Undefined && EquipType.Info is null)
            {
                Error = ErrorEnum.IncorrectStructure_NoEquipTypeInfo;
                return;
            }
        }

        /// <summary>
        /// The caches must arrive in this exact order: assigns per equip, fields per assign,
        /// settings per equip, values per setting, and properties per equip. A different order
        /// fails the casts below with InvalidCastException.
        /// </summary>
        protected override void OnFromObject(object obj, params object[] caches)
        {
            var equipAssigns = (Dictionary<DbEquip, DbEquipAssign[]>)caches[0];
            var equipAssignFields = (Dictionary<DbEquipAssign, DbEquipAssignField[]>)caches[1];
            var equipSettings = (Dictionary<DbEquip, DbEquipSetting[]>)caches[2];
            var equipSettingValues = (Dictionary<DbEquipSetting, DbEquipSettingValue[]>)caches[3];
            var equipProps = (Dictionary<DbEquip, IBaseProperty[]>)caches[4];

            var sObj = (DbEquip)obj;
            Id = sObj.Id;
            SourceEquipTypeId = sObj.EquipTypeId.Id;
            // Data.UpdateObject returns the external object for a database object, which is cast
            // to the expected type here. SourceEquipTypeId, set just above, keeps the raw id.
            EquipType = (ExternalEquipType)Data.UpdateObject(sObj.EquipTypeId);
            Properties = sObj.Properties;
            if (sObj.GroupConnectionId != null)
                GroupConnection = (ExternalGroupConnection)Data.UpdateObject(sObj.GroupConnectionId);
            BusAddress = sObj.BusAddress;
            Name = sObj.Name;
            Note = sObj.Note;
            SerialNumber = sObj.SerialNumber;
            AutoGetUnits = sObj.AutoGetUnits;
            Protocol = sObj.Protocol;
            Password = sObj.Password;
            if (sObj.EquipId != null)
                Equip = (ExternalEquip)Data.UpdateObject(sObj.EquipId, equipAssigns, equipAssignFields, equipSettings, equipSettingValues, equipProps);
            TimeCreateUtc = sObj.TimeCreateUtc;
            TimeLastEditUtc = sObj.TimeLastEditUtc;
            TimeLastChecking = sObj.TimeLastChecking;
            TimeNextChecking = sObj.TimeNextChecking;
            NetworkId = sObj.NetworkId;
            Parity = sObj.Parity;
            StopBits = sObj.StopBits;
            Retry = sObj.Retry;

            // An equip with no entry in the settings cache keeps an empty EquipSettings list.
            if (equipSettings.TryGetValue(sObj, out DbEquipSetting[] sEquipSettings))
                EquipSettings.AddRange(EquipSettingsInfo.LoadEquipSettingsFromArrayInternal(sObj.Session, sObj, sEquipSettings, equipSettingValues));

            if (equipAssigns.TryGetValue(sObj, out DbEquipAssign[] dbEquipAssigns))
            {
                foreach (var dbEquipAssign in dbEquipAssigns)
                {
                    // Assigns and their fields are built directly from the cached rows rather than
                    // through FromObject. Owner and Data are copied so they share this equip's
                    // container, and each one is registered by Id in Data.
                    var equipAssign = new ExternalEquipAssign();
                    equipAssign.Owner = this.Owner;
                    equipAssign.Data = this.Data;
                    equipAssign.Equip = this;
                    equipAssign.Id = dbEquipAssign.Id;
                    equipAssign.TimeStart = dbEquipAssign.TimeStart;
                    EquipAssigns.Add(equipAssign);
                    Data.EquipAssigns.Add(equipAssign.Id, equipAssign);

                    if (equipAssignFields.TryGetValue(dbEquipAssign, out DbEquipAssignField[] dbEquipAssignFields))
                    {
                        foreach (var dbEquipAssignField in dbEquipAssignFields)
                        {
                            var equipAssignField = new ExternalEquipAssignField();
                            equipAssignField.Owner = this.Owner;
                            equipAssignField.Data = this.Data;
                            equipAssignField.EquipAssign = equipAssign;
                            equipAssignField.Id = dbEquipAssignField.Id;
                            equipAssignField.Name = dbEquipAssignField.Name;
                            equipAssignField.TotalCounter = dbEquipAssignField.TotalCounter;
                            equipAssign.EquipAssignFields.Add(equipAssignField);
                            Data.EquipAssignFields.Add(equipAssignField.Id, equipAssignField);
                        }
                    }
                }
            }

            // Both conditions are needed. Only expense-volume sensor types are read for
            // ImpulseWeight, and only when properties were cached for this equip; otherwise
            // ImpulseWeight keeps its previous value.
            if (sObj.EquipTypeId.IsExpenseVolumeSensor && equipProps.TryGetValue(sObj, out IBaseProperty[] properties))
            {
                EquipPropertiesExpVolumeSensorSettings equipProperties = EquipPropertiesExpVolumeSensorSettings.FromPropertiesCollection(sObj, properties);
                ImpulseWeight = equipProperties.ImpulseWeight;
            }
            // The source DbEquip is kept as InternalObject.
            InternalObject = sObj;
        }
    }
}
