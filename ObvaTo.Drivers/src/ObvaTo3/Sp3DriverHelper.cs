/*
 * Static helpers for the driver family: short string, list and DateTime accessor wrappers, version
 * parsing and formatting, date formatting, regex-based text scanning, short-year expansion, value
 * truncation and archive time calculation. The two Scanf overloads share one approach. A
 * space-separated field specification becomes a regular expression in which every token is a
 * capture group and each placeholder is replaced by a type pattern from typePatterns. The groups
 * of the first match are then converted by ReturnValue. Version helpers leave splitting to
 * EquipTypeInfo.GetVersionParts and write the parts into ClientTask's ver1–ver4 fields. The
 * ClientTask and ref-parameter methods write back into their arguments.
 */
#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
#endregion

using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    public static class Sp3DriverHelper
    {
        #region Const

        /// <summary>
        /// Maps a Type.Name to the unanchored regex fragment that replaces a placeholder in a Scanf
        /// field specification. The Byte and SByte patterns accept up to three digits, so text such
        /// as 300 matches yet makes Byte.Parse throw OverflowException. The floating patterns
        /// accept no exponent and need a digit after any dot.
        /// </summary>
        private static readonly Dictionary<string, string> typePatterns = new()
        {
            ["String"] = @"[\w\d\S]+",
            ["Int16"] = @"-[0-9]+|[0-9]+",
            ["UInt16"] = @"[0-9]+",
            ["Int32"] = @"-[0-9]+|[0-9]+",
            ["UInt32"] = @"[0-9]+",
            ["Int64"] = @"-[0-9]+|[0-9]+",
            ["UInt64"] = @"[0-9]+",
            ["Single"] = @"-?[0-9]*[.]?[0-9]+",
            ["Double"] = @"-?[0-9]*[.]?[0-9]+",
            ["Boolean"] = @"true|false",
            ["Byte"] = @"[0-9]{1,3}",
            ["SByte"] = @"-[0-9]{1,3}|[0-9]{1,3}",
            ["Char"] = @"[\w\S]{1}",
            ["Decimal"] = @"-?[0-9]*[.]?[0-9]+"
        };

        #endregion

        #region VC6 emulation

        /// <summary>
        /// Left, Right and Mid wrap Substring, so a count beyond the string length throws
        /// ArgumentOutOfRangeException instead of clamping; Right takes the last count characters,
        /// so Right("abcdef", 2) is "ef".
        /// </summary>
        public static string Left(this string str, int count) => str.Substring(0, count);

        public static string Right(this string str, int count) => str.Substring(str.Length - count);

        public static string Mid(this string str, int pos, int count) => str.Substring(pos, count);

        public static int GetLength(this string str) => str.Length;

        internal static int GetLength(this IList arr) => arr.Count;

        internal static int GetSize(this IList arr) => arr.Count;

        internal static T GetAt<T>(this IList<T> arr, int index) => arr[index];

        /// <summary>
        /// These accessors return the calendar fields of the value as stored, with no time-zone
        /// conversion.
        /// </summary>
        internal static int GetDay(this DateTime dateTime) => dateTime.Day;

        internal static int GetMonth(this DateTime dateTime) => dateTime.Month;

        internal static int GetYear(this DateTime dateTime) => dateTime.Year;

        internal static int GetHour(this DateTime dateTime) => dateTime.Hour;

        internal static int GetMinute(this DateTime dateTime) => dateTime.Minute;

        internal static int GetSecond(this DateTime dateTime) => dateTime.Second;

        #endregion

        #region Version

        /// <summary>
        /// Forwards to EquipTypeInfo.GetVersionParts, passing min and max through unchanged.
        /// </summary>
        internal static List<int> ParseVersion(string str, int min, int max)
        {
            return EquipTypeInfo.GetVersionParts(str, min, max);
        }

        /// <summary>
        /// Asks for exactly four parts (min and max both 4) from m_sVersion; on success copies them
        /// in order into ver1–ver4 and returns true, otherwise returns false and leaves the ver
        /// fields as they were.
        /// </summary>
        internal static bool ParseVersion(ClientTask myTask)
        {
            var list = ParseVersion(myTask.m_sVersion, 4, 4);
            if (list != null)
            {
                myTask.ver1 = list[0];
                myTask.ver2 = list[1];
                myTask.ver3 = list[2];
                myTask.ver4 = list[3];
                return true;
            }
            return false;
        }


        /// <summary>
        /// Unpacks a value built as 40 × (year×1000000 + day×10000 + hour×100 + sec) + min,
        /// printing each field as two digits. Example: 922048283 % 40 gives min 3 and leaves
        /// 23051207, which splits into sec 07, hour 12, day 05 and year 23, giving
        /// "23.05.12.07.03T". With min 0 the last field and the T are omitted.
        /// </summary>
        internal static string GetVersionFromUI32(uint ui32Value)
        {
            uint min = ui32Value % 40;
            ui32Value /= 40;
            uint sec = ui32Value % 100;
            uint hour = (ui32Value / 100) % 100;
            uint day = (ui32Value / 10000) % 100;
            uint year = (ui32Value / 1000000) % 100;

            if (min != 0)
            {
                return $"{year:D2}.{day:D2}.{hour:D2}.{sec:D2}.{min:D2}T";
            }
            else
            {
                return $"{year:D2}.{day:D2}.{hour:D2}.{sec:D2}";
            }
        }


        #endregion

        /// <summary>
        /// Formats with the invariant culture. Style 0 and any unknown style give day.month.year
        /// hour:minute:second, style 1 separates all six fields with tabs, and style 2 gives only
        /// hour.day.month. needTF wraps the chosen layout in a leading tab and a trailing form
        /// feed.
        /// </summary>
        public static string FormatDateTime(this DateTime time, bool needTF, int style = 0)
        {
            switch (style)
            {
                case 0:
                    return needTF ? time.ToString("\tdd.MM.yyyy HH:mm:ss\f", CultureInfo.InvariantCulture) : time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                case 1:
                    return needTF ? time.ToString("\tdd\tMM\tyyyy\tHH\tmm\tss\f", CultureInfo.InvariantCulture) : time.ToString("dd\tMM\tyyyy\tHH\tmm\tss", CultureInfo.InvariantCulture);
                case 2:
                    return needTF ? time.ToString("\tHH.dd.MM\f", CultureInfo.InvariantCulture) : time.ToString("HH.dd.MM", CultureInfo.InvariantCulture);
                default:
                    return needTF ? time.ToString("\tdd.MM.yyyy HH:mm:ss\f", CultureInfo.InvariantCulture) : time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Format and the generic Scanf delegate to MeasureValue.Pack and MeasureValue.TryUnpack,
        /// so the text form of a value is whatever that class produces and accepts.
        /// </summary>
        internal static string Format(this object val) => MeasureValue.Pack(val);

        #region Scanf

        internal static bool Scanf<T>(this string text, out T result) => MeasureValue.TryUnpack(text, out result);

        #endregion

        #region Units

        /// <summary>
        /// Passes false as the second lookup argument and returns an empty string, not null, when
        /// no unit matches the code.
        /// </summary>
        internal static string GetMeasureUnitName(int measureUnitType)
        {
            var unit = MeasureUnitHelper.FindMeasureUnit(measureUnitType, false);
            return unit == null ? "" : unit.Name;
        }

        #endregion

        #region Scanf

        /// <summary>
        /// Fills targets from text. Placeholders are written {0}, {1} and so on, and the pattern
        /// for {i} comes from the runtime type of targets[i], so each target must already hold a
        /// value of the wanted type, such as 0 for Int32. The n-th placeholder token is written to
        /// targets[n]. Parsed values replace the elements of the targets array, so a caller that
        /// passed separate variables sees no change and must read the array.
        /// </summary>
        internal static void Scanf(this string text, string fieldSpecification, params object[] targets)
        {
            try
            {
                var replacementList = new ArrayList();
                string pattern;
                MatchCollection matches = null;
                string newFieldSpecification = fieldSpecification.Trim();

                pattern = @"(\S+)";
                // Wraps every whitespace-separated token in parentheses so that each becomes one
                // capture group, numbered from 1 in token order; token k is therefore group k+1
                // later. Literal tokens stay regex text, so a token containing its own parentheses
                // shifts that numbering.
                newFieldSpecification = Regex.Replace(newFieldSpecification, pattern, "($1)");


                pattern = @"(\([\w\d\S]+\))";
                var regex1 = new Regex(pattern);

                matches = regex1.Matches(newFieldSpecification);

                // Records the token positions that hold a placeholder, since only those groups are
                // converted.
                for (int i = 0; i < matches.Count; i++)
                    if (matches[i].Groups[1].Captures[0].Value.IndexOf('{') >= 0)
                        replacementList.Add(i);

                pattern = @"(\{\S+\})";
                var regex2 = new Regex(pattern);

                matches = regex2.Matches(newFieldSpecification);

                // Replaces each {i} with the pattern for the type of targets[i]. A type missing
                // from typePatterns gets an empty pattern, so its group matches an empty string.
                // regex2 only bounds the loop by the number of placeholders found.
                for (int i = 0; i < targets.Length && i < matches.Count; i++)
                {
                    string replacement = "";
                    replacement = ReturnPattern(targets[i].GetType().Name);

                    string match = @"\{" + i.ToString() + @"\}";
                    newFieldSpecification = Regex.Replace(newFieldSpecification, match, replacement);
                }
                // Turns every run of whitespace into \s+, so the input may separate tokens by any
                // amount of whitespace but needs at least one.
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\s+", @"\s+");

                var regex3 = new Regex(newFieldSpecification);
                // Only the first match is used. When the text does not match at all, matches[0]
                // throws ArgumentOutOfRangeException, and the catch block rethrows it to the
                // caller.
                matches = regex3.Matches(text);

                for (int i = 0; i < replacementList.Count; i++)
                {
                    int k = (int)replacementList[i];
                    if (k < matches[0].Groups.Count)
                    {
                        string group = matches[0].Groups[k + 1].Captures[0].Value;

                        var type = targets[i].GetType();
                        // Parses by the type name of the existing target and replaces the boxed
                        // value in that array slot.
                        targets[i] = ReturnValue(type.Name, group);
                    }
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Variant where placeholders name their type instead of an index, and converted values
        /// come back in an array, one slot per placeholder in order. Trace for "T= {Int32} P=
        /// {Double}": the spec becomes "(T=) ({Int32}) (P=) ({Double})", the placeholder tokens are
        /// 1 and 3 with types Int32 and Double, and the final regex is
        /// "(T=)\s+(-[0-9]+|[0-9]+)\s+(P=)\s+(-?[0-9]*[.]?[0-9]+)". The text "T= 25 P= 1.5" then
        /// yields groups 2 and 4, so the result is [25, 1.5].
        /// </summary>
        internal static object[] Scanf(this string text, string fieldSpecification)
        {
            object[] results = null;
            try
            {
                var replacementList = new ArrayList();
                var typeName = new ArrayList();

                string pattern;
                MatchCollection matches = null;
                string newFieldSpecification = fieldSpecification.Trim();

                pattern = @"(\S+)";
                newFieldSpecification = Regex.Replace(newFieldSpecification, pattern, "($1)");

                pattern = @"(\([\w\d\S]+\))";
                var regex1 = new Regex(pattern);

                matches = regex1.Matches(newFieldSpecification);

                for (int i = 0; i < matches.Count; i++)
                {
                    string group = matches[i].Groups[1].Captures[0].Value;
                    if (group.IndexOf('{') >= 0)
                    {
                        replacementList.Add(i);

                        // Strips the parentheses and braces around a placeholder, so "({Int32})"
                        // becomes "Int32". A token with extra text beside the placeholder does not
                        // match, keeps its full text and converts to null.
                        string tmp = @"\(\{(\w*)\}\)";
                        group = Regex.Replace(group, tmp, "$1");

                        typeName.Add(group);
                    }
                }

                // Only these fourteen type names are replaced by their patterns; any other
                // placeholder text is left in the regex as written.
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{String\}", typePatterns["String"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Int16\}", typePatterns["Int16"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{UInt16\}", typePatterns["UInt16"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Int32\}", typePatterns["Int32"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{UInt32\}", typePatterns["UInt32"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Int64\}", typePatterns["Int64"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{UInt64\}", typePatterns["UInt64"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Single\}", typePatterns["Single"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Double\}", typePatterns["Double"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Boolean\}", typePatterns["Boolean"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Byte\}", typePatterns["Byte"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{SByte\}", typePatterns["SByte"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Char\}", typePatterns["Char"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\{Decimal\}", typePatterns["Decimal"]);
                newFieldSpecification = Regex.Replace(newFieldSpecification, @"\s+", @"\s+");


                var regex2 = new Regex(newFieldSpecification);

                matches = regex2.Matches(text);

                // One slot per placeholder; a slot whose token index is not below the group count
                // stays null.
                results = new object[replacementList.Count];

                for (int i = 0; i < replacementList.Count; i++)
                {
                    int k = (int)replacementList[i];
                    string tmp = (string)typeName[i];
                    if (k < matches[0].Groups.Count)
                    {
                        string group = matches[0].Groups[k + 1].Captures[0].Value;
                        results[i] = ReturnValue(tmp, group);
                    }
                }
            }
            catch
            {
                throw;
            }

            return results;
        }

        /// <summary>
        /// Converts a captured string by type name. Integer parsing uses the current culture, while
        /// Single, Double and Decimal use the invariant culture so that a dot is the decimal
        /// separator. Values that fit the pattern but not the type, such as 70000 for Int16, throw
        /// OverflowException. An unknown name returns null.
        /// </summary>
        private static object ReturnValue(string typeName, string sValue)
        {
            object result = null;
            switch (typeName)
            {
                case "String":
                    result = sValue;
                    break;
                case "Int16":
                    result = Int16.Parse(sValue);
                    break;
                case "UInt16":
                    result = UInt16.Parse(sValue);
                    break;
                case "Int32":
                    result = Int32.Parse(sValue);
                    break;
                case "UInt32":
                    result = UInt32.Parse(sValue);
                    break;
                case "Int64":
                    result = Int64.Parse(sValue);
                    break;
                case "UInt64":
                    result = UInt64.Parse(sValue);
                    break;
                case "Single":
                    result = Single.Parse(sValue, CultureInfo.InvariantCulture);
                    break;
                case "Double":
                    result = Double.Parse(sValue, CultureInfo.InvariantCulture);
                    break;
                case "Boolean":
                    result = Boolean.Parse(sValue);
                    break;
                case "Byte":
                    result = Byte.Parse(sValue);
                    break;
                case "SByte":
                    result = SByte.Parse(sValue);
                    break;
                case "Char":
                    result = Char.Parse(sValue);
                    break;
                case "Decimal":
                    result = Decimal.Parse(sValue, CultureInfo.InvariantCulture);
                    break;
                default: break;
            }
            return result;
        }

        /// <summary>
        /// An unknown type name gives an empty string, which turns the placeholder into an empty
        /// group.
        /// </summary>
        private static string ReturnPattern(string typeName)
        {
            string result;
            if (typePatterns.TryGetValue(typeName, out result))
            {
                return result;
            }
            return "";
        }

        #endregion

        #region Ustakan

        /// <summary>
        /// Expands a short year: values below 32 count from 2000, other values below 1900 count
        /// from 1900, and values of 1900 or more are unchanged. Examples: 5 gives 2005, 31 gives
        /// 2031, 32 gives 1932 and 99 gives 1999.
        /// </summary>
        internal static int Ustakan(int iYear)
        {
            int data = iYear;
            if (data < 1900)
            {
                if (data < 32)
                {
                    data += 2000;
                }
                else
                {
                    data += 1900;
                }
            }
            return data;
        }
        #endregion

        #region Utilites


        internal static void FillVersionGalleza(ClientTask myTask, string strVer)
        {
            if (strVer.IsNullOrEmpty())
            {
                return;
            }

            int idx = strVer.IndexOf(".");
            if (idx < 2)
            {
                return; // Для нормального прочтения нужны две цифры до точки!!!
            }

            // Length kept is everything before idx-2 plus the 11 characters of an NN.NN.NN.NN
            // block; shorter strings are not cut.
            int ver2 = idx - 2 + 11;
            if (strVer.GetLength() >= ver2)
            {
                strVer = Left(strVer, ver2);
            }

            // Right with length+2-idx keeps the text from index idx-2 onward, dropping any prefix.
            List<int>? arVer = ParseVersion(Right(strVer, strVer.GetLength() + 2 - idx), 4, 4);
            if (arVer != null && arVer.Count == 4)
            {
                myTask.m_sVersion = strVer;
                myTask.ver1 = arVer[0];
                myTask.ver2 = arVer[1];
                myTask.ver3 = arVer[2];
                myTask.ver4 = arVer[3];
            }
            else
            {
                myTask.ver1 = myTask.ver2 = myTask.ver3 = myTask.ver4 = 0;
            }
        }

        /// <summary>
        /// Same parsing as FillVersionGalleza without touching a task: all outputs start at zero
        /// and stay zero whenever false is returned.
        /// </summary>
        internal static bool CheckVersionGalleza(string strVer, out int ver1, out int ver2, out int ver3, out int ver4)
        {
            ver1 = ver2 = ver3 = ver4 = 0;
            if (strVer.IsNullOrEmpty())
            {
                return false;
            }

            int idx = strVer.IndexOf(".");
            if (idx < 2)
            {
                return false; // Для нормального прочтения нужны две цифры до точки!!!
            }

            // Unlike FillVersionGalleza, the string is not cut to 11 characters before parsing.
            string verText = Right(strVer, strVer.GetLength() + 2 - idx);
            List<int>? arVer = ParseVersion(verText, 4, 4);
            if (arVer != null && arVer.Count == 4)
            {
                ver1 = arVer[0];
                ver2 = arVer[1];
                ver3 = arVer[2];
                ver4 = arVer[3];
                return true;
            }

            return false;
        }


        /// <summary>
        /// Passes 1 and 4 to GetVersionParts and copies the first four returned values; a null
        /// result sets all four outputs to zero.
        /// </summary>
        internal static void TranslateGallezaVersion(string addStr, ref int pVer1, ref int pVer2, ref int pVer3, ref int pVer4)
        {
            List<int>? verArray = EquipTypeInfo.GetVersionParts(addStr, 1, 4);
            if (verArray != null)
            {
                pVer1 = verArray[0];
                pVer2 = verArray[1];
                pVer3 = verArray[2];
                pVer4 = verArray[3];
            }
            else
            {
                pVer1 = pVer2 = pVer3 = pVer4 = 0;
            }
        }

        internal static string NormalizeGallezaVersion(string strVersion)
        {
            string result = strVersion;
            int iDotCount = 0;
            for (int i = 0; i < strVersion.Length; i++)
            {
                if (strVersion[i] == '.')
                {
                    iDotCount++;
                    if (iDotCount == 3)
                    {
                        i++;
                        while (i < strVersion.Length)
                        {
                            if (strVersion[i] < '0' || strVersion[i] > '9')
                            {
                                result = strVersion.Substring(0, i);
                                break;
                            }
                            i++;
                        }
                        break;
                    }
                }
            }
            return result;
        }

        #endregion

        #region DateTime

        /// <summary>
        /// Base time for second counts. It has DateTimeKind.Unspecified, and DateTime subtraction
        /// ignores Kind, so values are counted as given, with no time-zone conversion.
        /// </summary>
        internal static readonly DateTime TimeAt1970 = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// Whole seconds since the base time, truncated; times before the base return 0. Example:
        /// one day and 1.9 seconds after the base gives 86401.
        /// </summary>
        public static uint DateToSecs(this in DateTime myDate)
        {
            double dSecs;

            dSecs = (myDate - TimeAt1970).TotalSeconds;

            if (dSecs >= 0)
            {
                return (uint)dSecs;
            }
            else
            {
                return 0; // 0 c.
            }
        }

        /// <summary>
        /// Перевод секунд в дату. 
        /// </summary>
        /// <param name="dwSecs">Секунды от 1970.1.1</param>
        /// <returns></returns>
        public static DateTime TranslateSecsToDate(this in uint dwSecs)
        {
            // The result has Unspecified kind; with DateToSecs it round-trips only whole seconds
            // from the base time onward.
            return TimeAt1970.AddSeconds(dwSecs);
        }

        #endregion

        /// <summary>
        /// Keeps at most seven characters after the first dot. It returns 1 and updates pValue only
        /// when it cut something; otherwise it returns 0 and leaves pValue untouched. Example:
        /// "3.123456789" has nine characters after the dot, so Left(9) gives "3.1234567".
        /// </summary>
        internal static int Obrezanie(ref string pValue)
        {
            string strTemp;

            int iZap;

            strTemp = pValue;
            int iZapPos = strTemp.IndexOf(".");

            if (iZapPos >= 0)
            {
                int iCount = strTemp.Length;
                {
                    int iCount2 = iCount - iZapPos - 1;
                    if (iCount2 > 7)
                    {
                        strTemp = strTemp.Left(iCount - (iCount2 - 7));
                        pValue = strTemp;
                        iZap = 1;
                        return iZap;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Derives an archive timestamp from taskTime, keeping its year and month. For Integral,
        /// contractDay 2–28 gives day contractDay-1, and contractDay 1 gives the last day of the
        /// month. For Integral and HalfHour, contractHour 1–23 gives hour contractHour-1, and 0
        /// gives 23. For those two and Other, minute and second become 59. Out-of-range contract
        /// values keep the task's own day or hour, and milliseconds are dropped. Example: an
        /// Integral time with contractDay 10 and contractHour 8 gives day 9 at 07:59:59.
        /// </summary>
        internal static DateTime GetContractArchiveTimeGalleza(DateTime taskTime, ArchiveTypeEnum archiveType, int contractHour, int contractDay)
        {
            // Для итогового чуть-чуть иначе
            int day = taskTime.GetDay();
            int month = taskTime.GetMonth();
            int year = taskTime.GetYear();
            int hour = taskTime.GetHour();
            int minute = taskTime.GetMinute();
            int second = taskTime.GetSecond();
            if (archiveType == ArchiveTypeEnum.Integral || archiveType == ArchiveTypeEnum.Integral)
            {
                if (contractDay >= 1 && contractDay <= 28)
                {
                    if (contractDay == 1)
                    {
                        day = DateTime.DaysInMonth(year, month);
                    }
                    else
                    {
                        day = contractDay - 1;
                    }
                }
            }

            if (archiveType == ArchiveTypeEnum.Integral || archiveType == ArchiveTypeEnum.Integral ||
                archiveType == ArchiveTypeEnum.HalfHour)
            {
                if (contractHour >= 0 && contractHour <= 23)
                {
                    if (contractHour == 0)
                    {
                        hour = 23;
                    }
                    else
                    {
                        hour = contractHour - 1;
                    }
                }
            }

            if (archiveType == ArchiveTypeEnum.Integral || archiveType == ArchiveTypeEnum.Integral ||
                archiveType == ArchiveTypeEnum.HalfHour || archiveType == ArchiveTypeEnum.Other)
            {
                minute = 59;
                second = 59;
            }

            return new DateTime(year, month, day, hour, minute, second);
        }

    }
}
