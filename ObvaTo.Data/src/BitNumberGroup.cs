/*
 * Holds a named group of bit numbers with the number style used to format them, and converts the
 * group to and from XML. The style comes from the equipment description's event group when an
 * EquipTypeInfo is given, otherwise from a Style attribute. The string form is
 * BitNumberArray.ToString with a format normalized for the group's style, and it feeds the Numbers
 * attribute, equality and hashing. And and Or replace the bit set with its combination with
 * another group's numbers, keeping Name and Style.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Группа событий с одним форматом номеров
    /// </summary>
    public class BitNumberGroup : IBitNumberGroup, IBitNumberProvider, IFormattable, IXmlSerializable
    {
        /// <summary>
        /// Element name written by ToXml and required by LoadFromXml; the collection class also
        /// uses it to pick its child elements.
        /// </summary>
        public const string RootName = "Group";

        /// <summary>
        /// Имя группы
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Номера битов группы
        /// </summary>
        public BitNumberArray BitNumbers { get; private set; }
        /// <summary>
        /// Стиль представления номера бита этой группы
        /// </summary>
        public BitNumberStyleEnum Style { get; private set; }

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        public BitNumberGroup()
        {
        }

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        public BitNumberGroup(string name, BitNumberStyleEnum style, BitNumberArray bitNumbers)
        {
            // Both name and numbers are required here, so a group built this way can always be
            // written by ToXml and compared by Equals.
            Name = name ?? throw new ArgumentNullException("name");
            BitNumbers = bitNumbers ?? throw new ArgumentNullException("bitNumbers");
            Style = style;
        }

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        public BitNumberGroup(string name, BitNumberStyleEnum style)
        {
            Name = name;
            // Starts with an empty bit set, which ToXml writes without a Numbers attribute.
            BitNumbers = new BitNumberArray();
            Style = style;
        }

        /// <summary>
        /// Приведение в хмл
        /// </summary>
        /// <param name="includeStyle"></param>
        /// <returns></returns>
        public XElement ToXml(bool includeStyle = false)
        {
            XElement xGroup = new XElement(RootName);
            xGroup.Add(new XAttribute("Name", Name));
            // Style is optional in the output, but LoadFromXml needs it when no EquipTypeInfo is
            // given, which is why WriteXml passes true.
            if (includeStyle)
                xGroup.Add(new XAttribute("Style", ((int)Style).ToString()));
            // An empty set is written with no Numbers attribute, and LoadFromXml reads a missing
            // attribute back as an empty BitNumberArray.
            if (BitNumbers.NumberCount > 0)
                xGroup.Add(new XAttribute("Numbers", ToString("E", null)));
            return xGroup;
        }

        /// <summary>
        /// Конвертация из хмл
        /// </summary>
        /// <param name="xGroup"></param>
        /// <param name="equipTypeInfo"></param>
        /// <returns></returns>
        public static BitNumberGroup FromXml(XElement xGroup, EquipTypeInfo equipTypeInfo)
        {
            // The parameterless constructor leaves every property unset; LoadFromXml fills them
            // all or throws.
            BitNumberGroup bitNumberGroup = new BitNumberGroup();
            bitNumberGroup.LoadFromXml(xGroup, equipTypeInfo);
            return bitNumberGroup;
        }

        /// <summary>
        /// Загрузка из хмл
        /// </summary>
        /// <param name="xGroup"></param>
        /// <param name="equipTypeInfo"></param>
        private void LoadFromXml(XElement xGroup, EquipTypeInfo equipTypeInfo)
        {
            // An element with any other name than Group is rejected with InvalidCastException.
            if (xGroup.Name != RootName)
                throw new InvalidCastException("xGroup");
            Name = xGroup.Attribute("Name").Value;
            string s;
            BitNumbers = xGroup.TryGetAttributeValue("Numbers", out s) ? BitNumbers = BitNumberArray.Parse(s) : new BitNumberArray();
            // An equipment description takes priority over any Style attribute in the XML, and a
            // group name it does not know throws. With no description the Style attribute is
            // required, parsed as the integer value of BitNumberStyleEnum; without it
            // ArgumentNullException is thrown.
            if (equipTypeInfo != null)
            {
                EquipEventGroup eventGroup;
                if (equipTypeInfo.EquipEventGroups.TryGetValue(Name, out eventGroup))
                    Style = eventGroup.NumberStyle;
                else
                    throw new Exception(string.Format("В описании прибора '{0}' не найдена группа событий '{1}'", equipTypeInfo.Name, Name));
            }
            else if (xGroup.TryGetAttributeValue("Style", out s))
                Style = (BitNumberStyleEnum)int.Parse(s);
            else
                throw new ArgumentNullException("equipTypeInfo");
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // The whole Group element is written as escaped text content of the current element,
            // not as child nodes; ReadXml reverses this by reading that text and parsing it as
            // XML.
            writer.WriteString(ToXml(true).ToString(SaveOptions.DisableFormatting));
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Passes no equipment description, so the Style attribute written by WriteXml is what
            // sets the style.
            LoadFromXml(XElement.Parse(reader.ReadElementContentAsString()), null);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public override string ToString()
        {
            // Same result as ToString(null, null): the null format is normalized for this group's
            // style.
            return BitNumbers.ToString(BitNumberArray.NormalizeFormat(null, Style), null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return BitNumbers.ToString(BitNumberArray.NormalizeFormat(format, Style), formatProvider);
        }

        /// <summary>
        /// Two groups are equal when their names match and their numbers render to the same string
        /// under their own styles.
        /// </summary>
        public override bool Equals(object obj)
        {
            var group = obj as BitNumberGroup;
            return group != null
                && string.Equals(Name, group.Name)
                && string.Equals(ToString(), group.ToString());
        }

        /// <summary>
        /// The hash uses only the string form, so equal groups hash alike; since And and Or change
        /// that string, a group used as a dictionary key must not be combined while stored.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Пересечение битовых масок
        /// </summary>
        /// <param name="another"></param>
        public void And(IBitNumberGroup another)
        {
            // Replaces BitNumbers with the result of BitNumberArray.And on the other group's
            // numbers; Name and Style stay as they were.
            BitNumbers = BitNumbers.And(another.BitNumbers);
        }

        /// <summary>
        /// Объединение битовых масок
        /// </summary>
        /// <param name="another"></param>
        public void Or(IBitNumberGroup another)
        {
            // Replaces BitNumbers with the result of BitNumberArray.Or on the other group's
            // numbers.
            BitNumbers = BitNumbers.Or(another.BitNumbers);
        }
    }
}
