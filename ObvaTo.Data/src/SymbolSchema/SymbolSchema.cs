/*
 * Loads a symbol schema from an XML document into schema-wide settings and a list of top-level
 * items, and keeps the document's root so it can later drop items and return the edited XML. Build
 * reads each setting from a Value attribute on a named child of the root. It then creates one item
 * object per recognised Type attribute and lets it read its own node. RemoveEquip deletes matching
 * items from both the list and the XML, and ToString returns that XML, so both need Build to have
 * set the root first.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using ObvaTo.Data.SymbolSchema.Items;
using ObvaTo.Data.SymbolSchema.JsonConverters;
using Item = ObvaTo.Data.SymbolSchema.Items.Item;
using ParamTbl = ObvaTo.Data.SymbolSchema.Items.ParamTbl;

namespace ObvaTo.Data.SymbolSchema
{
    // ReSharper disable once InconsistentNaming
    public class SymbolSchema
    {
        public string NameSchema { get; set; } = "";
        public string SchemaVersion { get; set; } = "1.3";
        public int WidthSchema { get; set; }
        public int HeightSchema { get; set; }
        public int CountRetry { get; set; } = 3;
        public int SoundPause { get; set; } = 60;
        public bool AutoUpdateArch { get; set; } = true;
        public int CountDay { get; set; } = 31;
        public bool UseGrid { get; set; }
        public int GridSize { get; set; }

        /// <summary>
        /// Read from XML as a number cast to the enum, written to JSON as the camel-case member
        /// name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public TypeParam TypeArch { get; set; } = TypeParam.Real;

        /// <summary>
        /// Written to JSON as #rrggbb without alpha, while the XML holds eight-digit ARGB hex.
        /// </summary>
        [JsonConverter(typeof(ColorJsonConverter))]
        public Color BackColor { get; set; } = Color.White;

        public int EquipType { get; set; }
        public int ServerPause { get; set; }
        public bool UseSystemUnit { get; set; }

        public List<Item> Items { get; set; } = new List<Item>();

        public bool AutoLoadWhile { get; set; }
        public bool SumValue { get; set; }
        /// <summary>
        /// Private, so Newtonsoft's default contract leaves it out of JSON; it is null until Build
        /// sees a document element.
        /// </summary>
        private XmlElement Root { get; set; }

        public void Build(XmlDocument doc)
        {
            Root = doc.DocumentElement;
            // With no document element Build stops here and every property keeps its initializer.
            // Otherwise, absent settings below do not keep the initializers: missing numbers
            // become 0, missing flags false, TypeArch Undefined, BackColor white, and
            // SchemaVersion and NameSchema null. So a file without CountRetry ends up with 0
            // retries rather than 3. Present values that are not valid integers, booleans or hex
            // throw from Parse.
            if (Root == null) return;
           
            //  Записываем версию в котором сделали схему, для автоматического обновления
            SchemaVersion = Root.SelectSingleNode("@Version")?.Value;
            //  Записываем имя схемы
            NameSchema = Root.SelectSingleNode("NameSchema/@Value")?.Value;
            //  Ширину
            WidthSchema = Root.SelectSingleNode("WidthSchema/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("WidthSchema/@Value")?.Value);
            //  Высоту
            HeightSchema = Root.SelectSingleNode("HeightSchema/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("HeightSchema/@Value").Value);
            //  Сетку
            UseGrid = Root.SelectSingleNode("UseGrid/@Value") != null &&
                      bool.Parse(Root.SelectSingleNode("UseGrid/@Value").Value);
            //  Размер сетки
            GridSize = Root.SelectSingleNode("GridSize/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("GridSize/@Value").Value);
            //  Задержка для запросов к серверу
            ServerPause = Root.SelectSingleNode("ServerPause/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("ServerPause/@Value").Value);
            //  Задержка гудка сигнализации
            SoundPause = Root.SelectSingleNode("SoundPause/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("SoundPause/@Value").Value);
            //  Показываем суммарные сработки
            SumValue = Root.SelectSingleNode("SumValue/@Value") != null &&
                       bool.Parse(Root.SelectSingleNode("SumValue/@Value").Value);
            //  Способ отображения величин
            UseSystemUnit = Root.SelectSingleNode("UseSystemUnit/@Value") != null &&
                            bool.Parse(Root.SelectSingleNode("UseSystemUnit/@Value").Value);
            //  Количество попыток при связи с сервером
            CountRetry = Root.SelectSingleNode("CountRetry/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("CountRetry/@Value").Value);
            //  Количество дней хранения БД символа
            CountDay = Root.SelectSingleNode("CountDay/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("CountDay/@Value").Value);
            //  Загружать несколько страниц при просмотре учета
            AutoLoadWhile = Root.SelectSingleNode("AutoLoadWhile/@Value") != null &&
                            bool.Parse(Root.SelectSingleNode("AutoLoadWhile/@Value").Value);
            //  Параметр автоматического обновления учета
            AutoUpdateArch = Root.SelectSingleNode("AutoUpdateArch/@Value") != null &&
                             bool.Parse(Root.SelectSingleNode("AutoUpdateArch/@Value").Value);
            //  Цвет фона
            BackColor = Root.SelectSingleNode("BackColor/@Value") == null
                ? Color.White
                : Color.FromArgb(int.Parse(Root.SelectSingleNode("BackColor/@Value").Value,
                    NumberStyles.AllowHexSpecifier));
            //  Тип архива
            TypeArch = Root.SelectSingleNode("TypeArch/@Value") == null
                ? TypeParam.Undefined
                : (TypeParam)int.Parse(Root.SelectSingleNode("TypeArch/@Value").Value);
            //  Тип оборудования
            EquipType = Root.SelectSingleNode("EquipType/@Value") == null
                ? 0
                : int.Parse(Root.SelectSingleNode("EquipType/@Value").Value);
            //  Заполняем массив элементов верхнего уровня
            foreach (XmlNode nd in Root.SelectNodes("Item[@Type and ./IDParentItem/text()='-1']"))
            {
                // The loop visits only direct Item children of the root that have a Type attribute
                // and IDParentItem text of -1; items with any other parent are not built here.
                Item item = null;
                // The Type name chooses the class; an unlisted name leaves item null and the node
                // is skipped.
                switch (nd.Attributes["Type"].Value)
                {
                    case "ParamTbl":
                        item = new ParamTbl();
                        break;
                    case "ParamDispatcherGraphTbl":
                        item = new ParamDispatcherGraphTbl();
                        break;
                    case "ParamGrph":
                        item = new ParamGrph();
                        break;
                    case "ParamGroupBox":
                        item = new ParamGroupBox();
                        break;
                    case "SimpleGrphObj":
                        item = new SimpleGrphObj();
                        break;
                    case "SimplePict":
                        item = new SimplePict();
                        break;
                    case "SimpleLabel":
                        item = new SimpleLabel();
                        break;
                    case "SimpleTimeLabel":
                        item = new SimpleTimeLabel();
                        break;
                    case "ParamLabel":
                        item = new ParamLabel();
                        break;
                    case "TemperatureParamLabel":
                        item = new TemperatureParamLabel();
                        break;
                    // This XML type name differs from the class it maps to.
                    case "TemperatureGraphParamLabel":
                        item = new ParamTempGraphLabel();
                        break;
                }

                if (item != null)
                {
                    // Each item reads its own settings from its node before being added. If Build
                    // throws, that item is not added, but items already added stay.
                    item.Build(nd);
                    // Items is not cleared, so calling Build twice appends a second set.
                    Items.Add(item);
                }
            }
        }

        public void RemoveEquip(int equipId)
        {
            // ToArray takes a snapshot, because removing from Items while enumerating the lazy
            // Where query would throw InvalidOperationException.
            var itemsWhere = Items.Where(r => r.EquipID == equipId).ToArray();

            for (var i = 0; i < itemsWhere.Length; i++)
            {
                // XmlNode.RemoveChild throws ArgumentException unless the item's node is a direct
                // child of Root. A NullReferenceException follows if Build never set Root.
                Root.RemoveChild(itemsWhere[i].Node);
                Items.Remove(itemsWhere[i]);
            }
        }

        public override string ToString()
        {
            // Returns the root's XML, which reflects removals made by RemoveEquip but not changes
            // to this class's properties, since nothing here writes them back.
            return Root.OuterXml;
        }
    }
}
