/*
 * Maps one row of table MDL_PSW_KTXT, a text in one culture attached to a KBAS row through
 * IDKBAS_UID, and adds two hooks. After validation, the row is rejected if another text under the
 * same KBAS already uses its culture. Before a create, an empty TESTO_TXX is filled from the
 * parent's KTIP: the first TTXT row whose culture code is it-IT and whose text is not empty
 * supplies it. KBAS.OnBeforeDelete deletes these rows through IDKBAS___UID when their parent is
 * deleted.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Management;
using System.ServiceModel;
using System.Security.Cryptography;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_KTXT")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KTXT")]
    public class KTXT : BoundEntity
    {
        #region FIELDS BINDINGS

        /// <summary>
        /// At most one text per culture may exist under the same KBAS row; OnAfterValidate enforces
        /// this.
        /// </summary>
        [FieldBinding("IDCULT___UID", null, false, true, "Id Culture CMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CULT))]
        [PartNumber("SN6376BD")]
        public string IDCULT_UID;

        [FieldBinding("IDKBAS___UID", null, false, false, "Id Knowledge Base")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KBAS))]
        [PartNumber("SN5376BD")]
        public string IDKBAS_UID;

        [FieldBinding("PAROLECH_TXG", null, true, true, "Parole Chiave")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("SN0376BD")]
        public string PAROLECH_TXG;

        [FieldBinding("ABSTRACT_TXX", null, true, true, "Abstract")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("UN6376HD")]
        public string ABSTRACT_TXX;

        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("SN1376BD")]
        public string TITOLO_TXG;

        /// <summary>
        /// When left null or empty, OnBeforeCreate fills this from the type's it-IT default text.
        /// </summary>
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("SN2376BD")]
        public string TESTO_TXX;


        #endregion

        #region VERSIONS TOOLS

        /// <summary>
        /// Rejects the text when the article already has one in the same culture. The loop skips
        /// this record's own row, so updating an existing text in its own culture is allowed.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The parent row is read only to serve as the reference for loading its texts. A
                // failed read stops validation with false.
                KBAS aKBAS = new KBAS();
                aKBAS.ID_RGD = IDKBAS_UID;
                if (!aKBAS.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }


                KTXT aKTXT = new KTXT();
                DataTable i_oDT_Testi = new DataTable();
                // Loads every sibling text under the same KBAS row, which includes this record's
                // own row when it is already stored.
                if (!aKTXT.Read(new BoundEntity.ParentReference(aKBAS, "IDKBAS___UID"), i_oDT_Testi, theSqlTransaction, out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow aRow in i_oDT_Testi.Rows)
                {
                    aKTXT = new KTXT();
                    aKTXT.LoadFromDataRow(aRow);
                    if (string.Equals(aKTXT.ID_RGD, this.ID_RGD, StringComparison.OrdinalIgnoreCase)) continue;

                    // Culture IDs are compared case-insensitively, in the same way the row's own
                    // ID is skipped above.
                    if (aKTXT.IDCULT_UID.ToLower() == this.IDCULT_UID.ToLower())
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare/aggiornare un nuovo Titolo per il KB perché ne esiste già uno nella stessa lingua.");
                        return false;
                    }
                }

                // Reached only when no other text shares the culture; the base validation then
                // decides the result.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                return false;
            }

        }

        /// <summary>
        /// Gives a new text a default body when TESTO_TXX is null or empty, then defers to the base
        /// hook. Each TTXT row under the parent's KTIP is loaded and its CULT row read in the same
        /// transaction. The first row whose culture code matches and whose text is non-empty is
        /// copied, which ends the loop. If none qualifies, TESTO_TXX stays as it was and the create
        /// continues.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Leggo il KB per recuperare il tipo
                KBAS aKBAS = new KBAS();
                aKBAS.ID_RGD = IDKBAS_UID;
                // The parent is read even when a text is already given, so a failed read blocks
                // the create in either case.
                if (!aKBAS.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                // Verifico se il testo è valorizzato
                if ((this.TESTO_TXX == null) || (this.TESTO_TXX == ""))
                {
                    // Leggo il tipo
                    KTIP aKTIP = new KTIP();
                    aKTIP.ID_RGD = aKBAS.IDKTIP_UID;
                    if (!aKTIP.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }

                    // In base ai testi di standard del tipo, seleziona il testo in italiano
                    TTXT aTTXT = new TTXT();
                    DataTable i_oDT_TTXT = new DataTable();

                    if (!aTTXT.Read(new BoundEntity.ParentReference(aKTIP, "IDKTIP___UID"), i_oDT_TTXT, theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow aRow in i_oDT_TTXT.Rows)
                    {
                        aTTXT = new TTXT();
                        aTTXT.LoadFromDataRow(aRow);

                        CULT aCult = new CULT();
                        aCult.ID_RGD = aTTXT.IDCMSCUL_UID;

                        // Each TTXT row costs one CULT read until a match is found.
                        if (!aCult.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                        }
                        // The code comparison is exact and case-sensitive, so a code stored with
                        // different letter case does not match.
                        if ((aCult.CODICE_TXG == "it-IT") && (aTTXT.TESTO_TXX != null && aTTXT.TESTO_TXX != ""))
                        {
                            this.TESTO_TXX = aTTXT.TESTO_TXX;
                            break;
                        }
                    }
                }

                // Runs whether or not a default text was found; the base hook's result is
                // returned.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);

            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                return false;
            }
        }

        #endregion
    }

}
