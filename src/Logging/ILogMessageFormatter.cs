/*
 * Contract for turning log and error messages into strings and parsing them back, using
 * caller-chosen record and level-marker separators.
 */
namespace BrariVan.Utility.Common.Logging
{
    public interface ILogMessageFormatter
    {
        string Format(LogMessage logMessage, string recordSeparator, string levelMarkerSeparator);

        string Format(LogErrorMessage logErrorMessage, string recordSeparator, string levelMarkerSeparator);

        bool TryParse(string formattedLogMessage, string recordSeparator, string levelMarkerSeparator, out LogMessage logMessageObject);
    }
}
