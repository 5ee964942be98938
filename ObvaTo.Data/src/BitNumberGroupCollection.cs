/*
 * Keeps an ordered list of BitNumberGroup objects and moves it between XML, JSON and a
 * semicolon-separated text form. XML reading hands each Group element to BitNumberGroup.FromXml.
 * The JSON and text readers need an EquipTypeInfo to find each group's number style by name and
 * throw when the name is unknown. IXmlSerializable writes the Groups element as escaped text with
 * styles included, so ReadXml can rebuild it without an equipment description.
 */
using System;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Коллекция групп событий
    /// </summary>
    public class BitNumberGroupCollection : BitNumberGroupCollectionBase<BitNumberGroup>, IXmlSerializable
    {
        /// <summary>
        /// Name of the wrapping element that holds one Group element per group.
        /// </summary>
        public const string RootName = "Groups";

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        public BitNumberGroupCollection()
        {
            // Every instance, including those built by FromXml, FromJson and Parse, starts with
            // this base-class flag switched on.
            ShowNameOfSingleGroup = true;
        }

        /// <summary>
        /// Приведение в хмл
        /// </summary>
        /// <param name="includeStyle"></param>
        /// <returns></returns>
        public XElement ToXml(bool includeStyle = false)
        {
            XElement xGroups = new XElement(RootName);
            // Groups are written in list order, each with or without its Style attribute as
            // requested.
            foreach (var g in Groups)
                xGroups.Add(g.ToXml(includeStyle));
            return xGroups;
        }

        /// <summary>
        /// Загрузка из хмл
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="equipTypeInfo"></param>
        private void LoadFromXml(XElement xElement, EquipTypeInfo equipTypeInfo)
        {
            // Any root element other than Groups is rejected with InvalidCastException.
            if (xElement.Name != RootName)
                throw new InvalidCastException("xElement");
            // Only direct children named Group are read; other child elements are skipped. Groups
            // are appended, not replacing existing ones.
            foreach (var e in xElement.Elements(BitNumberGroup.RootName))
                Groups.Add(BitNumberGroup.FromXml(e, equipTypeInfo));
        }

        /// <summary>
        /// Конвертация из хмл
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="equipTypeInfo"></param>
        /// <returns></returns>
        public static BitNumberGroupCollection FromXml(XElement xElement, EquipTypeInfo equipTypeInfo)
        {
            // A fresh instance is used, so the result holds only the groups from this element.
            BitNumberGroupCollection bitNumberGroupCollection = new BitNumberGroupCollection();
            bitNumberGroupCollection.LoadFromXml(xElement, equipTypeInfo);
            return bitNumberGroupCollection;
        }

        /// <summary>
        /// Конвертация в json
        /// </summary>
        /// <returns></returns>
        public JObject ToJson()
        {
            // Builds one JSON property per group, keyed by group name, so a later group with a
            // repeated name overwrites the earlier one.
            JObject json = new JObject();
            foreach (var g in Groups)
            {
                // Setting null first keeps groups with no numbers in the output; FromJson reads a
                // null value back as an empty set.
                json[g.Name] = null;
                // Non-empty sets become an array parsed from the JSON text returned by
                // BitNumberArray.ToJson.
                if (g.BitNumbers.NumberCount > 0)
                    json[g.Name] = JArray.Parse(g.BitNumbers.ToJson());
            }
            return json;
        }

        /// <summary>
        /// Конвертация из json
        /// </summary>
        /// <param name="equipTypeToken"></param>
        /// <param name="equipTypeInfo"></param>
        /// <returns></returns>
        public static BitNumberGroupCollection FromJson(JToken equipTypeToken, EquipTypeInfo equipTypeInfo)
        {
            // Checked before the loop, so even an empty token needs a description.
            if (equipTypeInfo == null)
                throw new ArgumentNullException("equipTypeInfo");
            BitNumberGroupCollection collection = new BitNumberGroupCollection();
            // Each child is cast to JProperty, so the token is expected to be a JSON object; any
            // other child type fails the cast.
            foreach (JProperty ge in equipTypeToken.Children())
            {
                EquipEventGroup eventGroup;
                // Every property name must be a group known to the equipment description; the
                // style comes from that event group.
                if (!equipTypeInfo.EquipEventGroups.TryGetValue(ge.Name, out eventGroup))
                    throw new Exception(string.Format("В описании прибора '{0}' не найдена группа событий '{1}'", equipTypeInfo.Name, ge.Name));
                // A non-null value is read as an array and each element is cast to int before
                // BitNumberArray.Parse builds the set.
                var bitNumbersArray = ge.Value.Type == JTokenType.Null ? null : JArray.FromObject(ge.Value).Select(r => (int)r).ToArray();
                var bitNumbers = ge.Value.Type == JTokenType.Null ? new BitNumberArray() : BitNumberArray.Parse(bitNumbersArray);
                collection.Groups.Add(new BitNumberGroup(ge.Name, eventGroup.NumberStyle, bitNumbers));
            }
            return collection;
        }

        /// <summary>
        /// Конвертация из строки
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static BitNumberGroupCollection Parse(string s)
        {
            // With no equipment description every non-empty entry throws ArgumentNullException, so
            // this overload returns a result only for a string with no entries, such as an empty
            // string or only ";".
            return Parse(s, null);
        }

        /// <summary>
        /// Конвертация из строки
        /// </summary>
        /// <param name="s"></param>
        /// <param name="equipTypeInfo"></param>
        /// <returns></returns>
        public static BitNumberGroupCollection Parse(string s, EquipTypeInfo equipTypeInfo)
        {
            BitNumberGroupCollection collection = new BitNumberGroupCollection();
            // Empty entries are dropped. For example "A:1;B" gives the entries "A:1" and "B".
            foreach (var g in s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // "A:1" splits into name "A" with numbers "1", and "B" into name "B" alone.
                // "A:1:2" has three parts and throws FormatException carrying the whole input.
                var gp = g.Split(new[] { ':' });
                BitNumberGroup group;
                if (gp.Length == 1 || gp.Length == 2)
                {
                    // The check sits inside the loop, so input with no entries does not need a
                    // description.
                    if (equipTypeInfo == null)
                        throw new ArgumentNullException("equipTypeInfo");
                    EquipEventGroup eventGroup;
                    if (!equipTypeInfo.EquipEventGroups.TryGetValue(gp[0], out eventGroup))
                        throw new Exception(string.Format("В описании прибора '{0}' не найдена группа событий '{1}'", equipTypeInfo.Name, gp[0]));
                    // A name without a numbers part gets an empty set.
                    var bitNumbers = gp.Length == 2 ? BitNumberArray.Parse(gp[1]) : new BitNumberArray();
                    group = new BitNumberGroup(gp[0], eventGroup.NumberStyle, bitNumbers);
                }
                else
                    throw new FormatException(s);
                // Groups keep the order of the entries in the string.
                collection.Groups.Add(group);
            }
            return collection;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Same scheme as BitNumberGroup.WriteXml: the Groups element, with styles, goes out as
            // escaped text content.
            writer.WriteString(ToXml(true).ToString(SaveOptions.DisableFormatting));
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Styles come from the Style attributes, and the groups are added to whatever the
            // instance already holds.
            LoadFromXml(XElement.Parse(reader.ReadElementContentAsString()), null);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }
    }
}
