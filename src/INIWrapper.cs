namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Holds the path of an INI file that INIHandler wrote or reads.
    /// </summary>
    public class INIWrapper
    {
        /// <summary>
        /// The full path of the INI file.
        /// </summary>
        public string filename;

        public INIWrapper(string filename)
        {
            this.filename = filename;
        }
    }
}
