using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	//Form ArchiveViewer
	public partial class VspFormSymbolSchemeViewer : VspForm, ISubscriberToObject
	{        
        #region Архивный расчет

		public void UpdateArch()
		{
			// A negative archive type means the schema has no archive type, so nothing is
			// requested and the tables and graphs are not reloaded.
			if ((int)VspSymbolScheme.SymbolSchema.TypeArch < 0)
			{
				return;
			}

			try
			{
				PAMelvizaParamItem[] prmArch;

				var allPrmArch = new List<PAMelvizaParamItem>();
				SetStatus("Запрос...");
				VspSymbolScheme.dateTimeText.Select();
				FTimeLoad = 0;
				UnBlockControls();
				// The exact type is compared, so subclasses of SchemaItemGrph are not given the
				// period.
				var items = VspSymbolScheme.ItemsSchema.Where(it => it.GetType() == typeof(SchemaItemGrph)).ToArray();
				for (var i = 0; i < items.Length; i++)
				{
					((SchemaItemGrph)items[i]).StartTime = VspSymbolScheme.dateTimePickerHome.Value;
					((SchemaItemGrph)items[i]).EndTime = VspSymbolScheme.dateTimePickerEnd.Value;
				}

				items = VspSymbolScheme.ItemsSchema.Where(it => it.GetType() == typeof(SchemaItemTbl)).ToArray();
				for (var i = 0; i < items.Length; i++)
				{
					((SchemaItemTbl)items[i]).StartTime = VspSymbolScheme.dateTimePickerHome.Value;
					((SchemaItemTbl)items[i]).EndTime = VspSymbolScheme.dateTimePickerEnd.Value;
				}

				double? version = StringHelper.StringToDouble(VspSymbolScheme.SymbolSchema.SchemaVersion);
				if (ListEquipSchemes != null)
				{
					//структура запросов
					if (VspSymbolScheme.SymbolSchema.SumValue == false)
					{
						// Requests are built only when values are not summed. In summed mode this
						// method only reloads tables and graphs.
						for (int k = 0; k < ListEquipSchemes.Count; k++)
						{
							if (ListEquipSchemes[k].Itemlist != null)
							{
								if ((ListEquipSchemes[k].Itemlist.FirstOrDefault(it => it.TypeParam == VspSymbolScheme.SymbolSchema.TypeArch) != null))
								{
									if (ListEquipSchemes[k].Itemlist.FirstOrDefault(it => it.TypeParam == VspSymbolScheme.SymbolSchema.TypeArch).Params != null)
									{
										items = VspSymbolScheme.ItemsSchema.Where(it => it.GetType() == typeof(SchemaItemLabelValue) && ((SchemaItemLabelValue)it).TypeParamMelviza != ParamMelvizaTypeEnum.TypeCalc && it.EquipIdAsoi == ListEquipSchemes[k].EquipIdAsoi).ToArray();
										for (var j = 0; j < items.Length; j++)
										{
											// Schemas of version 1.2 or lower, and any U95
											// archive, match archive fields to labels by parameter
											// ID; all others match by name. For example, "1.1"
											// matches by ID and "1.3" by name. An unparsable
											// version gives null, so matching is by name unless
											// the archive is U95.
											if (
											  (version != null
											  && version <= 1.2)
#if PARAM_ARCH_TYPES
											  || VspSymbolScheme.SymbolSchema.TypeArch == ParamArchTypesEnum.TypeU95
#endif
											  )
											{
												prmArch = ListEquipSchemes[k].Itemlist.FirstOrDefault(
												it => it.TypeParam == VspSymbolScheme.SymbolSchema.TypeArch).Params.Where(p => p.ParamID == items[j].IDParam).ToArray();
											}
											else
											{
												prmArch = ListEquipSchemes[k].Itemlist.FirstOrDefault(
												it => it.TypeParam == VspSymbolScheme.SymbolSchema.TypeArch).Params.Where(p => p.ParamName == items[j].NameParam).ToArray();
											}
											// Fields from every device go into one list, and that
											// same list is sent with each device's request. A
											// parameter used by several labels is added once per
											// label.
											allPrmArch.AddRange(prmArch);
										}
									}
								}
							}
						}

						// With no matching archive fields, no device is queried.
						if (allPrmArch.Count > 0)
						{
							if (FListEquip.Count == 0)
								SetStatus("Нет приборов для запроса.");

							for (var i = 0; i < FListEquip.Count; i++)
							{
								// A device is queried only if at least one value label on the
								// schema belongs to it.
								items = VspSymbolScheme.ItemsSchema.Where(it => it.GetType() == typeof(SchemaItemLabelValue) && it.EquipIdAsoi == FListEquip[i]).ToArray();
								if (items.Length > 0)
								{
									// GetObjectByKey returns null when no device has this key;
									// that device is logged and skipped.
									var equipAsoi = Session.GetObjectByKey<DbEquip>(FListEquip[i]);
									if (equipAsoi == null)
									{
										VspSymbolScheme.InsertLogMessage("Ошибка описания прибора");
										continue;
									}
									VspSymbolScheme.InsertLogMessage(equipAsoi.FullName + ". Запрос данных");
									var outputStr = SymbolSchemeArchInfo.GetArchEquip(new SymbolSchemeArchInfo.Input()
									{
										Session = Session,
										DataSession = DataSession,
										IDEquip = FListEquip[i],
										Filds = allPrmArch,
										TypeArch = (int)VspSymbolScheme.SymbolSchema.TypeArch,
										DateHome = VspSymbolScheme.DateHomeArch,
										DateEnd = VspSymbolScheme.DateEndArch
									});
									// Values reach the schema only for a device whose request
									// succeeded; a failed device is logged and the next one is
									// tried.
									if (outputStr.Error == ArchErrorEnum.NoError)
									{
										VspSymbolScheme.InsertLogMessage(equipAsoi.FullName + ". Данные получены");
										GetPrmListArch(true, FListEquip[i], -1,
										VspSymbolScheme.ItemsSchema, outputStr.Values, outputStr.Units, outputStr.Error, outputStr.ex);
									}
									else
									{
										VspSymbolScheme.InsertLogMessage(equipAsoi.FullName + ". " + outputStr.Error.GetDescription());
									}
								}
							}
						}
					}

					// Tables and graphs reload after the label values are filled, and this happens
					// in summed mode too.
					items = VspSymbolScheme.ItemsSchema.Where(it => it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph)).ToArray();
					for (var i = 0; i < items.Length; i++)
					{
						if (items[i].GetType() == typeof(SchemaItemTbl))
							((SchemaItemTbl)items[i]).Tbl_LoadRealArchData();
						if (items[i].GetType() == typeof(SchemaItemGrph))
							((SchemaItemGrph)items[i]).Grph_LoadRealArchData();
					}
					SetStatus("Данные обработаны");
				}
				else
				{
					// ListEquipSchemes is null, so nothing can be requested.
					SetStatus("Нет параметров для запроса.");
				}
			}
			catch (Exception ex)
			{
				VspSymbolScheme.InsertLogMessage(ex.Message);
				SetStatus("Ошибка обработки данных");
			}

		}

		public void GetPrmListArch(bool errEnable, int idEquipAsoi, int idEquipAssignScheme, List<SchemaItem> fItems,
			List<StructLabelArchValue> listValue, List<StructLabelArchUnits> listUnits, ArchErrorEnum Error, Exception ex)
		{
			string fullName;
			EquipArchFieldsInfo[] EquipArchFieldsInfo = null;
			EquipArchFieldsInfo = SymbolSchemeArchInfo.GetEquipArchFieldsInfo(Session, idEquipAsoi)?.ToArray();
			// Reset before the device lookup, so an unknown device leaves both at -1 and the
			// buttons unchanged.
			FArchPoint = -1;
			FMaxArchPoint = -1;

			DbEquip equip = Session.GetObjectByKey<DbEquip>(idEquipAsoi);
			if (equip == null)
			{
				SetStatus("Ошибка описания прибора");
				VspSymbolScheme.InsertLogMessage("Ошибка описания прибора");
				return;
			}
			fullName = equip.FullName;
			try
			{
				// Points to the last record; an empty list gives -1.
				FArchPoint = listValue.Count - 1;
				FMaxArchPoint = listValue.Count - 1;
				ButPrev1.Enabled = true;
				ButNext1.Enabled = true;
				var elem = new StructLabelValue();
				SortedList<DateTime, DateTime> dtArchTime = new SortedList<DateTime, DateTime>();
				SchemaItem[] items;

				if (VspSymbolScheme.SymbolSchema.SumValue)
				{
					// Items are ordered by descending IDParam, so items with a negative ID and no
					// name come after all items with a non-negative ID. Their placeholder rows
					// (the else branch below) then use the times already collected in dtArchTime.
					// All four selected types must be SchemaItemLabel, or this cast throws into
					// the catch below.
					items = fItems.Where(it => it.TypeParamMelviza != ParamMelvizaTypeEnum.TypeCalc &&
							(it.GetType() == typeof(SchemaItemLabelValue) ||
							it.GetType() == typeof(SchemaItemButValue) ||
							it.GetType() == typeof(SchemaItemPictValue) ||
							it.GetType() == typeof(SchemaItemGrphObjValue))
							).OrderByDescending(it => ((SchemaItemLabel)it).IDParam).ToArray();
				}
				else
				{
					items = fItems.Where(it => (it.TypeParamMelviza != ParamMelvizaTypeEnum.TypeCalc &&
							(it.GetType() == typeof(SchemaItemLabelValue) ||
							it.GetType() == typeof(SchemaItemButValue) ||
							it.GetType() == typeof(SchemaItemPictValue) ||
							it.GetType() == typeof(SchemaItemGrphObjValue))
							) && it.EquipIdAsoi == idEquipAsoi
							).OrderByDescending(it => ((SchemaItemLabel)it).IDParam).ToArray();
				}

				for (var i = 0; i < items.Length; i++)
					if (items[i].IDParam >= 0 || !StringHelper.IsNullOrWhiteSpace(items[i].NameParam))
					{
						// Index j ties a unit to column j of each ValueArch row. A unit matches by
						// ID only when values are not summed, by name in any mode, or by archive
						// field ID when summed.
						for (var j = 0; j < listUnits.Count; j++)
							if (((VspSymbolScheme.SymbolSchema.SumValue == false && listUnits[j].idParam == items[i].IDParam)
								||
								(
								(listUnits[j].nameParam == items[i].NameParam)
								||
								(VspSymbolScheme.SymbolSchema.SumValue == true && EquipArchFieldsInfo.Length > 0 && listUnits[j].idParam == EquipArchFieldsInfo[0].IDArchiveField))
								))
							{
								if (listUnits[j].Error == ArchErrorEnum.NoError)
								{
									if (items[i].GetType() == typeof(SchemaItemLabelValue))
									{
										// In summed mode the list is not cleared, so entries from
										// several devices build up on the same item.
										if (VspSymbolScheme.SymbolSchema.SumValue == false)
											((SchemaItemLabelValue)items[i]).StructArchLabelValue.Clear();

										// Records are walked from last to first, so the stored
										// list is in reverse order. The last SetValue leaves the
										// item showing record 0. With 3 records, k runs 2, 1, 0.
										for (var k = listValue.Count - 1; k >= 0; k--)
										{
											((SchemaItemLabelValue)items[i]).SetValue(SchemaItemSetValueType.IdValue,
											 listValue[k].ValueArch[j],
											 listUnits[j].unit, false);

											elem.idItem = items[i].IDItem;
											elem.idParam = items[i].IDParam;
											elem.nameParam = items[i].NameParam;
											if (VspSymbolScheme.SymbolSchema.SumValue == true)
												elem.idEquipAsoi = idEquipAssignScheme;
											else
												elem.idEquipAsoi = items[i].EquipIdAsoi;
											elem.timeVal = listValue[k].dtTm;
											elem.value = ((SchemaItemLabelValue)items[i]).TextValue;
											elem.unit = listUnits[j].unit;
											elem.separator = ((SchemaItemLabelValue)items[i]).Separator;
											elem.statusVal = ((SchemaItemLabelValue)items[i]).ItemStatus;
											elem.fullEquipName = fullName;

											// SortedList.Add throws on a duplicate key, so each
											// time stamp is added once and kept in ascending
											// order.
											if (dtArchTime.ContainsKey(listValue[k].dtTm) == false)
												dtArchTime.Add(listValue[k].dtTm, listValue[k].dtTm);

											((SchemaItemLabelValue)items[i]).StructArchLabelValue.Add(elem);
										}
										// Only the first unit that matches is used for an item;
										// the other units are not checked.
										break;
									}
									if (items[i].GetType() == typeof(SchemaItemButValue))
									{
										if (VspSymbolScheme.SymbolSchema.SumValue == false)
											((SchemaItemButValue)items[i]).StructArchLabelValue.Clear();

										for (var k = listValue.Count - 1; k >= 0; k--)
										{
											((SchemaItemButValue)items[i]).SetValue(SchemaItemSetValueType.IdValue,
											listValue[k].ValueArch[j],
											listUnits[j].unit, false);

											elem.idItem = items[i].IDItem;
											elem.idParam = items[i].IDParam;
											elem.nameParam = items[i].NameParam;
											if (VspSymbolScheme.SymbolSchema.SumValue == true)
												elem.idEquipAsoi = idEquipAssignScheme;
											else
												elem.idEquipAsoi = items[i].EquipIdAsoi;

											elem.timeVal = listValue[k].dtTm;
											elem.value = ((SchemaItemButValue)items[i]).TextValue;
											elem.unit = listUnits[j].unit;
											elem.statusVal = ((SchemaItemButValue)items[i]).ItemStatus;
											elem.fullEquipName = fullName;

											if (dtArchTime.ContainsKey(listValue[k].dtTm) == false)
												dtArchTime.Add(listValue[k].dtTm, listValue[k].dtTm);

											((SchemaItemButValue)items[i]).StructArchLabelValue.Add(elem);
										}
										break;
									}
									if (items[i].GetType() == typeof(SchemaItemPictValue))
									{
										if (VspSymbolScheme.SymbolSchema.SumValue == false)
											((SchemaItemPictValue)items[i]).StructArchLabelValue.Clear();

										for (var k = listValue.Count - 1; k >= 0; k--)
										{
											((SchemaItemPictValue)items[i]).SetValue(SchemaItemSetValueType.IdValue,
											listValue[k].ValueArch[j],
											listUnits[j].unit, false);

											elem.idItem = items[i].IDItem;
											elem.idParam = items[i].IDParam;
											elem.nameParam = items[i].NameParam;
											if (VspSymbolScheme.SymbolSchema.SumValue == true)
												elem.idEquipAsoi = idEquipAssignScheme;
											else
												elem.idEquipAsoi = items[i].EquipIdAsoi;

											elem.timeVal = listValue[k].dtTm;
											elem.value = ((SchemaItemPictValue)items[i]).TextValue;
											elem.unit = listUnits[j].unit;
											elem.statusVal = ((SchemaItemPictValue)items[i]).ItemStatus;
											elem.fullEquipName = fullName;

											if (dtArchTime.ContainsKey(listValue[k].dtTm) == false)
												dtArchTime.Add(listValue[k].dtTm, listValue[k].dtTm);

											((SchemaItemPictValue)items[i]).StructArchLabelValue.Add(elem);
										}
										break;
									}
									if (items[i].GetType() == typeof(SchemaItemGrphObjValue))
									{
										if (VspSymbolScheme.SymbolSchema.SumValue == false)
											((SchemaItemGrphObjValue)items[i]).StructArchLabelValue.Clear();

										for (var k = listValue.Count - 1; k >= 0; k--)
										{
											((SchemaItemGrphObjValue)items[i]).SetValue(SchemaItemSetValueType.IdValue,
											listValue[k].ValueArch[j],
											listUnits[j].unit, false);

											elem.idItem = items[i].IDItem;
											elem.idParam = items[i].IDParam;
											elem.nameParam = items[i].NameParam;
											if (VspSymbolScheme.SymbolSchema.SumValue == true)
												elem.idEquipAsoi = idEquipAssignScheme;
											else
												elem.idEquipAsoi = items[i].EquipIdAsoi;

											elem.timeVal = listValue[k].dtTm;
											elem.value = ((SchemaItemGrphObjValue)items[i]).TextValue;
											elem.unit = listUnits[j].unit;
											elem.statusVal = ((SchemaItemGrphObjValue)items[i]).ItemStatus;
											elem.fullEquipName = fullName;

											if (dtArchTime.ContainsKey(listValue[k].dtTm) == false)
												dtArchTime.Add(listValue[k].dtTm, listValue[k].dtTm);

											((SchemaItemGrphObjValue)items[i]).StructArchLabelValue.Add(elem);
										}
										break;
									}
									break;
								}
								else
								{
									VspSymbolScheme.InsertLogMessage(equip.FullName + ". Ошибка запроса параметра: " + ((SchemaItemLabel)items[i]).DefaultText + " " + listUnits[j].Error.GetDescription());
									// The failed item is removed from fItems so SetItemsValue
									// never receives it. The loop is unaffected because it walks
									// the separate items array.
									fItems.Remove(items[i]);
								}
								break;
							}
					}
					else
					{
						// Only value labels get placeholder rows. A button, picture or graphic
						// object with no parameter is left as it is.
						if (items[i].GetType() == typeof(SchemaItemLabelValue))
						{
							if (VspSymbolScheme.SymbolSchema.SumValue == false)
								((SchemaItemLabelValue)items[i]).StructArchLabelValue.Clear();

							// One row per collected time stamp, each holding the label's start
							// value. If no earlier item added times, no rows are added.
							for (var j = 0; j < dtArchTime.Count; j++)
							{
								((SchemaItemLabelValue)items[i]).SetValue(SchemaItemSetValueType.IdValue,
									((SchemaItemLabelValue)items[i]).StartValue,
									((SchemaItemLabelValue)items[i]).Unit, true);

								elem.idItem = items[i].IDItem;
								elem.idParam = items[i].IDParam;
								if (VspSymbolScheme.SymbolSchema.SumValue == true)
									elem.idEquipAsoi = idEquipAssignScheme;
								else
									elem.idEquipAsoi = items[i].EquipIdAsoi;
								elem.timeVal = dtArchTime[dtArchTime.Keys[j]];
								elem.value = ((SchemaItemLabelValue)items[i]).TextValue;
								elem.unit = ((SchemaItemLabelValue)items[i]).Unit;
								elem.separator = ((SchemaItemLabelValue)items[i]).Separator;
								elem.statusVal = ((SchemaItemLabelValue)items[i]).ItemStatus;
								elem.fullEquipName = fullName;
								((SchemaItemLabelValue)items[i]).StructArchLabelValue.Add(elem);
							}
						}
					}

				// When errEnable is false, values are stored on the items but not shown, and the
				// status is left unchanged.
				if (errEnable == true)
				{
					// The error is checked only after the items are filled. On error the
					// navigation buttons are disabled and SetItemsValue is skipped.
					if (Error != ArchErrorEnum.NoError)
					{
						ButPrev1.Enabled = false;
						ButNext1.Enabled = false;
						SetStatus(Error.GetDescription());
						VspSymbolScheme.InsertLogMessage("Ошибка запроса: " + equip.FullName + ". " + Error.GetDescription());
						if (ex != null)
						{
							VspSymbolScheme.InsertLogMessage("Exception: " + ex.Message);
						}
						return;
					}
					SetItemsValue(fItems);
					SetStatus("Данные обработаны");
					VspSymbolScheme.InsertLogMessage(equip.FullName + ". Данные обработаны.");
                }
			}
			catch (Exception e)
			{
				VspSymbolScheme.InsertLogMessage(e.Message);
				SetStatus("Ошибка обработки данных");
				VspSymbolScheme.InsertLogMessage(equip.FullName + ". Ошибка обработки данных");
			}
		}
		#endregion
	}
}
