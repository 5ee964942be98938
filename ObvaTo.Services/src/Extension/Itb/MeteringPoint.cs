/*
 * Defines the metering point model shared by the measurement, NS message, interval, calculation
 * and update messages, plus small helper types for equipment settings and custom properties.
 * MeteringPoint holds the identifying key and the common descriptive, event and error fields, and
 * most subclasses add one payload list or set of values for their message kind.
 * ObjectCustomProperty is the one type here with its own XML conversion, turning a code and
 * optional text into an element and back.
 */
namespace ObvaTo.Services.Extension.Itb
{
    using System;
    using System.Collections.Generic;
    using ObvaTo.Data;

    public class MeteringPoint
    {
        
        public MeteringPointKey Key;

        public string ArchiveType;

        public int ResourceCode;

        public string Name;
        public string Adress;

        public int EquipType;
        public int SchemeId;
        public int SystemType;
        public int EquipSystemNumber;

        /// <summary>
        /// A SortedSet keeps event codes unique and in ascending order. The setter is private, so
        /// callers can change the set's contents but cannot replace the set.
        /// </summary>
        public SortedSet<int> Events { get; private set; }

        public int ErrorCode;
        public string ErrorString = String.Empty;

        /// <summary>
        /// The key is created with zero codes and an empty factory number, so a freshly constructed
        /// point has a non-null Key whose fields the serializers can read at once.
        /// </summary>
        public MeteringPoint()
        {
            this.Key = new MeteringPointKey()
            {
                MeteringPointCode = 0,
                FactoryNumber = String.Empty,
                HouseCode = 0
            };

            this.Events = new SortedSet<int>();
        }

    }

    public class MPEquipSettingsList : MeteringPoint
    {
        public List<MPEquipSettings> EquipSettingsList = new List<MPEquipSettings>();

    }
    /// <summary>
    /// One time-stamped group of settings: the list holds the entries and TimeStart stamps the
    /// group.
    /// </summary>
    public class MPEquipSettings : List<MPEquipSetting>
    {
        public DateTime TimeStart;
    }
    public class MPEquipSetting
    {
        public string Name;
        public string Caption;
        public string Value;
        public string Description;

        public MPEquipSetting()
        {
        }

    }

    public class MeteringPointRequest : MeteringPoint
    {
        /// <summary>
        /// необходимые параметры с каждой точки учета
        /// </summary>
        public List<Parameter> Parameters;

        /// <summary>
        /// Creating the list here lets MeasurementsRequest.Parse add names straight away.
        /// </summary>
        public MeteringPointRequest()
        {
            this.Parameters = new List<Parameter>();
        }
    }

    public class MeteringPointResponse : MeteringPoint
    {
        /// <summary>
        /// требуемые параметры с каждой точки учета
        /// </summary>
        public List<ParametersDataClass> Parameters;

        /// <summary>
        /// Each entry is one time-stamped group of parameter values, and the list starts empty so
        /// parsing can append to it.
        /// </summary>
        public MeteringPointResponse()
        {
            this.Parameters = new List<ParametersDataClass>();
        }
    }

    public class CalculatedMeteringPointResponse : MeteringPoint
    {
        public CalcHeatStatusEnum Status;
        public string Note;
        
        public double Q;
        public double Qcorr;

        public double Qh;

        public double Qhws;

        public double M;
        public double Mcorr;

        public double V;
        public double Vcorr;

        public double Twork;
        public double Terr;
        
    }

    /// <summary>
    /// Запрос NsMessage.
    /// </summary>
    /// <remarks>
    /// Важно, что точка учета учета должна быть в списке разрешенных для данного пользователя.
    /// </remarks>
    public class MeteringPointNSRequest : MeteringPoint
    {
        public MeteringPointNSRequest()
        {
        }
    }

    public class NsMessage
    {
        public DateTime TimeStamp { get; set; }

        public string Code { get; set; }
        public string Text { get; set; }

        public NsMessage()
        {
        }
    }

    public class MeteringPointNSResponse : MeteringPoint
    {
        public List<NsMessage> Messages;

        public MeteringPointNSResponse()
        {
            this.Messages = new List<NsMessage>();
        }
    }

    public class MeteringPointIntervalResponse : MeteringPoint
    {
        /// <summary>
        /// интервалы качества данных
        /// </summary>
        public List<ArchiveTimeStampIntervalEx> Intervals { get; set; } = new List<ArchiveTimeStampIntervalEx>();

        public MeteringPointIntervalResponse()
        {
        }
    }



    public class ObjectCustomProperty
    {
        public string Code;
        public string Value;
        /// <summary>
        /// Throws ArgumentException for a code that StringHelper.IsNullOrWhiteSpace flags, so every
        /// instance carries a code; FromXml gets the same check through this constructor.
        /// </summary>
        public ObjectCustomProperty(string code)
        {
            if (StringHelper.IsNullOrWhiteSpace(code))
            {
                throw new ArgumentException("code");
            }
            this.Code = code;
        }
        public System.Xml.Linq.XElement ToXml(string Name)
        {
            return this.ToXml(new System.Xml.Linq.XElement(Name));
        }
        /// <summary>
        /// Adds the Code attribute to the element passed in and returns that same element. Setting
        /// Value replaces any existing child content with text, and a null or whitespace-only value
        /// leaves the content as it was.
        /// </summary>
        public System.Xml.Linq.XElement ToXml(System.Xml.Linq.XElement xElement)
        {
            xElement.Add(new System.Xml.Linq.XAttribute("Code", this.Code));
            if (!StringHelper.IsNullOrWhiteSpace(this.Value))
            {
                xElement.Value = this.Value;
            }
            return xElement;
        }
        public static ObjectCustomProperty FromXml(System.Xml.Linq.XElement xElement)
        {
            // A missing Code attribute throws NullReferenceException, and a blank code throws from
            // the constructor.
            var result = new ObjectCustomProperty(xElement.Attribute("Code").Value);

            // Empty or whitespace-only text leaves Value null, so a property written with a Value
            // of spaces reads back with no value.
            if (!StringHelper.IsNullOrWhiteSpace(xElement.Value))
            {
                result.Value = xElement.Value;
            }
            return result;
        }
    }

    public class NewMeasurePointData
    {
        public int? HouseCode;
        public string Name;
        public string Note;
        public double? Latitude;
        public double? Longitude;
        public bool UpdateHouseCode;
        public bool UpdateName;
        public bool UpdateNote;
        public bool UpdateLatitude;
        public bool UpdateLongitude;

        public int? Node;
        public int? Equip;
        public int? Scheme;

        public List<ObjectCustomProperty> CustomProperties = new List<ObjectCustomProperty>();
    }

    public  class UpdateMeasurePointDataRequest: MeteringPoint
    {
        public NewMeasurePointData newMeasurePointData;

        /// <summary>
        /// Creates the payload up front so callers can set its fields and flags without a null
        /// check.
        /// </summary>
        public UpdateMeasurePointDataRequest()
        {
            this.newMeasurePointData = new NewMeasurePointData();
        }
    }

}
