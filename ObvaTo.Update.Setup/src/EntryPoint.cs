using System;
using System.Runtime.CompilerServices;

namespace ObvaTo.Update.Setup;

/// <summary>
/// Entry point
/// </summary>
internal static class EntryPoint
{
    /// <summary>
    /// Main method 
    /// </summary>
    [STAThread]
    private static int Main(string[] args)
    {
        // The resolver subscription must come before any type from other assemblies is touched.
        global::AssemblyResolver.Subscribe();

        return ExceuteEntryPoint(args);
    }

    /// <summary>
    /// Kept as a separate method so Program's assemblies load only after the resolver is
    /// subscribed; it must not be inlined into Main, or they load when Main is compiled.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int ExceuteEntryPoint(string[] args)
    {
        return Program.Main(args);
    }
}
