/*
 * Defines a closed set of seven message types. Each one pairs an ILogger LogLevel with a
 * VspLogMessageTypeEnum value and a fixed-width text prefix. The private constructor means only
 * the instances built in the static constructor exist, so callers can compare them by reference.
 * Two read-only tables map a LogLevel or an enum value back to its instance.
 */
namespace ObvaTo;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;

public class VspLogMessageType
{
    #region Свойства класса

    public static VspLogMessageType None { get; private set; }

    public static VspLogMessageType Critical { get; private set; }

    public static VspLogMessageType Error { get; private set; }

    public static VspLogMessageType Warning { get; private set; }

    public static VspLogMessageType Information { get; private set; }

    public static VspLogMessageType Debug { get; private set; }

    public static VspLogMessageType Trace { get; private set; }

    /// <summary>
    /// Holds all seven LogLevel values, so a lookup with any defined level succeeds.
    /// </summary>
    public static readonly ReadOnlyDictionary<LogLevel, VspLogMessageType> DictByLevel;

    /// <summary>
    /// Critical is absent because it shares VspLogMessageTypeEnum.None with None. A lookup by None
    /// returns the None instance, and no key leads to Critical.
    /// </summary>
    public static readonly ReadOnlyDictionary<VspLogMessageTypeEnum, VspLogMessageType> DictByMessageType;

    public LogLevel LogLevel { get; private set; }

    public VspLogMessageTypeEnum MessageType { get; private set; }

    /// <summary>
    /// Every prefix is padded with spaces to eight characters, for example "[INFO]  " and "[ERROR]
    /// ", so the message text lines up in a column.
    /// </summary>
    public string SaveName { get; private set; }

    #endregion Свойства класса

    #region Конструкторы

    #region private

    private VspLogMessageType(LogLevel logLevel, VspLogMessageTypeEnum messageType, string saveName)
    {
        LogLevel = logLevel;
        MessageType = messageType;
        SaveName = saveName;
    }

    #endregion private

    static VspLogMessageType()
    {
        None = new VspLogMessageType(LogLevel.None, VspLogMessageTypeEnum.None, "[NONE]  ");
        // The enum value is None, the same as the None instance, while its LogLevel is Critical.
        Critical = new VspLogMessageType(LogLevel.Critical, VspLogMessageTypeEnum.None, "[FAIL]  ");
        Error = new VspLogMessageType(LogLevel.Error, VspLogMessageTypeEnum.Error, "[ERROR] ");
        Warning = new VspLogMessageType(LogLevel.Warning, VspLogMessageTypeEnum.Warning, "[WARN]  ");
        Information = new VspLogMessageType(LogLevel.Information, VspLogMessageTypeEnum.Information, "[INFO]  ");
        Debug = new VspLogMessageType(LogLevel.Debug, VspLogMessageTypeEnum.Debug, "[DEBUG] ");
        Trace = new VspLogMessageType(LogLevel.Trace, VspLogMessageTypeEnum.Trace, "[TRACE] ");

        DictByLevel = new ReadOnlyDictionary<LogLevel, VspLogMessageType>(new Dictionary<LogLevel, VspLogMessageType>
        {
            [None.LogLevel] = None,
            [Critical.LogLevel] = Critical,
            [Error.LogLevel] = Error,
            [Warning.LogLevel] = Warning,
            [Information.LogLevel] = Information,
            [Debug.LogLevel] = Debug,
            [Trace.LogLevel] = Trace
        });

        DictByMessageType = new ReadOnlyDictionary<VspLogMessageTypeEnum, VspLogMessageType>(
            new Dictionary<VspLogMessageTypeEnum, VspLogMessageType>
            {
                [None.MessageType] = None,
                [Error.MessageType] = Error,
                [Warning.MessageType] = Warning,
                [Information.MessageType] = Information,
                [Debug.MessageType] = Debug,
                [Trace.MessageType] = Trace
            });
    }

    #endregion Конструкторы
}
