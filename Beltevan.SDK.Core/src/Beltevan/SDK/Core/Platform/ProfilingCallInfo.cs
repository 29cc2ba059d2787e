/*
 * Serializable record of one profiled call, holding its text, input, output, date, duration and
 * affected row count as plain get/set properties over private fields.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    [Serializable]
    public class ProfilingCallInfo
    {
        public DateTime? Date { get { return ourDate; } set { ourDate = value; } }
        public string Text { get { return ourText; } set { ourText = value; } }
        public string Input { get { return ourInput; } set { ourInput = value; } }
        public string Output { get { return ourOutput; } set { ourOutput = value; } }
        public long? Duration { get { return ourDuration; } set { ourDuration = value; } }
        public int? RowAffected { get { return ourRowAffected; } set { ourRowAffected = value; } }

        private DateTime? ourDate;
        private string ourText;
        private string ourInput;
        private string ourOutput;
        /// <summary>
        /// Duration and RowAffected start at 0, not null, so an unset value reads as 0, while Date
        /// starts null.
        /// </summary>
        private long? ourDuration = 0;
        private int? ourRowAffected = 0;
    }
}
