/*
 * Gathers the data needed to start connection adapters, lists drivers in display order, compares
 * adapter identifiers between group connections, and keeps one boolean setting for two adapter
 * applications. CollectStartData reads a group connection from an XPO UnitOfWork and reports
 * failure through ErrorMessage instead of throwing. The EqualAdaptersId overloads cascade: the
 * two-connection form resolves both connection types, then compares either network ports or
 * identifiers by numeric, hex or plain string rules. The two config classes share one XML layout
 * in the user's Technician folder and differ only in root name and file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using DevExpress.Xpo;
using System.Xml.Linq;
using System.Globalization;

namespace ObvaTo.Data
{
    public static class AdaptersHelper
    {
        /// <summary>
        /// Fills an AdaptersStartData for the given group connection id. The caller must check
        /// ErrorMessage, since failures are not thrown. Equip and Param are not set here.
        /// </summary>
        public static AdaptersStartData CollectStartData(UnitOfWork session, int groupConnectionId)
        {
            var res = new AdaptersStartData();
            try
            {
                // A null result means no group connection has this key and produces the not-found
                // message below.
                var dbGroupConnection = session.GetObjectByKey<DbGroupConnection>(groupConnectionId);
                if (dbGroupConnection != null)
                {
                    res.GroupConnection = GroupConnectionDef.FromDb(dbGroupConnection);
                    // The SIP account is optional: a connection without a SipAccountId reference
                    // leaves SipAccount null without an error.
                    res.SipAccount = dbGroupConnection.SipAccountId != null ? SipAccountDef.FromDb(dbGroupConnection.SipAccountId) : null;
                }
                else
                {
                    res.ErrorMessage = "Не удалось найти нужную группу подключения.";
                    return res;
                }
            }
            catch
            {
                // Properties assigned before the exception stay in place, so GroupConnection can
                // be set while ErrorMessage is set too.
                res.ErrorMessage = "Во время получения данных произошла непредвиденная ошибка.";
            }
            return res;
        }

        /// <summary>
        /// Возвращает список драйверов в порядке отображения на форме
        /// </summary>
        /// <param name="adapterType">Тип устройства (Ассв, АСЭВ, ...)</param>
        public static List<AssvDriverInfo> GetDriversOnViewOrder(AssvDeviceTypeEnum adapterType)
        {
            // Keeps only drivers that have a non-empty file name for this device type and whose
            // file exists under the Core root path. Where keeps the display order of the full
            // list.
            var sPath = VspGlobal.GetPath(VspPathEnum.Core, VspPathStoreEnum.Root);
            return GetDriversOnViewOrder().Where(c => !StringHelper.IsNullOrEmpty(c.GetFileName(adapterType)) && File.Exists(VspUtils.CombinePath(sPath, c.GetFileName(adapterType)))).ToList();
        }

        /// <summary>
        /// Возвращает список драйверов в порядке отображения на форме
        /// </summary>
        public static List<AssvDriverInfo> GetDriversOnViewOrder()
        {
            var res = new List<AssvDriverInfo>();
            // Drivers 0 and 95 come first, in that order. They are looked up directly, so both ids
            // are expected to be present in AssvHelper.Drivers.
            var firstAlways = new int[] { 0, 95 };
            foreach (var id in firstAlways)
            {
                res.Add(AssvHelper.Drivers[id]);
            }
            // The remaining drivers are sorted by sEqName with SmartComparer. The filter uses
            // AssvEquipTypeId, so it skips the first two only when that value equals the key used
            // above.
            res.AddRange(AssvHelper.Drivers.Values.Where(c => !firstAlways.Contains(c.AssvEquipTypeId)).OrderBy(c => c.sEqName, SmartComparer.Value));
            return res;
        }

        /// <summary>
        /// Two connections refer to the same adapter only if both connection types are known,
        /// neither adapter group is None, and both share the same group and identifier type. For
        /// example, two Gprs connections that both have NetworkPort 5000 compare equal, whatever
        /// their AdapterId.
        /// </summary>
        public static bool EqualAdaptersId(GroupConnectionDef groupConnection1, GroupConnectionDef groupConnection2)
        {
            var info1 = ConnectionTypeHelper.FindConnectionType(groupConnection1.Type);
            if (info1 == null || info1.AdapterGroup == ConnectionAdapterGroupEnum.None)
            {
                return false;
            }
            var info2 = ConnectionTypeHelper.FindConnectionType(groupConnection2.Type);
            if (info2 == null || info2.AdapterGroup == ConnectionAdapterGroupEnum.None)
            {
                return false;
            }

            if (info1.AdapterGroup != info2.AdapterGroup || info1.AdapterIdentificatorType != info2.AdapterIdentificatorType)
            {
                return false;
            }
            // For Gprs the network port is the identity. A missing port on either side makes the
            // result false, even when both are missing.
            if (info1.AdapterGroup == ConnectionAdapterGroupEnum.Gprs)
            {
                if (groupConnection1.NetworkPort == null || groupConnection2.NetworkPort == null)
                {
                    return false;
                }
                return groupConnection1.NetworkPort.Value == groupConnection2.NetworkPort.Value;
            }

            return EqualAdaptersId(info1.AdapterIdentificatorType, groupConnection1.AdapterId, groupConnection2.AdapterId);
        }

        /// <summary>
        /// Same comparison as above, but the caller supplies the group and identifier type, so no
        /// None or mismatch check happens here.
        /// </summary>
        public static bool EqualAdaptersId(ConnectionAdapterGroupEnum adapter, AdapterIdentificatorTypeEnum adapterIdentificatorType, GroupConnectionDef groupConnection1, GroupConnectionDef groupConnection2)
        {
            if (adapter == ConnectionAdapterGroupEnum.Gprs)
            {
                if (groupConnection1.NetworkPort == null || groupConnection2.NetworkPort == null)
                {
                    return false;
                }
                return groupConnection1.NetworkPort.Value == groupConnection2.NetworkPort.Value;
            }

            return EqualAdaptersId(adapterIdentificatorType, groupConnection1.AdapterId, groupConnection2.AdapterId);
        }

        public static bool EqualAdaptersId(AdapterIdentificatorTypeEnum adapterIdentificatorType, string AdaptersId1, string AdaptersId2)
        {
            if (adapterIdentificatorType == AdapterIdentificatorTypeEnum.Number)
            {
                decimal val1, val2;
                // Number ids are parsed as invariant integers into decimal, so "007" and "7"
                // compare equal. NumberStyles.Integer also allows surrounding whitespace and a
                // sign.
                if (decimal.TryParse(AdaptersId1, NumberStyles.Integer, CultureInfo.InvariantCulture, out val1) && decimal.TryParse(AdaptersId2, NumberStyles.Integer, CultureInfo.InvariantCulture, out val2))
                {
                    return val1 == val2;
                }
            }
            else if (adapterIdentificatorType == AdapterIdentificatorTypeEnum.Hex)
            {
                // An odd-length hex id gets a leading zero so it splits into whole bytes: "A"
                // becomes "0A" and then matches "0A".
                if (!StringHelper.IsNullOrEmpty(AdaptersId1) && AdaptersId1.Length % 2 == 1)
                {
                    AdaptersId1 = "0" + AdaptersId1;
                }
                if (!StringHelper.IsNullOrEmpty(AdaptersId2) && AdaptersId2.Length % 2 == 1)
                {
                    AdaptersId2 = "0" + AdaptersId2;
                }
                byte[] val1, val2;
                bool isMeasure1 = false;
                // Bytes are compared only when both conversions succeed, give non-empty arrays and
                // have equal length. Otherwise control falls through to the ordinal comparison of
                // the possibly padded strings.
                if ((val1 = HexString.ToBytes(ref AdaptersId1, ref isMeasure1)) != null && val1.Length > 0)
                {
                    bool isMeasure2 = false;
                    if ((val2 = HexString.ToBytes(ref AdaptersId2, ref isMeasure2)) != null && val2.Length > 0 && val1.Length == val2.Length)
                    {
                        return val1.SequenceEqual(val2);
                    }
                }
            }
            return AdaptersId1 == AdaptersId2;
        }
    }

    /// <summary>
    /// Исходные данные для создания адаптеров
    /// </summary>
    public class AdaptersStartData
    {
        public string ErrorMessage { get; internal set; }
        public GroupConnectionDef GroupConnection { get; internal set; }
        public SipAccountDef SipAccount { get; internal set; }
        public EquipDef Equip { get; internal set; }
        public ParamDef Param { get; internal set; }
    }

    /// <summary>
    /// Параметры приложения АСЭВ
    /// </summary>
    public class AppConfigAsev
    {
        private const string RootName = "ObvaTo.Adapters.Asev.Configuration";
        private const string FileName = "ObvaTo.Adapters.Asev.cfg";

        /// <summary>
        /// Defaults to true, and keeps that value when the file is missing, unreadable or lacks the
        /// element.
        /// </summary>
        public bool ShowExpertSettings { get; set; } = true;

        /// <summary>
        /// Returns true only when the file exists and has the expected root. A missing file, a
        /// wrong root or any exception returns false; a bad XML file and a value bool.Parse rejects
        /// are both caught here, and a rejected value leaves the setting unchanged.
        /// </summary>
        public bool Load()
        {
            try
            {
                var filePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Technician, VspPathStoreEnum.User), FileName);
                if (File.Exists(filePath))
                {
                    var xObj = XElement.Load(filePath);
                    if (xObj.Name != RootName)
                    {
                        return false;
                    }

                    var xElem = xObj.Element("ShowExpertSettings");
                    if(xElem != null)
                        ShowExpertSettings = bool.Parse(xElem.Value);

                    return true;
                }   
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Overwrites the whole file with a single element holding True or False, which bool.Parse
        /// in Load accepts. Any failure returns false.
        /// </summary>
        public bool Save()
        {
            try
            {
                var xObj = new XElement(RootName);
                xObj.Add(new XElement("ShowExpertSettings", ShowExpertSettings.ToString()));


                var filePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Technician, VspPathStoreEnum.User), FileName);
                xObj.Save(filePath);
                return true;
            }
            catch
            {
            }

            return false;
        }

    }

    /// <summary>
    /// Параметры приложения АССВ
    /// </summary>
    public class AppConfigAssv
    {
        /// <summary>
        /// Same format and behaviour as AppConfigAsev, with its own root name and file, so each
        /// application keeps its own setting.
        /// </summary>
        private const string RootName = "ObvaTo.Adapters.Assv.Configuration";
        private const string FileName = "ObvaTo.Adapters.Assv.cfg";

        public bool ShowExpertSettings { get; set; } = true;

        public bool Load()
        {
            try
            {
                var filePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Technician, VspPathStoreEnum.User), FileName);
                if (File.Exists(filePath))
                {
                    var xObj = XElement.Load(filePath);
                    if (xObj.Name != RootName)
                    {
                        return false;
                    }

                    var xElem = xObj.Element("ShowExpertSettings");
                    if (xElem != null)
                        ShowExpertSettings = bool.Parse(xElem.Value);

                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        public bool Save()
        {
            try
            {
                var xObj = new XElement(RootName);
                xObj.Add(new XElement("ShowExpertSettings", ShowExpertSettings.ToString()));


                var filePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Technician, VspPathStoreEnum.User), FileName);
                xObj.Save(filePath);
                return true;
            }
            catch
            {
            }

            return false;
        }

    }
}
