/*
 * Validates the registered equipment type descriptions in EquipTypeMakers on request, and maps an
 * equipment type code to the Guid attached to its enum field. InitDefines runs several passes over
 * every maker: declared capabilities against settings and tables, Guid uniqueness across codes,
 * table field names and data types, MakeDelta integrator maximums, duplicate field names per
 * table, and status-word parameter settings. The first two passes throw at the first problem
 * found. The later passes collect offending entries into lists and throw a single exception if any
 * list is non-empty. GetGuid reads a VspGuidAttribute through reflection and returns Guid.Empty
 * when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ObvaTo.Data
{
	/// <summary>
	/// Вспомогательный класс для работы с приборами<br/>
	/// Заполнение словаря поддерживаемых типов приборов и методы свойств <see cref="EquipType"/>
	/// </summary>
	public static partial class EquipTypeHelper
	{
		#region InitDefines

		/// <summary>
		/// Проверка описания поддерживаемых типов приборов
		/// </summary>
		/// <param name="check">Нужно ли выполнить проверку</param>
		/// <remarks>
		/// Если параметр <paramref name="check"/> равен false, проверка не выполняется<br/>
		/// В случае ошибок создается исключение
		/// </remarks>
		public static void InitDefines(bool check)
		{
			// With check false nothing is inspected, so this method cannot throw.
			if (!check)
				return;

			// Each list pairs the owning equipment type with a text describing the offending item;
			// the lists are only counted at the end, so their contents are not part of the thrown
			// message.
			List<Tuple<EquipTypeInfo, string>> BadFieldNames;
			List<Tuple<EquipTypeInfo, string>> BadFieldNamesRanges;
			List<Tuple<EquipTypeInfo, string>> BadTimeFields;
			List<Tuple<EquipTypeInfo, string>> BadStatusWordParamsSettings;

			//
			// проверка заданных возможностей прибора
			//
			foreach (EquipTypeInfoMaker maker in EquipTypeMakers.Values)
			{
				// Makers whose settings State equals the default value are skipped by the
				// capability check.
				if (maker.Settings.State != default)
				{
					bool capabilityMissing = false;

					// A type that declares Capability None is accepted without comparison.
					// Otherwise the implied capabilities are built: Params if any setting carries
					// the Equip purpose flag, and Archives if the type has at least one table.
					if (maker.EquipTypeInfo.Capability != EquipTypeCapabilityEnum.None)
					{
						EquipTypeCapabilityEnum capability = EquipTypeCapabilityEnum.None;

						if (maker.EquipTypeInfo.EquipSettings.Any(e => e.Purpose.HasFlag(EquipSettingParamPurposeEnum.Equip)))
							capability |= EquipTypeCapabilityEnum.Params;

						if (maker.EquipTypeInfo.Tables.Count > 0)
							capability |= EquipTypeCapabilityEnum.Archives;

						// Each flag returned for the implied set must also be declared. Example:
						// tables plus Equip-purpose settings imply Params and Archives, so a type
						// declaring only Params is missing Archives and the loop stops there.
						foreach (EquipTypeCapabilityEnum flag in VspCommonHelper.GetEnumUsedFlagValues<EquipTypeCapabilityEnum>(capability))
						{
							if (!maker.EquipTypeInfo.Capability.HasFlag(flag))
							{
								capabilityMissing = true;
								break;
							}
						}
					}

					if (capabilityMissing)
						throw new InvalidOperationException($"Не заданы настройки возможностей прибора - {maker.Settings.Name}");
				}
			}

			//
			// проверка уникальности Guid типов приборов
			//
			foreach (EquipTypeInfo eti in EquipTypeMakers.Values.Select(c => c.EquipTypeInfo))
			{
				// Each type is compared with every other one; a pair with different Code but equal
				// Guid throws, naming the type currently being checked. Entries that share a Code
				// are not compared with each other.
				if (EquipTypeMakers.Values.Select(c => c.EquipTypeInfo).Any(c => c.Code != eti.Code && c.Guid == eti.Guid))
					throw new InvalidOperationException($"Обнаружен дубликат Guid у типа прибора - {eti.Name}");
			}

			//
			// названия полей проверяются на недопустимые символы
			// поля с единицами измерения и StorePresent проверяются на тип данных
			// интеграторы проверяются на допустимое максимальное значение
			// названия полей проверяются на уникальность
			//

			ISet<char> badChars = new HashSet<char>(new char[] { '.', ' ', '-', '+', '/', '\\', '[', ']', '{', '}' });

			BadFieldNames = new List<Tuple<EquipTypeInfo, string>>();
			BadFieldNamesRanges = new List<Tuple<EquipTypeInfo, string>>();
			BadTimeFields = new List<Tuple<EquipTypeInfo, string>>();

			foreach (EquipTypeInfo eti in EquipTypeMakers.Values.Select(c => c.EquipTypeInfo))
			{
				foreach (TableInfo ti in eti.Tables.Values)
				{
					foreach (TableFieldInfo fi in ti.Fields)
					{
						// A name containing any listed character is recorded, and the data type
						// check for that field is skipped.
						if (fi.Name.Any(c => badChars.Contains(c)))
						{
							BadFieldNames.Add(new Tuple<EquipTypeInfo, string>(eti, fi.Name));
							continue;
						}

						// A field with a measure unit group must either have no StorePresent or
						// store Double or None; any other stored type is recorded in the same list
						// as bad names.
						if (fi.Settings?.MeasureUnit?.Group != null && fi.StorePresent != null && fi.StorePresent.DataType != TableFieldDataType.None && fi.StorePresent.DataType != TableFieldDataType.Double)
							BadFieldNames.Add(new Tuple<EquipTypeInfo, string>(eti, fi.Name));
					}
					
					foreach (TableIntegrator iti in ti.Integrators)
					{
						// Only MakeDelta integrators have their maximum checked, and the listed
						// codes skip to the next integrator without any check.
						if (iti.Type == TableIntegratorTypeEnum.MakeDelta)
						{
							switch (eti.Code)
							{
								case EquipTypeCodeEnum.Galleza_MR_URSV_02X:
								case EquipTypeCodeEnum.Galleza_MR_URSV_02X_2L:
								case EquipTypeCodeEnum.Galleza_MR_URSV_04X:
								case EquipTypeCodeEnum.Pch3Art:
								case EquipTypeCodeEnum.ApzTs11:
								case EquipTypeCodeEnum.Mayak302Art:
								case EquipTypeCodeEnum.SA_94_1:
								case EquipTypeCodeEnum.SA_94_2:
								case EquipTypeCodeEnum.SA_94_2M:
								case EquipTypeCodeEnum.SA_94_3:
								case EquipTypeCodeEnum.MKTS_SB_04:
								case EquipTypeCodeEnum.MKTS_SB_05:
								case EquipTypeCodeEnum.ADI:
								case EquipTypeCodeEnum.Akron_01:
								case EquipTypeCodeEnum.Magika:
								case EquipTypeCodeEnum.Echo_R_02:
								case EquipTypeCodeEnum.Echo_R_03_1:
								case EquipTypeCodeEnum.Akron_02_2:
								case EquipTypeCodeEnum.VTE_1_K12M:
								case EquipTypeCodeEnum.VTE_1_P14XM_236:
								case EquipTypeCodeEnum.VTE_2_P14XM_238:
								case EquipTypeCodeEnum.VTE_1_K3_227:
								case EquipTypeCodeEnum.VTE_2_P15XM_239:
								case EquipTypeCodeEnum.VTE_1_P15XM_237:
								case EquipTypeCodeEnum.VTE_1_P14XM_234:
								case EquipTypeCodeEnum.VTE_1_P15XM_235:
								case EquipTypeCodeEnum.VTE_1_P14X_229:
								case EquipTypeCodeEnum.Echo_R_03_2:
								case EquipTypeCodeEnum.Echo_As_01:
								case EquipTypeCodeEnum.Echo_R_03_3:
								case EquipTypeCodeEnum.Akron_02_1:
								case EquipTypeCodeEnum.Akron_02_3:
								case EquipTypeCodeEnum.UVP_280:
								case EquipTypeCodeEnum.Piterflow_RS:
								case EquipTypeCodeEnum.Piterflow_K:
								case EquipTypeCodeEnum.Piterflow_T1:
								case EquipTypeCodeEnum.Piterflow_T3:
								case EquipTypeCodeEnum.Piterflow_SV:
								case EquipTypeCodeEnum.SKM_2_V2:
								case EquipTypeCodeEnum.UVR_011:
								// Their counters are defined without a rollover limit (float.MaxValue, no rollover).
								case EquipTypeCodeEnum.KM_5_6_I:
								case EquipTypeCodeEnum.MICONT_186:
								case EquipTypeCodeEnum.MAP110_MAP110M_2_KEDR:
								case EquipTypeCodeEnum.MAP110_MAP110M_KEDR:
								case EquipTypeCodeEnum.STREAMLUX_SLS_720F:
								case EquipTypeCodeEnum.SA_94_3A:
								case EquipTypeCodeEnum.Esco_Terra_M:
								case EquipTypeCodeEnum.MAP50A_KEDR:
								case EquipTypeCodeEnum.MAP110M_BOCSH_TIPSE_KEDR:
								// 7КТ counters are floats and pass float.MaxValue (no rollover).
								case EquipTypeCodeEnum.SevenKT_240:
								case EquipTypeCodeEnum.SevenKT_442:
								case EquipTypeCodeEnum.SevenKT_444:
								case EquipTypeCodeEnum.SevenKT_442_old:
									continue;
							}

							double dMax;
							// The value of MaxValue is matched by its runtime type: either a
							// double limit or a TypeCode.
							switch (iti.MaxValue!.Value)
							{
								case double v:
									dMax = v;
									// A limit equal to zero or to the maximum of a listed integer
									// or floating type is rejected. For example, 65535 equals
									// UInt16.MaxValue and is recorded, while 99999 passes the
									// numeric comparisons.
									if (dMax == byte.MaxValue ||
										dMax == UInt16.MaxValue ||
										dMax == Int16.MaxValue ||
										dMax == UInt32.MaxValue ||
										dMax == Int32.MaxValue ||
										dMax == UInt64.MaxValue ||
										dMax == Int64.MaxValue ||
										iti.ToString().EndsWith("9") ||
										dMax == 0 ||
										dMax == Single.MaxValue ||
										dMax == Double.MaxValue)
									{
										// The entry text joins ParamId, the delta field name and
										// the limit with colons.
										BadFieldNamesRanges.Add(new Tuple<EquipTypeInfo, string>(eti, $"{ti.ParamId}:{iti.DeltaField.Name}:{iti.MaxValue!}"));

										continue;
									}
									break;
								// A TypeCode limit is accepted only for UInt64; any other type
								// code is recorded.
								case TypeCode v:
									if (v == TypeCode.UInt64)
										continue;

									BadFieldNamesRanges.Add(new Tuple<EquipTypeInfo, string>(eti, $"{ti.ParamId}:{iti.DeltaField.Name}:{iti.MaxValue!}"));

									continue;
							}

						}
					}
					
					// Names are grouped ignoring case, so Flow and FLOW in one table count as
					// duplicates; each such name is recorded once per table.
					foreach (string ai in ti.Fields
										  .GroupBy(fields => fields.Name, StringComparer.OrdinalIgnoreCase)
										  .Where(grp => grp.Count() > 1)
										  .Select(grp => grp.Key))
					{
						BadTimeFields.Add(new Tuple<EquipTypeInfo, string>(eti, ai));
					}
				}
			}

			//
			// проверка попарного использования полей StatusWord и связанных с ними полей EventGroup и StoreCurrent
			//
			BadStatusWordParamsSettings = new List<Tuple<EquipTypeInfo, string>>();
			foreach (EquipTypeInfo eti in EquipTypeMakers.Values.Select(c => c.EquipTypeInfo))
			{
				foreach (MeasureParam mp in eti.GetMeasureParams())
				{
					// Only parameters bound to a non-zero equipment parameter id that have a
					// status-word common parameter are checked.
					if (mp.EquipTypeParamId.HasValue && mp.EquipTypeParamId != 0)
					{
						if (mp.CommonParams.Any(c => c.IsStatusWord()))
						{
							// Such a parameter passes only when its current status-word format is
							// known and both StoreCurrent and EventGroup are set; otherwise its
							// name is recorded.
							if (mp.StatusWordFormatCurrent != StatusWordFormatEnum.Unknown)
							{
								if (mp.StoreCurrent != null && mp.EventGroup != null)
								{
									continue;
								}
							}

							BadStatusWordParamsSettings.Add(new Tuple<EquipTypeInfo, string>(eti, mp.Name));
						}
					}
				}

			}

			// Every collecting pass finishes before this check, so one exception covers all
			// recorded problems.
			if (BadFieldNames.Count > 0 || BadFieldNamesRanges.Count > 0 || BadTimeFields.Count > 0 || BadStatusWordParamsSettings.Count > 0)
			{
				throw new InvalidOperationException($"Обнаружены некорректно настроенные поля/параметры");
			}
		}
		#endregion

		#region static EquipType

		/// <summary>
		/// Возвращает Guid типа прибора
		/// </summary>
		/// <param name="equipTypeCode">Код типа прибора</param>
		public static Guid GetGuid(EquipTypeCodeEnum equipTypeCode)
		{
			Guid result = Guid.Empty;
			System.Reflection.FieldInfo fieldInfo;

			// The value's name is used to look up its public field; a value with no single named
			// member finds no field, and the result stays Guid.Empty.
			fieldInfo = equipTypeCode.GetType().GetField(equipTypeCode.ToString());
			if (fieldInfo != null)
			{
				// Only attributes declared directly on the field are read, and the first
				// VspGuidAttribute found supplies the Guid.
				VspGuidAttribute vspGuidAttribute =
					fieldInfo.GetCustomAttributes(typeof(VspGuidAttribute), false).Cast<VspGuidAttribute>().
						FirstOrDefault();
				if (vspGuidAttribute != null)
					result = vspGuidAttribute.Guid;
			}

			return result;
		}
		#endregion
	}
}
