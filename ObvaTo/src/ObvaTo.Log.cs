/*
 * Writes log lines to a file and also serves as a Microsoft.Extensions.Logging ILogger. Every
 * constructor ends in Init, which stores a delegate that yields the current configuration, creates
 * the lock, and composes the directory and file name. The Write overloads and Log all pass their
 * data to WriteInternal. Flush and Close take the same write lock and share the stream and writer
 * fields. A failed flush closes them, and Dispose runs Close only once.
 */
namespace ObvaTo;

using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

public partial class VspLog : ILogger, IDisposable
{
    #region Свойства класса

    /// <summary>
    /// A static instance that callers may set and read; nothing shown assigns it.
    /// </summary>
    public static VspLog? Default { get; set; }

    /// <summary>
    /// Calls the delegate on every read, so a configuration swapped behind the delegate shows up at
    /// once.
    /// </summary>
    public VspLogConfiguration CurrentConfiguration => getCurrentConfig();

    #endregion Свойства класса

    #region Конструкторы

    /// <summary>
    /// The three public constructors wrap a fixed configuration in a lambda, so their configuration
    /// never changes. The log goes to the Logs path under the process log file name.
    /// </summary>
    public VspLog(VspLogConfiguration config)
    {
        Init(() => config,
            VspGlobal.GetPath(VspPathEnum.Logs, VspGlobal.GetDefaultPathStoreForLogs()),
            VspGlobal.GetProcessFileNameForLog(),
            null);
    }

    public VspLog(VspLogConfiguration config, string fileNamePostFix)
    {
        Init(() => config,
            VspGlobal.GetPath(VspPathEnum.Logs, VspGlobal.GetDefaultPathStoreForLogs()),
            VspGlobal.GetProcessFileNameForLog(),
            fileNamePostFix);
    }

    public VspLog(VspLogConfiguration config, string? dirPath, string? fileName, string? fileNamePostFix)
    {
        Init(() => config,
            dirPath,
            fileName,
            fileNamePostFix);
    }

    /// <summary>
    /// This constructor takes a live configuration delegate and a category name, which is kept in
    /// the name field.
    /// </summary>
    internal VspLog(Func<VspLogConfiguration> getCurrentConfigFunc, string categoryName)
    {
        this.name = categoryName;

        Init(getCurrentConfigFunc,
            VspGlobal.GetPath(VspPathEnum.Logs, VspGlobal.GetDefaultPathStoreForLogs()),
            VspGlobal.GetProcessFileNameForLog(),
            null);
    }

    #region private

    private readonly string name;

    /// <summary>
    ///     Делегат, который возвращает актуальный на данный момент ссылку на конфигурацию
    /// </summary>
    private Func<VspLogConfiguration> getCurrentConfig;

    /// <summary>
    /// Runs once from every constructor and must set every non-nullable field, since the fields
    /// start as null!.
    /// </summary>
    private void Init(Func<VspLogConfiguration> getCurrentConfigFunc, string? dirPath, string? fileName, string? fileNamePostFix)
    {
        getCurrentConfig = getCurrentConfigFunc;

        Locker = new(nameof(VspLog));
        LastFlushTickTime = VspCommonHelper.GetTickCount();

        DirPath = VspUtils.NormalizePath(dirPath, false)!;
        // A null name or postfix concatenates as empty. For example, name "Server" with postfix
        // "_1" gives "Server_1." followed by the log extension.
        FileName = fileName + fileNamePostFix + "." + VspGlobal.FileExtentions.Log;
    }

    #endregion private

    #endregion Конструкторы

    #region Dispose

    /// <summary>
    /// The disposed flag makes a second Dispose a no-op. After disposal, Close and Flush can still
    /// be called directly.
    /// </summary>
    public void Dispose()
    {
        if (!disposed)
        {
            disposed = true;
            Close();
        }
    }

    #endregion Dispose

    #region ILogger

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsEnabled(LogLevel logLevel)
    {
        // Compares against the current minimum level. With MinLogLevel at Warning, Error is
        // enabled and Information is not.
        return getCurrentConfig().MinLogLevel <= logLevel;
    }

    /// <summary>
    /// Scopes are not supported, and callers receive null.
    /// </summary>
    public IDisposable? BeginScope<TState>(TState state)
    {
        return null;
    }

    #region Write

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Write(VspLogMessageType messageType, string message)
    {
        WriteInternal(messageType.LogLevel, 0, message, null, null);
    }

    public void Write(VspLogMessageType messageType, string message, string content)
    {
        // Message and content travel together as a KeyValuePair state with no formatter.
        WriteInternal(messageType.LogLevel, 0, new KeyValuePair<string, string>(message, content), null, null);
    }

    /// <summary>
    /// With isDebugInformation true, the whole exception object is passed on. Otherwise only its
    /// Message is paired with the text and no exception is passed.
    /// </summary>
    public void Write(VspLogMessageType messageType, string message, Exception? error, bool isDebugInformation = false)
    {
        if (isDebugInformation)
        {
            WriteInternal(messageType.LogLevel, 0, message, error, null);
        }
        else
        {
            WriteInternal(messageType.LogLevel, 0, new KeyValuePair<string, string?>(message, error?.Message), null,
                null);
        }
    }

    #endregion Write

    #region Log

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        WriteInternal(logLevel, eventId, state, exception, formatter);
    }

    #endregion Log

    #endregion ILogger

    #region Flush

    /// <summary>
    /// The flush time is reset even when there is no writer. A cancellation exception is rethrown,
    /// while any other failure closes the file.
    /// </summary>
    public void Flush()
    {
        using (Locker.Write())
        {
            LastFlushTickTime = VspCommonHelper.GetTickCount();
            if (fileWriter != null)
            {
                try
                {
                    fileWriter.Flush();
                }
                catch (Exception e)
                {
                    if (VspCommonHelper.IsCancelException(e))
                    {
                        throw;
                    }

                    Close();
                }
            }
        }
    }

    #endregion Flush

    #region Close

    /// <summary>
    /// The writer is disposed before its underlying stream, and both fields are nulled so a
    /// repeated Close does nothing.
    /// </summary>
    public void Close()
    {
        using (Locker.Write())
        {
            if (fileWriter != null)
            {
                fileWriter.Dispose();
                fileWriter = null;
            }

            if (file != null)
            {
                file.Dispose();
                file = null;
            }
        }
    }

    #endregion Close

    #region private

    private const uint FlushTickTimeStep = 1000u;
    private const int WriterBufferSize = 16384;
    private LockObject<object> Locker = null!;
    private bool disposed;
    private FileStream? file;
    private StreamWriter? fileWriter;
    private string DirPath = null!;
    private string FileName = null!;
    private DateTime CurrentDate;
    private uint LastFlushTickTime;

    #endregion private
}
