/*
 * Manages one IIS application whose virtual directory points at a given folder, using
 * Microsoft.Web.Administration for sites and pools and a ServiceController for the W3SVC service.
 * The constructor calls FillData, which finds the service, site, application and pool; IsInstall
 * is true only when all four were found. Start and Stop poll the service, site and pool every 100
 * ticks of VspThread.Sleep until they reach the target state, cancellation is requested or a tick
 * budget runs out. Install, UpdatePool and Uninstall edit the server configuration and commit it,
 * so the four protected fields track what the server holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

using Microsoft.Web.Administration;

using ObvaTo.Data.Models;

namespace ObvaTo.Services
{
  [Obfuscation]
  public class Iis7 : IisBase
  {
    #region Fields
    /// <summary>
    /// Интерфейс для работы со службой и сайтами IIS.
    /// </summary>
    private static ServerManager serverManager;
    /// <summary>
    /// Handle for the IIS service found by FillData; it stays null when the lookup throws.
    /// </summary>
    protected System.ServiceProcess.ServiceController Service;       
    protected Site Site;
    protected Application Application;
    protected ApplicationPool Pool;
    /// <summary>
    /// Budgets compared with VspCommonHelper.GetTickCountDiff from the start of the polling loop;
    /// Start gets three times as long as Stop.
    /// </summary>
    private const uint StartTimeout = 15000;
    private const uint StopTimeout = 5000;
    #endregion fields

    #region Properties
    /// <summary>
    /// Интерфейс для работы со службой и сайтами IIS.
    /// </summary>
    protected virtual ServerManager ServerManager
    {
      get
      {
        // The static instance is created once and then shared by every Iis7 object in the process;
        // Iis8 overrides this property with its own manager, which it disposes.
        if (serverManager == null)
        {
          serverManager = new ServerManager();
        }
        return serverManager;
      }
    }

    /// <summary>
    /// Reads Application directly, so this is only usable while IsInstall is true.
    /// </summary>
    public override string Path => Application.Path;

    /// <summary>
    /// A missing W3SVC service, or an application whose pool name has no pool entry, counts as not
    /// installed.
    /// </summary>
    public override bool IsInstall => Service != null && Site != null && Application != null && Pool != null;
    #endregion Properties

    #region Constructors
    internal Iis7(string physicalPath) : base(physicalPath)
    {
      FillData();
    }
    #endregion Constructors

    #region Operations

    /// <summary>
    /// Checks in priority order: fully started, then any part starting, then any part stopping,
    /// otherwise Stopped. For example, a running service with a started site and a stopping pool
    /// fails the first two tests and yields Stoping.
    /// </summary>
    public override IisStateEnum GetState()
    {
      if (!IsInstall)
      {
        return IisStateEnum.Unknown;
      }

      try
      {
        if (Service.Status == System.ServiceProcess.ServiceControllerStatus.Running &&
            Site.State == ObjectState.Started &&
            Pool.State == ObjectState.Started)
        {
          return IisStateEnum.Started;
        }

        if (Service.Status == System.ServiceProcess.ServiceControllerStatus.StartPending ||
            Site.State == ObjectState.Starting ||
            Pool.State == ObjectState.Starting)
        {
          return IisStateEnum.Starting;
        }

        if (Service.Status == System.ServiceProcess.ServiceControllerStatus.StopPending ||
            Site.State == ObjectState.Stopping ||
            Pool.State == ObjectState.Stopping)
        {
          return IisStateEnum.Stoping;
        }

        return IisStateEnum.Stopped;
      }
      catch
      {
        // Any exception while reading a state maps to Unknown instead of reaching the caller.
        return IisStateEnum.Unknown;
      }
    }

    /// <summary>
    /// Returns without signalling failure on success, on timeout, or when the site or pool reports
    /// Unknown, so callers must check GetState afterwards.
    /// </summary>
    public override void Start(CancellationToken cancellationToken)
    {
      if (!IsInstall)
      {
        return;
      }

      var start = VspCommonHelper.GetTickCount();

      try
      {
        while (!cancellationToken.IsCancellationRequested)
        {
          // ServiceController caches Status, so it is refreshed on every pass before being read.
          Service.Refresh();
          switch (Service.Status)
          {
            case System.ServiceProcess.ServiceControllerStatus.Stopped:
            case System.ServiceProcess.ServiceControllerStatus.Paused:
              // A paused service is handled like a stopped one and gets Start called.
              Service.Start();
              break;
          }

          switch (Site.State)
          {
            case ObjectState.Unknown:
              return;

            case ObjectState.Stopped:
              Site.Start();
              break;
          }

          switch (Pool.State)
          {
            case ObjectState.Unknown:
              return;

            case ObjectState.Stopped:
              Pool.Start();
              break;
          }

          // Success needs all three parts running in the same pass; otherwise the loop waits and
          // repeats.
          if (Service.Status == System.ServiceProcess.ServiceControllerStatus.Running &&
              Site.State == ObjectState.Started &&
              Pool.State == ObjectState.Started)
          {
            return;
          }

          if (VspCommonHelper.GetTickCountDiff(start) > StartTimeout)
          {
            return;
          }

          // Cancellation raised during the sleep is rethrown by the outer catch; any other
          // exception ends Start silently.
          VspThread.Sleep(100, cancellationToken);
        }
      }
      catch (Exception ex)
      {
        if (VspCommonHelper.IsCancelException(ex))
        {
          throw;
        }
      }
    }

    /// <summary>
    /// Stops the pool every time but stops the site only when this application is its sole
    /// application, so other applications on a shared site keep running.
    /// </summary>
    public override void Stop(CancellationToken cancellationToken)
    {
      if (!IsInstall)
      {
        return;
      }

      var start = VspCommonHelper.GetTickCount();
      // Computed once before the loop; later changes to the site's applications are not seen.
      var single = Site.Applications.Count == 1 &&
                   Site.Applications[0] == Application;

      try
      {
        while (!cancellationToken.IsCancellationRequested)
        {
          if (single)
          {
            switch (Site.State)
            {
              case ObjectState.Unknown:
                return;

              case ObjectState.Started:
                Site.Stop();
                break;
            }
          }

          switch (Pool.State)
          {
            case ObjectState.Unknown:
              return;

            case ObjectState.Started:
              Pool.Stop();
              break;
          }

          // Done when the pool is stopped and, if the site was being stopped as well, the site is
          // stopped too.
          if (!single || Site.State == ObjectState.Stopped)
          {
            if (Pool.State == ObjectState.Stopped)
            {
              return;
            }
          }

          // When the budget runs out and the pool has exactly one worker process, that process is
          // killed and awaited; Stop then returns either way.
          if (VspCommonHelper.GetTickCountDiff(start) > StopTimeout)
          {
            try
            {
              if (Pool?.WorkerProcesses.Count == 1)
              {
                var proc = System.Diagnostics.Process.GetProcessById(Pool.WorkerProcesses[0].ProcessId);
                if (proc != null)
                {
                  if (!proc.HasExited)
                  {
                    proc.Kill();
                    proc.WaitForExit();
                  }
                }
              }
            }
            catch (Exception ex)
            {
              if (VspCommonHelper.IsCancelException(ex))
              {
                throw;
              }
            }

            return;
          }

          VspThread.Sleep(100, cancellationToken);
        }
      }
      catch (Exception ex)
      {
        if (VspCommonHelper.IsCancelException(ex))
        {
          throw;
        }
      }
    }

    /// <summary>
    /// Does nothing if already installed. It reuses or creates the pool, picks the first site with
    /// an IPv4 HTTP binding on the port or creates one, then binds the application to the pool and
    /// commits.
    /// </summary>
    public override void Install(int port, PlatformTypeEnum prefferedPlatform)
    {
      try
      {
        if (IsInstall)
        {
          return;
        }

        ServerManager.CommitChanges();

        if (prefferedPlatform == PlatformTypeEnum.Unknown)
        {
          // Unknown takes the bitness of the current process: a 64-bit process gives x64, so
          // Enable32BitAppOnWin64 becomes false.
          prefferedPlatform = Environment.Is64BitProcess ? PlatformTypeEnum.x64 : PlatformTypeEnum.x86;
        }

        Pool = ServerManager.ApplicationPools[AppPoolName];
        if (Pool == null)
        {
          Pool = ServerManager.ApplicationPools.Add(AppPoolName);
          Pool.Enable32BitAppOnWin64 = (prefferedPlatform == PlatformTypeEnum.x86);
          // Only a newly created pool gets the LocalSystem identity; an existing pool keeps its
          // identity and has only its 32-bit flag set.
          Pool.ProcessModel.IdentityType = ProcessModelIdentityType.LocalSystem;
        }
        else
        {
          ServerManager.ApplicationPools[AppPoolName].Enable32BitAppOnWin64 = prefferedPlatform == PlatformTypeEnum.x86;
        }

        // The protocol is compared in lower case, and bindings on IPv6 addresses do not match.
        Site = ServerManager.Sites.FirstOrDefault(it => it.Bindings.Any(bind =>
                        bind.Protocol.ToLower() == "http" &&
                        bind.EndPoint != null &&
                        bind.EndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                        bind.EndPoint.Port == port));
        if (Site == null)
        {
          Site = ServerManager.Sites.Add(DefSiteName, PhysicalPath, port);
          // A newly added site has only its root application, so index 0 is that root application
          // and not DefAppPath.
          Application = Site.Applications[0];
        }
        else
        {
          Application = Site.Applications.FirstOrDefault(it => VspUtils.EqualsFullPath(it.Path, DefAppPath));
          if (Application == null)
          {
            Application = Site.Applications.Add(DefAppPath, PhysicalPath);
          }
          else
          {
            // The application's existing virtual directories are replaced by a single one pointing
            // at PhysicalPath.
            Application.VirtualDirectories.Clear();
            Application.VirtualDirectories.Add(DefAppPath, PhysicalPath);
          }
        }
        Application.ApplicationPoolName = AppPoolName;

        ServerManager.CommitChanges();
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Works only when already installed; it re-reads the pool by name and resets its 32-bit flag,
    /// resolving Unknown as Install does.
    /// </summary>
    public override void UpdatePool(PlatformTypeEnum prefferedPlatform)
    {
      try
      {
        if (!IsInstall)
        {
          return;
        }

        Pool = ServerManager.ApplicationPools[AppPoolName];
        if (Pool != null)
        {
          ServerManager.CommitChanges();

          if (prefferedPlatform == PlatformTypeEnum.Unknown)
          {
            prefferedPlatform = Environment.Is64BitProcess ? PlatformTypeEnum.x64 : PlatformTypeEnum.x86;
          }

          ServerManager.ApplicationPools[AppPoolName].Enable32BitAppOnWin64 = prefferedPlatform == PlatformTypeEnum.x86;

          ServerManager.CommitChanges();
        }
      }
      catch
      {
        throw;
      }


    }


    /// <summary>
    /// Removes the application, then the site if that leaves it empty, then the pool if no
    /// application on any remaining site still uses it.
    /// </summary>
    public override void Uninstall()
    {
      if (IsInstall)
      {
        try
        {
          Site.Applications.Remove(Application);
          if (Site.Applications.Count == 0)
          {
            ServerManager.Sites.Remove(Site);
          }

          // The application was removed first, so it no longer counts as a user of the pool here.
          if (!ServerManager.Sites.SelectMany(it => it.Applications).Any(it => it.ApplicationPoolName == Pool.Name))
          {
            ServerManager.ApplicationPools.Remove(Pool);
          }

          ServerManager.CommitChanges();
        }
        catch
        {
        }

        // Errors during removal are ignored; reloading shows what is actually still present, so
        // IsInstall may stay true.
        FillData();
      }
    }
    #endregion Ooperations

    #region Helpers
    /// <summary>
    /// Scans every application of every site; a match needs a virtual directory whose physical path
    /// equals PhysicalPath. The loop does not stop at the first match, so the last match wins.
    /// </summary>
    private void FillData()
    {
      Service = null;
      Site = null;
      Application = null;
      Pool = null;
      try
      {
        Service = ServiceControl.GetService(IisBase.ServiceName);
        foreach (var site in ServerManager.Sites)
        {
          foreach (var app in site.Applications)
          {
            if (app.VirtualDirectories.FirstOrDefault(dir => VspUtils.EqualsFullPath(dir.PhysicalPath, PhysicalPath)) != null)
            {
              Site = site;
              Application = app;
              // The pool indexer is looked up by name, so a pool name with no pool entry leaves
              // Pool null and IsInstall false.
              Pool = ServerManager.ApplicationPools[app.ApplicationPoolName];
            }
          }
        }
      }
      catch
      {
      }
    }

    public override string GetLink()
    {
      if (IsInstall)
      {
        try
        {
          var port = Site.Bindings.Where(bind =>
                                                    bind.Protocol.ToLower() == "http" &&
                                                    bind.EndPoint != null &&
                                                    bind.EndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                  .Select(it => it.EndPoint.Port)
                                  .ToArray();
          if (port.Length > 0)
          {
            var b = new System.Text.StringBuilder();
            b.Append("http://127.0.0.1");
            if (!port.Contains(80))
            {
              b.AppendFormat(":{0}", port[0].ToString());
            }

            b.Append(Application.Path);

            return b.ToString();
          }
        }
        catch
        {
        }
      }

      return null;
    }

    /// <summary>
    /// Clears the configuration handles before the base cleanup; the shared static manager is left
    /// open.
    /// </summary>
    protected override void OnDispose()
    {
      Pool = null;
      Site = null;
      Application = null;

      base.OnDispose();
    }
    #endregion Helpers
  }
}
