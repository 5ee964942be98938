/*
 * Resolves archive table names back to the table descriptions of registered equipment types,
 * builds the correct and provider-safe names of the current table and all archive tables, and
 * converts between controller dll result codes and the service's error enum. FindArchiveTable and
 * GetAllPollDataTableInfo both read the shared EquipTypeMakers registry, so they only see
 * equipment types registered there. The two error code methods share Sp3ToSp4ErrorDiff as the
 * offset between the two code ranges.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static partial class EquipTypeHelper
    {
        #region Check functions

        /// <summary>
        /// The name is split from its right end: the last underscore segment is the postfix, the
        /// one before it the archive type, and whatever remains must parse as an equipment type
        /// code. Any mismatch returns null instead of throwing.
        /// </summary>
        public static TableInfo FindArchiveTable(string tableName)
        {
            if (StringHelper.IsNullOrWhiteSpace(tableName)) return null;

            if (!tableName.StartsWith("Table_", StringComparison.CurrentCultureIgnoreCase)) return null;

            tableName = tableName.Remove(0, "Table_".Length);

            int pos = tableName.LastIndexOf("_", StringComparison.CurrentCultureIgnoreCase);
            // A name with no underscore, or one ending in an underscore (an empty segment), is
            // rejected; for example, a trailing underscore puts pos at the last index.
            if (pos == -1 || pos == tableName.Length - 1) return null;
            string postfix = tableName.Substring(pos + 1);
            tableName = tableName.Remove(pos);

            pos = tableName.LastIndexOf("_", StringComparison.CurrentCultureIgnoreCase);
            if (pos == -1 || pos == tableName.Length - 1) return null;
            string tableType = tableName.Substring(pos + 1);
            tableName = tableName.Remove(pos);

            // Only Natural and Present are accepted, the same two types that
            // GetAllPollDataTableInfo generates names for.
            if (!Enum.TryParse<ArchiveTableTypeEnum>(tableType, true, out var atType) || (atType != ArchiveTableTypeEnum.Natural && atType != ArchiveTableTypeEnum.Present)) return null;

            if (!Enum.TryParse<EquipTypeCodeEnum>(tableName, true, out var etc)) return null;

            if (!EquipTypeMakers.TryGetValue(etc, out var etm)) return null;

            // Postfixes are compared case-insensitively. The first archive table with a matching
            // postfix wins, and the result is null if none matches.
            return etm.EquipTypeInfo.Tables.Values.FirstOrDefault(c => c.IsArchive && c.Postfix.ToLower() == postfix.ToLower());
        }

        public static List<PollDataTableInfo> GetAllPollDataTableInfo(Session session)
        {
            // The cast throws if the data layer is not a BaseDataLayer. A provider that does not
            // implement ISafeNameMaker leads to the InvalidOperationException at the end.
            var cp = ((DevExpress.Xpo.Helpers.BaseDataLayer)session.DataLayer).ConnectionProvider as ISafeNameMaker;
            if (cp != null)
            {
                var ret = new List<PollDataTableInfo>();

                string correctName = null;
                string safeName = null;

                // The current table is added first, so it is always the first item in the result.
                correctName = EquipTypeInfo.GetCurrentTableName();
                safeName = cp.ComposeSafeTableName(correctName);
                ret.Add(new EquipTypeCurrentTableInfo(correctName, safeName));

                var atTypes = new ArchiveTableTypeEnum[]
                {
                    ArchiveTableTypeEnum.Natural,
                    ArchiveTableTypeEnum.Present
                };
                foreach (var ev in EquipTypeMakers.Values)
                {
                    foreach (var tv in ev.EquipTypeInfo.Tables.Values)
                    {
                        if (!tv.IsArchive) continue;
                        // Every archive table is paired with both archive types.
                        foreach (var at in atTypes)
                        {
                            // The output is ordered by maker, then by archive table, with Natural
                            // before Present for each table.
                            correctName = EquipTypeInfo.GetArchiveTableName(tv, at);
                            safeName = cp.ComposeSafeTableName(correctName);
                            ret.Add(new EquipTypeArchiveTableInfo(correctName, safeName, tv, at));
                        }
                    }
                }

                return ret;
            }

            throw new InvalidOperationException();
        }

        #endregion

        #region Error codes

        /// <summary>
        /// Преобразует код ошибки из dll контроллера в код ошибки, передаваемый между сервисом и клиентом
        /// </summary>
        public static ErrorEnum ConvertDllResToServiceRes(int dwRes)
        {
            // The explicit cases map single dll codes, for example 14 to 104, and 13, 38 and 39
            // all to 106. A result of 0 passes through unchanged.
            int res = dwRes;
            switch (dwRes)
            {
                case 0:
                    break;
                case 14:
                    res = 104;
                    break;
                case 12:
                    res = 105;
                    break;
                case 13:
                case 38:
                    res = 106;
                    break;
                case 39:
                    res = 106;
                    break;
                case 501:
                    res = 108;
                    break;
                case 502:
                    res = 260;
                    break;
                case 503:
                    res = 261;
                    break;
                case 100:
                    res = 97;
                    break;
                case 101:
                    res = 102;
                    break;
                case 102:
                    res = 109;
                    break;
                case 1001:
                    res = 145;
                    break;
                default:
                    {
                        // Codes from Sp3ToSp4ErrorDiff through 40999 inclusive are shifted down by
                        // the offset, which undoes GetSp4Result. Any other unlisted code becomes
                        // 91.
                        if (dwRes >= Sp3ToSp4ErrorDiff && dwRes <= 40999)
                            res = dwRes - Sp3ToSp4ErrorDiff;
                        else
                            res = 91;
                    }
                    break;
            }
            return (ErrorEnum)res;
        }

        /// <summary>
        /// Возвращает код ошибки для Sp3
        /// </summary>
        public static int GetSp4Result(ErrorEnum error)
        {
            // The result converts back to the same error through ConvertDllResToServiceRes's
            // default branch, as long as the sum is at most 40999 and is not one of that method's
            // explicit case values.
            return Sp3ToSp4ErrorDiff + (int)error;
        }

        #endregion

        /// <summary>
        /// Поддерживает ли данное устройство режим "Настройка устройства"
        /// </summary>
        public static bool AllowAnalysisEquipCustomizing(DbEquip dbEquip)
        {
            // An equipment type that is not found yields false instead of an exception.
            var eti = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
            if (eti != null)
            {
                return eti.GetAllowPollData().HasFlag(PollDataTypeEnum.EquipCustomizing);
            }

            return false;
        }
    }
}
