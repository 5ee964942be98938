/*
 * Holds one piece of equipment's configuration: identity, bus and serial-line parameters, a link
 * to a parent device, and a set of named string settings. An instance comes from a DbEquip row
 * through FromDb or from an Equip XML element through FromXml, and ToXml writes it back. ToXml
 * turns scalars into attributes and settings into Setting children under a Settings element.
 * Settings starts empty in the constructor and is replaced only when cloning or when FromDb is
 * given a settings object.
 */
using ObvaTo.Data.SpDef;
using System.Xml.Linq;
using System;
using System.Collections.Generic;

namespace ObvaTo.Data.Transport
{
	/// <summary>Класс-композит для настроек</summary>
	public class EquipDef : ICloneable
	{
		public int Id;
		/// <summary>Код типа оборудования</summary>
		public EquipTypeCodeEnum EquipTypeCode;
		public int Properties;
		/// <summary>
		/// Идентификатор опроса
		/// </summary>
		public int GroupConnectionId;
		public int BusAddress;
		/// <summary>
		/// Индетификатор оборудования верхнего/родительского уровня
		/// </summary>
		public int? EquipId;
		public int? BusAddressGatewayEquip;
		public EquipTypeCodeEnum? ParentEquipTypeCode;
		public bool AutoGetUnits;
		public string Name;
		public string Password;
		public int Protocol;
		public int Mode;
		public int? StopBits { get; set; }
		public string SerialNumber;
		public string NetworkId;
		public int EquipId_unique;
		public int? Parity { get; set; }
		public int? Retry { get; set; }
		public int RowVersion
		{
			get;
			private set;
		}

		public EquipSettingsInfo Settings { get; private set; }

		public EquipDef()
		{
			Settings = new EquipSettingsInfo();
		}

		/// <summary>
		/// MemberwiseClone copies every field as it is. Settings is then replaced with the result
		/// of Settings.Clone(), so the copy does not hold the original's Settings reference.
		/// </summary>
		public object Clone()
		{
			EquipDef equipDefClone = (EquipDef)MemberwiseClone();
			equipDefClone.Settings = Settings.Clone();
			
			return equipDefClone;
		}

		/// <summary>
		/// A non-null argument becomes the clone's Settings as given, with no further copy, so it
		/// is shared with the caller. A null argument keeps the settings produced by Clone().
		/// </summary>
		public EquipDef Clone(EquipSettingsInfo equipSettingsForReplace)
		{
			EquipDef equipDefClone = (EquipDef)Clone();
			if (equipSettingsForReplace != null)
				equipDefClone.Settings = equipSettingsForReplace;

			return equipDefClone;
		}

		/// <summary>
		/// The name comes from Name (or empty), then ", SerialNumber" when that is not blank, then
		/// the maker name when a maker is found and its name differs from Name. Example: Name
		/// "Meter", SerialNumber "123", maker name "X" gives "Meter, 123, X". A Name equal to the
		/// maker name gives "Meter, 123".
		/// </summary>
		public string FullName
		{
			get
			{
				string fullName = Name ?? string.Empty;
				if (!SerialNumber.IsNullOrWhiteSpace())
					fullName += ", " + SerialNumber;
				var equipTypeMaker = EquipTypeHelper.FindEquipTypeMaker(EquipTypeCode);
				if (equipTypeMaker != null && Name != equipTypeMaker.Name)
					fullName += ", " + equipTypeMaker.Name;
				return fullName;
			}
		}

