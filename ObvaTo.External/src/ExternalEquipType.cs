/*
 * Converts one equipment type record between a database row (DbEquipType) and an XML element
 * through the base class hooks. OnFromObject copies a row's fields and parses its Guid text,
 * OnToXml writes every property as an attribute, and OnFromXml reads them back. Setting Code also
 * refreshes Info through EquipTypeHelper, so Info is filled only as a side effect of Code
 * changing.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
	[VspContentIdent("EquipType")]
	public class ExternalEquipType : ExternalDataObject
	{
		private EquipTypeCodeEnum code;
		public int Id { get; set; }
		public string Name { get; set; }
		public bool IsSystem { get; set; }
		public Guid Guid { get; set; }
		
		public EquipTypeCodeEnum Code
		{
			get => code;
			set
			{
				// The lookup runs only when the value changes, so assigning the enum's default
				// value to a new instance leaves Info null.
				if (code != value)
				{
					code = value;
					Info = EquipTypeHelper.FindEquipType(Code);
				}
			}
		}

		public int CheckingInterval { get; set; }

		public bool IsTemperatureSensor { get; set; }

		public bool IsPressureSensor { get; set; }

		public bool IsExpenseVolumeSensor { get; set; }

		public bool IsExpenseWeightSensor { get; set; }

		public EquipTypeInfo Info { get; private set; }

		public ExternalEquipType()
		{}


		protected override void OnToXml(XElement xObject)
		{
			xObject.Add(new XAttribute("Id", Id.ToString()));
			xObject.Add(new XAttribute("Name", Name));
			xObject.Add(new XAttribute("IsSystem", IsSystem.ToString()));
			// Code is stored as its integer value and cast back on read, and a cast to an enum
			// does not check the number, so values outside the enum still survive the round trip.
			xObject.Add(new XAttribute("Code", ((int) Code).ToString()));
			// The "D" format is 32 hex digits in hyphenated groups, the same exact format both
			// readers require.
			xObject.Add(new XAttribute("Guid", Guid.ToString("D")));
			xObject.Add(new XAttribute("CheckingInterval", CheckingInterval.ToString()));
			xObject.Add(new XAttribute("IsTemperatureSensor", IsTemperatureSensor.ToString()));
			xObject.Add(new XAttribute("IsPressureSensor", IsPressureSensor.ToString()));
			xObject.Add(new XAttribute("IsExpenseVolumeSensor", IsExpenseVolumeSensor.ToString()));
			xObject.Add(new XAttribute("IsExpenseWeightSensor", IsExpenseWeightSensor.ToString()));
		}

		protected override void OnFromXml(XElement xObject)
		{
			// These five attributes are required: a missing one makes Attribute return null and
			// reading Value throws, and malformed text throws from Parse.
			Id = int.Parse(xObject.Attribute("Id").Value);
			Name = xObject.Attribute("Name").Value;
			IsSystem = bool.Parse(xObject.Attribute("IsSystem").Value);
			Code = (EquipTypeCodeEnum) int.Parse(xObject.Attribute("Code").Value);
			Guid = Guid.ParseExact(xObject.Attribute("Guid").Value, "D");
			// The interval and sensor flags are optional; when an attribute is absent, the
			// property keeps its current value, which is the default on a new instance.
			XAttribute xAttr;
			if ((xAttr = xObject.Attribute("CheckingInterval")) != null)
				CheckingInterval = int.Parse(xAttr.Value);
			if ((xAttr = xObject.Attribute("IsTemperatureSensor")) != null)
				IsTemperatureSensor = bool.Parse(xAttr.Value);
			if ((xAttr = xObject.Attribute("IsPressureSensor")) != null)
				IsPressureSensor = bool.Parse(xAttr.Value);
			if ((xAttr = xObject.Attribute("IsExpenseVolumeSensor")) != null)
				IsExpenseVolumeSensor = bool.Parse(xAttr.Value);
			if ((xAttr = xObject.Attribute("IsExpenseWeightSensor")) != null)
				IsExpenseWeightSensor = bool.Parse(xAttr.Value);
		}

		protected override void OnFromObject(object obj, params object[] caches)
		{
			// The cast throws if obj is not a DbEquipType; caches is not used here.
			DbEquipType item = (DbEquipType)obj;
			Id = item.Id;
			Name = item.Name;
			IsSystem = item.IsSystem;
			Code = (EquipTypeCodeEnum)item.Code;
			// The row keeps the Guid as text, and it must be in "D" form or ParseExact throws.
			Guid = Guid.ParseExact(item.Guid, "D");
			CheckingInterval = item.CheckingInterval;
			IsTemperatureSensor = item.IsTemperatureSensor;
			IsPressureSensor = item.IsPressureSensor;
			IsExpenseVolumeSensor = item.IsExpenseVolumeSensor;
			IsExpenseWeightSensor = item.IsExpenseWeightSensor;
		}
	}
}
