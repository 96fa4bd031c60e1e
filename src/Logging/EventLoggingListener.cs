/*
 * Feeds a LoggingListener from the global Log publishing event. Each instance subscribes its own
 * handler, while a static count shared by all instances decides when publishing is switched on and
 * off.
 */
using System.Threading;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Common.Logging {
	public class EventLoggingListener : LoggingListener {

		private static int _listeningCount;

		#region Public Methods

		public static EventLoggingListener Create() {
			return Create((StringList)null);
		}

		public static EventLoggingListener Create(int maxWaitForLogMessageTimeout) {
			return Create(null, maxWaitForLogMessageTimeout);
		}

		/// <summary>
		/// The timeouts are set before StartListening, so the begin wait uses them too.
		/// </summary>
		public static EventLoggingListener Create(StringList inclusionFilter, int maxWaitForLogMessageTimeout) {

			EventLoggingListener listener = new EventLoggingListener(inclusionFilter);

			listener.WaitForBeginMessageTimeout = maxWaitForLogMessageTimeout;
			listener.WaitForEndMessageTimeout = maxWaitForLogMessageTimeout;
			listener.StartListening();

			return listener;
		}

		public static EventLoggingListener Create(StringList inclusionFilter) {

			EventLoggingListener listener = new EventLoggingListener(inclusionFilter);
			listener.StartListening();

			return listener;
		}

        protected EventLoggingListener(StringList inclusionFilter) : base(inclusionFilter) {
        }

		#endregion

		#region Overrides

		/// <summary>
		/// Subscribing comes before enabling publishing, and both happen before the base class logs
		/// its begin marker, so that marker can reach this handler.
		/// </summary>
		protected override void StartListeningCore() {

			Log.LogMessagePublished += HandleLogMessagePublished;
			Interlocked.Increment(ref _listeningCount);
			Log.EnableEventPublishing(true);
		}

		/// <summary>
		/// Runs on whatever thread raises the event and passes the line to the base class for
		/// marker handling or collection.
		/// </summary>
		private void HandleLogMessagePublished(object sender, EventPublisherLoggerEventArgs args) {
			base.ReceiveFormattedMessage(args.FormattedMessage);
		}

		protected override void StopListeningCore() {

			// Publishing is switched off globally, so only when no other listener is still attached.
			Log.LogMessagePublished -= HandleLogMessagePublished;
			// With two listeners, stopping the first leaves the count at 1 and publishing on;
			// stopping the second brings it to 0 and turns publishing off.
			if (Interlocked.Decrement(ref _listeningCount) == 0)
				Log.EnableEventPublishing(false);
		}
		#endregion
	}
}