		#region equip xml
		/// <summary>
		/// Id, type code, Properties, GroupConnectionId, BusAddress, Mode, AutoGetUnits and
		/// RowVersion are always written. Protocol is skipped when 0, and each nullable or string
		/// field is skipped when null. Enum values are written as integers. The Settings element
		/// appears only when at least one setting exists.
		/// </summary>
		public XElement ToXml()
		{
			XElement xObject = new XElement("Equip");
			xObject.Add(new XAttribute("Id", Id.ToString()));
			xObject.Add(new XAttribute("EquipTypeCode", ((int)EquipTypeCode).ToString()));
			xObject.Add(new XAttribute("Properties", Properties.ToString()));
			xObject.Add(new XAttribute("GroupConnectionId", GroupConnectionId.ToString()));
			xObject.Add(new XAttribute("BusAddress", BusAddress.ToString()));
			xObject.Add(new XAttribute("Mode", Mode.ToString()));
			xObject.Add(new XAttribute("AutoGetUnits", AutoGetUnits.ToString()));
			xObject.Add(new XAttribute("RowVersion", RowVersion.ToString()));
			if (Protocol != 0)
				xObject.Add(new XAttribute("Protocol", Protocol.ToString()));
			if (Password != null)
				xObject.Add(new XAttribute("Password", Password));
			if (Name != null)
				xObject.Add(new XAttribute("Name", Name));
			if (SerialNumber != null)
				xObject.Add(new XAttribute("SerialNumber", SerialNumber));
			if (NetworkId != null)
				xObject.Add(new XAttribute("NetworkId", NetworkId));
			if (StopBits != null)
				xObject.Add(new XAttribute("StopBits", StopBits.Value.ToString()));
			if (Parity != null)
				xObject.Add(new XAttribute("Parity", Parity.Value.ToString()));
			if (Retry != null)
				xObject.Add(new XAttribute("Retry", Retry.Value.ToString()));
			if (EquipId != null)
				xObject.Add(new XAttribute("EquipId", EquipId.Value.ToString()));
			if (BusAddressGatewayEquip != null)
				xObject.Add(new XAttribute("BusAddressGatewayEquip", BusAddressGatewayEquip.Value.ToString()));
			if (ParentEquipTypeCode != null)
				xObject.Add(new XAttribute("ParentEquipTypeCode", ((int)ParentEquipTypeCode.Value).ToString()));
			if (Settings.Count > 0)
			{
				XElement xElementSettings = new XElement("Settings");
				foreach (KeyValuePair<string, string> setting in Settings)
				{
					XElement xElementSetting = new XElement("Setting");
					xElementSetting.Add(new XAttribute("Name", setting.Key));
					xElementSetting.Add(new XAttribute("Value", setting.Value));
					xElementSettings.Add(xElementSetting);
				}
				xObject.Add(xElementSettings);
			}
			return xObject;
		}

