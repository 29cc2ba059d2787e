/*
 * Maps a row of MDL_PRI_INPR that holds a start and end date, the TIT contact fields and the RES
 * (DPO) contact fields, and guards both inserts and updates. Before a create or update, the RES
 * fields are checked against an either-note-or-full-contact rule. CheckOverlapping then runs on
 * the two date columns, and the base hook is called only if both checks pass. Any failure becomes
 * an ErrorMessage and a false return rather than an escaping exception.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_INPR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-INPR")]
    public class INPR : BoundEntity
    {
        /// <summary>
        /// These are nullable DateTime values, and their column names are the ones the save hooks
        /// pass to CheckOverlapping.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
        [FieldRuleDate(0, 3155378112000000000, false, true, 0)]
        [PartNumber("BN2376OD")]
        public DateTime? DATAINIZ_DTC;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
        [FieldRuleDate(0, 3155378112000000000, false, true, 0)]
        [PartNumber("BN3376OD")]
        public DateTime? DATAFINE_DTC;

        /// <summary>
        /// When this note is non-null, VerificaDatiResponsabile requires the other five RES fields
        /// to be null, and when it is null, all five must be set.
        /// </summary>
        [FieldBinding("RESNOTA__TXX", null, true, true, "Nota relativa al Responsabile DPO")]
        [FieldRuleString("TXX", false)]
        [PartNumber("BN9376OD")]
        public string RESNOTA_TXX;

        [FieldBinding("RESEMAIL_EML", null, true, true, "Email del Responsabile DPO")]
        [FieldRuleString("EML", false)]
        [PartNumber("CN0376OD")]
        public string RESEMAIL_EML;

        [FieldBinding("RESPEC___EML", null, true, true, "Email PEC del Responsabile DPO")]
        [FieldRuleString("EML", false)]
        [PartNumber("CN1376OD")]
        public string RESPEC_EML;

        [FieldBinding("RESINDIR_TXG", null, true, true, "Indirizzo del Responsabile DPO")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN2376OD")]
        public string RESINDIR_TXG;

        [FieldBinding("RESNOME__TXG", null, true, true, "Nome o Denominazione del Responsabile DPO")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN3376OD")]
        public string RESNOME_TXG;

        [FieldBinding("RESTELEF_TEL", null, true, true, "Telefono del Responsabile DPO")]
        [FieldRuleString("TEL", false)]
        [PartNumber("CN4376OD")]
        public string RESTELEF_TEL;

        [FieldBinding("TITEMAIL_EML", null, true, true, "Email del Titolare")]
        [FieldRuleString("EML", true)]
        [PartNumber("CN5376OD")]
        public string TITEMAIL_EML;

        [FieldBinding("TITINDIR_TXG", null, true, true, "Indirizzo del Titolare")]
        [FieldRuleString("TXG", true)]
        [PartNumber("CN6376OD")]
        public string TITINDIR_TXG;

        [FieldBinding("TITNOME__TXG", null, true, true, "Nome o Denominazione del Titolare")]
        [FieldRuleString("TXG", true)]
        [PartNumber("CN7376OD")]
        public string TITNOME_TXG;

        [FieldBinding("TITPEC___EML", null, true, true, "Email PEC del Titolare")]
        [FieldRuleString("EML", true)]
        [PartNumber("CN8376OD")]
        public string TITPEC_EML;

        [FieldBinding("TITTELEF_TEL", null, true, true, "Telefono del Titolare")]
        [FieldRuleString("TEL", true)]
        [PartNumber("CN9376OD")]
        public string TITTELEF_TEL;

        /// <summary>
        /// The checks run in a fixed order, so an invalid DPO combination is reported before the
        /// date check is reached. A failed check is thrown as ErrorMessageException and caught
        /// below, so the error returned is a new ErrorMessage wrapping that exception, not the one
        /// the check produced.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaDatiResponsabile(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // CheckOverlapping receives the two date column names and a null filters list.
                System.Collections.Generic.List<string> filters = null;
                if (!CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", filters, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Runs the same sequence as OnBeforeCreate, including the exception wrapping, but ends in
        /// the base update hook.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaDatiResponsabile(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                System.Collections.Generic.List<string> filters = null;
                if (!CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", filters, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Enforces that the DPO data is either the note alone or all five contact fields without
        /// the note. Only null counts as empty, so an empty string is treated as filled. For
        /// example, a note together with an email fails, no note with all five fields set passes,
        /// and no note with a null PEC fails.
        /// </summary>
        private bool VerificaDatiResponsabile(out ErrorMessage theErrorMessage)
        {
            try
            {
                // The out value is set up front, so the successful path leaves it null.
                theErrorMessage = null;
                if (RESNOTA_TXX != null)
                {
                    if (RESNOME_TXG != null || RESINDIR_TXG != null || RESTELEF_TEL != null || RESEMAIL_EML != null || RESPEC_EML != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se si compila il campo delle Note relative al DPO tutti i restanti campi relativi al DPO non devono essere compilati.");
                        return false;
                    }
                }
                else if (RESNOME_TXG == null || RESINDIR_TXG == null || RESTELEF_TEL == null || RESEMAIL_EML == null || RESPEC_EML == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Se non si compila il campo delle Note relative al DPO tutti i restanti campi relativi al DPO devono essere compilati.");
                    return false;
                }

                // Reached when the note is set and all five contact fields are null, or when the
                // note is null and all five are set.
                return true;
            }
            catch (System.Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
