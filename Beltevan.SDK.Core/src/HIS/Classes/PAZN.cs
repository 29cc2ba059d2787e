/*
 * Declares an entity bound to table ERP_HIS_PAZN that points to a CONT contact and to a referring
 * MEDI, with card and code fields. GetSummary reads the contact in the caller's transaction and
 * builds a display name the same way MEDI does. AssegnaCodiceAutomatico fetches a numeric code
 * through a custom query and passes no transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.HIS.Queries;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_PAZN", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-PAZN")]
    public class PAZN : BoundEntity
    {
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("CN3396FD")]
        public string IDCONT_UID = null;

        [FieldBinding("IDMEDIRF_UID", null, true, true, "Id Medico Referente")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MEDI))]
        [PartNumber("BN2396GD")]
        public string IDMEDIRF_UID = null;

        [FieldBinding("TESSANIT_TXC", null, true, true, "Tessera Sanitaria")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("CN4396FD")]
        public string TESSANIT_TXC = null;
        
        [FieldBinding("CODMAN___TXC", null, true, true, "Codice manuale")]
        [FieldRuleString(0, 20, null, false, null)]
        [PartNumber("CN5396FD")]
        public string CODMAN_TXC = null;
        
        /// <summary>
        /// No code in this class sets this field. AssegnaCodiceAutomatico only hands a code back
        /// through its out parameter.
        /// </summary>
        [FieldBinding("CODAUTO__ING", null, true, false, "Codice automatico")]
        [FieldRuleNumeric("ING",0.0)]
        [PartNumber("CN6396FD")]
        public long CODAUTO_ING;


        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // A failed read is rethrown and re-wrapped by the catch. The title sits between
                // surname and first name only when it is non-empty, for example "S T N" versus "S
                // N".
                CONT theContatto = new CONT();
                theContatto.ID_RGD = IDCONT_UID;
                
                if (!theContatto.Read(theSqlTransaction,out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (theContatto.PERSTITL_TXG != null && theContatto.PERSTITL_TXG != "")
                {
                    theSummaryText = theSummaryText +
                                     theContatto.PERSCOGN_COG + " " +
                                     theContatto.PERSTITL_TXG +
                                     " " +
                                     theContatto.PERSNOME_NOM;
                }
                else
                {
                    theSummaryText = theSummaryText +
                                     theContatto.PERSCOGN_COG + " " +
                                     theContatto.PERSNOME_NOM;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }


        /// <summary>
        /// Runs GETLASTCODICEAUTOPAZIENTE through SqlServerDriver.ReadCustomTable and returns the
        /// first column of the first row as it is. No increment is applied here and CODAUTO_ING is
        /// not assigned, so storing the code is left to the caller.
        /// </summary>
        public bool AssegnaCodiceAutomatico(out long theCodiceAutomatico, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTableOUT = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTCODICEAUTOPAZIENTE(), out theDataTableOUT, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // An empty result throws IndexOutOfRangeException, and a DBNull or non-long cell
                // throws InvalidCastException. Both end in the catch, which returns false with the
                // code set to 0.
                theCodiceAutomatico = (long)theDataTableOUT.Rows[0][0];

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theCodiceAutomatico = 0L;
                return false;
            }
        }

    }
}
