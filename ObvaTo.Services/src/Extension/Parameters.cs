/*
 * Maps equipment parameter readings to and from XML. Parameter holds one name and value with
 * optional heat input and pipeline details, and ParametersDataClass groups several of them under a
 * shared timestamp while exposing the list through enumeration. Each ToXml(string) creates the
 * element and hands it to ToXml(XElement), which appends children to it, and the static FromXml
 * methods read the same layout back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpData;

namespace ObvaTo.Services.Extension
{
    public class Parameter
    {
        public string Name { get; set; } // Имя параметра

        public string Value { get; set; } // Значение параметра

        public int HeatInputNumber { get; set; } // Номер ввода

        public int? PipeLineNumber { get; set; } // Номер трубопровода

        public string PipeLinePurpose { get; set; } // Назначение трубопровода

        public XElement ToXml(string name)
        {
            var xParameter = new XElement(name);
            return ToXml(xParameter);
        }

        public XElement ToXml(XElement xParameter)
        {
            xParameter.Add(new XElement("Name", Name));
            xParameter.Add(new XElement("Value", Value));
            // A heat input number of 0 counts as absent: it is not written, and FromXml leaves the
            // property at 0 when the element is missing, so the value still round-trips.
            if (HeatInputNumber != 0)
            {
                xParameter.Add(new XElement("HeatInputNumber", HeatInputNumber));
            }
            // PipeLineNumber and PipeLinePurpose are written only when non-null, and FromXml
            // mirrors this by leaving them null when their elements are missing.
            if (PipeLineNumber != null)
            {
                xParameter.Add(new XElement("PipeLineNumber", PipeLineNumber));
            }
            if (PipeLinePurpose != null)
            {
                xParameter.Add(new XElement("PipeLinePurpose", PipeLinePurpose));
            }
            return xParameter;
        }

        public static Parameter FromXml(XElement xParameter)
        {
            // Name and Value are read unconditionally, while the remaining three are set only when
            // TryGetElementValue succeeds.
            var parameter = new Parameter
            {
                // Обязательные
                Name = xParameter.GetElementValue("Name"),
                Value = xParameter.GetElementValue("Value")
            };
            // Не обязательные
            if (xParameter.TryGetElementValue("HeatInputNumber", out int HeatInputNumber))
            {
                parameter.HeatInputNumber = HeatInputNumber;
            }
            if (xParameter.TryGetElementValue("PipeLineNumber", out int PipeLineNumber))
            {
                parameter.PipeLineNumber = PipeLineNumber;
            }
            if (xParameter.TryGetElementValue("PipeLinePurpose", out string PipeLinePurpose))
            {
                parameter.PipeLinePurpose = PipeLinePurpose;
            }
            return parameter;
        }
    }


    /// <summary>
    /// Класс обертка для списка параметров оборудования 
    /// </summary>
    public class ParametersDataClass : IEnumerable<Parameter>, IEnumerable
    {

        public List<Parameter> Parameters { get; private set; } = new List<Parameter>();

        public DateTime TimeStamp { get; set; } // Метка времени

        /// <summary>
        /// ToXml does not write SourceRow, so it is null on an object built by FromXml.
        /// </summary>
        public DbArchiveMeasureScheme SourceRow { get; set; } // Ссылка на архивную запись

        public XElement ToXml(string name)
        {
            var xParameters = new XElement(name);
            return ToXml(xParameters);
        }

        public XElement ToXml(XElement xElement)
        {
            // The timestamp is written with the invariant culture to whole seconds, so any
            // fractional part is lost on a round trip.
            xElement.Add(new XAttribute("TimeStamp", TimeStamp.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            Parameters.ForEach(parameter =>
            {
                xElement.Add(parameter.ToXml("Parameter"));
            });
            return xElement;
        }

        public static ParametersDataClass FromXml(XElement xElement)
        {
            var result = new ParametersDataClass();
            // Reading accepts the same single format that ToXml writes.
            result.TimeStamp = xElement.GetAttributeValueDateTime("TimeStamp", new[] { "yyyy-MM-ddTHH:mm:ss" });

            xElement.Elements("Parameter").ForEach(xParameter =>
            {
                result.Parameters.Add(Parameter.FromXml(xParameter));
            });
            return result;
        }

        public IEnumerator<Parameter> GetEnumerator()
        {
            // Enumeration walks the Parameters list directly, so changing the list during a
            // foreach throws.
            return ((IEnumerable<Parameter>)Parameters).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)Parameters).GetEnumerator();
        }
    }
}
