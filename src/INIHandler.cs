using System.IO;
using System;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Provides standardized methods of adding, modifying, and deleting 
    /// entries in the client's INI file.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    public static class INIHandler
    {
        /// <summary>
        /// All files are written to the user's temp folder. DeleteINIFile is the only method here
        /// that removes any of them.
        /// </summary>
        private static string _folderName = System.IO.Path.GetTempPath();

        /// <summary>
        /// Creates a temp file containing the client's settings.
        /// </summary>
        /// <param name="filename">The name of the INI file.</param>
        /// <param name="bytearray">The byte[] of the INI file.</param>
        public static INIWrapper ConvertByteArrayToFile(string filename, byte[] bytearray)
        {
            //Create the path and filename for the file.
            string tempFile = _folderName + "\\" + filename;

            // FileMode.Create overwrites an existing file of the same name, so callers passing the
            // same filename share one file.
            FileStream tempFileStream = new System.IO.FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite);

            tempFileStream.Write(bytearray, 0, bytearray.Length);

            tempFileStream.Close();

            //Create a new INIWrapper to store this file to our configuration.
            INIWrapper iniWrapper = new INIWrapper(tempFile);

            return iniWrapper;
        }

        /// <summary>
        /// Creates a temporary file containing the client's settings.  It appends a timestamp to the filename
        /// so that during testing, one client 'pulling in' the INI from the database does not affect another client's local
        /// settings.
        /// </summary>
        /// <param name="filename">The name of the INI file.</param>
        /// <param name="bytearray">The byte[] of the INI file.</param>
        public static INIWrapper ConvertByteArrayToTemporaryFile(string filename, byte[] bytearray)
        {
            //Create the path and filename for the file.
            string tempFile = _folderName + "\\" + filename + "." + System.DateTime.Now.Ticks.ToString();

            // The ticks suffix gives each call its own file, e.g. settings.ini becomes
            // settings.ini.<ticks>.
            FileStream tempFileStream = new System.IO.FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite);

            tempFileStream.Write(bytearray, 0, bytearray.Length);

            tempFileStream.Close();

            //Create a new INIWrapper to store this file to our configuration.
            INIWrapper iniWrapper = new INIWrapper(tempFile);

            return iniWrapper;
        }

        /// <summary>
        /// Creates a byte array out of the INI file. This allows us to store this file in a database when we are done.
        /// </summary>
        /// <param name="iniWrapper">The wrapper of the INI file.</param>
        /// <returns>Byte array of the file.</returns>
        public static byte[] ConvertINIFileToByteArray(INIWrapper iniWrapper)
        {
            //Open the file.
            FileStream tempFileStream = new System.IO.FileStream(iniWrapper.filename, FileMode.Open, FileAccess.Read);

            //Read the data to send back.
            Byte[] bytearray = new Byte[tempFileStream.Length];

            // The length is cast to int and read in a single Read call.
            tempFileStream.Read(bytearray, 0, (int)tempFileStream.Length);
            tempFileStream.Close();

            //Return the array.
            return bytearray;
        }

        /// <summary>
        /// Deletes the INI file.
        /// </summary>
        /// <param name="filename">Name of the file to delete</param>
        public static void DeleteINIFile(string filename)
        {
            try
            {
                // Any failure is ignored. File.Delete also does nothing when the file does not
                // exist.
                File.Delete(filename);
            }
            catch(Exception)
            {
                
            }
        }

       
        
    }//end class IniHandler
}
