using System;
using System.Reflection;
using System.Diagnostics;

namespace Taldaro.Logger.Core
{
    /// <summary>
    /// Performance channel class.
    /// </summary>
    public class PerformanceChannel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PerformanceChannel"/> class.
        /// </summary>
        /// <param name="theCode">The code.</param>
        /// <param name="theName">Name of the counter.</param>
        /// <param name="theCounterType">Type of the counter.</param>
        public PerformanceChannel(string theCode, string theName, CounterTypes theCounterType)
        {
            ourCode = theCode;
            ourName = theName;
            ourCounterType = theCounterType;
        }

        #endregion

        #region Properties

        private string ourName;
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return ourName; }
        }

        private string ourCode;
        public string Code
        {
            get { return ourCode; }
        }

        private CounterTypes ourCounterType;
        /// <summary>
        /// Gets the type of the counter.
        /// </summary>
        /// <value>The type of the counter.</value>
        public CounterTypes CounterType
        {
            get { return ourCounterType; }
        }

        private bool ourIsActive;
        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        public bool IsActive
        {
            get { return ourIsActive; }
        }

        private PerformanceCounter ourPerformanceCounter;
        internal PerformanceCounter PerformanceCounter
        {
            get { return ourPerformanceCounter; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Activates this instance.
        /// </summary>
        public void Activate()
        {
            ourIsActive = true;
        }

        /// <summary>
        /// Deactivates this instance.
        /// </summary>
        public void Deactivate()
        {
            ourIsActive = false;
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            string aCategoryName = Assembly.GetEntryAssembly().GetName().Name;
            // The counter is opened writable in the category named after the entry assembly, which
            // must already exist.
            ourPerformanceCounter = new PerformanceCounter(aCategoryName, ourName, false);
            // Each open starts the counter from zero.
            ourPerformanceCounter.RawValue = 0;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            ourPerformanceCounter.Close();
            ourPerformanceCounter.Dispose();
            ourPerformanceCounter = null;
        }

        internal void Increment()
        {
            // Increments are ignored while inactive or after Close.
            if (ourIsActive && ourPerformanceCounter != null)
            {
                ourPerformanceCounter.Increment();
            }
        }

        internal void IncrementBy(long theValue)
        {
            if (ourIsActive && ourPerformanceCounter != null)
            {
                // A negative increment larger than the current value clamps to zero instead of
                // going below it; e.g. value 3 with -5 gives 0.
                if (theValue < 0 && ourPerformanceCounter.RawValue < (theValue * -1))
                {
                    ourPerformanceCounter.RawValue = 0;
                }
                else
                {
                    ourPerformanceCounter.IncrementBy(theValue);
                }
            }
        }

        internal void Reset()
        {
            if (ourPerformanceCounter != null)
            {
                ourPerformanceCounter.RawValue = 0;
            }
        }

        internal PerformanceChannelInfo GetInfo()
        {
            return new PerformanceChannelInfo(this.IsActive, this.Name, this.Code);
        }
        #endregion

        #region Supporting types

        /// <summary>
        /// Values match System.Diagnostics.PerformanceCounterType, so a cast between the two enums
        /// keeps the meaning.
        /// </summary>
        public enum CounterTypes
        {
            /// <summary>
            /// A difference counter that shows the average number of operations completed during each second of the sample interval.
            /// Type: PERF_COUNTER_COUNTER
            /// </summary>
            RateOfCountsPerSecond32 = 0x10410400,
            /// <summary>
            /// A difference counter that shows the average number of operations completed during each second of the sample interval.
            /// Type: PERF_COUNTER_BULK_COUNT
            /// </summary>
            RateOfCountsPerSecond64 = 0x10410500,
            /// <summary>
            /// An instantaneous count of operations executing concurrently.
            /// Type: PERF_COUNTER_RAWCOUNT
            /// </summary>
            NumberOfItems32 = 0x00010000,
            /// <summary>
            /// An instantaneous count of operations executing concurrently.
            /// Type: PERF_COUNTER_LARGE_RAWCOUNT
            /// </summary>
            NumberOfItems64 = 0x00010100,
            /// <summary>
            /// An average counter that shows the average number of operations completed in one second.
            /// Type: PERF_SAMPLE_COUNTER
            /// </summary>
            SampleCounter = 0x00410400,
            /// <summary>
            /// Measures the difference between the current value and the previous value.
            /// Counter Type: PERF_COUNTER_DELTA
            /// </summary>
            CounterDelta32 = 0x00400400,
            /// <summary>
            /// Measures the difference between the current value and the previous value.
            /// Counter Type: PERF_COUNTER_LARGE_DELTA
            /// </summary>
            CounterDelta64 = 0x00400500,
            /// <summary>A running total (the raw count of items).</summary>
            Cumulative = NumberOfItems64,
            /// <summary>Bytes transferred per second.</summary>
            Bytes_sec = RateOfCountsPerSecond64,
        }

        /// <summary>
        /// Auxiliary class in order to transfer performance counter information from Logger to user interface.
        /// </summary>
        public class PerformanceChannelInfo
        {
            #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="PerformanceChannelInfo"/> class.
            /// </summary>
            /// <param name="theIsActive">If set to <c>true</c> [is active].</param>
            /// <param name="theName">Name of the counter.</param>
            /// <param name="theCode">The code.</param>
            internal PerformanceChannelInfo(bool theIsActive, string theName, string theCode)
            {
                ourIsActive = theIsActive;
                ourName = theName;
                ourCode = theCode;
            }
            #endregion

            #region Properties

            private bool ourIsActive;
            /// <summary>
            /// Gets a value indicating whether this instance is active.
            /// </summary>
            /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
            public bool IsActive
            {
                get { return ourIsActive; }
            }

            private string ourName;
            /// <summary>
            /// Gets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name
            {
                get { return ourName; }
            }

            private string ourCode;
            /// <summary>
            /// Gets the code.
            /// </summary>
            /// <value>The code.</value>
            public string Code
            {
                get { return ourCode; }
            }
            #endregion
        }
        #endregion
    }
}
