namespace ObvaTo;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

public partial class VspLog
{
    #region Write

    /// <summary>
    /// Сообщение с параметрами форматирования, как string.Format.
    /// </summary>
    public void Write(VspLogMessageType messageType, string format, params object[] args)
    {
        WriteInternal(messageType.LogLevel, 0, string.Format(CultureInfo.InvariantCulture, format, args), null, null);
    }

    #endregion Write

    #region private

    /// <summary>
    /// Строка журнала: время, метка уровня, по настройке поток, затем текст. Текст из пары
    /// (сообщение, содержимое) пишется двумя строками; исключение - своим ToString().
    /// Файл - "yyyy.MM.dd имя.log" в папке журнала, с новым днем открывается новый файл.
    /// </summary>
    private void WriteInternal<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
        Func<TState, Exception?, string>? formatter)
    {
        if (disposed || !IsEnabled(logLevel))
        {
            return;
        }

        var config = getCurrentConfig();
        var now = DateTime.Now;
        var sb = new StringBuilder();
        sb.Append(now.ToString("yyyy.MM.dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
        sb.Append(' ');
        sb.Append(VspLogMessageType.DictByLevel.TryGetValue(logLevel, out var messageType) ? messageType.SaveName : logLevel.ToString());
        if (config.AllowWriteThreadId)
        {
            sb.Append("[").Append(Environment.CurrentManagedThreadId).Append("] ");
        }
        if (config.AllowWriteThread)
        {
            sb.Append("[").Append(Thread.CurrentThread.Name).Append("] ");
        }

        switch (state)
        {
            case string text:
                sb.Append(text);
                break;
            case KeyValuePair<string, string> pair:
                sb.Append(pair.Key);
                if (pair.Value != null)
                {
                    sb.AppendLine().Append(pair.Value);
                }
                break;
            default:
                sb.Append(formatter != null ? formatter(state, exception) : state?.ToString());
                break;
        }

        if (exception != null)
        {
            sb.AppendLine().Append(exception);
        }

        var line = sb.ToString();
        if (config.AllowWriteToConsole)
        {
            Console.WriteLine(line);
        }

        using (Locker.Write())
        {
            try
            {
                if (fileWriter == null || CurrentDate != now.Date)
                {
                    Close();
                    CurrentDate = now.Date;
                    Directory.CreateDirectory(DirPath);
                    file = new FileStream(Path.Combine(DirPath, CurrentDate.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture) + " " + FileName),
                        FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    fileWriter = new StreamWriter(file, new UTF8Encoding(false), WriterBufferSize);
                }

                fileWriter.WriteLine(line);
                if (VspCommonHelper.GetTickCountDiff(LastFlushTickTime) >= FlushTickTimeStep)
                {
                    Flush();
                }
            }
            catch (Exception e)
            {
                // A failed write closes the file; the next write opens it again.
                if (VspCommonHelper.IsCancelException(e))
                {
                    throw;
                }

                Close();
            }
        }
    }

    #endregion private
}

/// <summary>
/// Настройка провайдера журнала для хоста: в Logger передается уже созданный VspLog.
/// </summary>
public class VspLogProviderConfiguration
{
    public VspLog? Logger { get; set; }
}

/// <summary>
/// Провайдер ILogger хоста, отдающий один журнал VspLog для всех категорий.
/// </summary>
public sealed class VspLogProvider : ILoggerProvider
{
    private readonly VspLogProviderConfiguration configuration;

    public VspLogProvider(VspLogProviderConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public ILogger CreateLogger(string categoryName)
    {
        return (ILogger?)configuration.Logger ?? NullLogger.Instance;
    }

    public void Dispose()
    {
        // The journal belongs to the program that created it and is closed there.
    }
}

public static class VspLogExtensions
{
    /// <summary>
    /// Направляет журнал хоста в VspLog, заданный в configure.
    /// </summary>
    public static ILoggingBuilder UseVspLog(this ILoggingBuilder builder, Action<VspLogProviderConfiguration> configure)
    {
        var configuration = new VspLogProviderConfiguration();
        configure?.Invoke(configuration);
        builder.Services.Add(ServiceDescriptor.Singleton<ILoggerProvider>(new VspLogProvider(configuration)));
        return builder;
    }
}