		/// <summary>
		/// Each attribute is optional; a missing one leaves the constructor default, which matches
		/// what ToXml omits (for example, Protocol 0). Non-numeric text makes Int32.Parse throw.
		/// </summary>
		public static EquipDef FromXml(XElement xObject)
		{
			if (xObject.Name != "Equip")
				throw new ArgumentException(xObject.Name.LocalName);
			XElement xElements;
			XAttribute xAttribute;
			EquipDef equipDef = new EquipDef();
			if ((xAttribute = xObject.Attribute("Id")) != null)
				equipDef.Id = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("EquipTypeCode")) != null)
				equipDef.EquipTypeCode = (EquipTypeCodeEnum)Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("Properties")) != null)
				equipDef.Properties = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("GroupConnectionId")) != null)
				equipDef.GroupConnectionId = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("BusAddress")) != null)
				equipDef.BusAddress = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("Mode")) != null)
				equipDef.Mode = Int32.Parse(xAttribute.Value);
			// ToXml writes bool.ToString() as "True" or "False", which Convert.ToBoolean reads
			// back.
			if ((xAttribute = xObject.Attribute("AutoGetUnits")) != null)
				equipDef.AutoGetUnits = Convert.ToBoolean(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("RowVersion")) != null)
				equipDef.RowVersion = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("Protocol")) != null)
				equipDef.Protocol = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("Password")) != null)
				equipDef.Password = xAttribute.Value;
			if ((xAttribute = xObject.Attribute("Name")) != null)
				equipDef.Name = xAttribute.Value;
			if ((xAttribute = xObject.Attribute("SerialNumber")) != null)
				equipDef.SerialNumber = xAttribute.Value;
			if ((xAttribute = xObject.Attribute("NetworkId")) != null)
				equipDef.NetworkId = xAttribute.Value;
			if ((xAttribute = xObject.Attribute("StopBits")) != null)
				equipDef.StopBits = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("Parity")) != null)
				equipDef.Parity = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("Retry")) != null)
				equipDef.Retry = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("EquipId")) != null)
				equipDef.EquipId = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("BusAddressGatewayEquip")) != null)
				equipDef.BusAddressGatewayEquip = Int32.Parse(xAttribute.Value);
			if ((xAttribute = xObject.Attribute("ParentEquipTypeCode")) != null)
				equipDef.ParentEquipTypeCode = (EquipTypeCodeEnum)Int32.Parse(xAttribute.Value);
			if ((xElements = xObject.Element("Settings")) != null)
			{
				// A Setting element without a Name or Value attribute throws
				// NullReferenceException here.
				foreach (XElement settingElement in xElements.Elements("Setting"))
					equipDef.Settings[settingElement.Attribute("Name").Value] = settingElement.Attribute("Value").Value;
			}
			return equipDef;
		}
		#endregion equip xml

		/// <summary>
		/// Builds the definition without loading settings, so Settings stays the empty set created
		/// by the constructor.
		/// </summary>
		public static EquipDef FromDb(DbEquip dbEquip)
		{
			return FromDb(dbEquip, false);
		}

		/// <summary>
		/// Loads the latest settings through EquipSettingsInfo.LoadEquipSettingsLast only when
		/// asked; otherwise null is passed on and Settings stays empty.
		/// </summary>
		public static EquipDef FromDb(DbEquip dbEquip, bool loadEquipSettingsLast)
		{
			return FromDb(dbEquip, loadEquipSettingsLast ? EquipSettingsInfo.LoadEquipSettingsLast(dbEquip) : null);
		}

		/// <summary>
		/// Copies the row's columns one by one. RowVersion comes from dbEquip.GetRowVersion(), and
		/// the settings object passed in is cloned rather than shared.
		/// </summary>
		public static EquipDef FromDb(DbEquip dbEquip, EquipSettingsInfo equipSettingsInfo)
		{
			EquipDef equipDef = new EquipDef();
			equipDef.Id = dbEquip.Id;
			equipDef.EquipTypeCode = (EquipTypeCodeEnum)dbEquip.EquipTypeId.Code;
			equipDef.Properties = dbEquip.Properties;
			equipDef.GroupConnectionId = dbEquip.GroupConnectionId.Id;
			// A null bus address in the row becomes 0.
			equipDef.BusAddress = dbEquip.BusAddress.GetValueOrDefault();
			equipDef.AutoGetUnits = dbEquip.AutoGetUnits;
			equipDef.Protocol = dbEquip.Protocol;
			equipDef.Password = dbEquip.Password;
			equipDef.Name = dbEquip.Name;
			equipDef.SerialNumber = dbEquip.SerialNumber;
			equipDef.NetworkId = dbEquip.NetworkId;
			equipDef.StopBits = dbEquip.StopBits;
			equipDef.Parity = dbEquip.Parity;
			equipDef.Retry = dbEquip.Retry;
			equipDef.RowVersion = dbEquip.GetRowVersion();
			// When the row has a parent, its Id, bus address and type code are copied from that
			// parent; without one, all three stay null.
			if (dbEquip.EquipId != null)
			{
				equipDef.EquipId = dbEquip.EquipId.Id;
				equipDef.BusAddressGatewayEquip = dbEquip.EquipId.BusAddress;
				equipDef.ParentEquipTypeCode = (EquipTypeCodeEnum)dbEquip.EquipId.EquipTypeId.Code;
			}
			if (equipSettingsInfo != null)
				equipDef.Settings = equipSettingsInfo.Clone();

			return equipDef;
		}
	}
}
