/*
 * Pairs a ServiceControlLink with the ServiceControllerStatus to set and a ReturnFocus flag.
 */
using System.ServiceProcess;

namespace ObvaTo.Services.Console
{
    internal class ServiceControlTask
    {
        internal ServiceControlLink ServiceControlLink { get; set; }
        internal bool ReturnFocus { get; set; }
        internal ServiceControllerStatus StatusToSet { get; set; }
    }
}
