/*
 * Serves a set of string-in, string-out CoreWCF operations. Each one parses its input into a typed
 * request and passes that request's login and password to Helper.AuthUser. It then asks Helper to
 * build data (GetData), apply changes (UpdateData) or collect statistics (GetStatistic), and
 * returns the ToString() text of the result. Every operation runs the same order of steps: add
 * three outgoing message headers, parse, authenticate, call Helper, serialize, and finally force a
 * garbage collection in the finally block. The class declares no fields, so the single shared
 * instance configured below keeps all per-call state in locals, even though it serves calls
 * concurrently. A parse failure is logged and answered either with the caller's raw input or with
 * an empty string, depending on the operation; any exception is logged and answered with an empty
 * string.
 */
using CoreWCF;
using CoreWCF.Channels;
using System;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.ExtensionService.Itb
{
  // Реализация службы для Wcf интеграций
  // http://wcf.readthedocs.io/en/latest/
  // CoreWCF - это перепись Wcf
  // https://github.com/CoreWCF/CoreWCF/blob/main/src/CoreWCF.Primitives/src/CoreWCF/ServiceBehaviorAttribute.cs

  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
  public class WcfService : IWcfService
  {
    // Сейчас объекты кладутся в XML кодировке в строку string.
    #region Методы

    /// <summary>
    /// Получить перечень точек измерений
    /// </summary>
    public string MeasurePointListGet(string iParameters)
    {
      // Header setup, parsing, authentication and serialization all sit inside this try. Any
      // exception among them, including a missing operation context or a wrong cast of the Helper
      // result, ends in the catch below and becomes an empty reply. The finally block's forced
      // collection runs after the reply string has been produced, on success and failure alike.
      try
      {
        // The headers go into the outgoing message through OperationContext.Current before any
        // parsing. They therefore accompany every reply of this call, including the error replies
        // returned further down. MessageHeader.CreateHeader takes the header name, a namespace
        // string and the value.
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        // Parse turns the raw string into an AllMeasurePointRequest. A null result is the only
        // case this method treats as a malformed packet.
        var lvRequest = AllMeasurePointRequest.Parse(iParameters);

        // The user object from AuthUser is handed to GetData together with the request, so
        // authentication always happens before any data is built.
        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // Формируем ответ на запрос клиента
          var lvResponse = (AllMeasurePointResponse)Helper.GetData(lvRequest, lvUser);
          // GetData returns a general result that is cast to the concrete response type. A result
          // of another type throws InvalidCastException. A null result passes the cast but fails
          // on ToString. Both cases end in the catch with an empty reply.
          return lvResponse.ToString();
        }
        else
        {
          // The whole unparsed input is passed to the log as the format argument, so the rejected
          // packet can be read back from the log.
          Program.Log.Write(VspLogMessageType.Error, "AllMeasurePointRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // On a parse failure this operation sends the caller's own input back as the reply.
          // NSGet, UpdateMeasurePoint, ArchiveStatisticGet and EquipSettingsListGet answer the
          // same case with an empty string instead.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        // Only the exception message is logged here, without type or stack trace.
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        // An empty reply here means an exception was caught. Several operations return the same
        // empty value for an unparsable packet, so the reply alone does not separate the two
        // cases.
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Получить расчетные показания
    /// </summary>
    public string CalculatedMeasurementsGet(string iParameters)
    {
      // Same outer structure as MeasurePointListGet. In addition, this operation logs a debug
      // summary of the request and of the response, and times the data retrieval.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        // The parsed request carries a date range, a total-values flag and a list of metering
        // points. The code below logs all of them before fetching any data.
        var lvRequest = CalculatedMeasurementsRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // The request summary is built and logged before Helper.GetData runs, so it reaches the
          // log even when data retrieval throws. Its first line gives the raw input length in
          // characters.
          var lvStr = new StringBuilder();
          lvStr.AppendFormat(@"CalculatedMeasurementsRequest. Length: {0}", iParameters.Length);

          {
            // The inner braces only scope this logging step; nothing conditions it. IsTotal prints
            // IsReturnTotalValues as True or False.
            lvStr.AppendFormat("\r\nBeginDate: {0}, EndDate: {1}, IsTotal = {2}", lvRequest.BeginDate, lvRequest.EndDate, lvRequest.IsReturnTotalValues);

            // Writes one line per metering point, numbered from zero and marked with "->". For
            // example, two points give lines starting "0 -> " and "1 -> ", each with the point's
            // Key, ArchiveType and ResourceCode. An empty list leaves only the length and date
            // lines.
            for (int i = 0; i < lvRequest.MeteringPoints.Count; i++)
              lvStr.AppendFormat("\r\n{0} -> {1}, ArchiveType: {2}, ResourceCode: {3}",
                i, lvRequest.MeteringPoints[i].Key, lvRequest.MeteringPoints[i].ArchiveType, lvRequest.MeteringPoints[i].ResourceCode);

            Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());
          }

          // The stopwatch wraps only the Helper.GetData call. It is stopped before ToString, so
          // the logged duration excludes serialization of the response.
          var sw = new System.Diagnostics.Stopwatch();
          sw.Start();

          // Формируем ответ на запрос клиента
          var lvResponse = (CalculatedMeasurementsResponse)Helper.GetData(lvRequest, lvUser);
          sw.Stop();


          // The response is serialized once, and that same string is both measured for the log and
          // returned. The logged Length is therefore the exact character count of the reply.
          var lvResponseStr = lvResponse.ToString();
          // A fresh builder replaces the request summary, which has already been written to the
          // log.
          lvStr = new StringBuilder();
          // Elapsed is a TimeSpan printed in its default form. For example, about 1.23 seconds
          // appears as 00:00:01.2300000.
          lvStr.AppendFormat(@"CalculatedMeasurementsResponse. Length: {0}, Duration of the request: {1}", lvResponseStr.Length, sw.Elapsed);
          lvStr.AppendFormat("\r\nBeginDate: {0}, EndDate: {1}, IsTotal = {2}", lvResponse.BeginDate, lvResponse.EndDate, lvResponse.IsReturnTotalValues);

          // Response lines use "-->" rather than "->", which separates them from request lines in
          // the log. Count is the number of entries in each point's Parameters list, so a point
          // with no parameters shows Count: 0.
          for (int i = 0; i < lvResponse.MeteringPoints.Count; i++)
            lvStr.AppendFormat("\r\n{0} --> {1}, ArchiveType: {2}, ResourceCode: {3}, Count: {4}",
              i, lvResponse.MeteringPoints[i].Key, lvResponse.MeteringPoints[i].ArchiveType, lvResponse.MeteringPoints[i].ResourceCode, lvResponse.MeteringPoints[i].Parameters.Count);

          Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());

          return lvResponseStr;
        }
        else
        {
          // A parse failure gets no debug summary or timing, only this error entry with the raw
          // input.
          Program.Log.Write(VspLogMessageType.Error, "CalculatedMeasurementsRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // Echoes the unparsed input back, as MeasurePointListGet does.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        // Logs only ex.Message, like most operations here.
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Запрос архивных измерений
    /// </summary>
    public string MeasurementsGet(string iParameters)
    {
      // Mirrors CalculatedMeasurementsGet step for step. The only differences are
      // MeasurementsRequest and MeasurementsResponse as the parsed and returned types, and the
      // texts in the log.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));


        // A null result from MeasurementsRequest.Parse sends control to the else branch, which
        // returns the input unchanged.
        var lvRequest = MeasurementsRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // The request summary is logged before the data call, so a failing GetData still leaves
          // the request's dates and points in the log.
          var lvStr = new StringBuilder();
          lvStr.AppendFormat(@"MeasurementsRequest. Length: {0}", iParameters.Length);

          {
            lvStr.AppendFormat("\r\nBeginDate: {0}, EndDate: {1}, IsTotal = {2}", lvRequest.BeginDate, lvRequest.EndDate, lvRequest.IsReturnTotalValues);

            for (int i = 0; i < lvRequest.MeteringPoints.Count; i++)
              lvStr.AppendFormat("\r\n{0} -> {1}, ArchiveType: {2}, ResourceCode: {3}",
                i, lvRequest.MeteringPoints[i].Key, lvRequest.MeteringPoints[i].ArchiveType, lvRequest.MeteringPoints[i].ResourceCode);

            Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());
          }

          // Timing covers only the GetData call between Start and Stop.
          var sw = new System.Diagnostics.Stopwatch();
          sw.Start();

          // Формируем ответ на запрос клиента
          var lvResponse = (MeasurementsResponse)Helper.GetData(lvRequest, lvUser);
          sw.Stop();

          // Serializing before building the response summary lets the summary report the length of
          // exactly what is returned.
          var lvResponseStr = lvResponse.ToString();
          lvStr = new StringBuilder();
          lvStr.AppendFormat(@"MeasurementsResponse. Length: {0}, Duration of the request: {1}", lvResponseStr.Length, sw.Elapsed);
          lvStr.AppendFormat("\r\nBeginDate: {0}, EndDate: {1}, IsTotal = {2}", lvResponse.BeginDate, lvResponse.EndDate, lvResponse.IsReturnTotalValues);

          // Per-point Count comes from Parameters.Count of each returned metering point.
          for (int i = 0; i < lvResponse.MeteringPoints.Count; i++)
            lvStr.AppendFormat("\r\n{0} --> {1}, ArchiveType: {2}, ResourceCode: {3}, Count: {4}",
              i, lvResponse.MeteringPoints[i].Key, lvResponse.MeteringPoints[i].ArchiveType, lvResponse.MeteringPoints[i].ResourceCode, lvResponse.MeteringPoints[i].Parameters.Count);

          Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());

          return lvResponseStr;
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "MeasurementsRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // On a parse failure the caller receives its own input back.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Запрос журнала сообщений
    /// </summary>
    public string NSGet(string iParameters)
    {
      // Unlike the two measurement operations, this one logs each metering point by
      // Key.MeteringPointCode rather than by the whole Key. Its summaries carry only the begin and
      // end dates, with no total flag.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = NSRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // A builder created from string.Empty starts with no text, the same as the parameterless
          // constructor used elsewhere.
          var lvStr = new StringBuilder(string.Empty);

          lvStr.AppendFormat(@"NSRequest. Length: {0}", iParameters.Length);
          lvStr.AppendFormat("\r\nBeginDate: {0}, EndDate: {1}", lvRequest.BeginDate, lvRequest.EndDate);

          // Adds one "->" line per requested point. With zero points, the logged text holds just
          // the length and date lines.
          for (int i = 0; i < lvRequest.MeteringPoints.Count; i++)
            lvStr.AppendFormat("\r\n{0} -> MeteringPointCode: {1}, ArchiveType: {2}, ResourceCode: {3}",
              i, lvRequest.MeteringPoints[i].Key.MeteringPointCode, lvRequest.MeteringPoints[i].ArchiveType, lvRequest.MeteringPoints[i].ResourceCode);

          Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());

          var sw = new System.Diagnostics.Stopwatch();
          sw.Start();

          // Формируем ответ на запрос клиента
          var lvResponse = (NSResponse)Helper.GetData(lvRequest, lvUser);
          // The stopwatch is stopped right after GetData, so serialization below is not part of
          // the logged duration.
          sw.Stop();

          var lvResponseStr = lvResponse.ToString();

          lvStr = new StringBuilder(string.Empty);
          lvStr.AppendFormat(@"NSResponse. Length: {0}, Duration of the request: {1}", lvResponseStr.Length, sw.Elapsed);
          lvStr.AppendFormat("\r\nBeginDate: {0}, EndDate: {1}", lvResponse.BeginDate, lvResponse.EndDate);

          // Count here is the number of Messages each returned metering point carries.
          for (int i = 0; i < lvResponse.MeteringPoints.Count; i++)
            lvStr.AppendFormat("\r\n{0} --> MeteringPointCode: {1}, ArchiveType: {2}, ResourceCode: {3}, Count: {4}",
              i, lvResponse.MeteringPoints[i].Key.MeteringPointCode, lvResponse.MeteringPoints[i].ArchiveType, lvResponse.MeteringPoints[i].ResourceCode, lvResponse.MeteringPoints[i].Messages.Count);

          Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());


          return lvResponseStr;
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "NSRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // Unlike the operations above, a parse failure here returns an empty string. The caller
          // gets the same reply as for an exception.
          return string.Empty;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }


    /// <summary>
    /// Запись состояния канала связи
    /// </summary>
    public string UpdateMeasurePoint(string iParameters)
    {
      // A write operation: the parsed request goes to Helper.UpdateData instead of GetData, and
      // the returned object is serialized without any cast.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = UpdateMeasurePointRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // For this operation only the input length is logged. The request contents are not
          // summarized.
          var lvStr = new StringBuilder(@"UpdateMeasurePoint. Length: " + iParameters.Length);

          Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());


          var sw = new System.Diagnostics.Stopwatch();
          sw.Start();

          // Формируем ответ на запрос клиента
          var lvResponse = Helper.UpdateData(lvRequest, lvUser);
          sw.Stop();

          // The UpdateData result is used as it comes; a null result would throw on ToString and
          // end in the catch with an empty reply.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "UpdateMeasurePoint. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // A parse failure here yields an empty string rather than the echoed input.
          return string.Empty;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Получить статистику архивации
    /// </summary>
    public string ArchiveStatisticGet(string iParameters)
    {
      // Statistics are produced by Helper.GetStatistic, the one operation here that uses neither
      // GetData nor UpdateData.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        // StatisticRequest.Parse supplies the login and password used for authentication, like
        // every other request type here.
        var lvRequest = StatisticRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          var lvStr = new StringBuilder(@"ArchiveStatisticGet. Length: " + iParameters.Length);

          Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());

          var sw = new System.Diagnostics.Stopwatch();
          sw.Start();

          // Формируем ответ на запрос клиента
          var lvResponse = Helper.GetStatistic(lvRequest, lvUser);
          sw.Stop();

          // The result of GetStatistic is serialized directly, without a cast.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "ArchiveStatisticGet. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // Empty reply on a parse failure, as in NSGet and UpdateMeasurePoint.
          return string.Empty;
        }
      }
      catch (Exception ex)
      {
        // Logs ex.ToString(), which includes the exception type, message, inner exceptions and
        // stack trace. The other operations log only ex.Message.
        Program.Log.Write(VspLogMessageType.Error, ex.ToString());
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Получить перечень параметров точек измерения
    /// </summary>
    public string EquipSettingsListGet(string iParameters)
    {
      // Logs only metering point codes: the request type carries no date range that this method
      // reads.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = EquipSettingsListRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          var lvStr = new StringBuilder();

          lvStr.AppendFormat(@"EquipSettingsListRequest. Length: {0}", iParameters.Length);

          {
            // Each requested point becomes a line "i -> MeteringPointCode: code". An empty list
            // leaves only the length line.
            for (int i = 0; i < lvRequest.MeteringPoints.Count; i++)
              lvStr.AppendFormat("\r\n{0} -> MeteringPointCode: {1}", i, lvRequest.MeteringPoints[i].Key.MeteringPointCode);

            Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());
          }

          var sw = new System.Diagnostics.Stopwatch();
          sw.Start();

          // Формируем ответ на запрос клиента
          var lvResponse = (EquipSettingsListResponse)Helper.GetData(lvRequest, lvUser);
          // The duration again covers only GetData, not the ToString below.
          sw.Stop();


          var lvResponseStr = lvResponse.ToString();

          lvStr = new StringBuilder();
          lvStr.AppendFormat(@"EquipSettingsListResponse. Length: {0}, Duration of the request: {1}", lvResponseStr.Length, sw.Elapsed);

          // Count is the size of each returned point's EquipSettingsList.
          for (int i = 0; i < lvResponse.MeteringPoints.Count; i++)
            lvStr.AppendFormat("\r\n{0} --> MeteringPointCode: {1}, Count: {2}",
              i, lvResponse.MeteringPoints[i].Key.MeteringPointCode, lvResponse.MeteringPoints[i].EquipSettingsList.Count);

          Program.Log.Write(VspLogMessageType.Debug, lvStr.ToString());


          return lvResponseStr;
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "EquipSettingsListRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // A parse failure here yields an empty string.
          return string.Empty;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Получить информацию об оборудовании
    /// </summary>
    public string EquipsGet(string iParameters)
    {
      // Follows the short path of MeasurePointListGet: parse, authenticate, fetch and serialize,
      // with no debug summary or timing.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = EquipsRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // Формируем ответ на запрос клиента
          var lvResponse = (EquipsResponse)Helper.GetData(lvRequest, lvUser);
          // A GetData result that is not an EquipsResponse fails the cast, and the catch turns it
          // into an empty reply.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "EquipsRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // Echoes the unparsed input on a parse failure.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Получить информацию о точках учета
    /// </summary>
    public string MeteringPointDefinesGet(string iParameters)
    {
      // Same short path as EquipsGet, with MeteringPointDefinesRequest and
      // MeteringPointDefinesResponse as the request and response types.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = MeteringPointDefinesRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // Формируем ответ на запрос клиента
          var lvResponse = (MeteringPointDefinesResponse)Helper.GetData(lvRequest, lvUser);
          // The serialized response is returned without any logging of its size.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "MeteringPointDefinesRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // Returns the input unchanged when parsing fails.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Запись отключений точек измерения
    /// </summary>
    public string UpdateMeasurePointShutdown(string iParameters)
    {
      // A write operation like UpdateMeasurePoint: it passes the request to Helper.UpdateData.
      // Unlike UpdateMeasurePoint, it logs nothing on success and echoes the input on a parse
      // failure.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = UpdateMeasurePointShutdownRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // Формируем ответ на запрос клиента
          var lvResponse = Helper.UpdateData(lvRequest, lvUser);
          // The UpdateData result is serialized without a cast or a size log.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "UpdateMeasurePointShutdownRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // On a parse failure the caller receives its own input back.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Получить отключения точек измерения
    /// </summary>
    public string MeasurePointShutdownGet(string iParameters)
    {
      // Read counterpart of UpdateMeasurePointShutdown, using GetData with a cast to
      // MeasurePointShutdownResponse.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = MeasurePointShutdownRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // Формируем ответ на запрос клиента
          var lvResponse = (MeasurePointShutdownResponse)Helper.GetData(lvRequest, lvUser);
          // An InvalidCastException or a null result on ToString here is caught below and yields
          // an empty reply.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "MeasurePointShutdownRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // Echoes the input when parsing fails.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Запись информации о нештатных ситуациях
    /// </summary>
    public string UpdateMeasurePointUnserviceability(string iParameters)
    {
      // Write operation through Helper.UpdateData, following the same path as
      // UpdateMeasurePointShutdown.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = UpdateMeasurePointUnserviceabilityRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // Формируем ответ на запрос клиента
          var lvResponse = Helper.UpdateData(lvRequest, lvUser);
          // The result of UpdateData is returned as its ToString text.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "UpdateMeasurePointUnserviceabilityRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // On a parse failure the raw input is echoed back.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

    /// <summary>
    /// Получить информацию о нештатных ситуациях
    /// </summary>
    public string MeasurePointUnserviceabilityGet(string iParameters)
    {
      // Read counterpart of UpdateMeasurePointUnserviceability. It casts the GetData result to
      // MeasurePointUnserviceabilityResponse.
      try
      {
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Origin", "http://tempuri.org/", @"*"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Methods", "http://tempuri.org/", @"GET, POST"));
        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(@"Access-Control-Allow-Credentials", "http://tempuri.org/", @"false"));

        var lvRequest = MeasurePointUnserviceabilityRequest.Parse(iParameters);

        if (lvRequest != null)
        {
          // проверка пользователя
          UserDef lvUser = Helper.AuthUser(lvRequest.Login, lvRequest.Password);

          // Формируем ответ на запрос клиента
          var lvResponse = (MeasurePointUnserviceabilityResponse)Helper.GetData(lvRequest, lvUser);
          // Serializes and returns the response, with no debug summary or timing.
          return lvResponse.ToString();
        }
        else
        {
          Program.Log.Write(VspLogMessageType.Error, "MeasurePointUnserviceabilityRequest. Ошибка при разборе пакета:\r\n{0}", iParameters);
          // Returns the input unchanged when parsing fails.
          return iParameters;
        }
      }
      catch (Exception ex)
      {
        // Only the message of the caught exception is logged before the empty reply.
        Program.Log.Write(VspLogMessageType.Error, ex.Message);
        return string.Empty;
      }
      finally
      {
        // после формирования ответа необходимо очистить стек сервера
        GC.Collect();
      }
    }

        #endregion
    }
}
