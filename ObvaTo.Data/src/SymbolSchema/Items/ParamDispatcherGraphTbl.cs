/*
 * Holds the table settings of one schema item read from XML, on top of those of its base label.
 * Build first lets the base class read its own elements from the same node. It then replaces each
 * default below only when the matching child element has text. A missing or empty element keeps
 * the initializer value, and text that isn't a valid integer or true/false makes Parse throw and
 * stops the rest of the read.
 */
using System.Xml;
using Newtonsoft.Json;
using ObvaTo.Data.SymbolSchema.JsonConverters;

namespace ObvaTo.Data.SymbolSchema.Items
{
    public class ParamDispatcherGraphTbl : Label
    {
        public int DpzTime { get; set; } = 600;
        public int BufVal { get; set; } = 1000;
        public bool AutoSizeCheck { get; set; } = true;
        public bool AutoWidthColumnCheck { get; set; } = true;
        public int ColumnHeadersHeight { get; set; } = 20;
        public int RowHeadersHeight { get; set; } = 15;
        /// <summary>
        /// Stays -1 when the node has no IDTemperatureGraph text; the same holds for
        /// IDDispatcherGraph below.
        /// </summary>
        public int IDTemperatureGraph { get; set; } = -1;
        public int IDDispatcherGraph { get; set; } = -1;

        public override void Build(XmlNode node)
        {
            base.Build(node);

            // Selecting text() means an empty DpzTime element yields null, so the default 600
            // survives instead of int.Parse failing on an empty string.
            if (node.SelectSingleNode("./DpzTime/text()") != null)
            {
                DpzTime = int.Parse(node.SelectSingleNode("./DpzTime/text()").Value);
            }

            if (node.SelectSingleNode("./BufVal/text()") != null)
            {
                BufVal = int.Parse(node.SelectSingleNode("./BufVal/text()").Value);
            }

            if (node.SelectSingleNode("./AutoSizeCheck/text()") != null)
            {
                AutoSizeCheck = bool.Parse(node.SelectSingleNode("./AutoSizeCheck/text()").Value);
            }

            if (node.SelectSingleNode("./AutoWidthColumnCheck/text()") != null)
            {
                AutoWidthColumnCheck = bool.Parse(node.SelectSingleNode("./AutoWidthColumnCheck/text()").Value);
            }

            if (node.SelectSingleNode("./ColumnHeadersHeight/text()") != null)
            {
                ColumnHeadersHeight = int.Parse(node.SelectSingleNode("./ColumnHeadersHeight/text()").Value);
            }

            if (node.SelectSingleNode("./RowHeadersHeight/text()") != null)
            {
                RowHeadersHeight = int.Parse(node.SelectSingleNode("./RowHeadersHeight/text()").Value);
            }

            if (node.SelectSingleNode("./IDTemperatureGraph/text()") != null)
            {
                IDTemperatureGraph = int.Parse(node.SelectSingleNode("./IDTemperatureGraph/text()").Value);
            }

            if (node.SelectSingleNode("./IDDispatcherGraph/text()") != null)
            {
                IDDispatcherGraph = int.Parse(node.SelectSingleNode("./IDDispatcherGraph/text()").Value);
            }
        }
    }
}
