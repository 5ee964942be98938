/*
 * Reads archived readings for one piece of equipment over whole days and turns them into a unit
 * list plus value rows for display. GetArchEquip looks the equipment up through Input.Session,
 * resolves its type info, archive table and latest settings, then queries the Present archive
 * table through Input.DataSession, sorted by time stamp. Most failures are reported by setting
 * Output.Error and returning early rather than by throwing. GetArchEquipAssignScheme and
 * GetEquipArchFieldsInfo return empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SymbolSchema;


namespace ObvaTo.Forms
{
    public static class SymbolSchemeArchInfo
    {
        /// <summary>
        /// Units and Values line up column by column, because both are built by walking
        /// InData.Filds in the same order. Only SqlException is caught, so other exceptions reach
        /// the caller, including the one thrown when Filds is null.
        /// </summary>
        public static Output GetArchEquip(Input InData)
        {
            Output output = new Output();
            try
            {


                ArchiveTimeStamp timeStart;
                ArchiveTimeStamp timeEnd;


                // The second argument tells XPO to fetch the object from the data store even if
                // the session already holds it in its cache.
                DbEquip equip = InData.Session.GetObjectByKey<DbEquip>(InData.IDEquip, true);
                if (equip == null)
                {
                    output.Error = ArchErrorEnum.ArchError8;
                    return output;
                }

                // Unknown comes from any TypeArch value outside 0 to 2, so it is rejected before
                // any table lookup.
                if (InData.ArchiveType == ArchiveTypeEnum.Unknown)
                {
                    output.Error = ArchErrorEnum.ArchError9;
                    return output;
                }

                var equipType = InData.Session.GetObjectByKey<DbEquipType>(equip.EquipTypeId.Code);
                // The numeric type code is cast to the enum, and a null result means no type
                // description exists for that code.
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                if (equipTypeInfo == null)
                {
                    output.Error = ArchErrorEnum.ArchError11;
                    return output;
                }
                XPClassInfo _xpClassInfo = null;

                var tableInfo = equipTypeInfo.FindArchiveTable(InData.ArchiveType);

                if (tableInfo == null)
                {
                    output.Error = ArchErrorEnum.ArchError12;
                    return output;
                }
                var settingInfo = EquipSettingsInfo.LoadEquipSettingsLast(equip);
                // The latest saved settings must pass the type's check with result Ok; any other
                // result stops the read with ArchError13.
                if (equipTypeInfo.CheckEquipSettings(settingInfo, EquipSettingsCheckReasonEnum.SettingNotFound, false) !=
                    EquipSettingsCheckResultEnum.Ok)
                {
                    output.Error = ArchErrorEnum.ArchError13;
                    return output;
                }

                tableInfo.Span.GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Day);
                // The start bound uses only the date part; the end bound is the last second of
                // DateEnd's day, so every hour of the end day falls inside the range.
                timeStart = new ArchiveTimeStamp(tableInfo.Span, InData.DateHome.Date);
                timeEnd = new ArchiveTimeStamp(tableInfo.Span, InData.DateEnd.Date.AddDays(1).AddSeconds(-1));


                // Both bounds are inclusive and compared as the integer form of the time stamps,
                // so rows exactly at midnight of DateHome or at the last second of DateEnd are
                // included.
                CriteriaOperator where = CriteriaOperator.And(
                    new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equip.Id), BinaryOperatorType.Equal)
                    , new BinaryOperator(DbBaseArchive.Fields.TimeStamp,
                        new ConstantValue(timeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                    new BinaryOperator(DbBaseArchive.Fields.TimeStamp,
                        new ConstantValue(timeEnd.ToInt()), BinaryOperatorType.LessOrEqual)
                );
                SortingCollection sorting =
                    new SortingCollection(
                        new SortProperty(DbBaseArchive.Fields.TimeStamp, SortingDirection.Ascending));

                // The storage check runs before querying, so a missing physical table gives
                // ArchError5 rather than a database error.
                _xpClassInfo = tableInfo.GetXPClassInfo(InData.DataSession, ArchiveTableTypeEnum.Present);

                if (!VspDataHelper.StorageTableExists(InData.DataSession.SessionSpData, _xpClassInfo))
                {
                    output.Error = ArchErrorEnum.ArchError5;
                    return output;
                }

                // A top count of 0 returns every matching row, and the ascending sort makes Values
                // come out in chronological order.
                var query = InData.DataSession.SessionSpData.GetObjects(_xpClassInfo, where, sorting, 0
                    , false, true).Cast<DbBaseArchivePresent>().ToList();

                if (query.Count == 0)
                {
                    output.Error = ArchErrorEnum.ArchError6;
                    return output;
                }

                // Applies the lower bound again in memory on Key.TimeStamp and reports the same
                // error as an empty result.
                if (!query.Any(c => c.Key.TimeStamp >= timeStart.ToInt()))
                {
                    output.Error = ArchErrorEnum.ArchError6;
                    return output;
                }


                XPCollection collection = new XPCollection(InData.DataSession.SessionSpData, _xpClassInfo, false);
                collection.AddRange(query.Where(it => it.Key.TimeStamp >= timeStart.ToInt()).ToArray());

                // Counts one entry per requested field, so it stays zero only when Filds is empty,
                // which gives ArchError4.
                int z_p = 0;
                for (int i = 0; i < InData.Filds.Count; i++)
                {
                    StructLabelArchUnits prm = new StructLabelArchUnits();

                    prm.idParam = InData.Filds[i].ParamID;
                    prm.nameParam = InData.Filds[i].ParamName;

                    // Fields are matched by exact name; if no field, no settings or no measure
                    // unit is found, the unit text is left at its default.
                    var field = tableInfo.Fields.FirstOrDefault(it => it.Name == InData.Filds[i].ParamName);
                    if (field?.Settings?.MeasureUnit != null)
                    {
                        prm.unit = field.Settings.MeasureUnit.Name;
                    }

                    z_p += 1;

                    output.Units.Add(prm);
                }

                if (z_p == 0)
                {
                    output.Error = ArchErrorEnum.ArchError4;
                    return output;
                }


                XPCollection collection2 = new XPCollection(InData.DataSession.SessionSpData, _xpClassInfo, false);
                collection2.AddRange(query.Where(it => it.Key.TimeStamp >= timeStart.ToInt()).ToArray());


                // Every queried row becomes one value row, and its time comes from the row's
                // "Time" member cast to DateTime.
                for (int i = 0; i < query.Count; i++)
                {
                    StructLabelArchValue value = new StructLabelArchValue();
                    value.dtTm = (DateTime)query[i].GetMemberValue("Time");

                    for (int qwe = 0; qwe < InData.Filds.Count; qwe++)
                    {
                        // Each cell holds the value's ToString text. It holds null if the member's
                        // value is null or reading it throws, for example for an unknown member
                        // name, so every row keeps one entry per field.
                        try
                        {
                            if (query[i].GetMemberValue(InData.Filds[qwe].ParamName) != null)
                            {
                                value.ValueArch.Add(query[i].GetMemberValue(InData.Filds[qwe].ParamName).ToString());
                            }
                            else
                            {
                                value.ValueArch.Add(null);
                            }
                        }
                        catch
                        {
                            value.ValueArch.Add(null);
                        }
                    }

                    output.Values.Add(value);
                }

                if (output.Values.Count == 0)
                {
                    output.Error = ArchErrorEnum.ArchError6;
                    return output;
                }

            }
            catch(Microsoft.Data.SqlClient.SqlException ex)
            {
                output.Error = ArchErrorEnum.Exceptdion;
                output.ex = ex;
                return output;
            }
            return output;
        }


        /// <summary>
        /// Returns a new Output with Error at its default value and empty lists.
        /// </summary>
        public static Output GetArchEquipAssignScheme(Input InData)
        {
            Output Result = new Output();

            return Result;
        }

        /// <summary>
        /// Returns null when no equipment has that key; otherwise it returns an empty list.
        /// </summary>
        public static List<EquipArchFieldsInfo> GetEquipArchFieldsInfo(Session session, int IDEquip)
        {
            List<EquipArchFieldsInfo> res = new List<EquipArchFieldsInfo>();

            var data_equip = session.GetObjectByKey<DbEquip>(IDEquip);

            if (data_equip == null)
            {
                return null;
            }

            return res;
        }
        public class Input
        {
            public Int32 TypeArch = 0;
            public Int32 IDEquip = 0;
            public int IDEquipAssignScheme = 0;


            /// <summary>
            /// Maps TypeArch 0 to Hour, 1 to Day and 2 to Generic. For example, 3 gives Unknown.
            /// </summary>
            public ArchiveTypeEnum ArchiveType
            {
                get
                {
                    switch (TypeArch)
                    {
                        case 0: return ArchiveTypeEnum.Hour;
                        case 1: return ArchiveTypeEnum.Day;
                        case 2: return ArchiveTypeEnum.Generic;
                        default: return ArchiveTypeEnum.Unknown;
                    }
                }
            }


            /// <summary>
            /// Each item's ParamName is used both to find the table field and as the member name
            /// read from each archive row.
            /// </summary>
            public List<PAMelvizaParamItem> Filds;
            public DateTime DateHome;
            public DateTime DateEnd;
            /// <summary>
            /// Used for equipment and type lookups, while DataSession.SessionSpData serves the
            /// archive rows.
            /// </summary>
            public UnitOfWork Session;
            public VspDataSessionBase DataSession;
        }

        public class Output
        {
            /// <summary>
            /// Stays at the enum's default value when the read succeeds.
            /// </summary>
            public ArchErrorEnum Error;
            public Exception ex;

            public List<StructLabelArchUnits> Units = new List<StructLabelArchUnits>();
            public List<StructLabelArchValue> Values = new List<StructLabelArchValue>();

        }
    }
}
