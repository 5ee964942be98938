/*
 * Holds the state of one task: its number, starting at 1, and a last tick left unset until
 * assigned.
 */
using System.Threading.Tasks;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class SetTaskInfo
    {
        public TsHelperTask Task { get; set; }
        public int Number { get; set; }
        public uint? LastTick { get; set; }
        public SetTaskInfo()
        {
            Number = 1;
            LastTick = null;
        }
    }
}
