using System;

namespace PEBrowse64.Tests
{
    /// <summary>
    /// Tests that make main windows dispose of them after each test.
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        public void Dispose()
        {
            Program.DisposeMainForms();
        }
    }
}
