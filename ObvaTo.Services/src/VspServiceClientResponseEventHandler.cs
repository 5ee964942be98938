/*
 * Declares a handler signature that takes the sender and VspServiceClientResponseEventArgs, the
 * usual .NET event-handler shape.
 */
namespace ObvaTo.Services
{
    public delegate void VspServiceClientResponseEventHandler(
        object sender, VspServiceClientResponseEventArgs e);
}
