/*
 * Describes one equipment setting parameter: its id, purpose, optional row key, name, caption,
 * value type, a map of key/value pairs, and display and storage flags. Every constructor goes
 * through Init, which builds the backing dictionary and its read-only view first, so Values is
 * never null. The internal setters and the internal values field allow changes within the
 * assembly, while outside callers only read and get the pairs ordered through GetSortedValues.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System;

namespace ObvaTo.Data
{

	public class EquipSettingParam
	{

		public EquipSettingParamPurposeEnum Purpose { get; internal set; }
		public int ParamId { get; internal set; }
		public int? ReadOrder { get; internal set; }
		public string Name { get; internal set; }
		public string Caption { get; internal set; }
		public TableKey RowKey { get; internal set; }

		public EquipSettingParamValueTypeEnum ValueType { get; internal set; }
		/// <summary>
		/// Values wraps this without copying, so anything added here shows through Values at once.
		/// </summary>
		internal Dictionary<string, string> values;
		public ReadOnlyDictionary<string, string> Values { get; private set; }

		public EquipSettingValueOrder ValuesOrder { get; internal set; }

		public bool Visible { get; internal set; }
		public bool ReadOnly { get; internal set; }
		public bool Stored { get; internal set; }
		public bool AlwaysReadFromEquip { get; internal set; }

		public string DefaultValue { get; internal set; }

		void Init(int paramId, EquipSettingParamPurposeEnum purpose, TableKey rowKey, string name, string caption, EquipSettingParamValueTypeEnum valueType, KeyValuePair<string, string>[] paramValues)
		{
			this.values = new Dictionary<string, string>();
			this.Values = new ReadOnlyDictionary<string, string>(this.values);
			// Pairs are sorted by key unless this is changed through the internal setter.
			this.ValuesOrder = EquipSettingValueOrder.ByKey;

			this.ParamId = paramId;
			this.Purpose = purpose;
			this.RowKey = rowKey;
			this.Name = name;
			this.Caption = caption;

			this.ValueType = valueType;

			// A null array leaves the map empty, and a repeated key makes Dictionary.Add throw
			// ArgumentException.
			if (paramValues != null)
				foreach (var item in paramValues)
					this.values.Add(item.Key, item.Value);

			// New parameters start shown, editable and stored, while AlwaysReadFromEquip stays
			// false and ReadOrder stays null.
			Visible = true;
			ReadOnly = false;
			Stored = true;
		}


		internal EquipSettingParam(int paramId, EquipSettingParamPurposeEnum purpose)
		{
			Init(paramId, purpose, null, null, null, EquipSettingParamValueTypeEnum.None, null);
		}

		/// <summary>
		/// Name and caption stay null here, and the row key is built from the index.
		/// </summary>
		internal EquipSettingParam(int paramId, EquipSettingParamPurposeEnum purpose, int rowIndex)
		{
			Init(paramId, purpose, new TableKey(rowIndex), null, null, EquipSettingParamValueTypeEnum.None, null);
		}

		internal EquipSettingParam(int paramId, EquipSettingParamPurposeEnum purpose, DateTime rowTime)
		{
			Init(paramId, purpose, new TableKey(rowTime), null, null, EquipSettingParamValueTypeEnum.None, null);
		}

		internal EquipSettingParam(int paramId, EquipSettingParamPurposeEnum purpose, string name, string caption, EquipSettingParamValueTypeEnum valueType = EquipSettingParamValueTypeEnum.None)
		{
			Init(paramId, purpose, null, name, caption, valueType, null);
		}

		internal EquipSettingParam(int paramId, EquipSettingParamPurposeEnum purpose, TableKey rowKey, string name, string caption)
		{
			Init(paramId, purpose, rowKey, name, caption, EquipSettingParamValueTypeEnum.None, null);
		}

		internal EquipSettingParam(int paramId, EquipSettingParamPurposeEnum purpose, TableKey rowKey, string name, string caption, EquipSettingParamValueTypeEnum valueType)
		{
			Init(paramId, purpose, rowKey, name, caption, valueType, null);
		}

		public IEnumerable<KeyValuePair<string, string>> GetSortedValues()
		{
			return GetSortedValues(this.ValuesOrder);
		}

		public IEnumerable<KeyValuePair<string, string>> GetSortedValues(EquipSettingValueOrder order)
		{
			// Both branches use the same comparer on either the keys or the values, and the lazy
			// result reflects the map when it is enumerated.
			if (order == EquipSettingValueOrder.ByKey)
				return Values.OrderBy<KeyValuePair<string, string>, object>(x => x.Key, new SmartComparer());

			return Values.OrderBy<KeyValuePair<string, string>, object>(x => x.Value, new SmartComparer());

		}
	}
}
