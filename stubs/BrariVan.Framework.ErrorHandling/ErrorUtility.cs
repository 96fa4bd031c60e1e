// Stand-in for the maker's BrariVan.Framework.ErrorHandling, which no registry serves: only the
// exception report that this library calls, written from its callers.
using System;
using System.Text;

namespace BrariVan.Framework.ErrorHandling
{
    public static class ErrorUtility
    {
        /// <summary>
        /// A text report of the exception, its inner exceptions and their stack traces.
        /// </summary>
        public static string GetExceptionReport(Exception exception)
        {
            return GetExceptionReport(exception, Int32.MaxValue);
        }

        /// <summary>
        /// The same report, with each stack trace cut to at most stackTraceLines lines.
        /// </summary>
        public static string GetExceptionReport(Exception exception, int stackTraceLines)
        {
            StringBuilder report = new StringBuilder();

            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current != exception)
                {
                    report.AppendLine("---> Inner exception:");
                }
                report.Append(current.GetType().FullName).Append(": ").AppendLine(current.Message);

                if (current.StackTrace != null)
                {
                    string[] lines = current.StackTrace.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < lines.Length && i < stackTraceLines; i++)
                    {
                        report.AppendLine(lines[i]);
                    }
                }
            }

            return report.ToString();
        }
    }
}
