/*
 * Resolves assemblies the runtime cannot find by loading name.dll from the application's base
 * directory or, failing that, its parent. Subscribe attaches the handler at most once.
 */
using System;
using System.IO;
using System.Reflection;

/// <summary>
/// Загрузка сборок установки: программа установки лежит в Bin или в его подкаталоге x64/x86, общие сборки - в Bin.
/// </summary>
internal static class AssemblyResolver
{
    private static bool subscribed;

    public static void Subscribe()
    {
        if (subscribed) return;
        subscribed = true;
        AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
    }

    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        var fileName = new AssemblyName(args.Name).Name + ".dll";
        var appPath = AppDomain.CurrentDomain.BaseDirectory;
        // Trimming the trailing separator makes GetDirectoryName return the parent, so Bin\x64\
        // yields Bin.
        foreach (var path in new[] { appPath, Path.GetDirectoryName(appPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)) })
        {
            if (path == null) continue;
            var filePath = Path.Combine(path, fileName);
            if (File.Exists(filePath)) return Assembly.LoadFrom(filePath);
        }
        // Null leaves the load failure to the runtime.
        return null;
    }
}
