namespace MailBrowserBackup
{
    using System;

    internal static class OptimizeMemory
    {
        // Frees what the program no longer holds.
        internal static void Now()
        {
            GC.Collect();
            // Waits until finalizers queued by that collection have run, so their resources are
            // released before this returns.
            GC.WaitForPendingFinalizers();
        }
    }
}
