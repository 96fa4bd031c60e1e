/*
 * Collects log lines delivered by a subclass, bracketed by a handshake. StartListening lets the
 * subclass attach, logs a begin marker and blocks until ReceiveFormattedMessage sees that marker
 * come back, throwing TimeoutException otherwise. StopListening logs an end marker and waits for
 * it the same way before detaching. Non-marker lines go through ProcessFormattedMessageMethod,
 * which by default filters them, parses them and stores them per level under a lock shared with
 * the query methods. Dispose stops a listener that is still listening and clears what it
 * collected.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace BrariVan.Utility.Common.Logging {
	public abstract class LoggingListener : IDisposable {

		/// <summary>
		/// Markers are matched by IndexOf because the formatted line wraps them in a timestamp and
		/// other fields; any other logged text containing them is taken as a marker too.
		/// </summary>
		private static string EndMessage = "End message published by the LoggingListener.";
		private static string BeginMessage = "Begin message published by the LoggingListener.";

		private object _messagesCollectionLock = new object();
		private object _beginMessageLock = new object();
		private object _endMessageLock = new object();

		protected LoggingListener() {
			// The delegate is a public field, so a caller may replace it to handle non-marker
			// lines without collecting them.
			this.ProcessFormattedMessageMethod = this.DefaultProcessFormattedMessage;
		}

        protected LoggingListener(StringList inclusionFilter) : this() {
			this.InclusionFilter = inclusionFilter;
		}

		public delegate void ProcessFormattedMessageDelegate(string formattedMessage);

		public ProcessFormattedMessageDelegate ProcessFormattedMessageMethod;

		private IDictionary<LoggingLevel, List<LogMessage>> _messagesByLevel = new Dictionary<LoggingLevel, List<LogMessage>>();

		protected abstract void StartListeningCore();

		protected abstract void StopListeningCore();

		public IDictionary<LoggingLevel, List<LogMessage>> MessagesByLevelClone {
			get {

				IDictionary<LoggingLevel, List<LogMessage>> cloneMessageLog;

				// The dictionary and each list are copied under the lock, so callers can iterate
				// the result while messages keep arriving; the LogMessage objects themselves are
				// shared.
				lock(this._messagesCollectionLock) {

					cloneMessageLog = new Dictionary<LoggingLevel, List<LogMessage>>();
					foreach(LoggingLevel key in this._messagesByLevel.Keys) {
						List<LogMessage> clonedList = new List<LogMessage>(this._messagesByLevel[key]);
						cloneMessageLog.Add(key, clonedList);
					}
				}
				return cloneMessageLog;
			}
		}

		public bool HasMessages {
			get {
				// A level key is only added together with a message, so any key means at least one
				// message.
				lock (this._messagesCollectionLock)
					return this._messagesByLevel.Count > 0;
			}
		}

		private StringList _inclusionFilter = new StringList();
		public StringList InclusionFilter {
			get { return this._inclusionFilter; }
			set {
				// Null becomes an empty filter, which AddFormattedMessage treats as accepting
				// every line.
				if(value==null)
					this._inclusionFilter = new StringList();
				else
					this._inclusionFilter = value;
			}
		}

        private bool _wasBeginMessageReceived = false;
		private bool WasBeginMessageReceived {
			get { return this._wasBeginMessageReceived; }
			set { this._wasBeginMessageReceived = value; }
		}

        private bool _wasEndMessageReceived = false;
		private bool WasEndMessageReceived {
			get { return this._wasEndMessageReceived; }
			set { this._wasEndMessageReceived = value; }
		}

		private int _waitForEndMessageTimeout = LoggingConstants.DefaultMaxWaitForLogMessageMilliseconds;
		public int WaitForEndMessageTimeout {
			get { return this._waitForEndMessageTimeout; }
			set { this._waitForEndMessageTimeout = value; }
		}

		private int _waitForBeginMessageTimeout = LoggingConstants.DefaultMaxWaitForLogMessageMilliseconds;
		public int WaitForBeginMessageTimeout {
			get { return this._waitForBeginMessageTimeout; }
			set { this._waitForBeginMessageTimeout = value; }
		}

        private bool _isListening = false;
		private bool IsListening {
			get { return this._isListening; }
			set { this._isListening = value; }
		}

		protected void StartListening() {

			this.StartListeningCore();

			Log.InfoForce(BeginMessage);
			lock(this._beginMessageLock) {

				// The flag is checked under the lock before waiting because a pulse sent before
				// this thread waits is not kept; Wait releases the lock so ReceiveFormattedMessage
				// can take it.
				if (!this.WasBeginMessageReceived)
					Monitor.Wait(this._beginMessageLock, this.WaitForBeginMessageTimeout);

				// A timeout undoes the core subscription here, since IsListening stays false and
				// StopListening will not undo it.
				if (!this.WasBeginMessageReceived) {
					this.StopListeningCore();
					throw new TimeoutException("LoggingListener did not receive begin message within the timeout specified.");
				}
			}

			this.IsListening = true;
		}

		public virtual void StopListening() {

			// A listener whose start failed or that was already stopped does nothing here, and a
			// timeout of zero or less skips the end handshake.
			if (this.IsListening) {
				try {
					if(this.WaitForEndMessageTimeout > 0) {
						Log.InfoForce(EndMessage);
						lock(this._endMessageLock) {

							if (!this.WasEndMessageReceived)
								Monitor.Wait(this._endMessageLock, this.WaitForEndMessageTimeout);

							if (!this.WasEndMessageReceived)
								throw new TimeoutException("LoggingListener did not receive end message within the timeout specified.");
						}
                    }
				} finally {
					// The finally detaches even when the end marker times out, and the
					// TimeoutException still reaches the caller.
					this.IsListening = false;
					this.StopListeningCore();
				}
			}
		}

		protected void ReceiveFormattedMessage(string formattedMessage) {
			
			if(ValueUtility.IsEmptyOrNullString(formattedMessage))
				return;

			if(formattedMessage.IndexOf(BeginMessage) >= 0) {
				//-- Received formatted begin message.
				if(!this.WasBeginMessageReceived) {
					lock(this._beginMessageLock) {
						// The flag is read again inside the lock so only the first copy of a
						// marker sets it and pulses.
						if(!this.WasBeginMessageReceived) {
							this.WasBeginMessageReceived = true;
							Monitor.Pulse(this._beginMessageLock);
						}						
					}
				}
			} else if(formattedMessage.IndexOf(EndMessage) >=0) {
				//-- Received formatted end message.
				if(!this.WasEndMessageReceived) {
					lock(this._endMessageLock) {
						if(!this.WasEndMessageReceived) {
							this.WasEndMessageReceived = true;
							Monitor.Pulse(this._endMessageLock);
						}						
					}
				}
			} else {
				// Marker lines never reach this delegate, so they are never collected.
				this.ProcessFormattedMessageMethod(formattedMessage);
			}
		}

		protected virtual void DefaultProcessFormattedMessage(string formattedMessage) {
			
			//-- Default implementation is to add message to collection.
			this.AddFormattedMessage(formattedMessage);
		}

		public void AddFormattedMessage(string formattedMessage){

			// A line is kept if it contains any filter entry as a substring, e.g. filter {'Db',
			// 'Net'} keeps a line with category Db and drops one with only Ui.
			if(this.InclusionFilter!=null && this.InclusionFilter.Count > 0) {
				bool shouldProcess = false;
				foreach(string includeItem in this.InclusionFilter) {
					if(formattedMessage.IndexOf(includeItem) >= 0) {
						shouldProcess = true;
						break;
					}
				}

				if(!shouldProcess)
					return;
			}

			LogMessage logMessage = null;
			// Lines that Log.TryParse rejects are dropped without notice.
			if(Log.TryParse(formattedMessage, out logMessage)) {

				if (logMessage.Level == null)
					throw new NotSupportedException("Null message level not supported.");

				// The check and the add run under one lock, so no other thread adds or clears
				// meanwhile.
				lock (this._messagesCollectionLock) {
					if(!this._messagesByLevel.ContainsKey(logMessage.Level))
						this._messagesByLevel.Add(logMessage.Level, new List<LogMessage>());

					this._messagesByLevel[logMessage.Level].Add(logMessage);
				}
			}
		}

		public bool HasMessagesForLevel(LoggingLevel loggingLevel) {
			lock(this._messagesCollectionLock) {
				return this._messagesByLevel.ContainsKey(loggingLevel) && this._messagesByLevel[loggingLevel].Count > 0;
			}
		}

		public int MessagesForLevelCount(LoggingLevel loggingLevel) {
			lock(this._messagesCollectionLock) {
				if(this._messagesByLevel.ContainsKey(loggingLevel))
					return this._messagesByLevel[loggingLevel].Count;
				else
					return 0;
			}
		}

		public void ClearCollectedMessages() {

			lock(this._messagesCollectionLock) {
				this._messagesByLevel.Clear();
			}
		}

		#region Implementation of IDisposable

		~LoggingListener() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the first call does work, and only when called from Dispose; the finalizer path
		/// just marks the object disposed.
		/// </summary>
		private void Dispose(bool disposing) {

			if (!this._isDisposed) {
				if (disposing)
					this.ReleaseResources();
			}

			this._isDisposed = true;
		}

		private bool _isDisposed = false;

		private void ReleaseResources() {

			//-- If the LoggingListener was not explicitly told to Stop Listening we will do it for them now.
			if(this.IsListening){
				// Stopping may throw TimeoutException from the end handshake, in which case the
				// messages are not cleared.
				this.StopListening();
			}
			this.ClearCollectedMessages();
		}
		#endregion

	}
}
