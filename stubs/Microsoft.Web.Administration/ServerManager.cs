// Stand-in for Microsoft.Web.Administration (not the vendor's code): an in-memory IIS configuration (sites, applications, pools) with the members ObvaTo.Services' Iis7/Iis8 call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting, Started, Stopping, Stopped, Unknown }

    public enum ProcessModelIdentityType { LocalSystem, LocalService, NetworkService, SpecificUser, ApplicationPoolIdentity }

    /// <summary>
    /// The IIS configuration of this machine. No IIS is installed here, so it starts empty;
    /// changes are kept in memory (CommitChanges has no store to write to).
    /// </summary>
    public class ServerManager : IDisposable
    {
        public SiteCollection Sites { get; } = new SiteCollection();
        public ApplicationPoolCollection ApplicationPools { get; } = new ApplicationPoolCollection();

        public void CommitChanges()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Site
    {
        public string Name { get; set; }
        public ObjectState State { get; private set; } = ObjectState.Stopped;
        public ApplicationCollection Applications { get; } = new ApplicationCollection();
        public List<Binding> Bindings { get; } = new List<Binding>();

        /// <summary>
        /// Only changes State and returns Started without reaching IIS, whereas the real class asks
        /// IIS to start the site and returns the state it reaches.
        /// </summary>
        public ObjectState Start() => State = ObjectState.Started;
        public ObjectState Stop() => State = ObjectState.Stopped;
    }

    public class SiteCollection : List<Site>
    {
        /// <summary>
        /// A site with an http binding on all addresses at the port and a root application "/".
        /// </summary>
        public Site Add(string name, string physicalPath, int port)
        {
            var site = new Site { Name = name };
            site.Bindings.Add(new Binding { Protocol = "http", EndPoint = new IPEndPoint(IPAddress.Any, port) });
            site.Applications.Add("/", physicalPath);
            Add(site);
            return site;
        }
    }

    public class Binding
    {
        public string Protocol { get; set; }
        public IPEndPoint EndPoint { get; set; }
    }

    public class Application
    {
        public string Path { get; set; }
        public string ApplicationPoolName { get; set; }
        public VirtualDirectoryCollection VirtualDirectories { get; } = new VirtualDirectoryCollection();
    }

    public class ApplicationCollection : List<Application>
    {
        public Application Add(string path, string physicalPath)
        {
            var application = new Application { Path = path };
            application.VirtualDirectories.Add("/", physicalPath);
            Add(application);
            return application;
        }
    }

    public class VirtualDirectory
    {
        public string Path { get; set; }
        public string PhysicalPath { get; set; }
    }

    public class VirtualDirectoryCollection : List<VirtualDirectory>
    {
        public VirtualDirectory Add(string path, string physicalPath)
        {
            var directory = new VirtualDirectory { Path = path, PhysicalPath = physicalPath };
            Add(directory);
            return directory;
        }
    }

    public class ApplicationPool
    {
        public string Name { get; set; }
        public ObjectState State { get; private set; } = ObjectState.Stopped;
        public bool Enable32BitAppOnWin64 { get; set; }
        public ApplicationPoolProcessModel ProcessModel { get; } = new ApplicationPoolProcessModel();
        public List<WorkerProcess> WorkerProcesses { get; } = new List<WorkerProcess>();

        /// <summary>
        /// Only changes State, so WorkerProcesses stays empty, whereas the real method asks IIS to
        /// start the pool.
        /// </summary>
        public ObjectState Start() => State = ObjectState.Started;
        public ObjectState Stop() => State = ObjectState.Stopped;
    }

    public class ApplicationPoolProcessModel
    {
        public ProcessModelIdentityType IdentityType { get; set; } = ProcessModelIdentityType.ApplicationPoolIdentity;
    }

    public class WorkerProcess
    {
        public int ProcessId { get; set; }
    }

    public class ApplicationPoolCollection : List<ApplicationPool>
    {
        /// <summary>
        /// The pool of that name, or null.
        /// </summary>
        public ApplicationPool this[string name] => this.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

        public ApplicationPool Add(string name)
        {
            var pool = new ApplicationPool { Name = name };
            Add(pool);
            return pool;
        }
    }
}
