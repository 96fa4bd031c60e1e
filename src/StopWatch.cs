using System;
using System.Diagnostics;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Timer class to roughly measure and display the elapsed time.
    /// </summary>
    [Serializable]
    [DebuggerNonUserCode]    
    public sealed class Stopwatch
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of Stopwatch
        /// </summary>
        public Stopwatch()
        {
            // Timing starts as soon as the object is constructed.
            this.Start();
        }

        #endregion Constructors

        #region Fields

        /// <summary>
        /// The start time of the measurement, expressed in DateTime value.
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// The stop time of the measurement.
        /// </summary>
        private DateTime _stopTime;

        /// <summary>
        /// Whether the measurement has been stopped.
        /// </summary>
        private bool _isStopped;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the start time of this measurement.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                // A copy is built from the ticks alone, so the result's Kind is Unspecified even
                // though Now is local time.
                DateTime retVal = new DateTime(_startTime.Ticks);
                return retVal;
            }
        }

        /// <summary>
        /// Gets the stop time of this measurement.
        /// </summary>
        public DateTime StopTime
        {
            get
            {
                // Until the first stop, this holds the default DateTime.
                DateTime retVal = new DateTime(_stopTime.Ticks);
                return retVal;
            }
        }

        /// <summary>
        /// Gets whether this stopwatch has been stopped.
        /// </summary>
        public bool IsStopped
        {
            get { return _isStopped; }
        }

        /// <summary>
        /// Returns new created instance of this Stopwatch.
        /// </summary>
        public static Stopwatch Instance
        {
            get
            {
                return new Stopwatch();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Starts or restarts the Stopwatch.
        /// </summary>
        /// <returns></returns>
        public Stopwatch Start()
        {
            // DateTime.Now is wall-clock time, so clock changes and daylight-saving shifts skew
            // the measurements.
            _startTime = DateTime.Now;
            _isStopped = false;

            return this;
        }

        /// <summary>
        /// Restarts the Stopwatch.
        /// </summary>
        /// <returns></returns>
        public Stopwatch Restart()
        {
            return Start();
        }

        /// <summary>
        /// Stops this Stopwatch.
        /// </summary>
        /// <returns></returns>
        public Stopwatch Stop()
        {
            // Stopping a second time keeps the first stop time.
            if (_isStopped) return this;

            _stopTime = DateTime.Now;
            _isStopped = true;

            return this;
        }

        /// <summary>
        /// Continues this Stopwatch.
        /// </summary>
        /// <returns></returns>
        public Stopwatch Continue()
        {
            // The start time is not adjusted, so the time spent stopped is still counted in later
            // readings.
            _isStopped = false;

            return this;
        }

        /// <summary>
        /// Resumes this Stopwatch.
        /// </summary>
        /// <returns></returns>
        public Stopwatch Resume()
        {
            return Continue();
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public string Elapsed()
        {
            return this.Elapsed(false);
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public string Elapsed(bool stop)
        {
            return this.ElapsedTimeSpan(stop).ToString();
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public double ElapsedSeconds()
        {
            return this.ElapsedSeconds(false);
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public double ElapsedSeconds(bool stop)
        {
            return this.ElapsedTimeSpan(stop).TotalMilliseconds / 1000;
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public double ElapsedMillis()
        {
            return this.ElapsedMillis(false);
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public double ElapsedMillis(bool stop)
        {
            return this.ElapsedTimeSpan(stop).TotalMilliseconds;
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public long ElapsedTicks()
        {
            return this.ElapsedTicks(false);
        }

        /// <summary>
        /// Returns the elapsed time from the time this Stopwatch is insantioned.
        /// </summary>
        /// <returns></returns>
        public long ElapsedTicks(bool stop)
        {
            return this.ElapsedTimeSpan(stop).Ticks;
        }

        /// <summary>
        /// Returns the elapsed time as TimeSpan data type.
        /// </summary>
        /// <returns></returns>
        public TimeSpan ElapsedTimeSpan(bool stop)
        {
            // Once stopped, the reading is frozen at the stop time, and the stop argument is
            // ignored.
            if (this.IsStopped)
            {
                return _stopTime.Subtract(_startTime);
            }

            DateTime Now = DateTime.Now;
            TimeSpan ret = Now.Subtract(this._startTime);

            if (stop && !IsStopped)
            {
                _stopTime = Now;
                _isStopped = true;
            }

            return ret;
        }



        #endregion Methods
    }
}
