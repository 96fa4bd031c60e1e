using System;
using System.IO;

namespace BrariVan.Utility.Common.tar
{
    /// <summary>
    /// Creates a TAR archive
    /// </summary>
    public class TARArchive
    {
        /// <summary>
        /// Every entry, header and file body alike, is written in whole multiples of this block
        /// size, so readers can seek entry by entry.
        /// </summary>
        private const int BLOCK_SIZE = 512;

        /// <summary>
        /// Recursive call to process a directory entry
        /// </summary>
        /// <param name="DirInfo"></param>
        /// <param name="BaseName"></param>
        /// <param name="OutputStream"></param>
        private static void recurseDirectory(DirectoryInfo oDirInfo, String sBaseName, Stream oOutputStream)
        {

            // The directory header goes before its files so that extraction creates the folder
            // first; files come next, then subdirectories, depth first.
            WriteEntry(new TARDirectoryEntry(oDirInfo, sBaseName), oOutputStream);

            foreach (FileInfo oFile in oDirInfo.GetFiles())
            {
                WriteEntry(new TARFileEntry(oFile, sBaseName), oOutputStream);
            }

            foreach (DirectoryInfo oSubDir in oDirInfo.GetDirectories())
            {
                // The base name is passed down unchanged, so every entry name stays relative to
                // the parent of the top folder and keeps that folder's own name as its first
                // segment.
                recurseDirectory(oSubDir, sBaseName, oOutputStream);
            }
        }

        /// <summary>
        /// Create a TAR archive of the directory specified by dirname, writing to OutputStream
        /// </summary>
        /// <param name="sDirname"></param>
        /// <param name="oOutputStream"></param>
        public static void createArchive(String sDirname, Stream oOutputStream)
        {

            if (!Directory.Exists(sDirname))
                throw new DirectoryNotFoundException(sDirname);

            DirectoryInfo oDirInfo = new DirectoryInfo(sDirname);

            // Stripping the parent path plus the platform's separator makes the archived names
            // start with the folder's own name, e.g. C:\data\site\a.txt becomes site/a.txt.
            String sBaseName = String.Format("{0}{1}", oDirInfo.Parent.FullName, Path.DirectorySeparatorChar);

            recurseDirectory(oDirInfo, sBaseName, oOutputStream);

            // Finalise:
            WriteZeroBytes(oOutputStream, BLOCK_SIZE * 14);
            // The caller still owns the stream; it is flushed but never closed here.
            oOutputStream.Flush();
        }

        private static void WriteEntry(TARDirectoryEntry oDir, Stream oOutputStream)
        {
            byte[] bytes = oDir.getHeaderBytes();
            oOutputStream.Write(bytes, 0, bytes.Length);
        }

        private static void WriteEntry(TARFileEntry oFile, Stream oOutputStream)
        {
            // Header, raw body, then zero padding: this order is what lets the next header land on
            // a block boundary.
            byte[] bytes = oFile.getHeaderBytes();
            oOutputStream.Write(bytes, 0, bytes.Length);

            using (FileStream oInputStream = File.OpenRead(oFile.Path))
            {
                StreamUtility.CopyStream(oInputStream, oOutputStream);
            }

            // Fill out the rest of the last block
            Int32 iNumToWrite = BLOCK_SIZE - (int)(oFile.FileSize % BLOCK_SIZE);
            // A file whose size is an exact multiple of 512, including an empty file, needs no
            // padding. For 1000 bytes, 1000 % 512 = 488, so 24 zero bytes are written.
            if (iNumToWrite != BLOCK_SIZE)
                WriteZeroBytes(oOutputStream, iNumToWrite);
        }

        /// <summary>
        /// Write a padding of zeroes to the end of the block
        /// </summary>
        /// <param name="oStream"></param>
        private static void WriteZeroBytes(Stream oStream, int blockPaddingSize)
        {
            oStream.Write(new Byte[blockPaddingSize], 0, blockPaddingSize);
        }

        /// <summary>
        /// Create a TAR archive, writing the output to a file specified by sOutputFileName
        /// </summary>
        /// <param name="sDirname"></param>
        /// <param name="sOutputFileName"></param>
        public static void createArchive(String sDirname, String sOutputFileName)
        {

            // A previous output file is removed first so that File.Create never appends to stale
            // content.
            File.Delete(sOutputFileName);
            try
            {
                using (FileStream oOutStream = File.Create(sOutputFileName))
                {
                    createArchive(sDirname, oOutStream);
                    oOutStream.Flush();
                }
            }
            catch (Exception)
            {
                // A partly written archive is deleted on any failure, then the original exception
                // is rethrown unchanged.
                File.Delete(sOutputFileName);
                throw;
            }
        }
    }
}
