using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MitaDex.Tests
{
    /// <summary>Gives each test run its own app data folder (database, settings).</summary>
    internal static class AppFolder
    {
        [ModuleInitializer]
        internal static void Init()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mitadex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }
    }
}
