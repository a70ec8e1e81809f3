using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BWScanner.Tests
{
    /// <summary>
    /// Runs each test in a new temporary working directory, where config, logger and the game
    /// stand-in keep their files.
    /// </summary>
    public abstract class TempDirectory : IDisposable
    {
        private readonly string m_old = Environment.CurrentDirectory;
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected TempDirectory()
        {
            Directory.CreateDirectory(Dir);
            Environment.CurrentDirectory = Dir;
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = m_old;
            Directory.Delete(Dir, true);
        }
    }
}
