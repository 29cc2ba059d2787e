/*
 * Keeps a contact's primary and secondary address-book rows (INDI) in line with the flat address
 * fields held on the contact, working inside the caller's SQL transaction. The single method first
 * loads the contact's existing address rows and picks the primary and secondary row by type id
 * according to TIPO_TXC. It then turns the contact's country, province and town names into
 * catalogue ids, using one set of locals for the primary side and an "_a_" set for the secondary
 * side. For each side that the caller asks for, it updates the existing row only when a field
 * differs, or creates a row when none exists and the contact has any address data. Every failed
 * read or write becomes an ErrorMessageException that the final catch turns into a false result
 * with an ErrorMessage.
 */
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.DDB.Queries;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    /// <summary>
    /// MDL_SEG_CONT - BoundEntity
    /// </summary>
    public partial class CONT : BoundEntity
    {
        /// <summary>
        /// Returns true when every requested side was compared and, where needed, written; returns
        /// false with theErrorMessage set when anything throws. The two flags only gate the write
        /// phase: all lookups run even when both are false. Every query and write uses
        /// theSqlTransaction, and nothing in this method commits or rolls it back, so the caller
        /// owns the outcome of any partial writes.
        /// </summary>
        public bool AggiornaIndirizzarioContatto(SqlTransaction theSqlTransaction, bool theUpdateIndirizzoPrincipale, bool theUpdateIndirizzoSecondario, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The out parameter must be assigned on every path; null here is what a caller
                // sees on success, and each failing call below overwrites it before throwing.
                theErrorMessage = null;

                DataTable tblIndirizzari = new DataTable();

                // Loads every address row tied to this contact's ID_RGD. A false result is
                // rethrown so the catch at the end reports the driver's message rather than
                // carrying on with an empty table.
                if (!SqlServerDriver.ReadCustomTable(
                    new GETINDIRIZZICONTATTO()
                    {
                        INPUT_ID_RECORD = { Value = this.ID_RGD }
                    },
                    theSqlTransaction,
                    out tblIndirizzari,
                    out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // Both rows stay null when no row of the matching type exists, and that null is
                // what later selects creation instead of update. The type ids are kept so an
                // update writes back the same type that was matched.
                INDI indirizzarioPrimario = null;
                string idTipoIndirizzopPrimario = null;
                INDI indirizzarioSecondario = null;
                string idTipoIndirizzopSecondario = null;

                // TIPO_TXC chooses which pair of type ids counts as primary and secondary: "A" and
                // "P" each have their own pair. For any other value no row is matched, so both
                // update branches are skipped.
                if (this.TIPO_TXC == "A")
                {
                    foreach (DataRow dr in tblIndirizzari.Rows)
                    {
                        INDI indirizzario = new INDI();

                        indirizzario.LoadFromDataRow(dr);

                        // ToLower makes the match case-insensitive against the lowercase
                        // constants. Rows of any other type are ignored, and if two rows share a
                        // type the later one in the table replaces the earlier.
                        if (indirizzario.IDTIND_UID.ToLower() == "52e01946-2551-40eb-974f-3810ec14d97d")
                        {
                            indirizzarioPrimario = indirizzario;
                            idTipoIndirizzopPrimario = "52e01946-2551-40eb-974f-3810ec14d97d";
                        }
                        else if (indirizzario.IDTIND_UID.ToLower() == "f6100c00-db70-4545-91a5-77990eb8ee5d")
                        {
                            indirizzarioSecondario = indirizzario;
                            idTipoIndirizzopSecondario = "f6100c00-db70-4545-91a5-77990eb8ee5d";
                        }
                    }
                }
                else if (this.TIPO_TXC == "P")
                {
                    // Same matching as the "A" branch, with the type ids used for "P" contacts.
                    foreach (DataRow dr in tblIndirizzari.Rows)
                    {
                        INDI indirizzario = new INDI();

                        indirizzario.LoadFromDataRow(dr);

                        if (indirizzario.IDTIND_UID.ToLower() == "41022a48-012a-4ce6-a083-d27a86fd0b25")
                        {
                            indirizzarioPrimario = indirizzario;
                            idTipoIndirizzopPrimario = "41022a48-012a-4ce6-a083-d27a86fd0b25";
                        }
                        else if (indirizzario.IDTIND_UID.ToLower() == "fa36f02d-3c29-4a41-b767-32cabac97c8b")
                        {
                            indirizzarioSecondario = indirizzario;
                            idTipoIndirizzopSecondario = "fa36f02d-3c29-4a41-b767-32cabac97c8b";
                        }
                    }
                }

                // Snapshot of the contact's primary fields in the same shape as the stored row:
                // the province is held on the contact as an id, so its name is read from PRVN for
                // comparison and for the name lookups further down.
                string indir1 = this.INDIR1_IND;
                string cap1 = this.CAP1_CAP;
                string citta1 = this.CITTA1_CIT;
                string nazione1 = this.NAZIONE1_NZE;
                string provincia1 = null;
                if (this.PROV1_UID != null)
                {
                    PRVN provin = new PRVN() { ID_RGD = this.PROV1_UID };
                    // A failed province read aborts the whole method through the catch, before
                    // anything is written.
                    if (!provin.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    provincia1 = provin.NOME_TXG;
                }


                // Same snapshot for the secondary fields, with the province name read from
                // PROV2_UID.
                string indir2 = this.INDIR2_IND;
                string cap2 = this.CAP2_CAP;
                string citta2 = this.CITTA2_CIT;
                string nazione2 = this.NAZIONE2_NZE;
                string provincia2 = null;
                if (this.PROV2_UID != null)
                {
                    PRVN provin = new PRVN() { ID_RGD = this.PROV2_UID };
                    if (!provin.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    provincia2 = provin.NOME_TXG;
                }


                // Catalogue ids resolved from the names above: no suffix for the primary side,
                // "_a_" for the secondary side. A null id means the name was missing or did not
                // match exactly one catalogue row.
                string nazione_uid = null;
                string stato_uid = null;
                string provincia_uid = null;
                string comune_uid = null;
                string nazione_a_uid = null;
                string staro_a_uid = null;
                string provincia_a_uid = null;
                string comune_a_uid = null;

                // A country id is taken only when the name matches exactly one row; zero or
                // several matches, and a null name in the else below, all yield the "Non
                // riconosciuta" id. So nazione_uid is always non-null after this block, which the
                // later ToLower calls depend on. Example: a name matching two rows stores the
                // fallback id, not either match.
                if (nazione1 != null)
                {
                    DataTable nazioni = null;
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETNAZIONEBYNOME()
                        {
                            INPUT_NOME_NAZIONE =
                            {
                                Value = nazione1
                            }
                        },
                        theSqlTransaction,
                        out nazioni,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (nazioni.Rows.Count == 1)
                    {
                        nazione_uid = nazioni.Rows[0]["ID_______RGD"].ToString();
                    }
                    else
                        nazione_uid = "8aeca51d-024a-4a59-8a78-dee80f3cd109";

                    if (nazione_uid != null)
                    {

                        // Reads the resolved country, then lists STAT rows whose IDNAZION_UID
                        // points to it. A state id is kept only when the country has exactly one
                        // state; with none or several, stato_uid stays null.
                        NAZI nazione = new NAZI();
                        nazione.ID_RGD = nazione_uid;
                        if (!nazione.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        STAT stato = new STAT();
                        DataTable stati = new DataTable();
                        if (!stato.Read(new BoundEntity.ParentReference(nazione, "IDNAZION_UID"), stati, theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (stati.Rows.Count == 1)
                            stato_uid = stati.Rows[0]["ID_______RGD"].ToString();
                    }

                }
                else
                    nazione_uid = "8aeca51d-024a-4a59-8a78-dee80f3cd109";

                // Province name lookup with the same exactly-one-row rule, but with no fallback
                // id. Whether this id is null decides, for Italian addresses, between storing
                // catalogue ids and storing province and town as text.
                if (provincia1 != null)
                {
                    DataTable province = null;
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETPROVINCIABYNOME()
                        {
                            INPUT_NOME_PROVINCIA =
                            {
                                Value = provincia1
                            }
                        },
                        theSqlTransaction,
                        out province,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (province.Rows.Count == 1)
                    {
                        provincia_uid = province.Rows[0]["ID_______RGD"].ToString();
                    }
                }

                // The town is looked up by name alone, not filtered by the resolved province, so a
                // town name shared by several catalogue rows leaves comune_uid null.
                if (citta1 != null)
                {
                    DataTable comuni = null;
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETCOMUNEBYNOME()
                        {
                            INPUT_NOME_COMUNE =
                            {
                                Value = citta1
                            }
                        },
                        theSqlTransaction,
                        out comuni,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (comuni.Rows.Count == 1)
                    {
                        comune_uid = comuni.Rows[0]["ID_______RGD"].ToString();
                    }
                }

                // The secondary country is resolved with the same rules and the same fallback id,
                // so nazione_a_uid is also never null after this block.
                if (nazione2 != null)
                {
                    DataTable nazioni = null;
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETNAZIONEBYNOME()
                        {
                            INPUT_NOME_NAZIONE =
                            {
                                Value = nazione2
                            }
                        },
                        theSqlTransaction,
                        out nazioni,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (nazioni.Rows.Count == 1)
                    {
                        nazione_a_uid = nazioni.Rows[0]["ID_______RGD"].ToString();
                    }
                    else
                        nazione_a_uid = "8aeca51d-024a-4a59-8a78-dee80f3cd109";

                    if (nazione_a_uid != null)
                    {
                        NAZI nazione = new NAZI();
                        nazione.ID_RGD = nazione_a_uid;
                        if (!nazione.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        STAT stato = new STAT();
                        DataTable stati = new DataTable();
                        // State lookup for the secondary country; staro_a_uid is set only when
                        // exactly one state belongs to it.
                        if (!stato.Read(new BoundEntity.ParentReference(nazione, "IDNAZION_UID"), stati, theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (stati.Rows.Count == 1)
                            staro_a_uid = stati.Rows[0]["ID_______RGD"].ToString();
                    }
                }
                else
                    nazione_a_uid = "8aeca51d-024a-4a59-8a78-dee80f3cd109";

                // Secondary province lookup; id only on an exact single match.
                if (provincia2 != null)
                {
                    DataTable province = null;
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETPROVINCIABYNOME()
                        {
                            INPUT_NOME_PROVINCIA =
                            {
                                Value = provincia2
                            }
                        },
                        theSqlTransaction,
                        out province,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (province.Rows.Count == 1)
                    {
                        provincia_a_uid = province.Rows[0]["ID_______RGD"].ToString();
                    }
                }

                // Secondary town lookup, again by name alone and only on an exact single match.
                if (citta2 != null)
                {
                    DataTable comuni = null;
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETCOMUNEBYNOME()
                        {
                            INPUT_NOME_COMUNE =
                            {
                                Value = citta2
                            }
                        },
                        theSqlTransaction,
                        out comuni,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (comuni.Rows.Count == 1)
                    {
                        comune_a_uid = comuni.Rows[0]["ID_______RGD"].ToString();
                    }
                }



                // Comparison locals holding the stored row's values as names. The secondary side
                // reuses them, and it assigns all five again before comparing, so nothing carries
                // over from the primary side.
                string indirizzoPrincipale = null;
                string capPrincipale = null;
                string cittaPrincipale = null;
                string provinciaPrincipale = null;
                string nazionePrincipale = null;


                // With a stored primary row the method compares and updates; without one it
                // creates a row only if the contact has some primary data.
                if (theUpdateIndirizzoPrincipale)
                {
                    if (indirizzarioPrimario != null)
                    {
                        // The stored row's values are turned back into names so they can be
                        // compared with the contact's plain text fields.
                        indirizzoPrincipale = indirizzarioPrimario.VIAPIAZZ_IND;
                        capPrincipale = indirizzarioPrimario.CAP_CAP;

                        // Italian rows keep province and town as catalogue ids, or as free text
                        // when the province did not resolve, so their names are read back from the
                        // catalogue when ids are present. Other rows keep them as free text on the
                        // row itself.
                        if (indirizzarioPrimario.IDNAZION_UID != null && indirizzarioPrimario.IDNAZION_UID.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1")
                        {
                            // The country name is the fixed literal "Italia", so a contact whose
                            // country text differs from it in any way, even only in case, never
                            // compares equal and the row is rewritten on every call.
                            nazionePrincipale = "Italia";
                            provinciaPrincipale = indirizzarioPrimario.PROVINC_TXC;
                            cittaPrincipale = indirizzarioPrimario.COMUNE_CIT;

                            if (indirizzarioPrimario.IDPROVIN_UID != null)
                            {
                                PRVN provin = new PRVN() { ID_RGD = indirizzarioPrimario.IDPROVIN_UID };
                                if (!provin.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                provinciaPrincipale = provin.NOME_TXG;
                            }

                            if (indirizzarioPrimario.IDCOMUNE_UID != null)
                            {
                                COMU comune = new COMU() { ID_RGD = indirizzarioPrimario.IDCOMUNE_UID };
                                if (!comune.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                cittaPrincipale = comune.NOME_TXG;
                            }
                        }
                        else
                        {
                            // Non-Italian rows keep names as text; when the country text is null,
                            // the name is read through GETNAZIONEBYID and used only if exactly one
                            // row comes back, otherwise it stays null.
                            provinciaPrincipale = indirizzarioPrimario.PROVINC_TXC;
                            cittaPrincipale = indirizzarioPrimario.COMUNE_CIT;
                            nazionePrincipale = indirizzarioPrimario.NAZIONE_NZE;

                            if (nazionePrincipale == null)
                            {
                                if (indirizzarioPrimario.IDNAZION_UID != null)
                                {
                                    DataTable nazioni2 = null;
                                    if (!SqlServerDriver.ReadCustomTable(
                                        new GETNAZIONEBYID()
                                        {
                                            INPUT_ID_NAZIONE =
                                            {
                                                Value = indirizzarioPrimario.IDNAZION_UID
                                            }
                                        },
                                        theSqlTransaction,
                                        out nazioni2,
                                        out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    if (nazioni2.Rows.Count == 1)
                                        nazionePrincipale = nazioni2.Rows[0]["NOME_____TXG"].ToString();
                                }
                            }
                        }



                        // C# string != compares values ordinally and case-sensitively, and two
                        // nulls are equal. Any single difference among the five fields rewrites
                        // the row; with none, no write happens. Example: a stored CAP of "00100"
                        // against a contact value of "00101" triggers the update.
                        if (nazionePrincipale != nazione1 ||
                            provinciaPrincipale != provincia1 ||
                            cittaPrincipale != citta1 ||
                            capPrincipale != cap1 ||
                            indirizzoPrincipale != indir1
                            )
                        {
                            // Street, CAP, owner and type are always rewritten. The branches below
                            // then replace the location columns from the contact's resolved ids,
                            // ignoring the ids previously stored on the row.
                            indirizzarioPrimario.VIAPIAZZ_IND = indir1; ;
                            indirizzarioPrimario.CAP_CAP = cap1;
                            indirizzarioPrimario.IDRECORD_UID = this.ID_RGD;
                            indirizzarioPrimario.IDTIND_UID = idTipoIndirizzopPrimario;

                            // Italian rows clear every text location column and link country and
                            // state by id; what happens to province and town depends on whether
                            // the province name resolved.
                            if (nazione_uid.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1") //Italia
                            {
                                indirizzarioPrimario.NAZIONE_NZE = null;
                                indirizzarioPrimario.STATO_NZE = null;
                                indirizzarioPrimario.REGIONE_TXC = null;
                                indirizzarioPrimario.PROVINC_TXC = null;
                                indirizzarioPrimario.COMUNE_CIT = null;

                                indirizzarioPrimario.IDNAZION_UID = nazione_uid;
                                indirizzarioPrimario.IDSTATO_UID = stato_uid;


                                // The region is not taken from the contact: it is derived from the
                                // province, using the id of the first row GETREGIONEBYIDPROVINCIA
                                // returns.
                                if (provincia_uid != null)
                                {
                                    DataTable regione = null;
                                    if (!SqlServerDriver.ReadCustomTable(
                                        new GETREGIONEBYIDPROVINCIA()
                                        {
                                            INPUT_ID_PROVINCIA =
                                            {
                                                Value = provincia_uid
                                            }
                                        },
                                        theSqlTransaction,
                                        out regione,
                                        out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    indirizzarioPrimario.IDREGION_UID = regione.Rows[0]["ID_______RGD"].ToString();
                                    indirizzarioPrimario.IDPROVIN_UID = provincia_uid;
                                    indirizzarioPrimario.IDCOMUNE_UID = comune_uid;
                                }
                                else
                                {
                                    // Without a matched province, the row is saved with country
                                    // and state ids, and province and town are kept as free text.
                                    indirizzarioPrimario.PROVINC_TXC = provincia1;
                                    indirizzarioPrimario.COMUNE_CIT = citta1;
                                    indirizzarioPrimario.IDREGION_UID = null;
                                    indirizzarioPrimario.IDPROVIN_UID = null;
                                    indirizzarioPrimario.IDCOMUNE_UID = null;
                                }
                            }
                            else if (nazione_uid.ToLower() == "8aeca51d-024a-4a59-8a78-dee80f3cd109") //Non riconosciuta
                            {
                                // An unrecognized country keeps the contact's country text along
                                // with province and town text; only the fallback country id and
                                // any state id are linked.
                                indirizzarioPrimario.NAZIONE_NZE = nazione1;
                                indirizzarioPrimario.STATO_NZE = null;
                                indirizzarioPrimario.REGIONE_TXC = null;
                                indirizzarioPrimario.PROVINC_TXC = provincia1;
                                indirizzarioPrimario.COMUNE_CIT = citta1;
                                indirizzarioPrimario.IDNAZION_UID = nazione_uid;
                                indirizzarioPrimario.IDSTATO_UID = stato_uid;
                                indirizzarioPrimario.IDREGION_UID = null;
                                indirizzarioPrimario.IDPROVIN_UID = null;
                                indirizzarioPrimario.IDCOMUNE_UID = null;
                            }
                            else
                            {
                                // A recognized non-Italian country is linked by id only, so its
                                // name text is cleared, while province and town stay as text
                                // because they are only catalogued as ids for Italy here.
                                indirizzarioPrimario.NAZIONE_NZE = null;
                                indirizzarioPrimario.STATO_NZE = null;
                                indirizzarioPrimario.REGIONE_TXC = null;
                                indirizzarioPrimario.PROVINC_TXC = provincia1;
                                indirizzarioPrimario.COMUNE_CIT = citta1;
                                indirizzarioPrimario.IDNAZION_UID = nazione_uid;
                                indirizzarioPrimario.IDSTATO_UID = stato_uid;
                                indirizzarioPrimario.IDREGION_UID = null;
                                indirizzarioPrimario.IDPROVIN_UID = null;
                                indirizzarioPrimario.IDCOMUNE_UID = null;
                            }

                            // UpdateRaw must report Success; any other result throws with the
                            // message it filled in.
                            if (indirizzarioPrimario.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                        }
                    }
                    else if (indir1 != null || cap1 != null || citta1 != null || nazione1 != null || provincia1 != null)
                    {
                        // Reached when there is no stored primary row and at least one of the five
                        // primary fields is non-null; when all are null, no row is created.
                        INDI indirizzario = new INDI();

                        // Because nazione_uid is always set, this condition in effect requires
                        // both province and town to have resolved; otherwise the else branch
                        // stores them as text.
                        if (nazione_uid != null && provincia_uid != null && comune_uid != null)
                        {
                            // The new row starts with no id, no compound name or description and
                            // INDICE_ING 0. IDRECORD_UID is the same id passed to
                            // GETINDIRIZZICONTATTO above, which links the row to this contact.
                            indirizzario.ID_RGD = null;
                            indirizzario.CMPONOME_TXC = null;
                            indirizzario.DESCRIZ_TXG = null;
                            indirizzario.INDICE_ING = 0;
                            indirizzario.VIAPIAZZ_IND = indir1;
                            indirizzario.CAP_CAP = cap1;
                            indirizzario.IDRECORD_UID = this.ID_RGD;
                            // The type ids are the primary ones matched at the top, so on the next
                            // call this row is found as the primary address and updated instead of
                            // created again.
                            if (this.TIPO_TXC == "A")
                                indirizzario.IDTIND_UID = "52e01946-2551-40eb-974f-3810ec14d97d";
                            else if (this.TIPO_TXC == "P")
                                indirizzario.IDTIND_UID = "41022a48-012a-4ce6-a083-d27a86fd0b25";

                            // For Italy the region is derived from the resolved province before
                            // the columns are filled, so a failing region query aborts before
                            // Create is called.
                            if (nazione_uid.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1") //Italia
                            {
                                DataTable regione = null;
                                if (!SqlServerDriver.ReadCustomTable(
                                    new GETREGIONEBYIDPROVINCIA()
                                    {
                                        INPUT_ID_PROVINCIA =
                                            {
                                                Value = provincia_uid
                                            }
                                    },
                                    theSqlTransaction,
                                    out regione,
                                    out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);


                                indirizzario.NAZIONE_NZE = null;
                                indirizzario.STATO_NZE = null;
                                indirizzario.REGIONE_TXC = null;
                                indirizzario.PROVINC_TXC = null;
                                indirizzario.COMUNE_CIT = null;

                                indirizzario.IDNAZION_UID = nazione_uid;
                                indirizzario.IDSTATO_UID = stato_uid;
                                // Only the first returned row supplies the region id.
                                indirizzario.IDREGION_UID = regione.Rows[0]["ID_______RGD"].ToString();
                                indirizzario.IDPROVIN_UID = provincia_uid;
                                indirizzario.IDCOMUNE_UID = comune_uid;
                            }
                            else if (nazione_uid.ToLower() == "8aeca51d-024a-4a59-8a78-dee80f3cd109") //Non riconosciuta
                            {
                                // Reached when the country name did not resolve but province and
                                // town names did; those ids are still dropped and the names kept
                                // as text.
                                indirizzario.NAZIONE_NZE = nazione1;
                                indirizzario.STATO_NZE = null;
                                indirizzario.REGIONE_TXC = null;
                                indirizzario.PROVINC_TXC = provincia1;
                                indirizzario.COMUNE_CIT = citta1;
                                indirizzario.IDNAZION_UID = nazione_uid;
                                indirizzario.IDSTATO_UID = stato_uid;
                                indirizzario.IDREGION_UID = null;
                                indirizzario.IDPROVIN_UID = null;
                                indirizzario.IDCOMUNE_UID = null;
                            }
                            else
                            {
                                // A recognized foreign country: country and state linked by id,
                                // province and town as text, region, province and town ids
                                // cleared.
                                indirizzario.NAZIONE_NZE = null;
                                indirizzario.STATO_NZE = null;
                                indirizzario.REGIONE_TXC = null;
                                indirizzario.PROVINC_TXC = provincia1;
                                indirizzario.COMUNE_CIT = citta1;
                                indirizzario.IDNAZION_UID = nazione_uid;
                                indirizzario.IDSTATO_UID = stato_uid;
                                indirizzario.IDREGION_UID = null;
                                indirizzario.IDPROVIN_UID = null;
                                indirizzario.IDCOMUNE_UID = null;
                            }
                        }
                        else
                        {
                            // The fallback for a partial match: no province or town ids at all,
                            // with province and town kept as the contact's text. Example: country
                            // resolved to Italy but the town name matched two rows, so the row is
                            // linked to Italy and carries province and town as text.
                            indirizzario.ID_RGD = null;
                            indirizzario.CMPONOME_TXC = null;
                            indirizzario.DESCRIZ_TXG = null;
                            indirizzario.INDICE_ING = 0;
                            indirizzario.VIAPIAZZ_IND = indir1;
                            indirizzario.CAP_CAP = cap1;
                            indirizzario.IDRECORD_UID = this.ID_RGD;
                            if (this.TIPO_TXC == "A")
                                indirizzario.IDTIND_UID = "52e01946-2551-40eb-974f-3810ec14d97d";
                            else if (this.TIPO_TXC == "P")
                                indirizzario.IDTIND_UID = "41022a48-012a-4ce6-a083-d27a86fd0b25";

                            indirizzario.NAZIONE_NZE = null;
                            indirizzario.STATO_NZE = null;
                            indirizzario.REGIONE_TXC = null;
                            indirizzario.PROVINC_TXC = provincia1;
                            indirizzario.COMUNE_CIT = citta1;
                            // If no country or state id was resolved, the fixed "Non riconosciuta"
                            // ids are used in their place.
                            indirizzario.IDNAZION_UID = nazione_uid != null ? nazione_uid : "8aeca51d-024a-4a59-8a78-dee80f3cd109";//Non riconosciuta
                            indirizzario.IDSTATO_UID = stato_uid != null ? stato_uid : "9e5f625d-eb5f-4657-a292-290786abad47";//Non riconosciuta
                            indirizzario.IDREGION_UID = null;
                            indirizzario.IDPROVIN_UID = null;
                            indirizzario.IDCOMUNE_UID = null;
                        }

                        // Create must report Success; otherwise it throws and the catch returns
                        // false.
                        if (indirizzario.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }

                }

                // The secondary side mirrors the primary one, using the "2" fields, the "_a_" ids
                // and the secondary type ids.
                if (theUpdateIndirizzoSecondario)
                {
                    if (indirizzarioSecondario != null)
                    {
                        // The stored secondary values overwrite the shared comparison locals.
                        indirizzoPrincipale = indirizzarioSecondario.VIAPIAZZ_IND;
                        capPrincipale = indirizzarioSecondario.CAP_CAP;

                        // As on the primary side, an Italian row is compared against the literal
                        // "Italia" and the catalogue names of its province and town ids, so a
                        // differing country text always forces an update.
                        if (indirizzarioSecondario.IDNAZION_UID != null && indirizzarioSecondario.IDNAZION_UID.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1")
                        {
                            nazionePrincipale = "Italia";
                            provinciaPrincipale = indirizzarioSecondario.PROVINC_TXC;
                            cittaPrincipale = indirizzarioSecondario.COMUNE_CIT;

                            if (indirizzarioSecondario.IDPROVIN_UID != null)
                            {
                                PRVN provin = new PRVN() { ID_RGD = indirizzarioSecondario.IDPROVIN_UID };
                                if (!provin.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                provinciaPrincipale = provin.NOME_TXG;
                            }

                            if (indirizzarioSecondario.IDCOMUNE_UID != null)
                            {
                                COMU comune = new COMU() { ID_RGD = indirizzarioSecondario.IDCOMUNE_UID };
                                if (!comune.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                cittaPrincipale = comune.NOME_TXG;
                            }
                        }
                        else
                        {
                            provinciaPrincipale = indirizzarioSecondario.PROVINC_TXC;
                            cittaPrincipale = indirizzarioSecondario.COMUNE_CIT;
                            nazionePrincipale = indirizzarioSecondario.NAZIONE_NZE;

                            // The country name is read by id only when the row has no country
                            // text; a lookup that does not return exactly one row leaves it null.
                            if (nazionePrincipale == null)
                            {
                                if (indirizzarioSecondario.IDNAZION_UID != null)
                                {
                                    DataTable nazioni2 = null;
                                    if (!SqlServerDriver.ReadCustomTable(
                                        new GETNAZIONEBYID()
                                        {
                                            INPUT_ID_NAZIONE =
                                            {
                                                Value = indirizzarioSecondario.IDNAZION_UID
                                            }
                                        },
                                        theSqlTransaction,
                                        out nazioni2,
                                        out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    if (nazioni2.Rows.Count == 1)
                                        nazionePrincipale = nazioni2.Rows[0]["NOME_____TXG"].ToString();
                                }
                            }
                        }



                        // Same five-field ordinal comparison as the primary side, made against the
                        // contact's secondary values.
                        if (nazionePrincipale != nazione2 ||
                            provinciaPrincipale != provincia2 ||
                            cittaPrincipale != citta2 ||
                            capPrincipale != cap2 ||
                            indirizzoPrincipale != indir2
                            )
                        {
                            // Street, CAP, owner and matched type are rewritten; the location
                            // columns below come from the secondary resolution.
                            indirizzarioSecondario.VIAPIAZZ_IND = indir2; ;
                            indirizzarioSecondario.CAP_CAP = cap2;
                            indirizzarioSecondario.IDRECORD_UID = this.ID_RGD;
                            indirizzarioSecondario.IDTIND_UID = idTipoIndirizzopSecondario;

                            // nazione_a_uid is never null here because the secondary resolution
                            // always assigns it.
                            if (nazione_a_uid.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1") //Italia
                            {
                                indirizzarioSecondario.NAZIONE_NZE = null;
                                indirizzarioSecondario.STATO_NZE = null;
                                indirizzarioSecondario.REGIONE_TXC = null;
                                indirizzarioSecondario.PROVINC_TXC = null;
                                indirizzarioSecondario.COMUNE_CIT = null;

                                indirizzarioSecondario.IDNAZION_UID = nazione_a_uid;
                                indirizzarioSecondario.IDSTATO_UID = staro_a_uid;


                                // The region comes from the first row returned for the resolved
                                // secondary province.
                                if (provincia_a_uid != null)
                                {
                                    DataTable regione = null;
                                    if (!SqlServerDriver.ReadCustomTable(
                                        new GETREGIONEBYIDPROVINCIA()
                                        {
                                            INPUT_ID_PROVINCIA =
                                            {
                                                Value = provincia_a_uid
                                            }
                                        },
                                        theSqlTransaction,
                                        out regione,
                                        out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    indirizzarioSecondario.IDREGION_UID = regione.Rows[0]["ID_______RGD"].ToString();
                                    indirizzarioSecondario.IDPROVIN_UID = provincia_a_uid;
                                    indirizzarioSecondario.IDCOMUNE_UID = comune_a_uid;
                                }
                                else
                                {
                                    // Without a resolved province, province and town are kept as
                                    // the contact's text and all region, province and town ids are
                                    // cleared.
                                    indirizzarioSecondario.PROVINC_TXC = provincia2;
                                    indirizzarioSecondario.COMUNE_CIT = citta2;
                                    indirizzarioSecondario.IDREGION_UID = null;
                                    indirizzarioSecondario.IDPROVIN_UID = null;
                                    indirizzarioSecondario.IDCOMUNE_UID = null;
                                }
                            }
                            else if (nazione_a_uid.ToLower() == "8aeca51d-024a-4a59-8a78-dee80f3cd109") //Non riconosciuta
                            {
                                // Unrecognized country: country, province and town stay as text
                                // next to the fallback country id.
                                indirizzarioSecondario.NAZIONE_NZE = nazione2;
                                indirizzarioSecondario.STATO_NZE = null;
                                indirizzarioSecondario.REGIONE_TXC = null;
                                indirizzarioSecondario.PROVINC_TXC = provincia2;
                                indirizzarioSecondario.COMUNE_CIT = citta2;
                                indirizzarioSecondario.IDNAZION_UID = nazione_a_uid;
                                indirizzarioSecondario.IDSTATO_UID = staro_a_uid;
                                indirizzarioSecondario.IDREGION_UID = null;
                                indirizzarioSecondario.IDPROVIN_UID = null;
                                indirizzarioSecondario.IDCOMUNE_UID = null;
                            }
                            else
                            {
                                // Recognized foreign country: linked by id, with province and town
                                // as text.
                                indirizzarioSecondario.NAZIONE_NZE = null;
                                indirizzarioSecondario.STATO_NZE = null;
                                indirizzarioSecondario.REGIONE_TXC = null;
                                indirizzarioSecondario.PROVINC_TXC = provincia2;
                                indirizzarioSecondario.COMUNE_CIT = citta2;
                                indirizzarioSecondario.IDNAZION_UID = nazione_a_uid;
                                indirizzarioSecondario.IDSTATO_UID = staro_a_uid;
                                indirizzarioSecondario.IDREGION_UID = null;
                                indirizzarioSecondario.IDPROVIN_UID = null;
                                indirizzarioSecondario.IDCOMUNE_UID = null;
                            }

                            // UpdateRaw must report Success, or the method stops here through the
                            // catch.
                            if (indirizzarioSecondario.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                        }
                    }
                    else if (indir2 != null || cap2 != null || citta2 != null || nazione2 != null || provincia2 != null)
                    {
                        // Created only when there is no stored secondary row and some secondary
                        // field is non-null.
                        INDI indirizzario = new INDI();

                        // As on the primary side, in effect this needs both the province and the
                        // town to have resolved.
                        if (nazione_a_uid != null && provincia_a_uid != null && comune_a_uid != null)
                        {
                            indirizzario.ID_RGD = null;
                            indirizzario.CMPONOME_TXC = null;
                            indirizzario.DESCRIZ_TXG = null;
                            indirizzario.INDICE_ING = 0;
                            indirizzario.VIAPIAZZ_IND = indir2;
                            indirizzario.CAP_CAP = cap2;
                            indirizzario.IDRECORD_UID = this.ID_RGD;
                            // The secondary type ids are used so that the next call matches this
                            // row as the secondary address.
                            if (this.TIPO_TXC == "A")
                                indirizzario.IDTIND_UID = "f6100c00-db70-4545-91a5-77990eb8ee5d";
                            else if (this.TIPO_TXC == "P")
                                indirizzario.IDTIND_UID = "fa36f02d-3c29-4a41-b767-32cabac97c8b";

                            // The region is read from the province before any column is set, so a
                            // failed query leaves no partial row.
                            if (nazione_a_uid.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1") //Italia
                            {
                                DataTable regione = null;
                                if (!SqlServerDriver.ReadCustomTable(
                                    new GETREGIONEBYIDPROVINCIA()
                                    {
                                        INPUT_ID_PROVINCIA =
                                            {
                                                Value = provincia_a_uid
                                            }
                                    },
                                    theSqlTransaction,
                                    out regione,
                                    out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                indirizzario.NAZIONE_NZE = null;
                                indirizzario.STATO_NZE = null;
                                indirizzario.REGIONE_TXC = null;
                                indirizzario.PROVINC_TXC = null;
                                indirizzario.COMUNE_CIT = null;

                                indirizzario.IDNAZION_UID = nazione_a_uid;
                                indirizzario.IDSTATO_UID = staro_a_uid;
                                // Only the first returned row supplies the region id.
                                indirizzario.IDREGION_UID = regione.Rows[0]["ID_______RGD"].ToString();
                                indirizzario.IDPROVIN_UID = provincia_a_uid;
                                indirizzario.IDCOMUNE_UID = comune_a_uid;
                            }
                            else if (nazione_a_uid.ToLower() == "8aeca51d-024a-4a59-8a78-dee80f3cd109") //Non riconosciuta
                            {
                                // The country text is kept with province and town text, since the
                                // name lookup fell back to the unrecognized id.
                                indirizzario.NAZIONE_NZE = nazione2;
                                indirizzario.STATO_NZE = null;
                                indirizzario.REGIONE_TXC = null;
                                indirizzario.PROVINC_TXC = provincia2;
                                indirizzario.COMUNE_CIT = citta2;
                                indirizzario.IDNAZION_UID = nazione_a_uid;
                                indirizzario.IDSTATO_UID = staro_a_uid;
                                indirizzario.IDREGION_UID = null;
                                indirizzario.IDPROVIN_UID = null;
                                indirizzario.IDCOMUNE_UID = null;
                            }
                            else
                            {
                                // Recognized foreign country: id-linked country and state, with
                                // province and town as text.
                                indirizzario.NAZIONE_NZE = null;
                                indirizzario.STATO_NZE = null;
                                indirizzario.REGIONE_TXC = null;
                                indirizzario.PROVINC_TXC = provincia2;
                                indirizzario.COMUNE_CIT = citta2;
                                indirizzario.IDNAZION_UID = nazione_a_uid;
                                indirizzario.IDSTATO_UID = staro_a_uid;
                                indirizzario.IDREGION_UID = null;
                                indirizzario.IDPROVIN_UID = null;
                                indirizzario.IDCOMUNE_UID = null;
                            }
                        }
                        else
                        {
                            // Fallback when province or town did not resolve: the location is kept
                            // as text under whatever country and state ids were found.
                            indirizzario.ID_RGD = null;
                            indirizzario.CMPONOME_TXC = null;
                            indirizzario.DESCRIZ_TXG = null;
                            indirizzario.INDICE_ING = 0;
                            indirizzario.VIAPIAZZ_IND = indir2;
                            indirizzario.CAP_CAP = cap2;
                            indirizzario.IDRECORD_UID = this.ID_RGD;
                            if (this.TIPO_TXC == "A")
                                indirizzario.IDTIND_UID = "f6100c00-db70-4545-91a5-77990eb8ee5d";
                            else if (this.TIPO_TXC == "P")
                                indirizzario.IDTIND_UID = "fa36f02d-3c29-4a41-b767-32cabac97c8b";

                            indirizzario.NAZIONE_NZE = null;
                            indirizzario.STATO_NZE = null;
                            indirizzario.REGIONE_TXC = null;
                            indirizzario.PROVINC_TXC = provincia2;
                            indirizzario.COMUNE_CIT = citta2;
                            // The fixed "Non riconosciuta" country and state ids stand in when
                            // nothing was resolved.
                            indirizzario.IDNAZION_UID = nazione_a_uid != null ? nazione_a_uid : "8aeca51d-024a-4a59-8a78-dee80f3cd109";//Non riconosciuta
                            indirizzario.IDSTATO_UID = staro_a_uid != null ? staro_a_uid : "9e5f625d-eb5f-4657-a292-290786abad47";//Non riconosciuta
                            indirizzario.IDREGION_UID = null;
                            indirizzario.IDPROVIN_UID = null;
                            indirizzario.IDCOMUNE_UID = null;
                        }

                        // Create must report Success; otherwise it throws.
                        if (indirizzario.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }



                // Reached only after every requested side was either left unchanged, updated or
                // created without error.
                return true;
            }
            catch (Exception ex)
            {
                // Every exception, including the ErrorMessageException thrown above, becomes an
                // ErrorMessage. Writes already made in the transaction are not undone here, so the
                // caller must decide whether to roll back.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
