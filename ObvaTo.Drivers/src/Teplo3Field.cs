/*
 * Builds the byte layout of a Teplo3 archive record, as field names with their offsets, for
 * equipment type codes 374 and 375. The layout depends on the two-unit setting, the firmware
 * version setting and whether the hourly (1501) or daily (1500) archive is requested.
 * GetTeplo3ArchiveFieldsByVersion makes the layout, and GetTeplo3ArchiveFieldHeaders reduces it to
 * names. GetIntersectionOfArchiveFieldsByVersion matches those names against table fields, and
 * GetPositionByName returns one field's offset. Any other type code sets data.Error and yields an
 * empty layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{

	public class Teplo3Field
	{
		private const int EquipTypeCode375 = 375;
		private const int EquipTypeCode374 = 374;
		/// <summary>
		/// Only these two parameter numbers get the extended layouts. Any other parameter gets the
		/// base 12 fields, except from version 21 on, where it gets the hourly offsets.
		/// </summary>
		private const int ParamNumberHour = 1501;
		private const int ParamNumberDaily = 1500;

		/// <summary>
		/// Name and Position are read only by the static helpers below; Position is the byte offset
		/// of the field within a record.
		/// </summary>
		private string Name { get; }
		private int Position { get; }

		/// <summary>
		/// The name must not be null; the position is not checked.
		/// </summary>
		public Teplo3Field(string name, int position)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
			Position = position;
		}

		#region Static methods

		/// <summary>
		/// Получает список полей архива теплосчетчиков Теплосчетчики-3 в зависимости
		/// от версии прибора. Выдает все поля данных архива, которые поддерживаются
		/// данной версией прибора.
		/// </summary>
		/// <param name="data">Данные запроса на сервер.</param>
		/// <returns>Лист архива данных прибора.</returns>
		public static List<TableFieldInfo> GetIntersectionOfArchiveFieldsByVersion(ProcessRequestData data, IEnumerable<TableFieldInfo> fields)
		{
			// The result follows the header order, not the order of fields. Headers with no
			// matching field are skipped, and the first field with a given name wins. An unknown
			// type code gives an empty list.
			var intersectHeaders = new List<TableFieldInfo>();
			var teploFieldHeaders = GetTeplo3ArchiveFieldHeaders(data);
			if (teploFieldHeaders == null) return null;
			foreach (var header in teploFieldHeaders)
			{
				var field = fields.FirstOrDefault(f=>f.Name==header);
				if (field!=null) intersectHeaders.Add(field);
			}
			return intersectHeaders;
		}

		/// <summary>
		/// Получает массив, содержащий заголовки данных флешки в зависимости
		/// от версии вычислителя.
		/// </summary>
		/// <param name="data">Данные запроса.</param>
		/// <returns>Массив, содержащий названия полей вычислителя теплосчетчиков-3.</returns>
		public static string[] GetTeplo3ArchiveFieldHeaders(ProcessRequestData data)
		{
			var fields = GetTeplo3ArchiveFieldsByVersion(data);
			return GetAllNames(fields);
		}

		/// <summary>
		/// Получает массив полей с их смещением в пакете данных для вычислителя
		/// теплосчетчика-3 в зависимости от код группы и версии вычислителя.
		/// </summary>
		/// <param name="data">Данные запроса.</param>
		/// <returns>Массив полей.</returns>
		public static Teplo3Field[] GetTeplo3ArchiveFieldsByVersion(ProcessRequestData data)
		{
			var result = new Teplo3Field[0];

			// A nonzero Units1 puts P3 instead of T4 at offset 12, both in the layouts below
			// version 21 and for type 374.
			var twoUnits = data.EquipTask.Equip.EquipDef.Settings.Units1 != 0;

			if ((int)data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCode375)
			{
				// A missing or non-numeric Version parses as 0, which falls into the oldest band
				// below version 8; for example, "17" becomes 17.0 and lands in the 16 to 18 band.
				int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int version);
				var v = new Version(version, 0);

				// Below version 21 a 12-field base is extended per version band; from 21 on a
				// fixed 24-field layout is used.
				if (v<new Version(21,0))
				{
					// Температура Т1 (град.С)    
					if (twoUnits)
					{
						result = new[]
						{
							new Teplo3Field("T1", 0),
							new Teplo3Field("T2", 4),
							new Teplo3Field("T3", 8),
							new Teplo3Field("P3", 12),
							new Teplo3Field("P1", 16),
							new Teplo3Field("P2", 20),
							new Teplo3Field("M1", 24),
							new Teplo3Field("M2", 28),
							new Teplo3Field("M3", 32),
							new Teplo3Field("M4", 36),
							new Teplo3Field("Q1", 40),
							new Teplo3Field("Q2", 44),
						};
					}
					else
					{
						result = new[]
						{
							new Teplo3Field("T1", 0),
							new Teplo3Field("T2", 4),
							new Teplo3Field("T3", 8),
							new Teplo3Field("T4", 12),
							new Teplo3Field("P1", 16),
							new Teplo3Field("P2", 20),
							new Teplo3Field("M1", 24),
							new Teplo3Field("M2", 28),
							new Teplo3Field("M3", 32),
							new Teplo3Field("M4", 36),
							new Teplo3Field("Q1", 40),
							new Teplo3Field("Q2", 44),
						};
					}

					// The bands are half-open: [0,8), [8,16), [16,18) and [18,21); 0_0 is just 0
					// written with a digit separator.
					if (v < new Version(8, 0_0))
					{
						if (data.EquipTask.ReqParam.ParamNumber == ParamNumberHour)
						{
							return result;
						}
						else if (data.EquipTask.ReqParam.ParamNumber == ParamNumberDaily)
						{
							return result = result.Concat(new[]
							{
							new Teplo3Field("E1", 48),
							new Teplo3Field("Tотс_пит", 53),
						}).ToArray();
						}
					}
					else if (v >= new Version(8, 0_0) && v < new Version(16, 0_0))
					{
						if (data.EquipTask.ReqParam.ParamNumber == ParamNumberHour)
						{
							// From version 8 the hourly record gains Tотс_пит at offset 54.
							return result = result.Concat(new[]
						{
							new Teplo3Field("Tотс_пит", 54),
						}).ToArray();
						}
						else if (data.EquipTask.ReqParam.ParamNumber == ParamNumberDaily)
						{
							return result = result.Concat(new[]
						{
							new Teplo3Field("E1", 48),
							new Teplo3Field("Tотс_пит", 53),
						}).ToArray();
						}
					}
					else if (v >= new Version(16, 0_0) && v < new Version(18, 0_0))
					{
						if (data.EquipTask.ReqParam.ParamNumber == ParamNumberHour)
						{
							return result = result.Concat(new[]
						{
							new Teplo3Field("E1", 52),
							new Teplo3Field("E2", 53),
							new Teplo3Field("Tотс_пит", 54),
						}).ToArray();
						}
						else if (data.EquipTask.ReqParam.ParamNumber == ParamNumberDaily)
						{
							return result = result.Concat(new[]
						{
							new Teplo3Field("E1", 48),
							new Teplo3Field("Tотс_пит", 53),
							new Teplo3Field("E2", 55),
						}).ToArray();
						}
					}
					else if (v >= new Version(18, 0_0) && v < new Version(21, 0_0))
					{
						if (data.EquipTask.ReqParam.ParamNumber == ParamNumberHour)
						{
							// M5 and V5 share offset 56, so both names read the same bytes of the
							// record.
							return result = result.Concat(new[]
						  {
							new Teplo3Field("E1", 52),
							new Teplo3Field("E2", 53),
							new Teplo3Field("Tотс_пит", 54),
							new Teplo3Field("M5", 56),
							new Teplo3Field("V5", 56),
							new Teplo3Field("E3", 60),
						}).ToArray();
						}
						else if (data.EquipTask.ReqParam.ParamNumber == ParamNumberDaily)
						{
							return result = result.Concat(new[]
						{
							new Teplo3Field("E1", 48),
							new Teplo3Field("Tотс_пит", 53),
							new Teplo3Field("E2", 55),
							new Teplo3Field("E3", 56),
							new Teplo3Field("M5", 58),
							new Teplo3Field("V5", 58),
						}).ToArray();
						}
					}
				}
				else
				{
					// From version 21 the two-unit setting is ignored: T4 stays at 12 and P3 moves
					// to 78. Daily and other requests differ only in E1 through V5; for example,
					// E2 is at 55 in the daily archive and at 53 otherwise.
					result = new[] {
							new Teplo3Field("T1", 0),
							new Teplo3Field("T2", 4),
							new Teplo3Field("T3", 8),
							new Teplo3Field("T4", 12),
							new Teplo3Field("P1", 16),
							new Teplo3Field("P2", 20),
							new Teplo3Field("M1", 24),
							new Teplo3Field("M2", 28),
							new Teplo3Field("M3", 32),
							new Teplo3Field("M4", 36),
							new Teplo3Field("Q1", 40),
							new Teplo3Field("Q2", 44),
							new Teplo3Field("E1", data.EquipTask.ReqParam.ParamNumber==ParamNumberDaily?48:52),
							new Teplo3Field("Tотс_пит", data.EquipTask.ReqParam.ParamNumber==ParamNumberDaily?53:54),
							new Teplo3Field("E2", data.EquipTask.ReqParam.ParamNumber==ParamNumberDaily?55:53),
							new Teplo3Field("E3", data.EquipTask.ReqParam.ParamNumber==ParamNumberDaily?56:60),
							new Teplo3Field("M5", data.EquipTask.ReqParam.ParamNumber==ParamNumberDaily?58:56),
							new Teplo3Field("V5", data.EquipTask.ReqParam.ParamNumber==ParamNumberDaily?58:56),
							new Teplo3Field("V1", 62),
							new Teplo3Field("V2", 66),
							new Teplo3Field("V3", 70),
							new Teplo3Field("V4", 74),
							new Teplo3Field("P3", 78),
							new Teplo3Field("Vгвс", 82)
						};
					return result;
				}
			}
			else if ((int)data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCode374)
			{
				// Type 374 has no version split: hourly gets the base fields, and daily adds E1
				// and Tотс_пит.
				if (twoUnits)
				{
					result = new[]
					{
						new Teplo3Field("T1", 0),
						new Teplo3Field("T2", 4),
						new Teplo3Field("T3", 8),
						new Teplo3Field("P3", 12),
						new Teplo3Field("P1", 16),
						new Teplo3Field("P2", 20),
						new Teplo3Field("M1", 24),
						new Teplo3Field("M2", 28),
						new Teplo3Field("M3", 32),
						new Teplo3Field("M4", 36),
						new Teplo3Field("Q1", 40),
						new Teplo3Field("Q2", 44),
					};
				}
				else
				{
					result = new[]
					{
						new Teplo3Field("T1", 0),
						new Teplo3Field("T2", 4),
						new Teplo3Field("T3", 8),
						new Teplo3Field("T4", 12),
						new Teplo3Field("P1", 16),
						new Teplo3Field("P2", 20),
						new Teplo3Field("M1", 24),
						new Teplo3Field("M2", 28),
						new Teplo3Field("M3", 32),
						new Teplo3Field("M4", 36),
						new Teplo3Field("Q1", 40),
						new Teplo3Field("Q2", 44),
					};
				}

				if (data.EquipTask.ReqParam.ParamNumber == ParamNumberHour)
				{
					return result;
				}
				else if (data.EquipTask.ReqParam.ParamNumber == ParamNumberDaily)
				{
					return result = result.Concat(new[]
					{
							new Teplo3Field("E1", 48),
							new Teplo3Field("Tотс_пит", 53),
						}).ToArray();
				}
			}
			else
			{
				// The error is recorded on the request data, and callers get an empty layout, so
				// header lists and intersections come back empty.
				data.Error = ErrorEnum.InvalidEquipFirmwareVersion;
				return new Teplo3Field[0];
			}

			return result;
		}

		private static string[] GetAllNames(IEnumerable<Teplo3Field> fields)
		{
			return fields.Select(f => f.Name).ToArray();
		}

		/// <summary>
		/// Returns the offset of the first field with that name, or -1 when none matches; for
		/// example, "V5" in a version 18 hourly layout gives 56.
		/// </summary>
		public static int GetPositionByName(IEnumerable<Teplo3Field> fields, string name)
		{
			var field = fields.FirstOrDefault(f => f.Name == name);
			return field?.Position ?? -1;
		}

		#endregion Static methods
	}
}
