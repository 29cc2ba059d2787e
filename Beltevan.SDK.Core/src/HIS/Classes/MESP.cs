/*
 * Declares a link entity between a MEDI and a BRAN, bound to table ERP_HIS_MESP. Its
 * OnBeforeCreate override loads the existing rows and refuses to create a pair of IDs that is
 * already stored.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_MESP", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-MESP")]
    public class MESP : BoundEntity
    {
        [FieldBinding("IDMEDI___UID", null, false, true, "Id Medico")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MEDI))]
        [PartNumber("ZN7396ED")]
        public string IDMEDI_UID = null;
        
        [FieldBinding("IDBRAN___UID", null, false, true, "Id Branca")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(BRAN))]
        [PartNumber("ZN8396ED")]
        public string IDBRAN_UID = null;

        /// <summary>
        /// The comparison happens in memory, so every create first loads each row returned by the
        /// filter read and then scans the rows one by one.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                MESP theFilter = new MESP();
                DataTable theDataTable = new DataTable();
                if (!theFilter.Read(new ParentReference(null, null), theDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theRigaDataTable in theDataTable.Rows)
                {
                    theFilter = new MESP();
                    theFilter.LoadFromDataRow(theRigaDataTable);

                    // IDs are matched case-insensitively through ToLower, so "ABC" and "abc" count
                    // as the same pair. A null ID in a row or in this entity throws here and comes
                    // back as false with the wrapped exception.
                    if (theFilter.IDBRAN_UID.ToLower() == this.IDBRAN_UID.ToLower() && theFilter.IDMEDI_UID.ToLower() == this.IDMEDI_UID.ToLower())
                    {
                        theErrorMessage = new ErrorMessage("Non si possono creare nuove associazioni tra Branche e Medici che già esistono.", 
                                                           ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }


    }
}
