/*
 * Declares a handler signature that takes the sender and ServiceResponseEventArgs, the usual .NET
 * event-handler shape.
 */
namespace ObvaTo.Services
{
    public delegate void ServiceResponseEventHandler(object sender, ServiceResponseEventArgs args);
}
