/*
 * Stores the localized name and description of a FUNZ for one CMS culture, and refuses to save a
 * second text for the same function in the same culture. OnAfterValidate loads the parent function
 * inside the caller's transaction, reads every FTXT attached to it, and compares cultures row by
 * row. Read failures are rethrown and caught by the method's own handler, so they come back as
 * false with an ErrorMessage instead of propagating as exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_FTXT")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-FTXT")]
    public class FTXT : BoundEntity
    {
        [FieldBinding("IDFUNZ___UID", null, false, false, "Id Funzione")]
        [PartNumber("TN6376BD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FUNZ))]
        public string IDFUNZ_UID;

        [FieldBinding("IDCULTUR_UID", null, false, true, "Id Culture CMS")]
        [PartNumber("TN7376BD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CULT))]
        public string IDCULTUR_UID;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [PartNumber("TN8376BD")]
        [FieldRuleString("TXX", false, null)]
        public string DESCRIZ_TXX;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("TN4376BD")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;
        /// <summary>
        /// The duplicate check runs first; base.OnAfterValidate is reached, and decides the final
        /// result, only when no other stored row shares the culture.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Controllo se c'è già un titolo in quella lingua per la Funzione
                FUNZ theFUNZ = new FUNZ();
                theFUNZ.ID_RGD = this.IDFUNZ_UID;
                // If the function cannot be read, its read error is rethrown and validation fails.
                if (!theFUNZ.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                FTXT theFTXT = new FTXT();
                DataTable theDataTable = new DataTable();
                // Reads the stored FTXT rows of that function by matching column IDFUNZ___UID. An
                // empty table means there is no duplicate, and control goes straight to the base
                // validation.
                if (!theFTXT.Read(new BoundEntity.ParentReference(theFUNZ, "IDFUNZ___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow singleRow in theDataTable.Rows)
                {
                    FTXT theSingleFTXT = new FTXT();
                    theSingleFTXT.LoadFromDataRow(singleRow);

                    // The comparison ignores case, so two UIDs that differ only in letter case
                    // count as the same language. This record's own stored row is skipped, so an
                    // update that keeps the same culture passes this check.
                    if (!string.Equals(theSingleFTXT.ID_RGD, this.ID_RGD, StringComparison.OrdinalIgnoreCase) && theSingleFTXT.IDCULTUR_UID.ToLower() == this.IDCULTUR_UID.ToLower())
                    {
                        // Example: the function already has a text with another ID in some
                        // culture, and a new text with that same culture UID, in any letter case,
                        // is stopped here.
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare/aggiornare un nuovo Titolo per la Funzione perché ne esiste già uno nella stessa lingua.");
                        return false;
                    }
                }

                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
    }
}
