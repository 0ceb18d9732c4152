/*
 * Creates a mutex in the Global namespace whose access rule gives Everyone full control, so
 * processes under different accounts can open and wait on the same named mutex.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace CydeZo.Utils
{
    class MutexFactory
    {
        public static Mutex Create(bool initialyOwned, string name)
        {
            bool createdNew = false;
            MutexSecurity security = new MutexSecurity();
            security.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow));

            Mutex mutex = new Mutex(initialyOwned, "Global\\" + name, out createdNew, security);
            return mutex;
        }
    }
}
