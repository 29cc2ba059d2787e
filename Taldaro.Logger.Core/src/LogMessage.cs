using System;
using System.Text;

namespace Taldaro.Logger.Core
{
    /// <summary>
    /// Log message class.
    /// </summary>
    public class LogMessage
    {
        public int ThreadID;
        public string Message;
        public LogLevels LogLevel;
        public DateTime Date;
        public int EventCode;
        public string Module;
        public string[] Parameters;
        public string CallPointID;

        // The level's own name: LogLevels also holds aliases of the same values, so ToString() may pick an alias.
        private static readonly string[] ourLevelNames = { "None", "Error", "Warning", "Normal", "Verbose", "Debug" };

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            Message = null;
            Module = null;
            Parameters = null;
            CallPointID = null;
        }

        /// <summary>
        /// Return the string representation of the class.
        /// </summary>
        /// <returns>A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.</returns>
        public override string ToString()
        {
            StringBuilder aBuilder = new StringBuilder("");
            // Produces e.g. "24-01-31 14:25:01 123 " with milliseconds set apart from the time.
            aBuilder.Append(this.Date.ToString("yy-MM-dd") + " " + this.Date.ToString("HH:mm:ss") + " " + this.Date.ToString("fff") + " ");
            // Fixed-width columns: level padded to 8, thread id right-aligned in 5, call point
            // padded to 38.
            aBuilder.Append(ourLevelNames[(int)this.LogLevel].PadRight(8, ' '));
            aBuilder.Append(this.ThreadID.ToString().PadLeft(5, ' ') + " ");
            // CallPointID must be non-null or this line throws.
            aBuilder.Append(this.CallPointID.PadRight(38, ' ') + " # ");
            aBuilder.Append(this.Module + ": ");
            aBuilder.Append(this.EventCode.ToString() + " - ");
            aBuilder.Append(this.Message + " ");
            // Parameters are appended as "(a, b, c)"; an empty array gives "()".
            if (this.Parameters != null)
            {
                aBuilder.Append("(");
                for (int aCounter = 0; aCounter < this.Parameters.Length; aCounter++)
                {
                    aBuilder.Append(this.Parameters[aCounter]);
                    if (aCounter < this.Parameters.Length - 1)
                    {
                        aBuilder.Append(", ");
                    }
                }
                aBuilder.Append(")");
            }
            return aBuilder.ToString();
        }
    }
}
