/*
 * Models one stored address row in table MDL_DDB_INDI. The row holds an address type, an optional
 * owning record, country/state/region/province/city ids alongside matching free-text fields, and
 * an index. The validation and before-create/update hooks enforce several rules: an address has
 * either a type or a field name, manual text is not mixed with automatic region/province/city ids,
 * a nonzero index needs an owning record, and the type's occurrence limit holds. After create,
 * update and delete, when the owning record reads as a CONT contact, the hooks copy this address
 * into one of the contact's two address sets, recompute its hash and save it in the same
 * transaction. Static flags on INDI and CONT let each side skip the sync while the other is
 * handling it. The UIGetLista methods build id/name option lists for cascading pickers, GetSummary
 * builds a one-line display text, and TELNEREXPrepareByIdComune fills the id chain from a city id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.DDB.Queries;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    /// <summary>
    /// Each public field below maps to a column through its FieldBinding, and the column spelling
    /// can differ from the field name (IDSTATO_UID is stored as IDSTATO__UID); the UI list methods
    /// read theParentKeys under these column spellings.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-INDI")]
    [TableBinding("MDL_DDB_INDI", false, true, false)]
    public class INDI : BoundEntity
    {
        /// <summary>
        /// Address type. OnAfterValidate requires it exactly when CMPONOME_TXC is empty, it scopes
        /// the occurrence check and the index query, and its value decides which of the contact's
        /// two address sets the sync writes.
        /// </summary>
        [FieldBinding("IDTIND___UID", null, false, true, "Id Tipo Indirizzo")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("NN7376FD")]
        [ParentBinding(typeof(TIND))]
        public String IDTIND_UID;

        /// <summary>
        /// Owning record id. The hooks read it as a CONT id to decide whether to sync a contact;
        /// without it the index must stay zero and no occurrence check runs.
        /// </summary>
        [FieldBinding("IDRECORD_UID", null, false, false, "Id Record")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("MN9396DD")]
        [ParentBinding(typeof(Modules.SEC.Classes.RECO))]
        public String IDRECORD_UID;

        /// <summary>
        /// Country id. GetSummary reads its NAZI name when NAZIONE_NZE is empty, and the contact
        /// sync compares it with a fixed id to choose between id-based and text-based place names.
        /// </summary>
        [FieldBinding("IDNAZION_UID", null, true, true, "Id Nazione")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("LN1376FD")]
        [ParentBinding(typeof(NAZI))]
        public String IDNAZION_UID;

        /// <summary>
        /// Region id, one of the three automatic ids that OnAfterValidate rejects when any manual
        /// text field is also filled.
        /// </summary>
        [FieldBinding("IDREGION_UID", null, true, true, "Id Regione")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("LN3376FD")]
        [ParentBinding(typeof(REGI))]
        public String IDREGION_UID;

        /// <summary>
        /// City id; GetSummary and the sync read its COMU name only when no city text takes
        /// precedence.
        /// </summary>
        [FieldBinding("IDCOMUNE_UID", null, true, true, "Id Comune")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("LN5376FD")]
        [ParentBinding(typeof(COMU))]
        public String IDCOMUNE_UID;

        /// <summary>
        /// State id; it is not part of the manual-versus-automatic check, so it may coexist with
        /// manual text fields.
        /// </summary>
        [FieldBinding("IDSTATO__UID", null, true, true, "Id Stato")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("LN2376FD")]
        [ParentBinding(typeof(STAT))]
        public String IDSTATO_UID;

        /// <summary>
        /// Province id; the sync turns it into a name through PRVN when the country is the fixed
        /// one.
        /// </summary>
        [FieldBinding("IDPROVIN_UID", null, true, true, "Id Provincia")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("LN4376FD")]
        [ParentBinding(typeof(PRVN))]
        public String IDPROVIN_UID;

        /// <summary>
        /// Street text, copied as-is to the contact by the sync for the listed types and placed
        /// first in GetSummary.
        /// </summary>
        [FieldBinding("VIAPIAZZ_IND", null, true, true, "Via-Piazza")]
        [FieldRuleString("IND", false, null)]
        [PartNumber("MN3376FD")]
        public String VIAPIAZZ_IND;

        /// <summary>
        /// Postal code, copied unchanged to the contact's postal code field by the sync.
        /// </summary>
        [FieldBinding("CAP______CAP", null, true, true, "CAP")]
        [FieldRuleString("CAP", false, null)]
        [PartNumber("MN2376FD")]
        public String CAP_CAP;

        /// <summary>
        /// Manual province name; for a country other than the fixed one the sync uses it as the
        /// contact's province and then resolves it back to a province id by name.
        /// </summary>
        [FieldBinding("PROVINC__TXC", null, true, true, "Provincia")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("MN0376FD")]
        public String PROVINC_TXC;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("MN5376FD")]
        public String DESCRIZ_TXG;

        /// <summary>
        /// Manual city name; GetSummary prefers it over reading the COMU row from IDCOMUNE_UID.
        /// </summary>
        [FieldBinding("COMUNE___CIT", null, true, true, "Comune")]
        [FieldRuleString("CIT", false, null)]
        [PartNumber("MN1376FD")]
        public String COMUNE_CIT;

        /// <summary>
        /// Field name; OnAfterValidate requires an address to carry either this or a type,
        /// rejecting both-set and both-empty.
        /// </summary>
        [FieldBinding("CMPONOME_TXC", null, false, false, "Nome Campo")]
        [FieldRuleString(12, 12, null, false, null)]
        [PartNumber("MN0376GD")]
        public String CMPONOME_TXC;

        /// <summary>
        /// Manual country name; preferred by GetSummary, and by the sync for non-fixed countries,
        /// which falls back to a GETNAZIONEBYID lookup when it is empty.
        /// </summary>
        [FieldBinding("NAZIONE__NZE", null, true, true, "Nazione")]
        [FieldRuleString("NZE", false, null)]
        [PartNumber("LN8376FD")]
        public String NAZIONE_NZE;
        
        /// <summary>
        /// Manual region name; it only takes part in the manual-versus-automatic check, and the
        /// sync does not copy it.
        /// </summary>
        [FieldBinding("REGIONE__TXC", null, true, true, "Regione")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("LN9376FD")]
        public String REGIONE_TXC;

        /// <summary>
        /// Manual state name; like the region text it only counts toward the
        /// manual-versus-automatic check.
        /// </summary>
        [FieldBinding("STATO____NZE", null, true, true, "Stato")]
        [FieldRuleString("NZE", false, null)]
        [PartNumber("LN7376FD")]
        public String STATO_NZE;

        /// <summary>
        /// Address index. Zero acts as "unset": the before-create and before-update hooks replace
        /// it with GetLastIndexNumber's value, and a nonzero value is refused without an owning
        /// record.
        /// </summary>
        [FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("MN6376FD")]
        public Int64 INDICE_ING;

        // Dirty flags static
        public static bool ourINDIHandleCONT = false;
        
        /// <summary>
        /// Builds a display line of street, city and country joined by " - ", skipping parts that
        /// come out null. For example, street "Via Roma 1", no city text or id, and country text
        /// "Francia" gives "Via Roma 1 - Francia". The city uses COMUNE_CIT, else the COMU name
        /// when IDCOMUNE_UID is set. The country uses NAZIONE_NZE, else the NAZI row read by
        /// IDNAZION_UID. A failed read is thrown, caught, and returned as false.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Inizializzazione parametri di output
            theSummaryText = "";

            try
            {
                String nazioneText = null;
                if (NAZIONE_NZE != null)
                    nazioneText = NAZIONE_NZE;
                else
                {
                    NAZI nazione = new NAZI();
                    nazione.ID_RGD = IDNAZION_UID;
                    if (nazione.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                    nazioneText = nazione.NOME_TXG;
                }

                String comuneText = null;
                if (COMUNE_CIT != null)
                    comuneText = COMUNE_CIT;
                else if (IDCOMUNE_UID != null)
                {
                    COMU comune = new COMU();
                    comune.ID_RGD = IDCOMUNE_UID;
                    if (comune.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                    comuneText = comune.NOME_TXG;
                }

                String indirizzoText = null;
                if (VIAPIAZZ_IND != null)
                {
                    indirizzoText = VIAPIAZZ_IND;
                }

                if (indirizzoText != null)
                {
                    theSummaryText = theSummaryText + indirizzoText;
                }

                if (comuneText != null)
                {
                    // The separator is added only when something precedes it, so the summary never
                    // starts with " - ".
                    if (theSummaryText != "") theSummaryText = theSummaryText + " - " + comuneText;
                    else theSummaryText = theSummaryText + comuneText;
                }

                if (nazioneText != null)
                {
                    if (theSummaryText != "") theSummaryText = theSummaryText + " - " + nazioneText;
                    else theSummaryText = theSummaryText + nazioneText;
                }
                
                // Ritorno per successo
                theErrorMessage = null;
                return true;
            }
            catch (Exception exception)
            {
                // On failure the summary is reset to null rather than left partly built.
                theErrorMessage = new ErrorMessage(exception);
                theSummaryText = null;
                return false;
            }
        }
       
        /// <summary>
        /// Runs the address-level rules before the base validation. First, exactly one of
        /// CMPONOME_TXC and IDTIND_UID must be set. Second, manual text fields and automatic
        /// region, province or city ids may not be mixed. Each failure returns false with a user
        /// message and skips the base check.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (CMPONOME_TXC == null)
                {
                    if (IDTIND_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! L'indirizzo può essere creato solo selezionando il campo 'Tipo di Indirizzo'.");
                        return false;
                    }
                }
                else
                {
                    if (IDTIND_UID != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! L'indirizzo può essere creato selezionando il campo 'Tipo di Indirizzo' ma senza indicare il 'Nome Campo'.");
                        return false;
                    }
                }

                // Country and state ids are absent from the inner test, so only IDREGION_UID,
                // IDPROVIN_UID and IDCOMUNE_UID conflict with manual text. Example: COMUNE_CIT
                // plus IDCOMUNE_UID fails, while COMUNE_CIT with only IDNAZION_UID passes.
                if (NAZIONE_NZE != null || STATO_NZE != null || REGIONE_TXC != null || PROVINC_TXC != null || COMUNE_CIT != null)
                {
                    if (IDREGION_UID != null || IDPROVIN_UID != null || IDCOMUNE_UID != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! L'indirizzo può essere compilato solo tramite i campi automatici o in alternativa i campi manuali.");
                        return false;
                    }
                }

                // The base validation runs only once both local rules have passed.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Fills or checks the index, then enforces the type's occurrence limit, and only then runs
        /// the base create. A zero index is replaced by GetLastIndexNumber's value, which stays
        /// zero when there is no owning record. A nonzero index without an owning record is refused
        /// with a message.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (INDICE_ING == 0)
                {
                    Int64 lastindex;
                    if (GetLastIndexNumber(theSqlTransaction, out lastindex, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

                    INDICE_ING = lastindex;
                }
                else
                {
                    if (IDRECORD_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("L'indirizzo che non è associato ad alcuna entità non può avere Indice diverso da Zero");
                        return false;
                    }
                }

                // The occurrence check applies only to addresses owned by a record, since the
                // query counts per record and type.
                if(IDRECORD_UID != null)
                {
                    if (VerificaOccorrenzeTipoIndirizzo(theSqlTransaction, out theErrorMessage) == false)
                    {
                        // The detailed message from VerificaOccorrenzeTipoIndirizzo is replaced by
                        // this one, typed as a logical violation.
                        theErrorMessage = new ErrorMessage("E' stato superato il limite massimo di Indirizzi consentiti per il 'Tipo' selezionato", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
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
        /// After the row exists, pushes this address into the owning contact when IDRECORD_UID
        /// reads as a CONT row. A read that returns false counts as "no contact" and skips the
        /// sync. The sync is also skipped while CONT.ourCONTHandleINDI is true.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiornamento dell'hash del contatto se l'indirizzo è associato a un contatto
                bool contattoTrovato = false;

                if(IDRECORD_UID != null)
                {
                    // Read serves as an existence test here: its result only sets the flag, and
                    // the error message it leaves is overwritten later by the base call.
                    Modules.SEG.Classes.CONT cont = new Modules.SEG.Classes.CONT();
                    cont.ID_RGD = IDRECORD_UID;
                    if (cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        contattoTrovato = true;
                    }
                }

                if (contattoTrovato == true)
                {
                    if (Modules.SEG.Classes.CONT.ourCONTHandleINDI == false)
                    {
                        // Both flags are raised for the whole call, so CONT can tell that this
                        // change comes from the address side. They are cleared when the call
                        // ends, also when it throws.
                        Modules.SEG.Classes.CONT.ourINDIHandleCONT = true;
                        ourINDIHandleCONT = true;

                        try
                        {
                            // Passing false for theDelete copies this address's values into the
                            // contact instead of clearing the matching set.
                            if (VerificaEAggiornaIndirizzoContatto(theSqlTransaction, false, out theErrorMessage) == false)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                        finally
                        {
                            ourINDIHandleCONT = false;
                            Modules.SEG.Classes.CONT.ourINDIHandleCONT = false;
                        }
                    }

                }

                // The base hook runs only after the sync has succeeded or been skipped; a sync
                // failure throws and the catch returns false.
                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Applies the same index and occurrence rules as OnBeforeCreate, so an update that saves a
        /// zero index also receives GetLastIndexNumber's value.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (INDICE_ING == 0)
                {
                    Int64 lastindex;
                    if (GetLastIndexNumber(theSqlTransaction, out lastindex, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

                    INDICE_ING = lastindex;
                }
                else
                {
                    if (IDRECORD_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("L'indirizzo che non è associato ad alcuna entità non può avere Indice diverso da Zero");
                        return false;
                    }
                }

                if (IDRECORD_UID != null)
                {
                    if (VerificaOccorrenzeTipoIndirizzo(theSqlTransaction, out theErrorMessage) == false)
                    {
                        theErrorMessage = new ErrorMessage("E' stato superato il limite massimo di Indirizzi consentiti per il 'Tipo' selezionato", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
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
        /// Repeats the create-time sync after an update, using the same contact read and the same
        /// CONT.ourCONTHandleINDI guard. Here only INDI's own flag is raised around the sync call
        /// and then lowered.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiornamento dell'hash del contatto se l'indirizzo è associato a un contatto
                bool contattoTrovato = false;

                if (IDRECORD_UID != null)
                {
                    Modules.SEG.Classes.CONT cont = new Modules.SEG.Classes.CONT();
                    cont.ID_RGD = IDRECORD_UID;
                    if (cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        contattoTrovato = true;
                    }
                }

                if (contattoTrovato == true)
                {
                    if (Modules.SEG.Classes.CONT.ourCONTHandleINDI == false)
                    {
                        ourINDIHandleCONT = true;

                        if (VerificaEAggiornaIndirizzoContatto(theSqlTransaction, false, out theErrorMessage) == false)
                            throw new ErrorMessageException(theErrorMessage);

                        ourINDIHandleCONT = false;
                    }
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
              
        /// <summary>
        /// After the row is removed, clears the matching address set on the owning contact by
        /// calling the sync with theDelete true. The guard here is CONT.ourDeleteContatto, so no
        /// sync runs while that contact flag is raised.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiornamento dell'hash del contatto se l'indirizzo è associato a un contatto
                bool contattoTrovato = false;

                if (IDRECORD_UID != null)
                {
                    Modules.SEG.Classes.CONT cont = new Modules.SEG.Classes.CONT();
                    cont.ID_RGD = IDRECORD_UID;
                    if (cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        contattoTrovato = true;
                    }
                }

                if (contattoTrovato == true)
                {
                    if (Modules.SEG.Classes.CONT.ourDeleteContatto == false)
                    {
                        ourINDIHandleCONT = true;

                        if (VerificaEAggiornaIndirizzoContatto(theSqlTransaction, true, out theErrorMessage) == false)
                            throw new ErrorMessageException(theErrorMessage);

                        ourINDIHandleCONT = false;

                    }
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
       
        /// <summary>
        /// Builds the address-type choices for a picker. The role code comes from the current
        /// type's RIND row (reached through TIND.IDRIND_UID) when a type is set, and otherwise from
        /// theCustomData's text. With neither, the list is empty. theDefaultValue is left null on
        /// every path.
        /// </summary>
        public bool UIGetListaTipiIndirizzo(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaTipiIndirizzo, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Inizializzazione parametri di output
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiIndirizzo = new List<KeyValuePair<object, string>>();

                // Determinazione del ruolo sul quale filtrare
                String ruolo = null;
                if(IDTIND_UID != null)
                {
                    TIND tipo = new TIND();
                    tipo.ID_RGD = IDTIND_UID;
                    // These reads take no transaction, unlike the reads in the save hooks.
                    if (tipo.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

                    RIND ruolotipo = new RIND();
                    ruolotipo.ID_RGD = tipo.IDRIND_UID;
                    if (ruolotipo.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

                    ruolo = ruolotipo.CODICE_TXC;
                }
                else
                {
                    if (theCustomData != null)
                        ruolo = theCustomData.ToString();
                }

                bool selectType = false;
                if (ruolo != null)
                {
                    DataTable listaTipiIndirizzoTable = null;
                    // The role code goes in through INPUT_RUOLO, and each returned row is loaded
                    // into a TIND to take its id and name.
                    if (SqlServerDriver.ReadCustomTable(new LISTTIPIINDIRIZZOBYRUOLO() { INPUT_RUOLO = { Value = ruolo } }, out listaTipiIndirizzoTable, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in listaTipiIndirizzoTable.Rows)
                    {
                        TIND tipo = new TIND();
                        tipo.LoadFromDataRow(row);
                        theListaTipiIndirizzo.Add(new KeyValuePair<object, string>(tipo.ID_RGD, tipo.NOME_TXG));
                        // Ids are compared in lower case, so a stored id that differs only in
                        // letter case still counts as present.
                        if (IDTIND_UID != null && IDTIND_UID.ToLower() == tipo.ID_RGD.ToLower()) selectType = true;
                    }
                }

                // When the current type is not among the role's types, it is appended so the saved
                // value stays in the list; for example, role types A and B with current type C
                // give A, B, C.
                if (IDTIND_UID != null && selectType == false)
                {
                    TIND tipo = new TIND();
                    tipo.ID_RGD = IDTIND_UID;
                    if (tipo.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

                    theListaTipiIndirizzo.Add(new KeyValuePair<object, string>(tipo.ID_RGD, tipo.NOME_TXG));
                }

                // Ritorno per successo
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theListaTipiIndirizzo = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Lists every row returned by LISTNAZIONIATTIVE as a NAZI id and name pair, in the order
        /// the query returns them.
        /// </summary>
        public bool UIGetListaNazioni(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaNazioni, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaNazioni = new List<KeyValuePair<object, string>> ();

                DataTable listaNazioneTable;
                if (SqlServerDriver.ReadCustomTable(new LISTNAZIONIATTIVE(), out listaNazioneTable, out theErrorMessage) == false)
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow row in listaNazioneTable.Rows)
                {
                    NAZI nazione = new NAZI();
                    nazione.LoadFromDataRow(row);
                    theListaNazioni.Add(new KeyValuePair<object, string>(nazione.ID_RGD, nazione.NOME_TXG));
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theListaNazioni = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Lists the states of the country held in theParentKeys under "IDNAZION_UID". With no keys
        /// or no country it returns true with an empty list. The NAZI row is read first, so an id
        /// without a readable row ends in false.
        /// </summary>
        public bool UIGetListaStati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaStati, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaStati = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDNAZION_UID"] == null) return true;

                NAZI nazione = null;
                if(theParentKeys["IDNAZION_UID"] != null)
                { 
                    nazione = new NAZI();
                    nazione.ID_RGD = theParentKeys["IDNAZION_UID"].ToString();
                    if (nazione.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                }

                if (nazione != null)
                {
                    DataTable listaStatiTable = null;
                    if (SqlServerDriver.ReadCustomTable(new LISTSTATINAZIONE() { INPUT_ID_NAZIONE = { Value = nazione.ID_RGD } }, out listaStatiTable, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);
                

                    foreach (DataRow row in listaStatiTable.Rows)
                    {
                        STAT stato = new STAT();
                        stato.LoadFromDataRow(row);
                        theListaStati.Add(new KeyValuePair<object, string>(stato.ID_RGD, stato.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theListaStati = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same pattern one level down: regions of the state held under the column-style key
        /// "IDSTATO__UID", and an empty list when that key is missing.
        /// </summary>
        public bool UIGetListaRegioni(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaRegioni, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaRegioni = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDSTATO__UID"] == null) return true;

                STAT stato = null;
                if (theParentKeys["IDSTATO__UID"] != null)
                {
                    stato = new STAT();
                    stato.ID_RGD = theParentKeys["IDSTATO__UID"].ToString();
                    if (stato.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                }

                if (stato != null)
                {
                    DataTable listaRegioniTable = null;
                    if (SqlServerDriver.ReadCustomTable(new LISTREGIONISTATO() { INPUT_ID_STATO = { Value = stato.ID_RGD } }, out listaRegioniTable, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in listaRegioniTable.Rows)
                    {
                        REGI regione = new REGI();
                        regione.LoadFromDataRow(row);
                        theListaRegioni.Add(new KeyValuePair<object, string>(regione.ID_RGD, regione.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theListaRegioni = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Needs a state key. When a region key is also present, provinces come from that region;
        /// otherwise they come from the whole state. Both parent rows are read first, so an id in
        /// either key with no readable row makes the method return false.
        /// </summary>
        public bool UIGetListaProvince(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaProvince, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaProvince = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDSTATO__UID"] == null) return true;

                STAT stato = null;
                if (theParentKeys["IDSTATO__UID"] != null)
                {
                    stato = new STAT();
                    stato.ID_RGD = theParentKeys["IDSTATO__UID"].ToString();
                    if (stato.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                }

                REGI regione = null;
                if (theParentKeys["IDREGION_UID"] != null)
                {
                    regione = new REGI();
                    regione.ID_RGD = theParentKeys["IDREGION_UID"].ToString();
                    if (regione.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                }

                if (stato != null)
                {
                    if (regione != null)
                    {
                        DataTable listaProvinceTable = null;
                        if (SqlServerDriver.ReadCustomTable(new LISTPROVINCEREGIONE() { INPUT_ID_REGIONE = { Value = regione.ID_RGD } }, out listaProvinceTable, out theErrorMessage) == false)
                            throw new ErrorMessageException(theErrorMessage);

                        foreach (DataRow row in listaProvinceTable.Rows)
                        {
                            PRVN provincia = new PRVN();
                            provincia.LoadFromDataRow(row);
                            // A province without NOME_TXG is listed under CCMDENOM_TXG instead.
                            string name = provincia.NOME_TXG != null ? provincia.NOME_TXG : provincia.CCMDENOM_TXG;
                            theListaProvince.Add(new KeyValuePair<object, string>(provincia.ID_RGD, name));
                        }
                    }
                    else
                    {
                        DataTable listaProvinceTable = null;
                        if (SqlServerDriver.ReadCustomTable(new LISTPROVINCESTATO() { INPUT_ID_STATO = { Value = stato.ID_RGD } }, out listaProvinceTable, out theErrorMessage) == false)
                            throw new ErrorMessageException(theErrorMessage);

                        foreach (DataRow row in listaProvinceTable.Rows)
                        {
                            PRVN provincia = new PRVN();
                            provincia.LoadFromDataRow(row);
                            string name = provincia.NOME_TXG != null ? provincia.NOME_TXG : provincia.CCMDENOM_TXG;
                            theListaProvince.Add(new KeyValuePair<object, string>(provincia.ID_RGD, name));
                        }
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theListaProvince = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Lists the cities of the province held under "IDPROVIN_UID" after reading that province;
        /// the list is empty when the key is absent.
        /// </summary>
        public bool UIGetListaComuni(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaComuni, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaComuni = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDPROVIN_UID"] == null) return true;


                PRVN provincia = null;
                if (theParentKeys["IDPROVIN_UID"] != null)
                { 
                    provincia = new PRVN();
                    provincia.ID_RGD = theParentKeys["IDPROVIN_UID"].ToString();
                    if (provincia.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                }

                if (provincia != null)
                {
                    DataTable listaComuniTable = null;
                    if (SqlServerDriver.ReadCustomTable(new LISTCOMUNIPROVINCIA() { INPUT_ID_PROVINCIA = { Value = provincia.ID_RGD } }, out listaComuniTable, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in listaComuniTable.Rows)
                    {
                        COMU comune = new COMU();
                        comune.LoadFromDataRow(row);
                        theListaComuni.Add(new KeyValuePair<object, string>(comune.ID_RGD, comune.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theListaComuni = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Mirrors this address into the owning contact. It re-reads the CONT row and snapshots the
        /// contact's two address sets: street, postal code, city, country, and the province name
        /// resolved from its id. It then computes new values from this address, or leaves them null
        /// on delete. When the type belongs to one set and any value differs, it overwrites that
        /// set, recomputes the hash and saves with UpdateRaw in the caller's transaction.
        /// </summary>
        private bool VerificaEAggiornaIndirizzoContatto(SqlTransaction theSqlTransaction, bool theDelete, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Verifica se l'indirizzo è associato a un contatto
                Modules.SEG.Classes.CONT cont = null;
                Boolean contattoTrovato = false;
                if (IDRECORD_UID != null)
                {
                    cont = new Modules.SEG.Classes.CONT();
                    cont.ID_RGD = IDRECORD_UID;
                    if(cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        contattoTrovato = true;
                    }
                }

                

                // Se l'indirizzo è associato a un contatto
                if (contattoTrovato == true)
                {
                    // All later logic keys on the type id, so an address that carries only a field
                    // name never writes to the contact.
                    if(IDTIND_UID != null)
                    { 
                            // Determinazione se il contatto è cambiato in relazione agli indirizzi di residenza(1) e di domicilio(2)
                            String ownvianumer = cont.INDIR1_IND;
                            String ownpostal = cont.CAP1_CAP;
                            String owncity = cont.CITTA1_CIT;
                            String ownnation = cont.NAZIONE1_NZE;
                            String ownprovince = null;
                            // The contact stores province ids while the comparison uses names, so
                            // both stored provinces are turned into names first.
                            if (cont.PROV1_UID != null)
                            {
                                PRVN prv = new PRVN();
                                prv.ID_RGD = cont.PROV1_UID;
                                if (prv.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                                ownprovince = prv.NOME_TXG;
                            }
                      
                            String domvianumer = cont.INDIR2_IND;
                            String dompostal = cont.CAP2_CAP;
                            String domcity = cont.CITTA2_CIT;
                            String domnation = cont.NAZIONE2_NZE;
                            String domprovince = null;
                            if (cont.PROV2_UID != null)
                            {
                                PRVN prv = new PRVN();
                                prv.ID_RGD = cont.PROV2_UID;
                                if (prv.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                                domprovince = prv.NOME_TXG;
                            }

                            // In base al tipo di indirizzo: 1)residenza o 2)domicilio
                            String newvianumer = null;
                            String newpostal = null;
                            String newcity = null;
                            String newprovince = null;
                            String newnation = null;
                            // On delete the new values stay null, so the matching set is compared
                            // against nulls and cleared only if any of its parts is filled.
                            if (theDelete == false)
                            {
                                // Only these four type ids produce new values. Below, the first
                                // and third write the contact's first address set, and the second
                                // and fourth write its second set. Any other type leaves all
                                // values null and matches neither branch, so nothing is written.
                                if (IDTIND_UID.ToLower() == "52e01946-2551-40eb-974f-3810ec14d97d" ||
                                IDTIND_UID.ToLower() == "f6100c00-db70-4545-91a5-77990eb8ee5d" ||
                                IDTIND_UID.ToLower() == "41022a48-012a-4ce6-a083-d27a86fd0b25" ||
                                IDTIND_UID.ToLower() == "fa36f02d-3c29-4a41-b767-32cabac97c8b")
                                {  
                                    newvianumer = VIAPIAZZ_IND;
                                    newpostal = CAP_CAP;
                                    // Se il paese è Italia, allora bisogna ottenere le informazioni dal comune secondo i campi automatici; in alternativa, se il paese non è italia vanno presi dai campi manuali
                                    if (IDNAZION_UID.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1")
                                    {
                                        // For the fixed country id, the country text is this
                                        // literal and the province and city names come from the
                                        // PRVN and COMU rows; a null IDPROVIN_UID or IDCOMUNE_UID
                                        // keeps that part null.
                                        newnation = "Italia";
                                        if (IDPROVIN_UID != null)
                                        {
                                            PRVN prv = new PRVN();
                                            prv.ID_RGD = IDPROVIN_UID;
                                            if (prv.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                                            newprovince = prv.NOME_TXG;
                                        }

                                        if (IDCOMUNE_UID != null)
                                        {
                                            COMU com = new COMU();
                                            com.ID_RGD = IDCOMUNE_UID;
                                            if (com.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                                            newcity = com.NOME_TXG;
                                        }
                                    }
                                    else
                                    {
                                        // For any other country the manual text fields are used.
                                        // The country name falls back to GETNAZIONEBYID only when
                                        // that query returns exactly one row, and otherwise stays
                                        // null.
                                        newprovince = PROVINC_TXC;
                                        newcity = COMUNE_CIT;
                                        newnation = NAZIONE_NZE;
                                        if (newnation == null && IDNAZION_UID != null)
                                        {
                                            DataTable nazioneTable = null;
                                            if (SqlServerDriver.ReadCustomTable(new GETNAZIONEBYID() { INPUT_ID_NAZIONE = { Value = IDNAZION_UID } }, theSqlTransaction, out nazioneTable, out theErrorMessage) == false)
                                                throw new ErrorMessageException(theErrorMessage);
                                            if (nazioneTable.Rows.Count == 1)
                                            {
                                                newnation = nazioneTable.Rows[0]["NOME_____TXG"].ToString();
                                            }
                                        }
                                    }
                                }
                            }

                            // Aggiornamento del contatto a secondo di quale indirizzo si sta prendendo in carico e se la porzione al quale si fa riferimento è associata al contatto
                            if (IDTIND_UID.ToLower() == "52e01946-2551-40eb-974f-3810ec14d97d" || IDTIND_UID.ToLower() == "41022a48-012a-4ce6-a083-d27a86fd0b25")
                            {
                                // Aggiornamento dell'indirizzo di residenza del contatto
                                if ((newnation != ownnation || newprovince != ownprovince || newcity != owncity || newpostal != ownpostal || newvianumer != ownvianumer)
                                    && (IDTIND_UID.ToLower() == "52e01946-2551-40eb-974f-3810ec14d97d" || IDTIND_UID.ToLower() == "41022a48-012a-4ce6-a083-d27a86fd0b25")
                                    )
                                {
                                    // Strings compare by value here, so a single changed part (say
                                    // a new postal code with the same street) rewrites all five
                                    // parts of the first set.
                                    cont.INDIR1_IND = newvianumer;
                                    cont.CAP1_CAP = newpostal;
                                    cont.CITTA1_CIT = newcity;
                                    cont.NAZIONE1_NZE = newnation;
                                    // The province id is cleared first and restored only when
                                    // GETPROVINCIABYNOME finds exactly one province with that
                                    // name. No match or several matches leave it null, and on
                                    // delete it stays null.
                                    cont.PROV1_UID = null;
                                    if (theDelete == false) {
                                        if (newprovince != null)
                                        {
                                            DataTable provinciaTable = null;
                                            if (SqlServerDriver.ReadCustomTable(new GETPROVINCIABYNOME() { INPUT_NOME_PROVINCIA = { Value = newprovince } }, theSqlTransaction, out provinciaTable, out theErrorMessage) == false)
                                                throw new ErrorMessageException(theErrorMessage);
                                            if (provinciaTable.Rows.Count == 1)
                                            {
                                                cont.PROV1_UID = provinciaTable.Rows[0]["ID_______RGD"].ToString();
                                            }
                                        }
                                    }

                                    // The hash is taken after the new address values are set and
                                    // stored before UpdateRaw, so a single save writes both.
                                    String contattoHash = null;
                                    if (cont.GetHashContatto(out contattoHash, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                                    cont.HASH_TXG = contattoHash;

                                    // Any UpdateResult other than Success throws; the catch turns
                                    // that into false, and the calling hook then fails as well.
                                    if (cont.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                            else
                            {
                                // Second-set branch: the same steps as the first set, writing
                                // INDIR2_IND, CAP2_CAP, CITTA2_CIT, NAZIONE2_NZE and PROV2_UID.
                                if (IDTIND_UID.ToLower() == "f6100c00-db70-4545-91a5-77990eb8ee5d" || IDTIND_UID.ToLower() == "fa36f02d-3c29-4a41-b767-32cabac97c8b")
                                {
                                    // Aggiornamento dell'indirizzo di domicilio del contatto
                                    if ((newnation != domnation || newprovince != domprovince || newcity != domcity || newpostal != dompostal || newvianumer != domvianumer) )
                                    {
                                        if (IDTIND_UID.ToLower() == "f6100c00-db70-4545-91a5-77990eb8ee5d" || IDTIND_UID.ToLower() == "fa36f02d-3c29-4a41-b767-32cabac97c8b")
                                        {
                                            cont.INDIR2_IND = newvianumer;
                                            cont.CAP2_CAP = newpostal;
                                            cont.CITTA2_CIT = newcity;
                                            cont.NAZIONE2_NZE = newnation;
                                            // As in the first set, PROV2_UID survives only a
                                            // single-match name lookup and stays null on delete.
                                            cont.PROV2_UID = null;
                                            if (theDelete == false) {
                                                if (newprovince != null)
                                                {
                                                    DataTable provinciaTable = null;
                                                    if (SqlServerDriver.ReadCustomTable(new GETPROVINCIABYNOME() { INPUT_NOME_PROVINCIA = { Value = newprovince } }, theSqlTransaction, out provinciaTable, out theErrorMessage) == false)
                                                        throw new ErrorMessageException(theErrorMessage);
                                                    if (provinciaTable.Rows.Count == 1)
                                                    {
                                                        cont.PROV2_UID = provinciaTable.Rows[0]["ID_______RGD"].ToString();
                                                    }
                                                }
                                            }
                                            String contattoHash = null;
                                            if (cont.GetHashContatto(out contattoHash, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                                            cont.HASH_TXG = contattoHash;

                                            if (cont.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                                        }
                                    }
                                }
                            }
                    }

                }
             
                // Ritorno per successo
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Checks the type's occurrence limit for the owning record. It counts the rows
        /// VERIFICAOCCORRENZETIPOINDIRIZZ returns for this type and record, adds one when
        /// RequireCreate() is true, and fails when the total exceeds MAXOCCUR_ING. Example: limit 2
        /// with two existing rows gives 3 on create and fails; one existing row gives 2 and passes.
        /// Without a type there is no check.
        /// </summary>
        private bool VerificaOccorrenzeTipoIndirizzo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDTIND_UID != null)
                {
                    TIND theTipoIndirizzo = new TIND();
                    theTipoIndirizzo.ID_RGD = IDTIND_UID;

                    // The TIND read supplies MAXOCCUR_ING; a type id without a readable row throws
                    // and comes back as false.
                    if (theTipoIndirizzo.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

                    DataTable occorrenzeTable = null;
                    if (SqlServerDriver.ReadCustomTable(new VERIFICAOCCORRENZETIPOINDIRIZZ() { INPUT_ID_TIPO_INDIRIZZO = { Value = theTipoIndirizzo.ID_RGD }, INPUT_ID_RECORD = { Value = IDRECORD_UID } }, theSqlTransaction, out occorrenzeTable, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    Int64 total = occorrenzeTable.Rows.Count;
                    if (this.RequireCreate()) total++;

                    if (total > theTipoIndirizzo.MAXOCCUR_ING)
                    {
                        theErrorMessage = new ErrorMessage("Numero di occorrenze massimo superato per il Tipo di Indirizzo");
                        return false;
                    }
                }
              
                // Ritorno per successo
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Returns the first cell of the first row of GETLASTINDEXINDIRIZZO for this record and
        /// type, cast to Int64. With no owning record it returns 0 without querying. The hooks
        /// store the value directly in INDICE_ING, so whatever number the query yields becomes the
        /// index.
        /// </summary>
        public bool GetLastIndexNumber(SqlTransaction theSqlTransaction, out Int64 theLastIndexNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theLastIndexNumber = 0;
               
                if (IDRECORD_UID != null)
                {
                    DataTable indirizziTable = null;
                    if (SqlServerDriver.ReadCustomTable(new GETLASTINDEXINDIRIZZO() { INPUT_ID_RECORD = { Value = IDRECORD_UID }, INPUT_ID_TIPO = { Value = IDTIND_UID } }, theSqlTransaction, out indirizziTable, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    // The cast needs the cell to hold an Int64; an empty result or another cell
                    // type throws and comes back as false with the index at 0.
                    theLastIndexNumber = (Int64)indirizziTable.Rows[0][0];
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theLastIndexNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Fills the city, province, region, state and country ids from GETRIFERIMENTICOMUNE for
        /// the given city id, inside the caller's transaction. Fields change only when the query
        /// returns exactly one row; zero or several rows leave them untouched and still return
        /// true. Nothing is saved here.
        /// </summary>
        public bool TELNEREXPrepareByIdComune(SqlTransaction theSqlTransaction, String theComuneId, out ErrorMessage theErrorMessage)
        {
            try 
            { 
                theErrorMessage = null;

                DataTable riferimentiTable = null;
                if (SqlServerDriver.ReadCustomTable(new GETRIFERIMENTICOMUNE() { INPUT_IDCOMUNE = { Value = theComuneId } }, theSqlTransaction, out riferimentiTable, out theErrorMessage) == false)
                    throw new ErrorMessageException(theErrorMessage);
                if (riferimentiTable.Rows.Count == 1)
                {
                    // The city id is taken from the argument rather than from the query, and the
                    // other four ids come from the single matching row.
                    this.IDCOMUNE_UID = theComuneId;
                    this.IDPROVIN_UID = riferimentiTable.Rows[0]["IDPROVINCIA"].ToString();
                    this.IDREGION_UID = riferimentiTable.Rows[0]["IDREGIONE"].ToString();
                    this.IDSTATO_UID = riferimentiTable.Rows[0]["IDSTATO"].ToString();
                    this.IDNAZION_UID = riferimentiTable.Rows[0]["IDNAZIONE"].ToString();
                }
        
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }       
        }
    }

}
