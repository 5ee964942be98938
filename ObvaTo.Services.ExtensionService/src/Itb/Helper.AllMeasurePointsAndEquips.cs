/*
 * Builds two extension-service responses: a list of metering points made from measure schemes, and
 * a list of equipment flagged by whether a measure scheme uses it. Both GetData overloads resolve
 * access the same way. Unless an internal flag allows unauthenticated calls, the user is mapped to
 * a database user, and its access objects limit which schemes and equipment are read. A missing
 * session or an unmapped user yields an empty response.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Services.ExtensionService.Itb;

public static partial class Helper
{
    private static Services.Extension.Itb.AllMeasurePointResponse GetData(Data.VspDataSessionBase session, Services.Extension.Itb.AllMeasurePointRequest request, Data.UserDef user = null)
    {
        var r = new Services.Extension.Itb.AllMeasurePointResponse();
        if (session == null)
            return r;
        Data.AccessObjects accessObjects = null;
        if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
        {
            var dbUser = user?.ToDb(session.SessionSpDef);
            if (dbUser == null)
                return r;
            accessObjects = Data.AccessObjects.FromDbUser(dbUser);
        }
        else accessObjects = Data.AccessObjects.All; // not authentication

        // FirstOrDefault gives null when no custom property has the configured house-code code.
        var houseCodeProperty = session.SessionSpDef.Query<Data.SpDef.DbCustomProperty>().Where(it => it.Code == Extension.Itb.ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();

        Dictionary<int, Data.SpDef.DbMeasureScheme> measureSchemes = null;
        measureSchemes = accessObjects.GetDbMeasureSchemes(session.SessionSpDef).ToDictionary(it => it.Id);

        Dictionary<Data.SpDef.DbMeasureScheme, Data.SpDef.DbMeasureSchemeCustomProperty> measureSchemeHouseCodeProperty = null;
        // Keyed by the scheme entity so the loop below can look up a scheme's house-code row
        // directly. Each scheme may have at most one matching row, since ToDictionary throws on a
        // duplicate key.
        measureSchemeHouseCodeProperty = session.SessionSpDef.Query<Data.SpDef.DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == houseCodeProperty).ToDictionary(it => it.MeasureSchemeId);

        foreach (var i in measureSchemes)
        {
            var meteringPoint = new Services.Extension.Itb.MeteringPoint();
            // A failure while filling fields is swallowed. The point is still added with whatever
            // fields were set before the failure.
            try
            {
                meteringPoint.Key = new Extension.Itb.MeteringPointKey();
                // The metering-point code is the scheme's Id, taken from the dictionary key.
                meteringPoint.Key.MeteringPointCode = i.Key;
                // Stays empty unless the scheme has node equipment with an equip, which replaces
                // it with the serial number below.
                meteringPoint.Key.FactoryNumber = string.Empty;
                if (i.Value.SchemeId != null)
                {
                    meteringPoint.SchemeId = i.Value.SchemeId.Id;
                    meteringPoint.SystemType = i.Value.SchemeId.SystemType;
                }
                if(i.Value.NodeId != null && i.Value.NodeId.AddressId != null)
                    meteringPoint.Adress = i.Value.NodeId.AddressId.FullName;
                meteringPoint.Name = i.Value.FullName;
                if(i.Value.EquipSystemNumber != null)
                    meteringPoint.EquipSystemNumber = (int)i.Value.EquipSystemNumber;
                if (i.Value.NodeEquipId != null && i.Value.NodeEquipId.EquipId != null)
                {
                    meteringPoint.Key.FactoryNumber = i.Value.NodeEquipId.EquipId.SerialNumber;
                    meteringPoint.EquipType = i.Value.NodeEquipId.EquipId.EquipTypeId.Code;
                }
                // The house code is set only when a row exists and its value parses as an int:
                // "12" gives 12, while "12a" leaves it unset.
                if (measureSchemeHouseCodeProperty.ContainsKey(i.Value) && int.TryParse(measureSchemeHouseCodeProperty[i.Value].Value, out int parsedHouseCode))
                    meteringPoint.Key.HouseCode = parsedHouseCode;
            }
            catch {}
            r.MeteringPoints.Add(meteringPoint);
        }
        return r;
    }

    private static Extension.Itb.EquipsResponse GetData(Data.VspDataSessionBase session, Extension.Itb.EquipsRequest request, Data.UserDef user = null)
    {
        var r = new Extension.Itb.EquipsResponse();
        // The filter is echoed before the session check, so even an empty response reports it.
        r.OnlyWithoutMeasurePoints = request.OnlyWithoutMeasurePoints;
        if (session == null)
            return r;
        Data.AccessObjects accessObjects = null;
        if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
        {
            var dbUser = user?.ToDb(session.SessionSpDef);
            if (dbUser == null)
                return r;
            accessObjects = Data.AccessObjects.FromDbUser(dbUser);
        }
        else accessObjects = Data.AccessObjects.All; // not authentication
        // Equipment reachable through accessible schemes. It serves both to skip items and to set
        // ExistMeasurePoints.
        var measureSchemes = accessObjects.GetDbMeasureSchemes(session.SessionSpDef).Where(it => it.NodeEquipId != null).Select(it => it.NodeEquipId.EquipId).Distinct().ToHashSet();
        foreach (var i in accessObjects.GetDbEquips(session.SessionSpDef))
        {                    
            // With the filter on, equipment used by any accessible scheme is skipped, so every
            // listed item then has ExistMeasurePoints false.
            if (request.OnlyWithoutMeasurePoints && measureSchemes.Contains(i))
                continue;
            r.Equips.Add(new Extension.Itb.EquipsResponse.Equip() { Name = i.FullName, FactoryNumber = i.SerialNumber, EquipType = i.EquipTypeId.Code, ExistMeasurePoints = measureSchemes.Contains(i) });
        }
        return r;
    }
}
