/*
 * Serializes and parses the response that carries equipment settings per metering point. Each
 * MPEquipSettingsList becomes a MeteringPoint element with key attributes, which may hold an
 * EquipSettingsList element. That element contains one EquipSettings element per MPEquipSettings,
 * stamped with its TimeStart, and each of those holds EquipSetting elements with Name, Caption,
 * Value and Description attributes. ToString and Parse share the element names and the TimeStart
 * format, so a change in one must be matched in the other. Parse reads the key attributes
 * leniently but treats TimeStart and the four setting attributes as required, returning null for
 * the whole response if any of them is missing or malformed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Ответ о параметрах оборудований
    /// </summary>
    public class EquipSettingsListResponse : ResponseBase
    {
        /// <summary>
        /// Корневой тег XML объекта
        /// </summary>
        public const string RootName = "EquipSettingsListResponse";

        /// <summary>
        /// Список точек учета
        /// </summary>
        public List<MPEquipSettingsList> MeteringPoints { get; set; } = new List<MPEquipSettingsList>();
        #region XML
        /// <summary>
        /// Метод формирует холст XML
        /// </summary>
        /// <returns></returns>        
        public override string ToString()
        {
            XNamespace xmlns = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

            XDeclaration declaration = new XDeclaration("1.0", "utf-16", null);
            XElement xRoot = new XElement(RootName);
            xRoot.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xRoot.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            XDocument doc = new XDocument(declaration, xRoot);

            foreach (var s in MeteringPoints)
            {
                var xMeasurePoint = new XElement("MeteringPoint");

                xMeasurePoint.Add(new XAttribute("MeteringPointCode", s.Key.MeteringPointCode));
                // A null FactoryNumber is written as an empty attribute, and Parse reads it back
                // as an empty string, not null.
                xMeasurePoint.Add(new XAttribute("FactoryNumber", s.Key.FactoryNumber ?? string.Empty));
                xMeasurePoint.Add(new XAttribute("HouseCode", s.Key.HouseCode));

                // A point with no settings gets no EquipSettingsList element. Parse treats an
                // absent element as an empty list, so both forms read back the same.
                if (s.EquipSettingsList.Count > 0)
                {
                    XElement xSettingsList = new XElement("EquipSettingsList");
                    foreach (MPEquipSettings settings in s.EquipSettingsList)
                    {
                        // TimeStart is written with the invariant culture to whole seconds.
                        // Fractional seconds and the DateTimeKind are not kept, so a parsed value
                        // can differ from the original by part of a second.
                        XElement xSettings = new XElement("EquipSettings", new XAttribute("TimeStart", settings.TimeStart.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

                        // MPEquipSettings is enumerated directly, and its items are the individual
                        // settings. Their order in the document follows that enumeration.
                        foreach (MPEquipSetting equipSetting in settings)
                        {
                            // XAttribute rejects null values, so each setting must have a non-null
                            // Name, Caption, Value and Description.
                            xSettings.Add(new XElement("EquipSetting", 
                                new XAttribute("Name", equipSetting.Name), 
                                new XAttribute("Caption", equipSetting.Caption), 
                                new XAttribute("Value", equipSetting.Value), 
                                new XAttribute("Description", equipSetting.Description)));
                        }

                        xSettingsList.Add(xSettings);
                    }

                    xMeasurePoint.Add(xSettingsList);
                }                

                xRoot.Add(xMeasurePoint);
            }

            return doc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Метод парсит переданный XML-пакет
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static EquipSettingsListResponse Parse(string str)
        {
            EquipSettingsListResponse response;

            try
            {
                XElement xRoot = XElement.Parse(str);
                if (xRoot.Name != RootName)
                    return null;

                response = new EquipSettingsListResponse();                

                MPEquipSettingsList settingsList;
                string strTemp;
                foreach (var xMeasurePoint in xRoot.Elements("MeteringPoint"))
                {
                    settingsList = new MPEquipSettingsList();
                    // Missing key attributes fall back to 0 or null, the same as in
                    // EquipSettingsListRequest.Parse.
                    settingsList.Key = new MeteringPointKey()
                    {
                        MeteringPointCode = xMeasurePoint.TryGetAttributeValue("MeteringPointCode", out strTemp) ? int.Parse(strTemp) : 0,
                        FactoryNumber = xMeasurePoint.TryGetAttributeValue("FactoryNumber", out strTemp) ? strTemp : null,
                        HouseCode = xMeasurePoint.TryGetAttributeValue("HouseCode", out strTemp) ? int.Parse(strTemp) : 0
                    };
                    
                    XElement settingsListNode = xMeasurePoint.Element("EquipSettingsList");
                    if(settingsListNode != null)
                    {
                        foreach (var xSettings in settingsListNode.Elements("EquipSettings"))
                        {
                            MPEquipSettings settings = new MPEquipSettings();
                            // ParseExact accepts only the exact format ToString writes. A missing
                            // TimeStart or any other format throws, and the catch returns null.
                            settings.TimeStart = DateTime.ParseExact(xSettings.Attribute("TimeStart").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                            foreach (var xSetting in xSettings.Elements("EquipSetting"))
                            {
                                // All four attributes are required here. A missing one throws and
                                // discards the whole response, including points already read.
                                settings.Add(new MPEquipSetting()
                                {
                                    Name = xSetting.Attribute("Name").Value,
                                    Caption = xSetting.Attribute("Caption").Value,
                                    Value = xSetting.Attribute("Value").Value,
                                    Description = xSetting.Attribute("Description").Value
                                });
                            }

                            settingsList.EquipSettingsList.Add(settings);
                        }
                    }                    

                    response.MeteringPoints.Add(settingsList);
                }                
            }
            catch
            {
                return null;
            }
            return response;
        }
        #endregion XML
    }
}
