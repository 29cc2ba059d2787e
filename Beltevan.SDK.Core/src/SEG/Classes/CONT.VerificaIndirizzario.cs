/*
 * Compares the address fields held on this contact with the address records linked to it, and
 * reports through two out flags whether the primary and the secondary set differ. It reads the
 * contact's address rows with GETINDIRIZZICONTATTO and picks at most one row per set by address
 * type id, with the ids chosen by TIPO_TXC. It turns province, town and country ids into names
 * through PRVN, COMU and GETNAZIONEBYID reads, then compares those names with the contact's own
 * INDIR, CAP, CITTA, NAZIONE and PROV fields. Every read runs on the caller's transaction, and any
 * failure yields false with both flags cleared.
 */
using System;
using System.Web;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Modules.DDB.Queries;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using System.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    public partial class CONT : BoundEntity
    {
        #region METHODS

        /// <summary>
        /// Returns true when both checks finish. The flags then say whether each set differs. On
        /// any failure it returns false, the flags are false and theErrorMessage describes the
        /// error. A read that fails inside the try is thrown as ErrorMessageException, so the
        /// shared catch block handles it.
        /// </summary>
        public bool VerificaIndirizzarioContatto(SqlTransaction theSqlTransaction, out bool theUpdateIndirizzoPrincipale, out bool theUpdateIndirizzoSecondario, out ErrorMessage theErrorMessage)
        {
            try
            {
                // All out parameters are assigned first, as C# requires before any return. This
                // also means a normal run with no differences ends with both flags false.
                theErrorMessage = null;
                theUpdateIndirizzoPrincipale = false;
                theUpdateIndirizzoSecondario = false;

                DataTable dtResult = new DataTable();
                // ReadCustomTable supplies the table through its out argument, so the empty
                // DataTable created above is replaced. The rows are the addresses linked to this
                // contact's ID_RGD.
                if (!SqlServerDriver.ReadCustomTable(new GETINDIRIZZICONTATTO() { INPUT_ID_RECORD = { Value = ID_RGD } }, theSqlTransaction, out dtResult, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                // Both stay null when no row matches, for example when TIPO_TXC is neither "A" nor
                // "P". That null later selects the branch that sets a flag whenever any contact
                // field for that set is filled.
                INDI INDIRIZZOPRINCIPALECANONICO = null;
                INDI INDIRIZZOSECONDARIOCANONICO = null;

                #region DETERMINAZIONE INDIRIZZI CHECK

                #region DETERMINAZIONE INDIRIZZO CANONICO

                // Rows are scanned in table order, and a later row with the same type id
                // overwrites an earlier one. If two rows have the first id, the last one becomes
                // the primary address.
                if (TIPO_TXC == "A")
                {
                    foreach (DataRow drIndirio in dtResult.Rows)
                    {
                        INDI INDIRIZZO = new INDI();
                        INDIRIZZO.LoadFromDataRow(drIndirio);
                        // IDTIND_UID is lower-cased before the comparison, so a type id stored in
                        // upper case still matches these lower-case literals.
                        if (INDIRIZZO.IDTIND_UID.ToLower() == "52e01946-2551-40eb-974f-3810ec14d97d") //INDIRIZZO FATTURAZIONE
                        {
                            INDIRIZZOPRINCIPALECANONICO = INDIRIZZO;
                            continue;
                        }

                        if (INDIRIZZO.IDTIND_UID.ToLower() == "f6100c00-db70-4545-91a5-77990eb8ee5d") //INDIRIZZO SPEDIZIONE
                        {
                            INDIRIZZOSECONDARIOCANONICO = INDIRIZZO;
                            continue;
                        }
                    }
                }

                // This is the same scan as above with a different pair of type ids. The two
                // branches cannot both run because TIPO_TXC has only one value.
                if (TIPO_TXC == "P")
                {
                    foreach (DataRow drIndirio in dtResult.Rows)
                    {
                        INDI INDIRIZZO = new INDI();
                        INDIRIZZO.LoadFromDataRow(drIndirio);
                        if (INDIRIZZO.IDTIND_UID.ToLower() == "41022a48-012a-4ce6-a083-d27a86fd0b25") //INDIRIZZO RESIDENZIALE
                        {
                            INDIRIZZOPRINCIPALECANONICO = INDIRIZZO;
                            continue;
                        }

                        if (INDIRIZZO.IDTIND_UID.ToLower() == "fa36f02d-3c29-4a41-b767-32cabac97c8b") //INDIRIZZO SPEDIZIONE
                        {
                            INDIRIZZOSECONDARIOCANONICO = INDIRIZZO;
                            continue;
                        }
                    }
                }

                #endregion

                #region DETERMINAZIONE INDIRIZZO CHECK

                // These are the contact's own primary fields, used as they are. Only the province
                // is stored as an id, so it needs a lookup to get a comparable name.
                string INDIRIZZOPRINCIPALECHECK = INDIR1_IND;
                string CAPPRINCIPALECHECK = CAP1_CAP;
                string CITTAPRINCIPALECHECK = CITTA1_CIT;
                string NAZIONEPRINCIPALECHECK = NAZIONE1_NZE;
                string PROVPRINCIPALECHECK = null;
                // With no PROV1_UID the province name stays null. A null here fails the full-match
                // test further down, and the empty-set test then ignores the province.
                if (PROV1_UID != null)
                {
                    PRVN prvn = new PRVN() { ID_RGD = PROV1_UID };
                    if (!prvn.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    PROVPRINCIPALECHECK = prvn.NOME_TXG;
                }


                // The secondary fields are gathered the same way as the primary ones, including a
                // PRVN read for the province name.
                string INDIRIZZOSECONDARIOCHECK = INDIR2_IND;
                string CAPSECONDARIOCHECK = CAP2_CAP;
                string CITTASECONDARIOCHECK = CITTA2_CIT;
                string NAZIONESECONDARIOCHECK = NAZIONE2_NZE;
                string PROVSECONDARIOCHECK = null;
                if (PROV2_UID != null)
                {
                    PRVN prvn = new PRVN() { ID_RGD = PROV2_UID };
                    if (!prvn.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    PROVSECONDARIOCHECK = prvn.NOME_TXG;
                }

                #endregion

                #endregion

                #region DETERMINAZIONE CAMPI INDIRIZZO PRINCIPALE

                // These hold the canonical address turned into names. They start null so that a
                // lookup that is skipped or finds nothing counts as an empty field.
                string INDIRIZZOPRINCIPALECONFRONTO = null;
                string CAPPRINCIPALECONFRONTO = null;
                string CITTAPRINCIPALECONFRONTO = null;
                string NAZIONEPRINCIPALECONFRONTO = null;
                string PROVPRINCIPALECONFRONTO = null;

                // When there is a canonical primary address, the flag is set only if every field
                // is filled on both sides and at least one pair differs. Without one, the else
                // branch sets the flag if the contact has any primary field filled.
                if (INDIRIZZOPRINCIPALECANONICO != null)
                {
                    INDIRIZZOPRINCIPALECONFRONTO = INDIRIZZOPRINCIPALECANONICO.VIAPIAZZ_IND;
                    CAPPRINCIPALECONFRONTO = INDIRIZZOPRINCIPALECANONICO.CAP_CAP;

                    // For this country id the names are resolved from province and town records
                    // and the country is fixed to "Italia". For any other country the free-text
                    // fields on the address are used instead. A null IDNAZION_UID is treated as
                    // any other country.
                    if (INDIRIZZOPRINCIPALECANONICO.IDNAZION_UID != null && INDIRIZZOPRINCIPALECANONICO.IDNAZION_UID.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1")
                    {
                        NAZIONEPRINCIPALECONFRONTO = "Italia";

                        // The province and town names come from PRVN and COMU records, so they are
                        // the same kind of text as the contact-side province, which also comes
                        // from PRVN. Missing ids leave the names null.
                        if (INDIRIZZOPRINCIPALECANONICO.IDPROVIN_UID != null)
                        {
                            PRVN prvn = new PRVN() { ID_RGD = INDIRIZZOPRINCIPALECANONICO.IDPROVIN_UID };
                            if (!prvn.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            PROVPRINCIPALECONFRONTO = prvn.NOME_TXG;
                        }

                        if (INDIRIZZOPRINCIPALECANONICO.IDCOMUNE_UID != null)
                        {
                            COMU comune = new COMU() { ID_RGD = INDIRIZZOPRINCIPALECANONICO.IDCOMUNE_UID };
                            if (!comune.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            CITTAPRINCIPALECONFRONTO = comune.NOME_TXG;
                        }
                    }
                    else
                    {
                        // These are free-text fields on the address record. They are copied
                        // without trimming or changing case.
                        PROVPRINCIPALECONFRONTO = INDIRIZZOPRINCIPALECANONICO.PROVINC_TXC;
                        CITTAPRINCIPALECONFRONTO = INDIRIZZOPRINCIPALECANONICO.COMUNE_CIT;
                        NAZIONEPRINCIPALECONFRONTO = INDIRIZZOPRINCIPALECANONICO.NAZIONE_NZE;
                        // The country is looked up by id only when the free-text country is null.
                        // An empty string is kept, and it then fails the non-empty check below.
                        if (NAZIONEPRINCIPALECONFRONTO == null && INDIRIZZOPRINCIPALECANONICO.IDNAZION_UID != null)
                        {
                            DataTable dtNazione = null;
                            if (!SqlServerDriver.ReadCustomTable(new GETNAZIONEBYID() { INPUT_ID_NAZIONE = { Value = INDIRIZZOPRINCIPALECANONICO.IDNAZION_UID } }, theSqlTransaction, out dtNazione, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // The name is used only when exactly one row comes back. With zero
                            // rows or with duplicates the country stays null, so no update is
                            // reported for this set.
                            if (dtNazione.Rows.Count == 1)
                            {
                                NAZIONEPRINCIPALECONFRONTO = dtNazione.Rows[0]["NOME_____TXG"].ToString();
                            }
                        }
                    }

                    // The != operator on strings is ordinal and case-sensitive. For example,
                    // "Roma" on the address and "ROMA" on the contact count as different and set
                    // the flag. If the contact's CAP is "" while the address has one, the
                    // non-empty check fails and the flag stays false.
                    if (NAZIONEPRINCIPALECONFRONTO != null && NAZIONEPRINCIPALECONFRONTO != "" &&
                        PROVPRINCIPALECONFRONTO != null && PROVPRINCIPALECONFRONTO != "" &&
                        CITTAPRINCIPALECONFRONTO != null && CITTAPRINCIPALECONFRONTO != "" &&
                        CAPPRINCIPALECONFRONTO != null && CAPPRINCIPALECONFRONTO != "" &&
                        INDIRIZZOPRINCIPALECONFRONTO != null && INDIRIZZOPRINCIPALECONFRONTO != "" &&
                        NAZIONEPRINCIPALECHECK != null && NAZIONEPRINCIPALECHECK != "" &&
                        PROVPRINCIPALECHECK != null && PROVPRINCIPALECHECK != "" &&
                        CITTAPRINCIPALECHECK != null && CITTAPRINCIPALECHECK != "" &&
                        CAPPRINCIPALECHECK != null && CAPPRINCIPALECHECK != "" &&
                        INDIRIZZOPRINCIPALECHECK != null && INDIRIZZOPRINCIPALECHECK != "" &&
                        (NAZIONEPRINCIPALECONFRONTO != NAZIONEPRINCIPALECHECK ||
                        PROVPRINCIPALECONFRONTO != PROVPRINCIPALECHECK ||
                        CITTAPRINCIPALECONFRONTO != CITTAPRINCIPALECHECK ||
                        CAPPRINCIPALECONFRONTO != CAPPRINCIPALECHECK ||
                        INDIRIZZOPRINCIPALECONFRONTO != INDIRIZZOPRINCIPALECHECK))
                    {
                        theUpdateIndirizzoPrincipale = true;
                    }
                }
                else
                {
                    // With no canonical primary address, one filled field on the contact is
                    // enough. For example, only CAP1_CAP = "00100" sets the flag, while all-null
                    // or all-empty fields leave it false.
                    if ((INDIRIZZOPRINCIPALECHECK != null && INDIRIZZOPRINCIPALECHECK != "") ||
                        (CAPPRINCIPALECHECK != null && CAPPRINCIPALECHECK != "") ||
                        (CITTAPRINCIPALECHECK != null && CITTAPRINCIPALECHECK != "") ||
                        (NAZIONEPRINCIPALECHECK != null && NAZIONEPRINCIPALECHECK != "") ||
                        (PROVPRINCIPALECHECK != null && PROVPRINCIPALECHECK != ""))
                    {
                        theUpdateIndirizzoPrincipale = true;
                    }
                }

                #endregion

                #region DETERMINAZIONE CAMPI INDIRIZZO SECONDARIO

                // This mirrors the primary logic for the secondary set, using the
                // INDIRIZZOSECONDARIOCANONICO row and the contact's second set of fields.
                string INDIRIZZOSECONDARIOCONFRONTO = null;
                string CAPSECONDARIOCONFRONTO = null;
                string CITTASECONDARIOCONFRONTO = null;
                string NAZIONESECONDARIOCONFRONTO = null;
                string PROVSECONDARIOCONFRONTO = null;

                if (INDIRIZZOSECONDARIOCANONICO != null)
                {
                    INDIRIZZOSECONDARIOCONFRONTO = INDIRIZZOSECONDARIOCANONICO.VIAPIAZZ_IND;
                    CAPSECONDARIOCONFRONTO = INDIRIZZOSECONDARIOCANONICO.CAP_CAP;

                    // This uses the same country id test as the primary set. A match fixes the
                    // country to "Italia" and reads the names from PRVN and COMU records.
                    // Otherwise the free-text fields are used.
                    if (INDIRIZZOSECONDARIOCANONICO.IDNAZION_UID != null && INDIRIZZOSECONDARIOCANONICO.IDNAZION_UID.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1")
                    {
                        NAZIONESECONDARIOCONFRONTO = "Italia";

                        if (INDIRIZZOSECONDARIOCANONICO.IDPROVIN_UID != null)
                        {
                            // A failed read throws, so the rest of the method is skipped and the
                            // primary flag computed earlier is reset to false by the catch block.
                            PRVN prvn = new PRVN() { ID_RGD = INDIRIZZOSECONDARIOCANONICO.IDPROVIN_UID };
                            if (!prvn.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            PROVSECONDARIOCONFRONTO = prvn.NOME_TXG;
                        }

                        if (INDIRIZZOSECONDARIOCANONICO.IDCOMUNE_UID != null)
                        {
                            COMU comune = new COMU() { ID_RGD = INDIRIZZOSECONDARIOCANONICO.IDCOMUNE_UID };
                            if (!comune.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            CITTASECONDARIOCONFRONTO = comune.NOME_TXG;
                        }
                    }
                    else
                    {
                        // These are free-text fields from the secondary address record. They are
                        // not normalised before the comparison.
                        PROVSECONDARIOCONFRONTO = INDIRIZZOSECONDARIOCANONICO.PROVINC_TXC;
                        CITTASECONDARIOCONFRONTO = INDIRIZZOSECONDARIOCANONICO.COMUNE_CIT;
                        NAZIONESECONDARIOCONFRONTO = INDIRIZZOSECONDARIOCANONICO.NAZIONE_NZE;
                        // Only a null free-text country triggers the id lookup. A stored empty
                        // string blocks it, and that set then reports no update.
                        if (NAZIONESECONDARIOCONFRONTO == null && INDIRIZZOSECONDARIOCANONICO.IDNAZION_UID != null)
                        {
                            DataTable dtNazione = null;
                            if (!SqlServerDriver.ReadCustomTable(new GETNAZIONEBYID() { INPUT_ID_NAZIONE = { Value = INDIRIZZOSECONDARIOCANONICO.IDNAZION_UID } }, theSqlTransaction, out dtNazione, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // Zero or several matching country rows leave the country null, and
                            // the full-match test below then fails.
                            if (dtNazione.Rows.Count == 1)
                            {
                                NAZIONESECONDARIOCONFRONTO = dtNazione.Rows[0]["NOME_____TXG"].ToString();
                            }
                        }
                    }

                    // All ten values must be non-empty and at least one pair must differ. Any
                    // blank field on either side keeps theUpdateIndirizzoSecondario false, even if
                    // the other fields differ.
                    if (NAZIONESECONDARIOCONFRONTO != null && NAZIONESECONDARIOCONFRONTO != "" &&
                        PROVSECONDARIOCONFRONTO != null && PROVSECONDARIOCONFRONTO != "" &&
                        CITTASECONDARIOCONFRONTO != null && CITTASECONDARIOCONFRONTO != "" &&
                        CAPSECONDARIOCONFRONTO != null && CAPSECONDARIOCONFRONTO != "" &&
                        INDIRIZZOSECONDARIOCONFRONTO != null && INDIRIZZOSECONDARIOCONFRONTO != "" &&
                        NAZIONESECONDARIOCHECK != null && NAZIONESECONDARIOCHECK != "" &&
                        PROVSECONDARIOCHECK != null && PROVSECONDARIOCHECK != "" &&
                        CITTASECONDARIOCHECK != null && CITTASECONDARIOCHECK != "" &&
                        CAPSECONDARIOCHECK != null && CAPSECONDARIOCHECK != "" &&
                        INDIRIZZOSECONDARIOCHECK != null && INDIRIZZOSECONDARIOCHECK != "" &&
                        (NAZIONESECONDARIOCONFRONTO != NAZIONESECONDARIOCHECK ||
                        PROVSECONDARIOCONFRONTO != PROVSECONDARIOCHECK ||
                        CITTASECONDARIOCONFRONTO != CITTASECONDARIOCHECK ||
                        CAPSECONDARIOCONFRONTO != CAPSECONDARIOCHECK ||
                        INDIRIZZOSECONDARIOCONFRONTO != INDIRIZZOSECONDARIOCHECK))
                    {
                        theUpdateIndirizzoSecondario = true;
                    }
                }
                else
                {
                    // This covers the case where the contact type has no matching secondary row,
                    // or TIPO_TXC is neither "A" nor "P". Any filled secondary field on the
                    // contact then sets the flag.
                    if ((INDIRIZZOSECONDARIOCHECK != null && INDIRIZZOSECONDARIOCHECK != "") ||
                    (CAPSECONDARIOCHECK != null && CAPSECONDARIOCHECK != "") ||
                    (CITTASECONDARIOCHECK != null && CITTASECONDARIOCHECK != "") ||
                    (NAZIONESECONDARIOCHECK != null && NAZIONESECONDARIOCHECK != "") ||
                    (PROVSECONDARIOCHECK != null && PROVSECONDARIOCHECK != ""))
                    {
                        theUpdateIndirizzoSecondario = true;
                    }
                }

                #endregion

                // The two flags are independent. Both, either or neither may be true.
                return true;
            }
            catch (Exception E)
            {
                // The exception is wrapped so the caller receives an ErrorMessage rather than an
                // exception. Resetting the flags keeps the caller from acting on a partial result.
                theErrorMessage = new ErrorMessage(E);
                theUpdateIndirizzoPrincipale = false;
                theUpdateIndirizzoSecondario = false;
                return false;
            }
        }

        #endregion
    }
}
