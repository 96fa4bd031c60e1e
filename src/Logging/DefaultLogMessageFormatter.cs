/*
 * Turns a LogMessage into one line of ten fields joined by a record separator, and TryParse turns
 * such a line back into a LogMessage. A LogErrorMessage gets its own nine-field layout with no
 * parse counterpart. The field order written by the first Format is the order TryParse reads by
 * index 0 to 9, so the two must change together.
 */
using System;
using System.Text;

namespace BrariVan.Utility.Common.Logging {
	public class DefaultLogMessageFormatter : ILogMessageFormatter {

		// messages are formatted with the following separator between each discrete piece of information

		public DefaultLogMessageFormatter() {}

		/// <summary>
		/// Fields are timestamp, referrer, thread id, level, category, originator, message, timing,
		/// exception message and exception details. The last three always get their leading
		/// separator even when empty, so every line splits into the same count of fields.
		/// </summary>
		public string Format(LogMessage logMessage, string recordSeparator, string levelMarkerSeparator) {

			StringBuilder sbMessageText = new StringBuilder();

			//-- Append Timestamp and Referrer
			sbMessageText.Append(DateUtility.GetTimeStamp());
			sbMessageText.Append(recordSeparator).Append(logMessage.Referrer);
            // The thread id is right-aligned in three characters, e.g. 7 becomes '  7', and
            // TryParse trims it back.
            sbMessageText.Append(recordSeparator).Append(string.Format("{0,3}", logMessage.ThreadId.ToString()));

			//-- Append the level of the message
			sbMessageText.Append(recordSeparator).Append(string.Format("{0,-5}", logMessage.Level.ToString()));
			// The marker shares the level field, written after the padded level text and
			// levelMarkerSeparator, so it adds no field of its own; TryParse splits it off again.
			if(logMessage.LevelMarker != null && logMessage.LevelMarker.Length>0) {
				sbMessageText.Append(levelMarkerSeparator).Append(logMessage.LevelMarker);
			}

			//-- Append the rest of the message
			sbMessageText.Append(recordSeparator).Append(logMessage.Category);
			sbMessageText.Append(recordSeparator).Append(logMessage.Originator);
			sbMessageText.Append(recordSeparator).Append(logMessage.Message);

			sbMessageText.Append(recordSeparator);
			string timing = logMessage.Timing;
			if (timing!=null && timing.Length>0) {
				sbMessageText.Append(timing);
			}

			sbMessageText.Append(recordSeparator);
			if (logMessage.ExceptionMessage!=null
				&& logMessage.ExceptionMessage.Length > 0) {
				sbMessageText.Append(logMessage.ExceptionMessage);
			}

			sbMessageText.Append(recordSeparator);
			if (logMessage.ExceptionDetails != null
				&& logMessage.ExceptionDetails.Length > 0) {
				sbMessageText.Append(logMessage.ExceptionDetails);
			}

			return sbMessageText.ToString();
		}

		public string Format(LogErrorMessage logErrorMessage, string recordSeparator, string levelMarkerSeparator) {

			StringBuilder sbMessageText = new StringBuilder();

			// Each of the nine fields except the stack trace is followed by the separator, so the
			// line has no trailing separator.
			sbMessageText.Append(logErrorMessage.ErrorSource).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.ErrorActivity).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.SerialNumber).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.Language).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.UserName).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.ErrorID).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.Summary).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.Description).Append(recordSeparator);
			sbMessageText.Append(logErrorMessage.StackTrace);

			return sbMessageText.ToString();
		}

		public bool TryParse(string formattedLogMessage, string recordSeparator, string levelMarkerSeparator, out LogMessage logMessageObject) {
			try {

				logMessageObject = new LogMessage();

				// Empty input counts as a successful parse and yields a LogMessage with no fields
				// set, and a missing separator puts the whole text into Message.
				if(ValueUtility.IsEmptyOrNullString(formattedLogMessage)){
					return true;
				}

				if(ValueUtility.IsEmptyOrNullString(recordSeparator)) {
					logMessageObject.Message = formattedLogMessage;
					return true;
				}

                // The separator is trimmed and the line is split on the whole of it; the spaces
                // around each field are trimmed below.
                recordSeparator = recordSeparator.Trim();

				// The separator inside the message text shifts the later fields, and fewer than
				// ten parts throws and fails the parse.
				string[] aLogMessage = formattedLogMessage.Split(new string[] { recordSeparator }, StringSplitOptions.None);
                
				logMessageObject.Timestamp = aLogMessage[0].Trim();
				logMessageObject.Referrer = aLogMessage[1].Trim();

				int atmpInt = -1;
                // A thread id that is not a number, such as an empty field, becomes -1 rather than
                // failing the parse.
                if (int.TryParse(aLogMessage[2].Trim(), out atmpInt))
                    logMessageObject.ThreadId = atmpInt;
                else
                    logMessageObject.ThreadId = -1;

                string levelStrToParse = aLogMessage[3].Trim();

				// E.g. with separator '#', the field 'Warn #db' gives marker 'db' and level text
				// 'Warn ' for LoggingLevel.Parse.
				if(levelMarkerSeparator!=null && levelStrToParse.Contains(levelMarkerSeparator)) {
					// The whole separator is skipped, so a marker separator of any length works.
					logMessageObject.LevelMarker = levelStrToParse.Substring(levelStrToParse.IndexOf(levelMarkerSeparator) + levelMarkerSeparator.Length);
					levelStrToParse = levelStrToParse.Substring(0, levelStrToParse.IndexOf(levelMarkerSeparator));
				}
				logMessageObject.Level = LoggingLevel.Parse(levelStrToParse);
			
				logMessageObject.Category = aLogMessage[4].Trim();
				logMessageObject.Originator = aLogMessage[5].Trim();
				logMessageObject.Message = aLogMessage[6].Trim();
				logMessageObject.Timing = aLogMessage[7].Trim();
				logMessageObject.ExceptionMessage = aLogMessage[8].Trim();
				logMessageObject.ExceptionDetails = aLogMessage[9].Trim();

			}
            catch (Exception poExc) {
				// Any exception, including an index past the end of the split or anything thrown
				// by LoggingLevel.Parse, is logged and reported as false with a null result.
				Log.Error(poExc, "Could not parse formatted log message.");
				logMessageObject = null;
				return false;
			}

			return true;
		}
	}
}
