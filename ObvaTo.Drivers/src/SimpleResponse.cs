/*
 * Only the cmd and err_string fields of a server message.
 */
namespace ObvaTo.Drivers
{
    public class SimpleResponse
    {
        public string cmd;
        public string err_string;
    }
}
