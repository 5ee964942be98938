using System.Runtime.CompilerServices;
using ObvaTo.Data;
using Timer = System.Timers.Timer;

namespace ObvaTo.Drivers
{
}
