using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Provides file system utility methods.
    /// </summary>
    public class FileSystemUtility
    {
        /*************************************
         * Deleting files in folders
         *************************************/

        /// <summary>
        /// Deletes a directory and all sub directories.
        /// </summary>
        /// <param name="directory">The directory to delete.</param>
        public static void DeleteDirectory(DirectoryInfo directory)
        {
            // Contents go first because DirectoryInfo.Delete() without recursion fails on a
            // non-empty folder.
            DeleteFiles(directory);
            DeleteSubDirectories(directory);

            // Attributes are reset to Normal so a read-only folder can still be removed.
            directory.Attributes = FileAttributes.Normal;
            directory.Delete();
        }

        /// <summary>
        /// Deletes all files in the directory.
        /// </summary>
        /// <param name="directory">The directory containing the files to delete.</param>
        public static void DeleteFiles(DirectoryInfo directory)
        {
            FileInfo[] files = directory.GetFiles();

            foreach (FileInfo file in files)
            {
                DeleteFile(file);
            }
        }

        /// <summary>
        /// Deletes a specified file.
        /// </summary>
        /// <param name="file">The file to delete.</param>
        public static void DeleteFile(FileInfo file)
        {
            // FileInfo.Delete throws UnauthorizedAccessException on a read-only file, so
            // attributes are cleared first.
            file.Attributes = FileAttributes.Normal;
            file.Delete();
        }

        /// <summary>
        /// Attempts to delete a file and logs warning if fails.
        /// <para>If successful, returns true, otherwise returns false.</para>
        /// </summary>
        public static bool TryDeleteFile(FileInfo file)
        {
            bool success = false;

            // A missing file returns false without logging. Any failure while deleting is logged
            // as a warning and swallowed.
            if (file.Exists)
            {
                try
                {
                    DeleteFile(file);

                    success = true;
                }
                catch (Exception ex)
                {
                    Log.Warn("Could not delete file: " + file.FullName, ex);
                }
            }

            return success;
        }

        /// <summary>
        /// Deletes all sub directories of a specified directory.
        /// </summary>
        /// <param name="directory">The directory containing the directories to delete.</param>
        public static void DeleteSubDirectories(DirectoryInfo directory)
        {
            // Each subfolder goes through DeleteDirectory, so removal is depth-first.
            DirectoryInfo[] directories = directory.GetDirectories();

            foreach (DirectoryInfo subDirectory in directories)
            {
                DeleteDirectory(subDirectory);
            }
        }

        /// <summary>
        /// Deletes all files and sub directories within the directory.  The directory itself is not deleted.
        /// </summary>
        /// <param name="directory">The directory to clean.</param>
        public static void CleanDirectory(DirectoryInfo directory)
        {
            // Same steps as DeleteDirectory without the final removal of the folder itself.
            DeleteFiles(directory);
            DeleteSubDirectories(directory);
        }




        /*************************************
         * Copying folders
         *************************************/

        /// <summary>
        /// Copies the contents of one directory to another.
        /// </summary>
        /// <param name="sourceDirectory">The directory to copy from.</param>
        /// <param name="destinationDirectory">The directory to copy to.</param>
        /// <param name="copySubFolders">True to copy sub folders as well.</param>
        /// <param name="searchPattern">The pattern the copied files must match.</param>
        /// <param name="foldersToSkip">The full paths of folders not to copy.</param>
        public static void CopyDirectory(DirectoryInfo sourceDirectory, DirectoryInfo destinationDirectory, bool copySubFolders, string searchPattern, string[] foldersToSkip)
        {
            // A missing source does nothing, and no destination is created.
            if (!Directory.Exists(sourceDirectory.FullName))
            {
                return;
            }

            // The destination is created before the skip check, so a skipped source folder still
            // leaves an empty destination folder.
            if (!Directory.Exists(destinationDirectory.FullName))
            {
                Directory.CreateDirectory(destinationDirectory.FullName);
            }

            if (foldersToSkip != null)
            {
                foreach (string invalid in foldersToSkip)
                {
                    // Skip paths are compared case-insensitively against the full path as whole
                    // strings, so they only match in the same form.
                    if (sourceDirectory.FullName.Equals(invalid, StringComparison.OrdinalIgnoreCase))
                    {
                        return; 
                    }
                }
            }


            // searchPattern filters files only. Every subfolder is still walked when
            // copySubFolders is true.
            FileInfo[] files = sourceDirectory.GetFiles(searchPattern);

            foreach (FileInfo file in files)
            {
                string destFile = Path.Combine(destinationDirectory.ToString(), file.Name);

                // Read-only is cleared on an existing target so the overwrite does not fail with
                // access denied.
                if (File.Exists(destFile))
                    File.SetAttributes(destFile, FileAttributes.Normal);

                file.CopyTo(destFile, true);
            }

            if (copySubFolders)
            {
                DirectoryInfo[] dirs = sourceDirectory.GetDirectories();

                foreach (DirectoryInfo dir in dirs)
                {
                    // CreateSubdirectory returns the existing folder when it is already there.
                    DirectoryInfo destDir = destinationDirectory.CreateSubdirectory(dir.Name);
                    CopyDirectory(dir, destDir, copySubFolders, searchPattern, foldersToSkip);
                }
            }
        }




        /// <summary>
        /// Tests to see if a directory contains a file or directory.
        /// </summary>
        /// <param name="directory">The directory that may contain the path.</param>
        /// <param name="path">The file or directory to test.</param>
        public static bool DoesDirectoryContainPath(DirectoryInfo directory, FileSystemInfo path)
        {
            // A case-insensitive prefix test on full paths, each ending in a separator. Folder
            // C:\Data contains C:\Data\a.txt but not C:\DataX\a.txt.
            string directoryPath = directory.FullName.TrimEnd(Path.DirectorySeparatorChar).ToUpper() + Path.DirectorySeparatorChar;
            bool contains = (path.FullName.ToUpper() + Path.DirectorySeparatorChar).StartsWith(directoryPath);

            return contains;
        }

        /// <summary>
        /// Creates the relative path of a file or directory with respect to a directory.
        /// </summary>
        /// <param name="relativeToDirectory">The directory the path is relative to.</param>
        /// <param name="fileSystemInfo">The file or directory.</param>
        public static string CreateRelativePath(DirectoryInfo relativeToDirectory, FileSystemInfo fileSystemInfo)
        {
            // Plain text replacement of the folder path plus one separator. Folder C:\Data and
            // file C:\Data\Sub\a.txt give Sub\a.txt.
            string relativePath = fileSystemInfo.FullName.Replace(relativeToDirectory.FullName + Path.DirectorySeparatorChar, string.Empty);

            return relativePath;
        }

        /// <summary>
        /// Determines if a directory is empty.
        /// </summary>
        /// <returns>True if empty, otherwise false.</returns>
        public static bool IsEmpty(DirectoryInfo directory)
        {
            bool empty = (directory.GetDirectories().Length == 0 && directory.GetFiles().Length == 0);

            return empty;
        }


        /// <summary>
        /// Copy security access rules from one directory to a new directory.
        /// </summary>
        /// <param name="sourceFolder">The source folder.</param>
        /// <param name="destinationFolder">The destination folder.</param>
        public static void CopyFolderSecurity(DirectoryInfo sourceFolder, DirectoryInfo destinationFolder)
        {
            // If either folder is missing, nothing is changed.
            if (!Directory.Exists(sourceFolder.FullName) || !Directory.Exists(destinationFolder.FullName))
            {
                return;
            }
           
            DirectorySecurity sourceGroupSecurity = sourceFolder.GetAccessControl();
            DirectorySecurity destinationGroupSecurity = destinationFolder.GetAccessControl();

            // Explicit and inherited rules are read and resolved to account names. SetAccessRule
            // replaces any destination rules for the same account and allow or deny type.
            AuthorizationRuleCollection rules = sourceGroupSecurity.GetAccessRules(true, true, typeof(NTAccount));

            foreach (FileSystemAccessRule rule in rules)
            {
                destinationGroupSecurity.SetAccessRule(rule);
            }

            // The changed rules take effect on the folder only when this call writes them back.
            destinationFolder.SetAccessControl(destinationGroupSecurity);
        }

        /// <summary>
        /// Determines unique file name within a set of existing file names.
        /// </summary>
        /// <param name="fileName">The current file name.</param>
        /// <param name="existingFileNames">The set of files names to check for duplicates.</param>
        /// <returns>The unique file name or the passed-in file name if it is unique.</returns>
        public static string GetUniqueFileName(string fileName, List<string> existingFileNames)
        {
            // List.Contains is case-sensitive. If "a.txt" is taken the result is "a - Copy.txt",
            // then "a - Copy (2).txt", "a - Copy (3).txt" and so on.
            if (existingFileNames.Contains(fileName))
            {
                string newName = Path.GetFileNameWithoutExtension(fileName);
                string ext = Path.GetExtension(fileName);

                fileName = newName + " - Copy" + ext;

                int cnt = 2;
                while (existingFileNames.Contains(fileName))
                {
                    fileName = string.Format(@"{0} - Copy ({2}){1}", newName, ext, cnt++);
                }
            }

            return fileName;
        }
    }
}
