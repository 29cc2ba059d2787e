/*
 * Declares a physician entity bound to table ERP_HIS_MEDI, attached to a CONT contact through
 * IDCONT_UID, with boolean role and restriction flags. GetSummary reads that contact inside the
 * caller's transaction to build a display name, so each summary costs one database read. Validate
 * requires at least one of the REFERENT_SNG, RICHIED_SNG and ESECUTOR_SNG flags to be set.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_MEDI", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-MEDI")]
    public class MEDI : BoundEntity
    {
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("ZN4396ED")]
        public string IDCONT_UID = null;
        
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ZN5396ED")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// REFERENT_SNG, RICHIED_SNG and ESECUTOR_SNG are the three flags Validate checks.
        /// REFERTAT_SNG and the restriction flags below do not count toward that rule.
        /// </summary>
        [FieldBinding("REFERENT_SNG", null, true, true, "Referente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("AN8396GD")]
        public bool REFERENT_SNG;

        [FieldBinding("RICHIED__SNG", null, true, true, "Richiedente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("AN9396GD")]
        public bool RICHIED_SNG;

        [FieldBinding("ESECUTOR_SNG", null, true, true, "Esecutore")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN0396GD")]
        public bool ESECUTOR_SNG;

        [FieldBinding("REFERTAT_SNG", null, true, true, "Refertatore")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN8396GD")]
        public bool REFERTAT_SNG;

        [FieldBinding("REFSPEIN_SNG", null, true, true, "Referta solo per specializzazioni indicate")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN9396GD")]
        public bool REFSPEIN_SNG;

        [FieldBinding("ESESPEIN_SNG", null, true, true, "Esegue solo per specializzazioni indicate")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN0396GD")]
        public bool ESESPEIN_SNG;

        [FieldBinding("REFPREIN_SNG", null, true, true, "Referta solo per prestazioni indicate")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN1396GD")]
        public bool REFPREIN_SNG;

        [FieldBinding("ESEPREIN_SNG", null, true, true, "Esegue solo per prestazioni indicate")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN2396GD")]
        public bool ESEPREIN_SNG;


        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // The contact is loaded by setting its ID_RGD to IDCONT_UID before calling Read. A
                // failed read is rethrown, and the catch below turns it into a new ErrorMessage
                // that wraps the exception.
                CONT theContatto = new CONT();
                theContatto.ID_RGD = IDCONT_UID;

                if (!theContatto.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The title goes between surname and first name only when it is non-empty. With
                // surname "S", title "T" and name "N" the text is "S T N", while an empty or null
                // title gives "S N" with no double space.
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

                // The successful Read has already assigned theErrorMessage, so it is cleared here
                // before returning.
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
        /// Fails with a LogicalViolation when REFERENT_SNG, RICHIED_SNG and ESECUTOR_SNG are all
        /// false, so a record with only REFERTAT_SNG true still fails. No database access is made.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (!REFERENT_SNG && !RICHIED_SNG && !ESECUTOR_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Il Medico deve obbligatoriamente essere inserito in almeno una categoria.",
                                                       ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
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
