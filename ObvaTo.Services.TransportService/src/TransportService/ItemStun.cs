/*
 * Describes one STUN server entry by name; it is enabled unless switched off.
 */
namespace ObvaTo.Services.TransportService
{
    public class ItemStun
    {
        public string Name;//Имя сервера STUN
        public bool Enabled;//Включить

        public ItemStun()
        {
            Enabled = true;
        }
    }
}
