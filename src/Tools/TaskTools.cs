using System;
using System.Security.Principal;

namespace Net.Tortevik.Destination.Tools
{
    public static class TaskTools
    {
        /// <summary>
        /// Runs the action; when it fails with an exception of the given type, runs it once more as the process's own identity.
        /// </summary>
        public static void TryWithParentImpersonalization(Action action, Type exceptionType)
        {
            try
            {
                action();
            }
            catch (Exception x) when (exceptionType.IsInstanceOfType(x))
            {
                using (WindowsIdentity.Impersonate(IntPtr.Zero))
                {
                    action();
                }
            }
        }
    }
}
