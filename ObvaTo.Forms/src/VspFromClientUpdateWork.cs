/*
 * Carries one update run's state between the background work and its completion handler: the
 * connect result in, and the folder, installer command, arguments, error and completion flag out.
 */
using ObvaTo.Services.Clients;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    internal class VspFromClientUpdateWork
    {
        internal VspClientConnectResult ConnectResult { get; set; }
        internal string ErrorMessage { get; set; }
        internal string TempPackagePath { get; set; }
        internal string RunCommand { get; set; }
        internal string RunArguments { get; set; }
        internal bool IsComplete { get; set; }
    }
}
