/*
 * Holds the fields of one error report as a plain serializable record. The constructor fills ten
 * of its eleven fields, and each property reads or replaces one field with no checks, so null and
 * empty values pass through unchanged.
 */
using System;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// With this attribute, every private field of the class is included when an instance is
    /// serialized, so a new field here becomes part of the serialized record.
    /// </summary>
    [Serializable]
    public class LogErrorMessage
    {
        string _errorSource;
        string _errorActivity;
        string _serialNumber;
        string _language;
        string _userName;
        /// <summary>
        /// Stored exactly as passed, so whether it holds local or universal time is up to the
        /// caller.
        /// </summary>
        DateTime _errorDateTime;
        string _errorID;
        string _summary;
        string _description;
        string _stackTrace;
        /// <summary>
        /// The only field the constructor does not set; it stays null until SystemName is assigned.
        /// </summary>
        string _systemName;

        /// <summary>
        /// Arguments are stored in the order given with no validation or trimming, so a caller that
        /// swaps two string arguments gets no error and a mislabelled record.
        /// </summary>
        public LogErrorMessage(string errorSource, string errorActivity, string serialNumber, string language, string userName, DateTime errorDateTime, string errorID, string summary, string description, string stackTrace)
        {
            _errorSource = errorSource;
            _errorActivity = errorActivity;
            _serialNumber = serialNumber;
            _language = language;
            _userName = userName;
            _errorDateTime = errorDateTime;
            _errorID = errorID;
            _summary = summary;
            _description = description;
            _stackTrace = stackTrace;
        }

        public string ErrorSource
        {
            get
            {
                return _errorSource;
            }

            set
            {
                _errorSource = value;
            }
        }


        public string ErrorActivity
        {
            get
            {
                return _errorActivity;
            }

            set
            {
                _errorActivity = value;
            }
        }


        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            set
            {
                _serialNumber = value;
            }
        }


        public string Language
        {
            get
            {
                return _language;
            }

            set
            {
                _language = value;
            }
        }


        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                _userName = value;
            }
        }


        public DateTime ErrorDateTime
        {
            get
            {
                return _errorDateTime;
            }

            set
            {
                _errorDateTime = value;
            }
        }


        public string ErrorID
        {
            get
            {
                return _errorID;
            }

            set
            {
                _errorID = value;
            }
        }


        public string Summary
        {
            get
            {
                return _summary;
            }

            set
            {
                _summary = value;
            }
        }


        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
            }
        }


        public string StackTrace
        {
            get
            {
                return _stackTrace;
            }

            set
            {
                _stackTrace = value;
            }
        }


        /// <summary>
        /// Must be set separately after construction, since the constructor has no parameter for
        /// it.
        /// </summary>
        public string SystemName
        {
            get
            {
                return _systemName;
            }

            set
            {
                _systemName = value;
            }
        }
    }
}
