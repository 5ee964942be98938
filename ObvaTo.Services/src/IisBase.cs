/*
 * Defines what an IIS manager offers: state, start, stop, install, pool update, uninstall and a
 * link. A factory picks an implementation from the IIS version stored in the registry. GetNewIis
 * returns null off Windows, when no version is found, below 7.0, or when the constructor throws;
 * versions below 8.5 get Iis7, later ones Iis8. The class also guards disposal and can rewrite
 * asset paths in deployed web files.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using ObvaTo.Data.Models;

namespace ObvaTo.Services
{
  /// <summary>
  /// Base IIS
  /// </summary>
  [System.Reflection.Obfuscation]
  public abstract class IisBase : System.IDisposable
  {
    #region Fields
    /// <summary>
    /// W3SVC is the Windows service name of IIS; the pool, site and application path names are used
    /// by Install.
    /// </summary>
    public const string ServiceName = "W3SVC";
    public const string AppPoolName = "ObvaToPool";
    public const string DefSiteName = "ObvaTo";
    public const string DefAppPath = "/sp";
    private bool isDisposed = false;
    #endregion fields

    #region Properties
    public string PhysicalPath { get; }

    /// <summary>
    /// WEB path (Application.Path)
    /// </summary>
    public virtual string Path => null;

    public abstract bool IsInstall { get; }

    #endregion Properties

    #region Constructors
    protected IisBase(string physicalPath)
    {
      PhysicalPath = physicalPath;
    }
    #endregion Constructors

    #region Operations
    public abstract ObvaTo.Data.Models.IisStateEnum GetState();
    public abstract void Start(CancellationToken cancellationToken);
    public abstract void Stop(CancellationToken cancellationToken);
    public abstract void Install(int port, PlatformTypeEnum prefferedPlatform);
    public abstract void UpdatePool(PlatformTypeEnum prefferedPlatform);
    public abstract void Uninstall();
    public abstract string GetLink();
    #endregion Operations

    #region Helpers
    public static IisBase GetNewIis(string physicalPath = null)
    {
      IisBase ret = null;
      // Off Windows there is no IIS (GetVersion throws there): no version.
      System.Version ver = System.OperatingSystem.IsWindows() ? GetVersion() : null;
      if (ver != null)
      {
        if (physicalPath == null)
        {
          // With no path given, the default WWW folder under AppData from VspGlobal is used.
          physicalPath = VspGlobal.GetPath(VspPathEnum.WWW, VspPathStoreEnum.AppData);
        }

        if (ver >= new System.Version(7, 0))
        {
          try
          {
            // For example, 7.5 or 8.0 gives Iis7, while 8.5 or 10.0 gives Iis8.
            if (ver < new System.Version(8, 5))
            {
              ret = new Iis7(physicalPath);
            }
            else
            {
              ret = new Iis8(physicalPath);
            }
          }
          catch
          {
          }
        }
      }
      return ret;
    }
    #endregion Helpers

    #region static functions
    /// <summary>
    /// Reads MajorVersion and MinorVersion from HKLM\SOFTWARE\Microsoft\InetStp. A missing key
    /// gives null, and a missing or non-integer value fails the cast, which is caught and also
    /// gives null.
    /// </summary>
    public static Version GetVersion()
    {
      System.Version ret = null;
      if (System.OperatingSystem.IsWindows())
      {
        try
        {
          using (var rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\InetStp"))
          {
            if (rk != null)
            {
              int major = (int)rk.GetValue("MajorVersion", null);
              int minor = (int)rk.GetValue("MinorVersion", null);

              ret = new Version(major, minor);
            }
          }
        }
        catch
        {
        }
      }
      else
      {
        // Off Windows, GetVersion throws instead of returning null.
        throw new PlatformNotSupportedException();
      }
      return ret;
    }
    #endregion static functions

    #region IDisposable
    /// <summary>
    /// The flag ensures OnDispose runs at most once however often Dispose is called.
    /// </summary>
    public void Dispose()
    {
      if (!isDisposed)
      {
        isDisposed = true;
        OnDispose();
      }
    }

    protected virtual void OnDispose()
    {
    }
    #endregion IDisposable

    #region Helpers
    /// <summary>
    /// Prefixes "/js/sp/dist/" references in the deployed files with the application's web path so
    /// that assets resolve under that path.
    /// </summary>
    public void UpdateWebPath()
    {
      // Path is null in this base class, and Iis7 requires IsInstall. A trailing slash is trimmed:
      // "/sp/" becomes "/sp", and a root "/" becomes empty, which stops the method.
      var realPath = this.Path.EndsWith("/") ? this.Path.Substring(0, this.Path.Length - 1) : this.Path;
      if (realPath == string.Empty)
      {
        return;
      }

      // Searches all .html, .js and .css files under PhysicalPath, including subfolders.
      var list = DirectoryHelper.GetFilesSafe(this.PhysicalPath, "*.html|*.js|*.css", SearchOption.AllDirectories);

      foreach (var path in list)
      {
        var strFile = default(string);
        using (var sr = new StreamReader(path))
        {
          strFile = sr.ReadToEnd();
        }
        // Only files that contain the marker are written back; a prefix already present is
        // removed first so it is not added a second time.
        if (strFile.IndexOf("/js/sp/dist/") != -1)
        {
          // измненяем файл
          var newStrFile = strFile.Replace(realPath + "/js/sp/dist/", "/js/sp/dist/").Replace("/js/sp/dist/", realPath + "/js/sp/dist/");
          // Overwrites the file in place. For example, "/js/sp/dist/app.js" becomes
          // "/sp/js/sp/dist/app.js".
          using (var sw = new StreamWriter(path, false))
          {
            sw.Write(newStrFile);
          }
        }
      }
    }
    #endregion Helpers
  }
}
