/*
 * Builds the column layout of a data table for this equipment type. The table's ParamId picks one
 * switch branch, and that branch appends columns to args.Fields or passes them to
 * args.DefineMakeTotal or args.DefineMakeDelta. Every branch starts with a DateTime column named
 * Time. Most branches then add a single value column; the ids 125617, 125619 and 125621 instead
 * get the full set of general, per-channel (01 to 16) and п-suffixed (1 to 8) columns, built in a
 * loop. Each case body serves exactly three ids. Wherever MeasureParams is read, the column name
 * doubles as its key, so a name and its lookup must change together.
 */
using System;

namespace ObvaTo.Data
{
	public sealed partial class EquipTypeInfo_SPT963 : EquipTypeInfoSpData3
	{
		/// <summary>
		/// Runs once per table definition request, using args supplied by the caller. It reads only
		/// args.Table.ParamId from its input. It writes only through args: the Fields collection
		/// and the DefineMakeTotal and DefineMakeDelta helpers. Along the way it reads the
		/// inherited MeasureParams lookup and ZeroValue_Int32. It returns nothing; the result is
		/// whatever has been added to args by the time it exits. An id that no case lists leaves
		/// args exactly as it arrived.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// Dispatch is on the exact numeric id, and there is no default label, so unknown ids
			// fall out of the switch with no columns added. C# rejects a switch that has the same
			// constant on two case labels. Every id therefore maps to exactly one layout, and
			// adding an id that already appears elsewhere is a compile error rather than a silent
			// override. Stacked labels with no statements between them share the body below them,
			// which is how three ids get one layout.
			switch (args.Table.ParamId)
			{
				// The first six groups, ids 124596 through 124613, use consecutive ids, three per
				// group. Each yields Time plus one non-channel column, in this order: Тхв, Рхв,
				// Рб, Тнв, tэп, tи. For example, 124600 falls in the second group and gets Time
				// and Рхв.
				case 124596:
				case 124597:
				case 124598:
					// Time is always added first, with an explicit DateTime data type, while every
					// value column uses TableFieldDataType.Double. It is the only column in this
					// method built from neither a unit nor a MeasureParams entry. Each branch
					// repeats this line rather than sharing it, so a change to the Time column has
					// to be made in every case to keep tables consistent.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// This overload takes the MeasureParams entry, the column name and a fixed
						// MeasureUnitTypeEnum unit, here Celsius. The same string appears as both
						// the indexer key and the column name, so changing only one makes the
						// column name and its parameter lookup disagree. The bare braces around
						// this call are an empty scope with no locals and have no effect at run
						// time; the same holds for every such block in this method.
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}

					break;
				// Рхв for ids 124599 to 124601. The shape is identical to the Тхв branch except
				// for the unit argument.
				case 124599:
				case 124600:
				case 124601:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// Pressure is passed as a MeasureUnitGroupTypeEnum group rather than a
						// single MeasureUnitTypeEnum unit, which selects a different
						// TableFieldInfo constructor overload from the Celsius columns. Every
						// pressure column in this method (Рхв, Рб and each Pт) and every thermal
						// energy column uses the group form. Temperatures, hours, tons and cubic
						// meters use fixed units.
						args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}

