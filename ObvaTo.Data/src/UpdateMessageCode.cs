/*
 * Carries one message code update (its status, three timestamps, an optional error and an
 * add-message condition) and converts it to and from a "code" XML element. ToXml writes each enum
 * as its integer value and each timestamp in the shared millisecond format with the invariant
 * culture. FromXml reads the same attributes back in the same way. The optional timeEvent and
 * error attributes are written only when set and read only when present, so a value left null
 * stays null after a round trip.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
  public class UpdateMessageCode
  {
    public int Code { get; set; }
    public SystemMessageStatusEnum Status { get; set; }
    //Дата и время регистрации события в ПТК с точностью до 1 мс. Московское время
    public DateTime TimeReceived { get; set; }
    //дата и время события на объекте по абонентскому времени с точностью до 1 с
    public DateTime? TimeEvent { get; set; }
    //Дата и время регистрации события в ПТК с точностью до 1 с. Абсолютное время UTC
    public DateTime TimeReceivedUtc { get; set; }
    public ErrorEnum? Error { get; set; }

    public UpdateMessageConditionEnum ConditionAddMessage { get; set; }

    /// <summary>
    /// New instances default to the IfNeed condition, and FromXml then overwrites it with the value
    /// from the XML.
    /// </summary>
    public UpdateMessageCode()
    {
      ConditionAddMessage = UpdateMessageConditionEnum.IfNeed;
    }

    public XElement ToXml()
    {
      XElement xObject = new XElement("code");

      xObject.Add(new XAttribute("code", Code));
      xObject.Add(new XAttribute("statusEvent", ((int)Status).ToString()));
      xObject.Add(new XAttribute("timeReceived", TimeReceived.ToString(VspDataLib.DateTimeFormatMs, System.Globalization.CultureInfo.InvariantCulture)));
      if (TimeEvent.HasValue)
        xObject.Add(new XAttribute("timeEvent", TimeEvent.Value.ToString(VspDataLib.DateTimeFormatMs, System.Globalization.CultureInfo.InvariantCulture)));
      xObject.Add(new XAttribute("timeReceivedUtc", TimeReceivedUtc.ToString(VspDataLib.DateTimeFormatMs, System.Globalization.CultureInfo.InvariantCulture)));
      if (Error.HasValue)
        xObject.Add(new XAttribute("error", ((int)Error.Value).ToString()));

      xObject.Add(new XAttribute("ConditionAddMessage", ((int)ConditionAddMessage).ToString()));

      return xObject;
    }

    public static UpdateMessageCode FromXml(XElement xObject)
    {
      // Only an element named "code" is accepted; any other name throws, with that name as the
      // message.
      if (xObject.Name != "code")
        throw new ArgumentException(xObject.Name.LocalName);
      
      UpdateMessageCode objRes = new UpdateMessageCode();

      // If a required attribute is missing, Attribute returns null and reading Value throws;
      // int.Parse throws on text that is not a number.
      objRes.Code = int.Parse(xObject.Attribute("code").Value);
      // The enum cast accepts any integer, including one with no named member.
      objRes.Status = (SystemMessageStatusEnum)int.Parse(xObject.Attribute("statusEvent").Value);
      objRes.TimeReceived = DateTime.ParseExact(xObject.Attribute("timeReceived").Value,
        VspDataLib.DateTimeFormatMs, System.Globalization.CultureInfo.InvariantCulture);
      if (xObject.Attribute("timeEvent") != null)
        objRes.TimeEvent = DateTime.ParseExact(xObject.Attribute("timeEvent").Value,
          VspDataLib.DateTimeFormatMs, System.Globalization.CultureInfo.InvariantCulture);
      objRes.TimeReceivedUtc = DateTime.ParseExact(xObject.Attribute("timeReceivedUtc").Value,
        VspDataLib.DateTimeFormatMs, System.Globalization.CultureInfo.InvariantCulture);
      if (xObject.Attribute("error") != null)
        objRes.Error = (ErrorEnum)int.Parse(xObject.Attribute("error").Value);
      objRes.ConditionAddMessage = (UpdateMessageConditionEnum)int.Parse(xObject.Attribute("ConditionAddMessage").Value);

      return objRes;
    }
  }
}
