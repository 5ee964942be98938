/*
 * Carries two lists of metering points with their shutdown periods, one to update and one to
 * remove, and converts them to and from XML. Each list sits under its own wrapper element,
 * UpdateShutdown or RemoveShutdown, which contains a MeteringPointList of MeteringPoint entries.
 * Parse checks the root name and then uses the XElement constructor, which goes through OnFromXml
 * after the base reads its part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension
{
    /// <summary>
    /// Обновление списка периодов отключения 
    /// </summary>
    public class UpdateMeasurePointShutdownRequest : Itb.RequestBase
    {
        public const string RootName = "UpdateMeasurePointShutdownRequest";

        public List<MeteringPointTimePeriods<ShutdownPeriod>> UpdateMeteringPointList = new();

        public List<MeteringPointTimePeriods<ShutdownPeriod>> RemoveMeteringPointList = new();

        public UpdateMeasurePointShutdownRequest() : base()
        { }

        public UpdateMeasurePointShutdownRequest(XElement xElement)
        {
            OnFromXml(xElement);
        }

        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);
            // A list is read only when both its wrapper and its MeteringPointList element exist;
            // the out variable is reused for each step.
            if (xElement.TryGetElement("UpdateShutdown", out XElement xListNode) && xListNode.TryGetElement("MeteringPointList", out xListNode))
            {
                // Entries are appended, so reading into an object that already holds entries keeps
                // the old ones.
                xListNode.Elements("MeteringPoint").ForEach(x => UpdateMeteringPointList.Add(new MeteringPointTimePeriods<ShutdownPeriod>(x)));
            }
            if (xElement.TryGetElement("RemoveShutdown", out xListNode) && xListNode.TryGetElement("MeteringPointList", out xListNode))
            {
                xListNode.Elements("MeteringPoint").ForEach(x => RemoveMeteringPointList.Add(new MeteringPointTimePeriods<ShutdownPeriod>(x)));
            }
        }

        public XElement ToXml()
        {
            return ToXml(RootName);
        }

        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }

        /// <summary>
        /// Конвертация класса в XML, используя для рутового элемента XML, переданный в метод.
        /// </summary>
        /// <param name="xElement">Корневой элемент XML, в который будут добавляться все остальные элементы</param>
        public override XElement ToXml(XElement xElement)
        {
            base.ToXml(xElement);

            // Both sections are always written, even when a list is empty, so the output has the
            // same shape either way.
            xElement.Add(
                new XElement("UpdateShutdown", new XElement("MeteringPointList", UpdateMeteringPointList.Select(it => it.ToXml("MeteringPoint")))),
                new XElement("RemoveShutdown", new XElement("MeteringPointList", RemoveMeteringPointList.Select(it => it.ToXml("MeteringPoint"))))
                );
            return xElement;
        }

        public static UpdateMeasurePointShutdownRequest Parse(string str)
        {
            try
            {
                var xDoc = XElement.Parse(str);
                if (xDoc.Name != RootName)
                {
                    // A wrong root name or any exception during parsing yields null.
                    return null;
                }
                return new UpdateMeasurePointShutdownRequest(xDoc);
            }
            catch { return null; }
        }

        public override string ToString()
        {
            // Returns the element text without an XML declaration.
            return ToXml().ToString();
        }

        public override IEnumerable<IMeteringPointKey> GetMeteringPoints()
        {
            // Points to update come first, then points to remove, and a point present in both
            // lists appears twice.
            return UpdateMeteringPointList.Concat(RemoveMeteringPointList).Select(it => it.MeteringPoint);
        }
    }
}
