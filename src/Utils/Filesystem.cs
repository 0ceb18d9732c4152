using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CydeZo.Utils
{
    class Filesystem
    {
        /// <summary>
        /// Creates the directory, or opens it if it already exists, and adds a full-control rule
        /// for the local Users group (by its SID, whatever the system's language names it), so files
        /// made by one account can be changed by another.
        /// </summary>
        public static DirectoryInfo CreateDirectory(string DirectoryPath)
        {
            DirectoryInfo DirectoryInfo = Directory.CreateDirectory(DirectoryPath);
            try
            {
                DirectorySecurity DirectorySecurity = DirectoryInfo.GetAccessControl();
                DirectorySecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                DirectoryInfo.SetAccessControl(DirectorySecurity);
            }
            catch (PlatformNotSupportedException)
            {
                // platforma nemá přístupová práva (ACL), složka zůstane bez pravidla pro Users
            }

            return DirectoryInfo;
        }

        /// <summary>
        /// Same Users full-control rule as for directories; the file must already exist.
        /// </summary>
        public static void SetFileAccessRules(string FilePath)
        {
            FileInfo FileInfo = new FileInfo(FilePath);
            try
            {
                FileSecurity FileSecurity = FileInfo.GetAccessControl();
                FileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                FileInfo.SetAccessControl(FileSecurity);
            }
            catch (PlatformNotSupportedException)
            {
                // platforma nemá přístupová práva (ACL), soubor zůstane bez pravidla pro Users
            }
        }

        /// <summary>
        /// With no arguments, creates a new random-named folder under the system temp path; a
        /// caller-given name is used as is.
        /// </summary>
        public static string CreateTemporaryFolder(string RootFolder = null, string RandomFileName = null)
        {
            if(RootFolder == null)
            {
                RootFolder = Path.GetTempPath();
            }

            string OutputFolderFullpath = Path.Combine(RootFolder, RandomFileName ?? Path.GetRandomFileName());

            CreateDirectory(OutputFolderFullpath);

            return OutputFolderFullpath;
        }
    }
}
