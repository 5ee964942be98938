/*
 * Holds tunable limits for the app service; the client content cap defaults to 1000.
 */
namespace ObvaTo.Services.AppService
{
    internal class AppServiceSettings
    {
        internal int MaxClientContents { get; set; }
        internal AppServiceSettings()
        {
            MaxClientContents = 1000;
        }
    }
}