					break;
				// Рб for ids 124602 to 124604. Apart from the name, this body matches the Рхв one,
				// including the Pressure unit group, so both columns carry the same group.
				case 124602:
				case 124603:
				case 124604:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				// Тнв for ids 124605 to 124607, a Celsius column like Тхв. This is the last of the
				// four plain value columns that the combined branch also lists, in the same order:
				// Тхв, Рхв, Рб, Тнв.
				case 124605:
				case 124606:
				case 124607:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}

					break;
				// tэп for ids 124608 to 124610. Unlike the four groups above, its value column
				// goes through args.DefineMakeTotal instead of being added directly to Fields.
				case 124608:
				case 124609:
				case 124610:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// This TableFieldInfo is built from the name and an Hour unit only, with
						// no MeasureParams lookup. The combined branch builds its tэп column with
						// MeasureParams["tэп"]. The two tэп definitions therefore differ in
						// whether a parameter entry is attached.
						args.DefineMakeTotal(new TableFieldInfo("tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				// tи for ids 124611 to 124613. It is also an hour total through DefineMakeTotal,
				// but here it is built with its MeasureParams entry, as in the combined branch.
				case 124611:
				case 124612:
				case 124613:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// Same three-argument form as the combined branch, so both definitions of
						// tи pass identical arguments.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				// The ids 125617, 125619 and 125621 step by two, while every other group steps by
				// one, eight or sixteen. This is also the only branch that defines more than one
				// value column. Every column name used here also has its own single-column branch
				// elsewhere in the switch, so the two kinds of layout share all their names.
				case 125617:
				case 125619:
				case 125621:
					// Time again comes first, ahead of the two hour totals, so within this table
					// it precedes all 238 other definitions.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// Both hour totals, tи and then tэп, are requested before any current
						// value column. The order of the DefineMakeTotal, DefineMakeDelta and
						// Fields.Add calls in this branch is the order in which the table is
						// described to args.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					{
						// Here tэп is looked up in MeasureParams, just as tи is. The single-column
						// tэп branch builds the same name from its unit alone.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tэп"], "tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					{
						// The four plain columns follow in the same order and with the same units
						// as their single-column branches (ids 124596 to 124607). This branch
						// therefore reproduces those four layouts without their separate Time
						// columns.
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}

					// One pass runs for each channel index i from 1 to 16 inclusive. Each pass
					// defines ten columns for that channel, and passes 1 to 8 define nine more,
					// giving 16 × 10 + 8 × 9 = 232 definitions from the loop. Columns for one
					// index are contiguous. All of channel 01's entries, including its п entries,
					// are requested before any of channel 02's, rather than all temperatures
					// first.
					for (int i = 1; i <= 16; i++)
					{
						{
							// i.ToString("00") pads to two digits, so i = 3 gives "Тт03" and i =
							// 16 gives "Тт16". This matches the literal keys, such as "Тт03", used
							// in the single-column branches. The padded string is built twice,
							// once for the MeasureParams key and once for the column name, and the
							// two must stay identical.
							args.Fields.Add(new TableFieldInfo(MeasureParams["Тт" + i.ToString("00")], "Тт" + i.ToString("00"), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						}

						{
							// Pт uses the Pressure unit group like Рхв and Рб. For i = 12, the key
							// and the column name are both "Pт12".
							args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + i.ToString("00")], "Pт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						}

						{
							// Д1т and Д2т columns carry only a name and a Double type, with no
							// MeasureParams entry and no unit. Their single-column branches build
							// them the same way.
							args.Fields.Add(new TableFieldInfo("Д1т" + i.ToString("00"), TableFieldDataType.Double));
						}

						{
							args.Fields.Add(new TableFieldInfo("Д2т" + i.ToString("00"), TableFieldDataType.Double));
						}

						{
							// Three per-channel totals, Wт, Mт and Vот, go through
							// DefineMakeTotal. Wт uses the ThermalEnergy unit group, Mт uses tons
							// and Vот uses cubic meters.
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт" + i.ToString("00")], "Wт" + i.ToString("00"), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
						}

						{
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт" + i.ToString("00")], "Mт" + i.ToString("00"), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						}

						{
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот" + i.ToString("00")], "Vот" + i.ToString("00"), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						}

						{
							// Each delta column reuses the MeasureParams entry of the matching
							// total but gets its own name: Wт feeds a column named Wит, Mт feeds
							// Mит, and Vот feeds Vоит. For i = 7, this call reads
							// MeasureParams["Wт07"] and names the column "Wит07". Every
							// DefineMakeDelta call in this method passes ZeroValue_Int32 as its
							// second argument.
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт" + i.ToString("00")], "Wит" + i.ToString("00"), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
						}

						{
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт" + i.ToString("00")], "Mит" + i.ToString("00"), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
						}

						{
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот" + i.ToString("00")], "Vоит" + i.ToString("00"), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
						}

						// Only the first eight passes enter this block, so channels 09 to 16 get
						// no п columns. The single-column п branches likewise list only suffixes 1
						// to 8. Changing the bound here alone would make the combined and single
						// layouts disagree.
						if (i <= 8)
						{
							{
								// The п keys use i without padding, so i = 1 gives "Mп1", not
								// "Mп01", unlike the channel keys above that use the "00" format.
								// The single-column branches use the same unpadded form, for
								// example "Mп1" for id 125401.
								args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп" + i], "Mп" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
							}

							{
								args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп" + i], "Wп" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
							}

							{
								// Same delta pattern as the channel columns: the Mп entry feeds a
								// column named Mип, and the Wп entry feeds Wип, both with the same
								// unpadded suffix.
								args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп" + i], "Mип" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
							}

							{
								args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп" + i], "Wип" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
							}

							{
								// All five hour columns in this block are totals looked up in
								// MeasureParams. In the single-column branches, tmaxп, tminп, tфп
								// and tнип are built from name and Hour unit alone, while tрабп
								// keeps its lookup. For those four names, the two layouts
								// therefore differ in whether a parameter entry is attached.
								args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tmaxп" + i], "tmaxп" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
							}

							{
								args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tminп" + i], "tminп" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
							}

							{
								args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tфп" + i], "tфп" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
							}

							{
								args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tнип" + i], "tнип" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
							}

							{
								// tрабп is the last definition in each pass with i ≤ 8. For i = 8,
								// it is followed by the pass for channel 09, which has no п block.
								args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп" + i], "tрабп" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
							}
						}
					}

					// By here the branch has requested 239 definitions: Time, two hour totals,
					// four plain columns and the 232 from the loop.
					break;
				// Тт channels 01 to 16 get one branch each, with ids 124880 + n, 124896 + n and
				// 124912 + n for channel n. For n = 1 that is 124881, 124897 and 124913. The three
				// ids of a group step by 16, one step per channel, and the same 16-step layout is
				// used for every per-channel family through Д2т.
				case 124881:
				case 124897:
				case 124913:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// The channel number is written as a two-digit literal, "Тт01", which
						// equals what the combined branch builds with i.ToString("00") for i = 1.
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт01"], "Тт01", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124882:
				case 124898:
				case 124914:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт02"], "Тт02", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124883:
				case 124899:
				case 124915:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт03"], "Тт03", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124884:
				case 124900:
				case 124916:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт04"], "Тт04", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124885:
				case 124901:
				case 124917:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт05"], "Тт05", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124886:
				case 124902:
				case 124918:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт06"], "Тт06", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124887:
				case 124903:
				case 124919:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт07"], "Тт07", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124888:
				case 124904:
				case 124920:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт08"], "Тт08", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124889:
				case 124905:
				case 124921:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт09"], "Тт09", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				// Checking the formula: n = 10 gives 124890, 124906 and 124922, and the column is
				// Тт10.
				case 124890:
				case 124906:
				case 124922:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт10"], "Тт10", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124891:
				case 124907:
				case 124923:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт11"], "Тт11", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124892:
				case 124908:
				case 124924:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт12"], "Тт12", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124893:
				case 124909:
				case 124925:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт13"], "Тт13", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124894:
				case 124910:
				case 124926:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт14"], "Тт14", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124895:
				case 124911:
				case 124927:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт15"], "Тт15", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				case 124896:
				case 124912:
				case 124928:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт16"], "Тт16", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					}
					break;
				// Pт channels begin here, with ids 124928 + n, 124944 + n and 124960 + n for
				// channel n. Each adds Time and one column in the Pressure unit group.
				case 124929:
				case 124945:
				case 124961:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 124929, 124945 and 124961, all reading
						// MeasureParams["Pт01"].
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт01"], "Pт01", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124930:
				case 124946:
				case 124962:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт02"], "Pт02", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124931:
				case 124947:
				case 124963:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт03"], "Pт03", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124932:
				case 124948:
				case 124964:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт04"], "Pт04", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124933:
				case 124949:
				case 124965:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт05"], "Pт05", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124934:
				case 124950:
				case 124966:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт06"], "Pт06", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124935:
				case 124951:
				case 124967:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт07"], "Pт07", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124936:
				case 124952:
				case 124968:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт08"], "Pт08", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124937:
				case 124953:
				case 124969:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт09"], "Pт09", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124938:
				case 124954:
				case 124970:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт10"], "Pт10", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124939:
				case 124955:
				case 124971:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт11"], "Pт11", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124940:
				case 124956:
				case 124972:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт12"], "Pт12", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124941:
				case 124957:
				case 124973:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт13"], "Pт13", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124942:
				case 124958:
				case 124974:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт14"], "Pт14", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124943:
				case 124959:
				case 124975:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт15"], "Pт15", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				case 124944:
				case 124960:
				case 124976:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт16"], "Pт16", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					break;
				// Mт totals per channel use ids 124976 + n, 124992 + n and 125008 + n. Each passes
				// its column to DefineMakeTotal in tons rather than adding it to Fields.
				case 124977:
				case 124993:
				case 125009:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// The total here reads the same MeasureParams key, "Mт01", that the Mит01
						// delta branch reads further down.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт01"], "Mт01", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124978:
				case 124994:
				case 125010:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт02"], "Mт02", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124979:
				case 124995:
				case 125011:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт03"], "Mт03", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124980:
				case 124996:
				case 125012:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт04"], "Mт04", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124981:
				case 124997:
				case 125013:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт05"], "Mт05", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124982:
				case 124998:
				case 125014:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт06"], "Mт06", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124983:
				case 124999:
				case 125015:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт07"], "Mт07", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124984:
				case 125000:
				case 125016:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт08"], "Mт08", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124985:
				case 125001:
				case 125017:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт09"], "Mт09", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124986:
				case 125002:
				case 125018:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт10"], "Mт10", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124987:
				case 125003:
				case 125019:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт11"], "Mт11", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124988:
				case 125004:
				case 125020:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт12"], "Mт12", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124989:
				case 125005:
				case 125021:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт13"], "Mт13", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124990:
				case 125006:
				case 125022:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт14"], "Mт14", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124991:
				case 125007:
				case 125023:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт15"], "Mт15", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 124992:
				case 125008:
				case 125024:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт16"], "Mт16", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				// Wт totals per channel use ids 125024 + n, 125040 + n and 125056 + n, in the
				// ThermalEnergy unit group.
				case 125025:
				case 125041:
				case 125057:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125025, 125041 and 125057. The unit group form is the
						// same one the combined branch uses for Wт.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт01"], "Wт01", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125026:
				case 125042:
				case 125058:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт02"], "Wт02", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125027:
				case 125043:
				case 125059:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт03"], "Wт03", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125028:
				case 125044:
				case 125060:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт04"], "Wт04", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125029:
				case 125045:
				case 125061:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт05"], "Wт05", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125030:
				case 125046:
				case 125062:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт06"], "Wт06", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125031:
				case 125047:
				case 125063:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт07"], "Wт07", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125032:
				case 125048:
				case 125064:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт08"], "Wт08", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125033:
				case 125049:
				case 125065:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт09"], "Wт09", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125034:
				case 125050:
				case 125066:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт10"], "Wт10", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125035:
				case 125051:
				case 125067:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт11"], "Wт11", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125036:
				case 125052:
				case 125068:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт12"], "Wт12", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125037:
				case 125053:
				case 125069:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт13"], "Wт13", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125038:
				case 125054:
				case 125070:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт14"], "Wт14", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125039:
				case 125055:
				case 125071:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт15"], "Wт15", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125040:
				case 125056:
				case 125072:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт16"], "Wт16", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				// Vот totals per channel use ids 125072 + n, 125088 + n and 125104 + n, in cubic
				// meters.
				case 125073:
				case 125089:
				case 125105:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// The key "Vот01" is the one the Vоит01 delta branch also reads.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот01"], "Vот01", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125074:
				case 125090:
				case 125106:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот02"], "Vот02", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125075:
				case 125091:
				case 125107:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот03"], "Vот03", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125076:
				case 125092:
				case 125108:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот04"], "Vот04", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125077:
				case 125093:
				case 125109:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот05"], "Vот05", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125078:
				case 125094:
				case 125110:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот06"], "Vот06", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125079:
				case 125095:
				case 125111:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот07"], "Vот07", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125080:
				case 125096:
				case 125112:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот08"], "Vот08", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125081:
				case 125097:
				case 125113:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот09"], "Vот09", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125082:
				case 125098:
				case 125114:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот10"], "Vот10", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125083:
				case 125099:
				case 125115:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот11"], "Vот11", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125084:
				case 125100:
				case 125116:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот12"], "Vот12", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125085:
				case 125101:
				case 125117:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот13"], "Vот13", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125086:
				case 125102:
				case 125118:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот14"], "Vот14", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125087:
				case 125103:
				case 125119:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот15"], "Vот15", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				case 125088:
				case 125104:
				case 125120:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот16"], "Vот16", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				// Mит delta columns per channel use ids 125120 + n, 125136 + n and 125152 + n.
				// These tables define only the delta, not the Mт total whose MeasureParams entry
				// they read; that total is defined under the separate Mт ids above.
				case 125121:
				case 125137:
				case 125153:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// As in the combined loop, the entry read is Mт01 while the column is
						// named Mит01, and ZeroValue_Int32 is the second argument.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт01"], "Mит01", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125122:
				case 125138:
				case 125154:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт02"], "Mит02", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125123:
				case 125139:
				case 125155:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт03"], "Mит03", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125124:
				case 125140:
				case 125156:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт04"], "Mит04", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125125:
				case 125141:
				case 125157:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт05"], "Mит05", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125126:
				case 125142:
				case 125158:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт06"], "Mит06", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125127:
				case 125143:
				case 125159:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт07"], "Mит07", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125128:
				case 125144:
				case 125160:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт08"], "Mит08", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125129:
				case 125145:
				case 125161:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт09"], "Mит09", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125130:
				case 125146:
				case 125162:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт10"], "Mит10", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125131:
				case 125147:
				case 125163:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт11"], "Mит11", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125132:
				case 125148:
				case 125164:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт12"], "Mит12", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125133:
				case 125149:
				case 125165:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт13"], "Mит13", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125134:
				case 125150:
				case 125166:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт14"], "Mит14", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125135:
				case 125151:
				case 125167:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт15"], "Mит15", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125136:
				case 125152:
				case 125168:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт16"], "Mит16", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				// Wит deltas per channel use ids 125168 + n, 125184 + n and 125200 + n, each
				// reading the Wт entry of the same channel in the ThermalEnergy unit group.
				case 125169:
				case 125185:
				case 125201:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125169, 125185 and 125201, reading
						// MeasureParams["Wт01"] and naming the column Wит01.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт01"], "Wит01", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125170:
				case 125186:
				case 125202:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт02"], "Wит02", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125171:
				case 125187:
				case 125203:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт03"], "Wит03", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125172:
				case 125188:
				case 125204:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт04"], "Wит04", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125173:
				case 125189:
				case 125205:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт05"], "Wит05", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125174:
				case 125190:
				case 125206:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт06"], "Wит06", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125175:
				case 125191:
				case 125207:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт07"], "Wит07", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125176:
				case 125192:
				case 125208:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт08"], "Wит08", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125177:
				case 125193:
				case 125209:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт09"], "Wит09", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125178:
				case 125194:
				case 125210:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт10"], "Wит10", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125179:
				case 125195:
				case 125211:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт11"], "Wит11", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125180:
				case 125196:
				case 125212:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт12"], "Wит12", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125181:
				case 125197:
				case 125213:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт13"], "Wит13", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125182:
				case 125198:
				case 125214:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт14"], "Wит14", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125183:
				case 125199:
				case 125215:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт15"], "Wит15", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125184:
				case 125200:
				case 125216:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт16"], "Wит16", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				// Vоит deltas per channel use ids 125216 + n, 125232 + n and 125248 + n, each
				// reading the Vот entry of the same channel. For n = 2 that is 125218, 125234 and
				// 125250 with MeasureParams["Vот02"].
				case 125217:
				case 125233:
				case 125249:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// The column name inserts и after the Vо prefix, giving Vоит01, while the
						// key stays Vот01.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот01"], "Vоит01", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125218:
				case 125234:
				case 125250:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот02"], "Vоит02", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125219:
				case 125235:
				case 125251:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот03"], "Vоит03", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125220:
				case 125236:
				case 125252:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот04"], "Vоит04", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125221:
				case 125237:
				case 125253:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот05"], "Vоит05", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125222:
				case 125238:
				case 125254:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот06"], "Vоит06", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125223:
				case 125239:
				case 125255:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот07"], "Vоит07", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125224:
				case 125240:
				case 125256:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот08"], "Vоит08", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125225:
				case 125241:
				case 125257:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот09"], "Vоит09", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125226:
				case 125242:
				case 125258:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот10"], "Vоит10", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125227:
				case 125243:
				case 125259:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот11"], "Vоит11", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125228:
				case 125244:
				case 125260:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот12"], "Vоит12", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125229:
				case 125245:
				case 125261:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот13"], "Vоит13", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125230:
				case 125246:
				case 125262:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот14"], "Vоит14", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125231:
				case 125247:
				case 125263:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот15"], "Vоит15", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125232:
				case 125248:
				case 125264:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот16"], "Vоит16", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				// Д1т channels use ids 125264 + n, 125280 + n and 125296 + n. These columns have
				// no unit and no parameter entry, so only the name and the Double type reach the
				// field.
				case 125265:
				case 125281:
				case 125297:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// Added straight to Fields, not through DefineMakeTotal or
						// DefineMakeDelta, as in the combined loop.
						args.Fields.Add(new TableFieldInfo("Д1т01", TableFieldDataType.Double));
					}

					break;
				case 125266:
				case 125282:
				case 125298:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т02", TableFieldDataType.Double));
					}

					break;
				case 125267:
				case 125283:
				case 125299:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т03", TableFieldDataType.Double));
					}
					break;
				case 125268:
				case 125284:
				case 125300:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т04", TableFieldDataType.Double));
					}

					break;
				case 125269:
				case 125285:
				case 125301:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т05", TableFieldDataType.Double));
					}
					break;
				case 125270:
				case 125286:
				case 125302:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т06", TableFieldDataType.Double));
					}
					break;
				case 125271:
				case 125287:
				case 125303:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т07", TableFieldDataType.Double));
					}
					break;
				case 125272:
				case 125288:
				case 125304:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т08", TableFieldDataType.Double));
					}

					break;
				case 125273:
				case 125289:
				case 125305:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т09", TableFieldDataType.Double));
					}
					break;
				case 125274:
				case 125290:
				case 125306:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т10", TableFieldDataType.Double));
					}
					break;
				case 125275:
				case 125291:
				case 125307:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т11", TableFieldDataType.Double));
					}
					break;
				case 125276:
				case 125292:
				case 125308:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т12", TableFieldDataType.Double));
					}
					break;
				case 125277:
				case 125293:
				case 125309:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т13", TableFieldDataType.Double));
					}
					break;
				case 125278:
				case 125294:
				case 125310:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т14", TableFieldDataType.Double));
					}
					break;
				case 125279:
				case 125295:
				case 125311:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т15", TableFieldDataType.Double));
					}
					break;
				case 125280:
				case 125296:
				case 125312:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д1т16", TableFieldDataType.Double));
					}

					break;
				// Д2т channels use ids 125312 + n, 125328 + n and 125344 + n, built the same way
				// as Д1т. This is the last family that steps by 16; the п families below step by 8
				// because they have only eight members.
				case 125313:
				case 125329:
				case 125345:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125313, 125329 and 125345, giving the column Д2т01.
						args.Fields.Add(new TableFieldInfo("Д2т01", TableFieldDataType.Double));
					}
					break;
				case 125314:
				case 125330:
				case 125346:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т02", TableFieldDataType.Double));
					}
					break;
				case 125315:
				case 125331:
				case 125347:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т03", TableFieldDataType.Double));
					}
					break;
				case 125316:
				case 125332:
				case 125348:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т04", TableFieldDataType.Double));
					}
					break;
				case 125317:
				case 125333:
				case 125349:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т05", TableFieldDataType.Double));
					}
					break;
				case 125318:
				case 125334:
				case 125350:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т06", TableFieldDataType.Double));
					}
					break;
				case 125319:
				case 125335:
				case 125351:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т07", TableFieldDataType.Double));
					}
					break;
				case 125320:
				case 125336:
				case 125352:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т08", TableFieldDataType.Double));
					}

					break;
				case 125321:
				case 125337:
				case 125353:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т09", TableFieldDataType.Double));
					}
					break;
				case 125322:
				case 125338:
				case 125354:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т10", TableFieldDataType.Double));
					}

					break;
				case 125323:
				case 125339:
				case 125355:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т11", TableFieldDataType.Double));
					}
					break;
				case 125324:
				case 125340:
				case 125356:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т12", TableFieldDataType.Double));
					}

					break;
				case 125325:
				case 125341:
				case 125357:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т13", TableFieldDataType.Double));
					}
					break;
				case 125326:
				case 125342:
				case 125358:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т14", TableFieldDataType.Double));
					}
					break;
				case 125327:
				case 125343:
				case 125359:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т15", TableFieldDataType.Double));
					}
					break;
				case 125328:
				case 125344:
				case 125360:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.Fields.Add(new TableFieldInfo("Д2т16", TableFieldDataType.Double));
					}

					break;
				// Mп totals for suffixes 1 to 8 use ids 125400 + n, 125408 + n and 125416 + n.
				// Names use a single unpadded digit, matching what the combined loop builds from
				// i.
				case 125401:
				case 125409:
				case 125417:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125401, 125409 and 125417, reading
						// MeasureParams["Mп1"] in tons.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп1"], "Mп1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}

					break;
				case 125402:
				case 125410:
				case 125418:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп2"], "Mп2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 125403:
				case 125411:
				case 125419:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп3"], "Mп3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}

					break;
				case 125404:
				case 125412:
				case 125420:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп4"], "Mп4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 125405:
				case 125413:
				case 125421:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп5"], "Mп5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				case 125406:
				case 125414:
				case 125422:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп6"], "Mп6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}

					break;
				case 125407:
				case 125415:
				case 125423:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп7"], "Mп7", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}

					break;
				case 125408:
				case 125416:
				case 125424:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп8"], "Mп8", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					}
					break;
				// Wп totals use ids 125424 + n, 125432 + n and 125440 + n, in the ThermalEnergy
				// unit group.
				case 125425:
				case 125433:
				case 125441:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// The key "Wп1" is the same one the Wип1 delta branch reads.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп1"], "Wп1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}

					break;
				case 125426:
				case 125434:
				case 125442:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп2"], "Wп2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125427:
				case 125435:
				case 125443:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп3"], "Wп3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}

					break;
				case 125428:
				case 125436:
				case 125444:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп4"], "Wп4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125429:
				case 125437:
				case 125445:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп5"], "Wп5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125430:
				case 125438:
				case 125446:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп6"], "Wп6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}

					break;
				case 125431:
				case 125439:
				case 125447:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп7"], "Wп7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}
					break;
				case 125432:
				case 125440:
				case 125448:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп8"], "Wп8", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					}

					break;
				// Mип deltas use ids 125448 + n, 125456 + n and 125464 + n, each reading the Mп
				// entry with the same suffix.
				case 125449:
				case 125457:
				case 125465:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// The entry read is Mп1 while the column is named Mип1, the same pairing
						// as in the combined loop.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп1"], "Mип1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125450:
				case 125458:
				case 125466:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп2"], "Mип2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125451:
				case 125459:
				case 125467:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп3"], "Mип3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125452:
				case 125460:
				case 125468:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп4"], "Mип4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125453:
				case 125461:
				case 125469:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп5"], "Mип5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125454:
				case 125462:
				case 125470:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп6"], "Mип6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125455:
				case 125463:
				case 125471:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп7"], "Mип7", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125456:
				case 125464:
				case 125472:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп8"], "Mип8", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				// Wип deltas use ids 125472 + n, 125480 + n and 125488 + n, each reading the Wп
				// entry. For n = 8 that is 125480, 125488 and 125496.
				case 125473:
				case 125481:
				case 125489:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп1"], "Wип1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125474:
				case 125482:
				case 125490:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп2"], "Wип2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125475:
				case 125483:
				case 125491:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп3"], "Wип3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125476:
				case 125484:
				case 125492:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп4"], "Wип4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125477:
				case 125485:
				case 125493:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп5"], "Wип5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125478:
				case 125486:
				case 125494:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп6"], "Wип6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				case 125479:
				case 125487:
				case 125495:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп7"], "Wип7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}

					break;
				case 125480:
				case 125488:
				case 125496:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп8"], "Wип8", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
					}
					break;
				// tmaxп totals in hours use ids 125496 + n, 125504 + n and 125512 + n.
				case 125497:
				case 125505:
				case 125513:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// The four hour families tmaxп, tminп, tфп and tнип build their column
						// from the name and the Hour unit only, with no MeasureParams lookup.
						args.DefineMakeTotal(new TableFieldInfo("tmaxп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125498:
				case 125506:
				case 125514:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tmaxп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125499:
				case 125507:
				case 125515:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tmaxп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125500:
				case 125508:
				case 125516:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tmaxп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125501:
				case 125509:
				case 125517:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tmaxп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125502:
				case 125510:
				case 125518:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tmaxп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125503:
				case 125511:
				case 125519:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tmaxп7", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125504:
				case 125512:
				case 125520:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tmaxп8", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				// tminп totals use ids 125520 + n, 125528 + n and 125536 + n.
				case 125521:
				case 125529:
				case 125537:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125521, 125529 and 125537, each giving the column
						// tminп1 in hours.
						args.DefineMakeTotal(new TableFieldInfo("tminп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125522:
				case 125530:
				case 125538:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tminп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125523:
				case 125531:
				case 125539:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tminп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125524:
				case 125532:
				case 125540:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tminп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125525:
				case 125533:
				case 125541:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tminп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125526:
				case 125534:
				case 125542:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tminп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125527:
				case 125535:
				case 125543:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tminп7", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125528:
				case 125536:
				case 125544:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tminп8", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				// tфп totals use ids 125544 + n, 125552 + n and 125560 + n.
				case 125545:
				case 125553:
				case 125561:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125545, 125553 and 125561, each giving tфп1 without a
						// parameter entry.
						args.DefineMakeTotal(new TableFieldInfo("tфп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125546:
				case 125554:
				case 125562:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tфп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125547:
				case 125555:
				case 125563:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tфп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125548:
				case 125556:
				case 125564:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tфп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125549:
				case 125557:
				case 125565:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tфп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125550:
				case 125558:
				case 125566:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tфп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125551:
				case 125559:
				case 125567:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tфп7", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125552:
				case 125560:
				case 125568:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tфп8", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				// tнип totals use ids 125568 + n, 125576 + n and 125584 + n.
				case 125569:
				case 125577:
				case 125585:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125569, 125577 and 125585, each giving tнип1 in hours.
						args.DefineMakeTotal(new TableFieldInfo("tнип1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125570:
				case 125578:
				case 125586:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tнип2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125571:
				case 125579:
				case 125587:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tнип3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125572:
				case 125580:
				case 125588:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tнип4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125573:
				case 125581:
				case 125589:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tнип5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125574:
				case 125582:
				case 125590:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tнип6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125575:
				case 125583:
				case 125591:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tнип7", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125576:
				case 125584:
				case 125592:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo("tнип8", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				// tрабп totals use ids 125592 + n, 125600 + n and 125608 + n. Unlike the four hour
				// families just above, these look up MeasureParams by the same unpadded name.
				case 125593:
				case 125601:
				case 125609:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						// For n = 1 that is 125593, 125601 and 125609, reading
						// MeasureParams["tрабп1"].
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп1"], "tрабп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125594:
				case 125602:
				case 125610:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп2"], "tрабп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125595:
				case 125603:
				case 125611:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп3"], "tрабп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125596:
				case 125604:
				case 125612:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп4"], "tрабп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125597:
				case 125605:
				case 125613:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп5"], "tрабп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				case 125598:
				case 125606:
				case 125614:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп6"], "tрабп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}

					break;
				case 125599:
				case 125607:
				case 125615:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп7"], "tрабп7", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					break;
				// Last branch of the switch. Its first id, 125600, is 125592 + 8, which the
				// formula above gives for tрабп8.
				case 125600:
				case 125608:
				case 125616:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп8"], "tрабп8", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					}
					// Leaving the switch ends the method. With no default, any ParamId not listed,
					// including ids in the ranges between families such as 125361, reaches here
					// with nothing added to args.
					break;
			}
		}
	}
}
