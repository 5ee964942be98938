/*
 * Calls the C runtime _controlfp to overwrite the floating-point control word bits selected by a
 * fixed mask, and discards the returned word.
 */
using System.Runtime.InteropServices;

namespace ObvaTo.Map
{
    public static class Imports
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int _controlfp(int n, int mask);

        public static void ClearFloatError()
        {
            int err = _controlfp(0x0009001F, 0x000FFFFF);
        }
    }
}
