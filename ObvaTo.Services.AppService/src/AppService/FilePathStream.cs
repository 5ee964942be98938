/*
 * Keeps a file's open stream together with its path, source kind and optionally a zip archive, so
 * that one Dispose call releases both. Dispose runs its body only once, closing the stream before
 * the zip file and clearing each property after closing it. The tick count and the recursive
 * locker are left for callers to use.
 */
using System;
using System.IO;
using System.Threading;
using Ionic.Zip;

namespace ObvaTo.Services.AppService
{
  internal class FilePathStream : IDisposable
  {
    private bool isDisposed;

    internal uint LastTickCount { get; set; }
    internal AsFilePathSourceEnum Source { get; private set; }
    internal string FilePath { get; private set; }
    internal Stream Stream { get; private set; }
    internal ZipFile ZipFile { get; private set; }
    internal readonly VspLockerSlim Locker = new VspLockerSlim(nameof(FilePathStream), LockRecursionPolicy.SupportsRecursion);

    internal FilePathStream(AsFilePathSourceEnum source, string filePath, Stream stream, ZipFile zipFile = null)
    {
      Source = source;
      FilePath = filePath;
      Stream = stream;
      ZipFile = zipFile;
    }

    public void Dispose()
    {
      if (isDisposed == false)
      {
        isDisposed = true;

        if (Stream != null)
        {
          Stream.Dispose();
          Stream = null;
        }

        if (ZipFile != null)
        {
          ZipFile.Dispose();
          ZipFile = null;
        }
      }
    }
  }

}
