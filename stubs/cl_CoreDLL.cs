// Stand-in for the Windows CE coredll.dll wrapper: this host has no coredll, so each call does
// this host's own work (a console beep, a named mutex held for the life of the process).
using System;
using System.Threading;

namespace Dataset.CommonLib
{
    public static class cl_CoreDLL
    {
        private static Mutex _AppMutex = null;

        public static bool MessageBeep(int uType)
        {
            Console.Beep();
            return true;
        }

        public static IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName)
        {
            bool CreatedNew;
            Mutex M = new Mutex(bInitialOwner, lpName, out CreatedNew);
            if (_AppMutex == null) _AppMutex = M;
            return M.SafeWaitHandle.DangerousGetHandle();
        }

        // No Windows CE system parameters on this host.
        public static string cl_GetSystemParameter(uint uiParam)
        {
            return String.Empty;
        }
    }
}
