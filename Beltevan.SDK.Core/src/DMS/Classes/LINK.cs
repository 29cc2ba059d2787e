/*
 * Binds SYS_DMS_LINK, a row tying a DRVR, a GSDC document and a RECO record, with completion,
 * lock, disconnect and error columns. Deleting a row not flagged DISCONN_SNG cascades in the same
 * transaction: the linked GSDC is read, its other LINK rows are deleted one by one, then the GSDC
 * itself. A static set of document ids marks cascades in progress, so sibling deletes that reach
 * this hook again skip the cascade instead of starting it anew.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
	[TableBinding("SYS_DMS_LINK", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-LINK")]
	public class LINK : BoundEntity
	{
		[FieldBinding("IDDRIVER_UID", null, false, false, "Id Driver DMS")]
		[PartNumber("YN1366VD")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(DRVR))]
		public string IDDRIVER_UID;
		[FieldBinding("IDGSDC___UID", null, false, false, "Id Documento DMS")]
		[PartNumber("YN2366VD")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(GSDC))]
		public string IDGSDC_UID;
		[FieldBinding("IDRECO___UID", null, false, false, "Id SYS RECO")]
		[PartNumber("YN3366VD")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(RECO))]
		public string IDRECO_UID;
		[FieldBinding("COMPLETO_SNG", null, true, false, "Completato")]
		[PartNumber("XN9366VD")]
		[FieldRuleBoolean("SNG", false)]
		public bool COMPLETO_SNG;
		[FieldBinding("DISCONN__SNG", null, true, false, "Disconnesso per la Cancellazione")]
		[PartNumber("JN4376BD")]
		[FieldRuleBoolean("SNG", false)]
		public bool DISCONN_SNG;
		[FieldBinding("LOCKED___SNG", null, true, false, "Bloccato")]
		[PartNumber("XN2376BD")]
		[FieldRuleBoolean("SNG", false)]
		public bool LOCKED_SNG;
		[FieldBinding("ERRORE___TXX", null, true, false, "Errore")]
		[PartNumber("YN0366VD")]
		[FieldRuleString("TXX", false)]
		public string ERRORE_TXX;
        #region Local Variables

        /// <summary>
        /// Keyed and valued by lowercased IDGSDC_UID and shared across all instances; an entry
        /// exists only while a cascade for that document runs, because the finally block removes
        /// it.
        /// </summary>
        private static Hashtable ourDeleteLINK = new Hashtable();
        #endregion
        #region Inherited Methods
        
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                if (!ourDeleteLINK.ContainsKey(IDGSDC_UID.ToLower()))
                {
                    try
                    {
                        // A disconnected link is deleted on its own; the finally still calls
                        // Remove, which does nothing for a key that was never added.
                        if (!DISCONN_SNG)
                        {
                            ourDeleteLINK.Add(IDGSDC_UID.ToLower(), IDGSDC_UID.ToLower());

                            GSDC theGSDC = new GSDC();
                            theGSDC.ID_RGD = IDGSDC_UID;

                            if (!theGSDC.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            LINK theLINK = new LINK();
                            DataTable theDataTable = new DataTable();

                            if (!theLINK.Read(new ParentReference(theGSDC, "IDGSDC___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (theDataTable.Rows.Count > 0)
                            {
                                foreach (DataRow theDataRow in theDataTable.Rows)
                                {
                                    // A single LINK instance is reused, and each row overwrites
                                    // the previous values.
                                    theLINK.LoadFromDataRow(theDataRow);

                                    // Skips the row whose delete started this cascade, comparing
                                    // ids without regard to case.
                                    if (theLINK.ID_RGD.ToLower() != ID_RGD.ToLower())
                                    {
                                        if (!theLINK.Delete(theSqlTransaction, null, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                    }
                                }
                            }

                            // The document is deleted last, after every other link to it.
                            if (!theGSDC.Delete(theSqlTransaction, null, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    catch(Exception theException)
                    {
                        // Only the message text carries over; the outer catch wraps this new
                        // exception into the returned ErrorMessage.
                        throw new Exception(theException.Message);
                    }
                    finally
                    {
                        ourDeleteLINK.Remove(IDGSDC_UID.ToLower());
                    }
                }

                // Reached only when the cascade finished or was skipped.
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException); return false;
			}
		}
        #endregion
    }
}
