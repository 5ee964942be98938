/*
 * Wraps a list of MapConnectParam in one MapConnectParams XML element. ToString parses each
 * parameter's own string form as an XML element and nests it. Parse reads the direct
 * MapConnectParam children back, each through MapConnectParam.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Параметры подключения карты (DbMap.ConnectParams): список подключений MapConnectParam
    /// в элементе "MapConnectParams".
    /// </summary>
    public class MapConnectParams
    {
        public List<MapConnectParam> Params { get; } = new List<MapConnectParam>();

        public override string ToString()
        {
            XElement element = new XElement("MapConnectParams");
            foreach (MapConnectParam param in Params)
            {
                element.Add(XElement.Parse(param.ToString()));
            }
            return element.ToString();
        }

        /// <summary>
        /// Пустая строка дает пустой список.
        /// </summary>
        public static MapConnectParams Parse(string str)
        {
            MapConnectParams result = new MapConnectParams();
            // Null or blank input skips XML parsing, so the list stays empty; any other text must
            // be well-formed XML.
            if (!StringHelper.IsNullOrWhiteSpace(str))
            {
                result.Params.AddRange(XElement.Parse(str).Elements("MapConnectParam").Select(it => MapConnectParam.Parse(it.ToString())));
            }
            return result;
        }
    }
}
