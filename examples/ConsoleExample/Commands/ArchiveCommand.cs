/*
 * Console command that packs one folder into a TAR file. The runner first fills Folder and Output
 * from the required "folder" and "out" arguments, then calls Execute. Execute logs the start,
 * archives, logs the written path and returns true. An exception from the archiver leaves Execute,
 * and the runner catches and reports it as a failed command.
 */
using BrariVan.Utility.Common.Logging;
using BrariVan.Utility.Common.tar;
using BrariVan.Utility.Console;

namespace ConsoleExample.Commands
{
    [Help("Creates a TAR archive of a folder.")]
    public class ArchiveCommand : ConsoleCommand
    {
        [CommandArgument("folder", "The folder to archive.", IsRequired = true)]
        public string Folder { get; set; }

        [CommandArgument("out", "The TAR file to write.", IsRequired = true)]
        public string Output { get; set; }

        public override bool Execute()
        {
            Log.Info("Archiving {0} to {1}", Folder, Output);
            // The runner sets both properties before calling Execute. Without them it stops
            // earlier with a missing-argument error, so neither value is null here.
            TARArchive.createArchive(Folder, Output);
            Log.Info("Archive written: {0}", Output);
            return true;
        }
    }
}
