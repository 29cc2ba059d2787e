/*
 * Holds one named filter with two untyped values, labelled by an identifier fixed at construction.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    public class DataListColumnFilter
    {
        // Private Data
        private String ourId;
        private String ourName;
        private Object ourValue1;
        private Object ourValue2;

        // Constructors 
        public DataListColumnFilter()
        {
            // A fresh GUID string per instance, with no setter, so two filters with equal Name and
            // values still have different Ids.
            ourId = Guid.NewGuid().ToString();
        }

        // Public Properties
        public String Id
        {
            get
            {
                return ourId;
            }
        }

        public String Name
        {
            get
            {
                return ourName;
            }
            set
            {
                ourName = value;
            }
        }

        /// <summary>
        /// Untyped and unchecked; the class sets no relation between Value1 and Value2 and accepts
        /// null for either.
        /// </summary>
        public Object Value1
        {
            get
            {
                return ourValue1;
            }
            set
            {
                ourValue1 = value;
            }
        }

        public Object Value2
        {
            get
            {
                return ourValue2;
            }
            set
            {
                ourValue2 = value;
            }
        }
    }
}
