/*
 * Loads, edits and saves free-text report header fields, either for one equipment or system-wide.
 * FromDb reads stored property rows whose names start with the prefix into a DataProperties set
 * and keeps the rows themselves. Find and SetValue access the fields by name. ToDb then compares
 * the fields with those rows: it deletes rows for blank fields, creates rows for new ones and
 * updates changed values. ToDb therefore needs an instance built by FromDb, because the protected
 * constructor leaves the row map unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	public class ReportHeaderProperties
	{
		public const string Prefix = "ReportProperties";

		public const string PrefixReportHeader = "Header";

		/// <summary>
		/// Rows loaded by FromDb, keyed by full property name. ToDb replaces this map with the rows
		/// it kept or created.
		/// </summary>
		private Dictionary<string, IBaseProperty> _storedBaseProperties;

		private DbEquip _equip;
		public DbEquip Equip
		{
			get { return _equip; }
			private set { _equip = value; }
		}

		/// <summary>
		/// Current field values. ToDb treats null here as all fields blank.
		/// </summary>
		public DataProperties Properties;

		protected ReportHeaderProperties()
		{
			this.Properties = new DataProperties();
		}

		/// <summary>
		/// Any name not matched by a case falls back to the Consumer field, null included.
		/// </summary>
		public string Find(string name)
		{
			switch (name)
			{
				case ReportHeaderPropertyEnum.Consumer:
					return this.Properties.Consumer;
				case ReportHeaderPropertyEnum.Address:
					return this.Properties.Address;
				case ReportHeaderPropertyEnum.Contract:
					return this.Properties.Contract;
				case ReportHeaderPropertyEnum.Add1:
					return this.Properties.Add1;
				case ReportHeaderPropertyEnum.Add2:
					return this.Properties.Add2;
				case ReportHeaderPropertyEnum.Temperature:
					return this.Properties.Temperature;
				case ReportHeaderPropertyEnum.Pressure:
					return this.Properties.Pressure;
			}

			return this.Properties.Consumer;
		}

		/// <summary>
		/// Matches Find's fallback, so any unmatched name reads and writes the consumer value.
		/// </summary>
		public void SetValue(string name, string value)
		{
			switch (name)
			{
				case ReportHeaderPropertyEnum.Consumer:
					this.Properties.Consumer = value;
					break;
				case ReportHeaderPropertyEnum.Address:
					this.Properties.Address = value;
					break;
				case ReportHeaderPropertyEnum.Contract:
					this.Properties.Contract = value;
					break;
				case ReportHeaderPropertyEnum.Add1:
					this.Properties.Add1 = value;
					break;
				case ReportHeaderPropertyEnum.Add2:
					this.Properties.Add2 = value;
					break;
				case ReportHeaderPropertyEnum.Temperature:
					this.Properties.Temperature = value;
					break;
				case ReportHeaderPropertyEnum.Pressure:
					this.Properties.Pressure = value;
					break;
				default:
					this.Properties.Consumer = value;
					break;
			}
		}

		public class DataProperties
		{
			/// <summary>
			/// Fields default to empty strings, so a fresh set stores nothing in ToDb.
			/// </summary>
			public string Consumer = "";
			public string Address = "";
			public string Contract = "";
			public string Add1 = "";
			public string Add2 = "";
			public string Temperature = "";
			public string Pressure = "";

			/// <summary>
			/// Copies each value found under its property-name key. Missing keys keep the empty
			/// default, and other keys are ignored.
			/// </summary>
			public static DataProperties FromDb(Dictionary<string, IBaseProperty> dbBaseProperties)
			{
				DataProperties retObj = new DataProperties();

				IBaseProperty baseProp;

				if (dbBaseProperties.TryGetValue(ReportHeaderPropertyEnum.Consumer, out baseProp))
					retObj.Consumer = baseProp.Value;

				if (dbBaseProperties.TryGetValue(ReportHeaderPropertyEnum.Address, out baseProp))
					retObj.Address = baseProp.Value;

				if (dbBaseProperties.TryGetValue(ReportHeaderPropertyEnum.Contract, out baseProp))
					retObj.Contract = baseProp.Value;

				if (dbBaseProperties.TryGetValue(ReportHeaderPropertyEnum.Add1, out baseProp))
					retObj.Add1 = baseProp.Value;

				if (dbBaseProperties.TryGetValue(ReportHeaderPropertyEnum.Add2, out baseProp))
					retObj.Add2 = baseProp.Value;

				if (dbBaseProperties.TryGetValue(ReportHeaderPropertyEnum.Temperature, out baseProp))
					retObj.Temperature = baseProp.Value;

				if (dbBaseProperties.TryGetValue(ReportHeaderPropertyEnum.Pressure, out baseProp))
					retObj.Pressure = baseProp.Value;

				return retObj;
			}
		}

		public static ReportHeaderProperties FromDb(DevExpress.Xpo.Session session, DbEquip equip = null)
		{
			// Passing an equipment gives a per-equipment header, and null gives the system-wide
			// one.
			if (equip != null)
			{
				ReportHeaderProperties retObj = new ReportHeaderProperties()
				{
					Equip = equip
				};

				// An unsaved equipment has no rows yet, so it gets an empty row map and the
				// constructor's empty set.
				if (!session.IsNewObject(equip))
				{
					// ToDictionary throws if two matching rows share a name.
					var dbProps = session.Query<DbEquipProperty>().Where(x => x.EquipId == equip && x.Name.StartsWith(Prefix)).ToDictionary(x => x.Name, x => (IBaseProperty)x);

					// Every key already starts with the prefix, so both branches yield an
					// all-empty set when no rows were found.
					retObj.Properties = dbProps.Keys.Any(x => x.StartsWith(Prefix)) ? DataProperties.FromDb(dbProps) : new DataProperties();

					retObj._storedBaseProperties = dbProps;
				}
				else
				{
					retObj._storedBaseProperties = new Dictionary<string, IBaseProperty>();
				}

				return retObj;
			}
			else
			{
				// System-wide rows are filtered by name prefix alone.
				var dbProps = session.Query<DbSystemProperty>().Where(x => x.Name.StartsWith(Prefix)).ToDictionary(x => x.Name, x => (IBaseProperty)x);

				ReportHeaderProperties retObj = new ReportHeaderProperties()
				{
					Properties = DataProperties.FromDb(dbProps),
					_storedBaseProperties = dbProps
				};

				return retObj;
			}
		}

		public void ToDb(DevExpress.Xpo.Session session)
		{
			// Only non-blank fields enter this map. A whitespace-only value counts as blank, and
			// its stored row is deleted below.
			Dictionary<string, string> newProperties = new Dictionary<string, string>();

			if (this.Properties != null)
			{
				string val;

				if (!StringHelper.IsNullOrWhiteSpace(val = this.Properties.Consumer))
					newProperties[ReportHeaderPropertyEnum.Consumer] = val;

				if (!StringHelper.IsNullOrWhiteSpace(val = this.Properties.Address))
					newProperties[ReportHeaderPropertyEnum.Address] = val;

				if (!StringHelper.IsNullOrWhiteSpace(val = this.Properties.Contract))
					newProperties[ReportHeaderPropertyEnum.Contract] = val;

				if (!StringHelper.IsNullOrWhiteSpace(val = this.Properties.Add1))
					newProperties[ReportHeaderPropertyEnum.Add1] = val;

				if (!StringHelper.IsNullOrWhiteSpace(val = this.Properties.Add2))
					newProperties[ReportHeaderPropertyEnum.Add2] = val;

				if (!StringHelper.IsNullOrWhiteSpace(val = this.Properties.Temperature))
					newProperties[ReportHeaderPropertyEnum.Temperature] = val;

				if (!StringHelper.IsNullOrWhiteSpace(val = this.Properties.Pressure))
					newProperties[ReportHeaderPropertyEnum.Pressure] = val;
			}

			Dictionary<string, IBaseProperty> toStore = new Dictionary<string, IBaseProperty>();

			// Rows for non-blank fields are carried over. Other rows are deleted if they are XPO
			// objects and otherwise just dropped from the map. Example: Address cleared to ""
			// means its row is deleted and left out of toStore.
			foreach (KeyValuePair<string, IBaseProperty> pair in _storedBaseProperties)
			{
				if (newProperties.ContainsKey(pair.Key))
				{
					toStore.Add(pair.Key, pair.Value);
				}
				else if (pair.Value is DevExpress.Xpo.XPBaseObject)
				{
					(pair.Value as DevExpress.Xpo.XPBaseObject).Delete();
				}
			}

			foreach (KeyValuePair<string, string> newProperty in newProperties)
			{
				IBaseProperty baseProp;

				// A field with no stored row gets a new row in the given session. The row is owned
				// by the equipment when there is one, and is a system row otherwise.
				if (!_storedBaseProperties.TryGetValue(newProperty.Key, out baseProp))
				{
					if (this.Equip != null)
					{
						baseProp = new DbEquipProperty(session)
						{
							EquipId = this.Equip
						};
					}
					else
					{
						baseProp = new DbSystemProperty(session);
					}

					baseProp.Name = newProperty.Key;
					toStore.Add(newProperty.Key, baseProp);
				}

				// Assigns only when the value differs, so unchanged rows are not written.
				if (baseProp.Value != newProperty.Value)
					baseProp.Value = newProperty.Value;
			}

			// The map now holds exactly the rows for non-blank fields, so a later ToDb compares
			// against this save. Nothing here commits the session.
			_storedBaseProperties = toStore;
		}
	}
}
