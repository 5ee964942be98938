using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.External.ObvaTo3 {
//---------------------------------------------------------------------------------------
	/// <summary>
	/// Это сообщения о том что может происходить при поиске сопоставления полей в таблицах БД SP4 и SP3.
	/// Это результат, который получим в запросе.
	/// </summary>
	internal class ObvaTo3FindSp4FieldResult {

		/// <summary>
		/// Нужно ли это поле из sp3?
		/// </summary>
		internal bool IsSp3FieldNeed { get; set; }
		/// <summary>
		/// Нужно ли это поле из sp4?
		/// </summary>
		internal bool IsSp4FieldNeed { get; set; }
		/// <summary>
		/// Найденное совпадающее поле
		/// </summary>
		internal ObvaTo3TableField Field { get; set; }

		/// <summary>
		/// Это сообщения о том что может происходить при поиске сопоставления полей в таблицах БД SP4 и SP3.
		/// </summary>
		internal ObvaTo3FindSp4FieldResult() {
			// Both flags start true, so a field counts as needed from both sources until the
			// matching logic clears one of them.
			IsSp3FieldNeed = true;
			IsSp4FieldNeed = true;
		}
	}
	
//---------------------------------------------------------------------------------------
	internal class ObvaTo3EquipBag {

		/// <summary>
		/// The equipment record being built in the new system, paired with the source record it is
		/// read from.
		/// </summary>
		internal ExternalEquip Equip { get; set; }
		internal DbSp3Equip SourceEquip { get; set; }
		/// <summary>
		/// Read-only setter, so the list is created once in the constructor and is never null;
		/// callers add to it rather than replace it.
		/// </summary>
		internal List<ObvaTo3NodeBag> SourceNodes { get; private set; }

		internal ObvaTo3EquipBag() {
			SourceNodes = new List<ObvaTo3NodeBag>();
		}
	}
	
//---------------------------------------------------------------------------------------
	internal class ObvaTo3NodeBag {

		/// <summary>
		/// Node data is split into parts; each bag records which part its node and extra node row
		/// belong to.
		/// </summary>
		internal int PartNumber { get; set; }
		internal DbSp3Node Node { get; set; }
		internal DbSp3NodeDop NodeDop { get; set; }

		internal ObvaTo3NodeBag(int partNumber, DbSp3Node node, DbSp3NodeDop nodeDop) {
			PartNumber = partNumber;
			Node = node;
			NodeDop = nodeDop;
		}
	}

//---------------------------------------------------------------------------------------
	internal class ObvaTo3TableField {

		/// <summary>
		/// Column name used for the timestamp field in source tables.
		/// </summary>
		internal const string FieldNameOfTime = "ДатаВремя";

		/// <summary>
		/// Ссылка не колонку в источнике данных Pelleno Sp3.
		/// </summary>
		internal DataColumn DataColumn { get; set; }
		/// <summary>
		/// Это порядковый индекс этой колонки в источнике данных Pelleno Sp3 
		/// (от нуля).
		/// </summary>
		internal int ColumnIndexSp3 { get; set; }
		/// <summary>
		/// Это порядковый индекс этой колонки в источнике данных Pelleno Sp4 
		/// (от нуля).
		/// </summary>
		internal int ColumnIndexSp4 { get; set; }
		/// <summary>
		/// Это мета-информация о свойстве в мета-модели Pelleno Sp4, которое соответствует этой колонке (или колонкам) в качестве источника данных.
		/// </summary>
		internal XPMemberInfo MemberSp4 { get; set; }
		/// <summary>
		/// Это мета-информация о свойстве в мета-модели Pelleno Sp3, которое соответствует этой колонке (или колонкам) в качестве источника данных.
		/// </summary>
		internal XPMemberInfo MemberSp3 { get; set; }
		/// <summary>
		/// Источник данных (SP4 или SP3NNN).
		/// </summary>
		internal ExternalEquipSourceTable SourceTable { get; set; }
		/// <summary>
		/// Конвертор данных из одного формата в другой.
		/// </summary>
		internal ValueConverter Converter { get; set; }
		
		/// <summary>
		/// -1 means no matching column has been found in that source yet; any real index is
		/// zero-based.
		/// </summary>
		internal ObvaTo3TableField() {
			ColumnIndexSp3 = -1;
			ColumnIndexSp4 = -1;
		}

		/// <summary>
		/// Builds a debug label from the mapped column names. When both sides map to the same
		/// column it is written once with both source tags, e.g. "ДатаВремя(sp4, sp3:2)". Otherwise
		/// each non-blank name gets its own tag, e.g. "A(sp4), B(sp3)". If both names are blank the
		/// result is an empty string.
		/// </summary>
		public override string ToString() {
			string memberNameSp3 = this.MemberSp3 == null ? null : this.MemberSp3.MappingField;
			string memberNameSp4 = this.MemberSp4 == null ? null : this.MemberSp4.MappingField;

			string strPelleno = "sp4";
			// The part number is appended only when the source table has one; otherwise the tag is
			// just "sp3".
			string strPart = this.SourceTable == null || !this.SourceTable.PartNumber.HasValue
							 ? "sp3"
							 : "sp3:" + this.SourceTable.PartNumber.Value;

			string str = string.Empty;
			// This also holds when both names are null, which leads to an empty result.
			if (memberNameSp3 == memberNameSp4) {
				if (!StringHelper.IsNullOrWhiteSpace(memberNameSp3)) {
					str = memberNameSp3 + string.Format("({0}, {1})", strPelleno, strPart);
				}
			}
			else {
				if (!StringHelper.IsNullOrWhiteSpace(memberNameSp4)) {
					str += memberNameSp4 + string.Format("({0})", strPelleno);
				}
				if (!StringHelper.IsNullOrWhiteSpace(memberNameSp3)) {
					// Adds a separator only when the sp4 name was written first.
					if (str.Length > 0) {
						str += ", ";
					}
					str += memberNameSp3 + string.Format("({0})", strPart);
				}
			}
			return str;
		}

	}
	
//---------------------------------------------------------------------------------------
	/// <summary>
	/// Это результат выполнения метода ObvaTo3Model.ConnectionString() получения строки подключения к БД, а также фабрики и платформы БД.
	/// </summary>
	internal class ObvaTo3DbConnectionResult {
		/// <summary>
		/// Фабрика подключения к источнику данных, которая инкапсулирует тип 
		/// IDataProvider экземпляра DBConnector.
		/// </summary>
		internal ProviderFactory ProviderFactory { get; set; }
		/// <summary>
		/// Строка подключения к источнику данных
		/// </summary>
		internal string ConnectionString { get; set; }
		/// \private
		/// <summary>
		/// Реализация соединения с СУБД.
		/// </summary>
		internal ConnectionProviderSql ConnectionProviderSql { get; set; }
	}
}
