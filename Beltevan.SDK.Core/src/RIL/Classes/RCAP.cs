/*
 * Stores a chapter of a report section in table MDL_RIL_RCAP: parent RSEZ, position, title, a
 * visibility flag, inner and outer prefix and suffix texts, and a CDZAND flag. GetSummary returns
 * the title. The create and update hooks share one rule on POSIZION_ING: zero asks for a number
 * from the stored query RIL_GETLASTPOSITIONCAPITOLO for the same section, while a nonzero value is
 * checked against every other chapter of that RSEZ and rejected on a match. Every read in these
 * hooks takes the hook's theSqlTransaction, so the check and the number see data inside the same
 * transaction as the write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_RCAP")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RCAP")]
    public class RCAP : BoundEntity
	{
		[FieldBinding("IDRSEZ___UID", null, false, false, "Id Sezione del Report")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RSEZ))]
        [PartNumber("CN5376ID")]
		public string IDRSEZ_UID;

		/// <summary>
		/// Zero means "assign on save"; after create or update it holds the assigned or checked
		/// value.
		/// </summary>
		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0)]
        [PartNumber("CN3376ID")]
		public long POSIZION_ING;

		[FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
		[FieldRuleString("TXG", true, null)]
        [PartNumber("CN4376ID")]
		public string TITOLO_TXG;

		[FieldBinding("INVISIB__SNG", null, true, true, "Capitolo Invisibile")]
		[FieldRuleBoolean("SNG", false)]
        [PartNumber("EN6376ID")]
		public bool INVISIB_SNG;

		[FieldBinding("INNPREF__TXX", null, true, true, "Prefisso Inner")]
		[FieldRuleString("TXX", false, null)]
        [PartNumber("UN9376JD")]
		public string INNPREF_TXX;

		[FieldBinding("INNSUFF__TXX", null, true, true, "Suffisso Inner")]
		[FieldRuleString("TXX", false, null)]
        [PartNumber("VN0376JD")]
		public string INNSUFF_TXX;

		[FieldBinding("OUTPREF__TXX", null, true, true, "Prefisso Outer")]
		[FieldRuleString("TXX", false, null)]
        [PartNumber("VN1376JD")]
		public string OUTPREF_TXX;

		[FieldBinding("OUTSUFF__TXX", null, true, true, "Suffisso Outer")]
		[FieldRuleString("TXX", false, null)]
        [PartNumber("VN2376JD")]
		public string OUTSUFF_TXX;

		[FieldBinding("CDZAND___SNG", null, true, true, "Verifica delle Condizioni con Operatore AND")]
		[FieldRuleBoolean("SNG", false)]
        [PartNumber("XN7376JD")]
		public bool CDZAND_SNG;

        /// <summary>
        /// The summary is TITOLO_TXG unchanged; the transaction is not used.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = TITOLO_TXG;

                theErrorMessage = null;
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Fills or checks POSIZION_ING before the base hook; any failed read or duplicate returns
        /// false so the row is not created.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Posizione da Assegnare
                if (POSIZION_ING == 0)
                {
                    long lastPositionNumber = 0;
                    // The number read from the query is stored unchanged as the new position; any
                    // step past the last one is up to the query.
                    if (!GetLastPositionNumber(theSqlTransaction, out lastPositionNumber, out theErrorMessage))
                        return false;
                    POSIZION_ING = lastPositionNumber;
                }
                // Controlla che la posizione assegnata non sia già presente
                else
                {
                    // Legge la Sezione a cui è associato il Capitolo
                    RSEZ theRSEZ = new RSEZ();
                    theRSEZ.ID_RGD = IDRSEZ_UID;
                    // The RSEZ is read only to build the ParentReference below; a missing section
                    // makes the read fail and stops the create.
                    if (!theRSEZ.Read(theSqlTransaction, out theErrorMessage))
                        return false;

                    RCAP theRCAP = new RCAP();
                    DataTable theDataTable = new DataTable();
                    if (!theRCAP.Read(new BoundEntity.ParentReference(theRSEZ, "IDRSEZ___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                        return false;

                    // Example: siblings at positions 1, 2 and 3 and a new chapter at 2 are
                    // rejected, while 4 passes. The new row has no stored row yet, so no sibling
                    // is skipped by id.
                    foreach (DataRow dataRow in theDataTable.Rows)
                    {
                        // Crea il Capitolo letto
                        RCAP theRCAPRead = new RCAP();
                        theRCAPRead.LoadFromDataRow(dataRow);

                        // Verificando che non ci siano posizioni di Capitoli uguali
                        if (theRCAPRead.POSIZION_ING == POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Capitolo non assegnabile in quanto già presente.");
                            return false;
                        }
                    }
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Same rule as OnBeforeCreate, except that the chapter's own stored row is left out of the
        /// duplicate check.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Posizione da Assegnare
                if (POSIZION_ING == 0)
                {
                    long lastPositionNumber = 0;
                    if (!GetLastPositionNumber(theSqlTransaction, out lastPositionNumber, out theErrorMessage))
                        return false;
                    POSIZION_ING = lastPositionNumber;
                }
                // Controlla che la posizione assegnata non sia già presente
                else
                {
                    // Legge la Sezione a cui è associato il Capitolo
                    RSEZ theRSEZ = new RSEZ();
                    theRSEZ.ID_RGD = IDRSEZ_UID;
                    if (!theRSEZ.Read(theSqlTransaction, out theErrorMessage))
                        return false;

                    RCAP theRCAP = new RCAP();
                    DataTable theDataTable = new DataTable();
                    if (!theRCAP.Read(new BoundEntity.ParentReference(theRSEZ, "IDRSEZ___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                        return false;

                    // theRCAP is reused for each loaded row; its earlier role in building the read
                    // is done.
                    foreach (DataRow dataRow in theDataTable.Rows)
                    {
                        // Crea il Capitolo letto
                        theRCAP = new RCAP();
                        theRCAP.LoadFromDataRow(dataRow);

                        // Verificando che non ci siano posizioni di Capitoli uguali
                        if (theRCAP.ID_RGD.ToLower() != ID_RGD.ToLower() && theRCAP.POSIZION_ING == POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Capitolo non assegnabile in quanto già presente.");
                            return false;
                        }
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Runs the stored query with the section id inside the given transaction and returns the
        /// first column of the first row as a long.
        /// </summary>
        private bool GetLastPositionNumber(SqlTransaction theSqlTransaction, out long theLastPositionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = null;
                List<SqlParameter> theCustomParameters = new List<SqlParameter>();

                theCustomParameters.Add(new SqlParameter("@ID_SEZIONE", IDRSEZ_UID));

                if (!SqlServerDriver.ReadCustomTable("RIL_GETLASTPOSITIONCAPITOLO", theCustomParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
                {
                    theLastPositionNumber = 0;
                    return false;
                }

                // An empty result throws on Rows[0], and a DBNull or a value whose boxed type is
                // not long throws on the cast; both end in the catch with position 0 and false.
                theLastPositionNumber = (long)theDataTable.Rows[0][0];
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);

                theLastPositionNumber = 0;
                return false;
            }
        }
    }
}
