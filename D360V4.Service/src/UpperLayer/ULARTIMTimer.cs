/*
 * Wraps a System.Threading.Timer that raises Timedout after a configured number of seconds. The
 * timer is built stopped; StartARTIMTimer arms it, and StopARTIMTimer or TerminateARTIMTimer
 * disarms it. Exceptions in these calls and in the callback are reported through UnexpectedError
 * rather than thrown.
 */
using System;
using System.Threading;

namespace D360V4.Service.UpperLayer {

	internal class ULARTIMTimer  {
		
		// Input from
		// <- ULAssociation
		private Timer ourARTIMTimer;

		// Input from
		// <- ULAssociation
		private int ourARTIMTimeout;
		internal int ARTIMTimeout {
			get {
     			return this.ourARTIMTimeout;
			}
		}
		
		// Input from
		// <- ULAssociation
		internal ULARTIMTimer(int theTimeout) {
			this.ourARTIMTimeout = theTimeout;
			// Due time and period are Infinite, so the timer is created idle and nothing fires
			// before StartARTIMTimer.
			this.ourARTIMTimer = new Timer(new TimerCallback(ARTIMTimerCallBack), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
		}

		// Input from
		// <- ULAssociation
		internal void TerminateARTIMTimer() {
			try {
				this.StopARTIMTimer();
				
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{30AF788F-4263-402f-972D-7D93C3ECA856}");
			}
		}



		internal void StartARTIMTimer() {
			try {
				// Seconds are scaled to milliseconds and used as both due time and period, so the
				// event repeats until stopped; a timeout of 30 fires at 30000 ms, 60000 ms and so
				// on. Calling it again restarts the countdown.
				this.ourARTIMTimer.Change(1000*ourARTIMTimeout, 1000*ourARTIMTimeout);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{112D267E-85DE-4ed8-840B-1C5F885F9F52}");
			}
		}
		
		
		// Input from
		// <- TerminateARTIMTimer
		internal void StopARTIMTimer() {
			try {
				this.ourARTIMTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);				
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{FB400F40-0751-445b-AA2F-6577FD480CF7}");
			}
		}
		

		internal delegate void UnexpectedErrorEventHandler(Exception theException, System.String theCallPointID);
		internal event UnexpectedErrorEventHandler UnexpectedError;

		private void RaiseUnexpectedError(Exception theException, System.String theCallPointID) {
			if (UnexpectedError != null) {
				UnexpectedError(theException, theCallPointID);
			}
		}
		
		
		/// <summary>
		/// Runs on a thread-pool thread, so Timedout handlers run there too.
		/// </summary>
		private void ARTIMTimerCallBack(Object theState) {
			try {
				this.RaiseTimedout();
				
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{28DE619C-0811-48c2-B22D-C829F30520FA}");
			}
		}
		
		
		internal delegate void TimeoutEventHandler();
		internal event TimeoutEventHandler Timedout;

		/// <summary>
		/// There is no subscriber check: with no handler attached the call throws, and
		/// ARTIMTimerCallBack reports that through UnexpectedError.
		/// </summary>
		private void RaiseTimedout() {
			this.Timedout();
		}
	}
	
}
