/*
 * Imports one spreadsheet row, already loaded into a DataRow, as a person ("P") or company ("A")
 * contact, and reads the main e-mail addresses stored for a contact. ImportaContattiDaFileExcel
 * cleans each cell with LeggiStringaExcel and gathers the numbered group, contact and address
 * columns into sorted lists. It then validates the row and runs VerificaDuplicati before it opens
 * any transaction. Inside one transaction it creates the main record and, for a person, a linked
 * workplace company with its RAPP relation, then the CNGR, CNTT and INDI rows that hang off the
 * main record. Both methods either join the caller's transaction or open, commit and roll back
 * their own, and they report failure through an ErrorMessage and a false return.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.DDB.Queries;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    public partial class CONT : BoundEntity
    {
        /// <summary>
        /// Returns true both when the row is stored and when it is skipped; a skip is signalled by
        /// a non-null theMessaggioRigaSaltata. It returns false only when an exception reaches the
        /// outer catch, and theErrorMessage then holds that exception. theScartaOmonimi decides
        /// whether a row that the duplicate check flags is skipped or imported anyway.
        /// </summary>
        public static bool ImportaContattiDaFileExcel(SqlTransaction theSqlTransaction, DataRow theDataRow, bool theScartaOmonimi, out string theMessaggioRigaSaltata, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Both out parameters are set first, so every early return below leaves them
                // defined; the skip paths then fill only theMessaggioRigaSaltata.
                theErrorMessage = null;
                theMessaggioRigaSaltata = null;

                #region Prendo i campi fondamentali dalla riga del file Excel (richiamato da metodo chiamante)

                // Each of these stays null when its column is absent from the table or when
                // LeggiStringaExcel reduces the cell to nothing, so later checks only need to test
                // for null or "".
                string varTipo = null;
                string varNome = null;
                string varCognome = null;
                string varTitolo = null;
                string varPostoLavorDesc = null;
                string varPostoLavoroCittà = null;
                string varDenominazione = null;
                string varCittàRiferimento = null;
                string varRea = null;
                string varSigla = null;
                string varCf = null;
                string varPiva = null;
                string varCodice = null;
                string varNote = null;

                // Keys are full column names such as "GRUPPO_CODICE_2", and values are the cleaned
                // cell codes. A SortedList with the default comparer orders string keys, so
                // "GRUPPO_CODICE_10" is processed before "GRUPPO_CODICE_2".
                SortedList DictGruppi = new SortedList();
                SortedList DictContatti = new SortedList();
                SortedList DictIndirizzi = new SortedList();


                // Reading by Ordinal gets the same cell as reading by name. A DBNull cell's
                // ToString gives "", which LeggiStringaExcel turns into null.
                if (theDataRow.Table.Columns.Contains("TIPO")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["TIPO"].Ordinal].ToString(), out varTipo); }
                if (theDataRow.Table.Columns.Contains("NOME")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["NOME"].Ordinal].ToString(), out varNome); }
                if (theDataRow.Table.Columns.Contains("COGNOME")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["COGNOME"].Ordinal].ToString(), out varCognome); }
                if (theDataRow.Table.Columns.Contains("TITOLO")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["TITOLO"].Ordinal].ToString(), out varTitolo); }
                if (theDataRow.Table.Columns.Contains("POSTOLAVORO")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["POSTOLAVORO"].Ordinal].ToString(), out varPostoLavorDesc); }
                if (theDataRow.Table.Columns.Contains("POSTOLAVOROCITTA")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["POSTOLAVOROCITTA"].Ordinal].ToString(), out varPostoLavoroCittà); }
                if (theDataRow.Table.Columns.Contains("DENOMINAZIONE")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["DENOMINAZIONE"].Ordinal].ToString(), out varDenominazione); }
                if (theDataRow.Table.Columns.Contains("COMUNERIFERIMENTO")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["COMUNERIFERIMENTO"].Ordinal].ToString(), out varCittàRiferimento); }
                if (theDataRow.Table.Columns.Contains("REA")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["REA"].Ordinal].ToString(), out varRea); }
                if (theDataRow.Table.Columns.Contains("SIGLA")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["SIGLA"].Ordinal].ToString(), out varSigla); }
                if (theDataRow.Table.Columns.Contains("CF")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["CF"].Ordinal].ToString(), out varCf); }
                if (theDataRow.Table.Columns.Contains("PIVA")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["PIVA"].Ordinal].ToString(), out varPiva); }
                if (theDataRow.Table.Columns.Contains("CODICE")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["CODICE"].Ordinal].ToString(), out varCodice); }
                if (theDataRow.Table.Columns.Contains("NOTE")) { LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["NOTE"].Ordinal].ToString(), out varNote); }


                #region Leggo i dati di ulteriori colonne presenti nella riga del file Excel per gestione delle tabelle gruppi, contatti e indirizzi

                // Every column is scanned once, and the three case-sensitive prefixes decide which
                // list a column goes to. Columns matching none of them, including the
                // CONTATTO_VALORE_ and INDIRIZZO_*_ detail columns, are read later by their
                // numeric suffix.
                foreach (DataColumn theDC in theDataRow.Table.Columns)
                {
                    //Aggiungo eventuali colonne che sto processando per il loro mapping con Tabelle Database
                    if (theDC.ColumnName.StartsWith("GRUPPO_CODICE_"))
                    {
                        string varValoreColonna = null;
                        LeggiStringaExcel(theDataRow[theDataRow.Table.Columns[theDC.ColumnName].Ordinal].ToString(), out varValoreColonna);

                        // Blank cells never enter the lists, so each stored value is a non-empty
                        // code.
                        if (varValoreColonna != null)
                        {
                            // Column names in one DataTable are unique, so the key is added at
                            // most once.
                            if (!DictGruppi.ContainsKey(theDC.ColumnName))
                            {
                                DictGruppi.Add(theDC.ColumnName, varValoreColonna);
                            }
                        }
                    }
                    else if (theDC.ColumnName.StartsWith("CONTATTO_CODICE_"))
                    {
                        string varValoreColonna = null;
                        LeggiStringaExcel(theDataRow[theDataRow.Table.Columns[theDC.ColumnName].Ordinal].ToString(), out varValoreColonna);

                        if (varValoreColonna != null)
                        {
                            if (!DictContatti.ContainsKey(theDC.ColumnName))
                            {
                                DictContatti.Add(theDC.ColumnName, varValoreColonna);
                            }
                        }
                    }
                    else if (theDC.ColumnName.StartsWith("INDIRIZZO_TIPO_"))
                    {
                        string varValoreColonna = null;
                        LeggiStringaExcel(theDataRow[theDataRow.Table.Columns[theDC.ColumnName].Ordinal].ToString(), out varValoreColonna);

                        if (varValoreColonna != null)
                        {
                            if (!DictIndirizzi.ContainsKey(theDC.ColumnName))
                            {
                                DictIndirizzi.Add(theDC.ColumnName, varValoreColonna);
                            }
                        }
                    }
                }

                #endregion Leggo i dati di ulteriori colonne presenti nella riga del file Excel per gestione delle tabelle gruppi, contatti e indirizzi

                #endregion Prendo i campi fondamentali dalla riga del file Excel


                // Set only for a person row whose workplace matched exactly one existing company;
                // otherwise it stays null.
                string varIdContattoPrincipaleAzienda = null;  //Qualche tipologia contatto ha un'azienda principale associata ed eventuali persone legate/appartenenti ad essa

                #region Process Dati Principali Tabella Contatti

                //Controllo la Correttezza Dati per eventuale Scarto del Record
                if (varTipo == null || varTipo == "")
                {
                    theMessaggioRigaSaltata = "Nessun dato riferito alla Tipologia di Contatto";
                    return true;
                }
                // The comparison is exact and case-sensitive, so a cell holding "a" or "Persona"
                // is skipped with this message.
                if (varTipo != "A" && varTipo != "P")
                {
                    theMessaggioRigaSaltata = "Tipologia di Contatto non riferibile ad una Persona Fisica né a Persona Giuridica";
                    return true;
                }

                // A person needs both names; a row with NOME "Mario" and an empty COGNOME is
                // skipped.
                if (varTipo == "P")
                {
                    if ((varNome == null || varNome == "") || (varCognome == null || varCognome == ""))
                    {
                        theMessaggioRigaSaltata = "Nessun dato riferito a Nome e Cognome della Persona";
                        return true;
                    }
                }
                else if (varTipo == "A")
                {
                    // A company needs only DENOMINAZIONE; every other company field may be empty.
                    if (varDenominazione == null || varDenominazione == "")
                    {
                        theMessaggioRigaSaltata = "Nessun dato riferito alla Denominazione dell'Azienda";
                        return true;
                    }
                }




                //Controllo Duplicati tramite metodo verifica già ereditato di questa classe per evitare di inserire contatti omonimi
                if (varTipo == "P")
                {
                    // This object is only a search probe for VerificaDuplicati and is never saved.
                    CONT thePersona = new CONT();
                    thePersona.TIPO_TXC = "P";
                    thePersona.PERSCOGN_COG = varCognome;
                    thePersona.PERSNOME_NOM = varNome;
                    thePersona.IVAPART_IVA = varPiva != null ? varPiva : null;
                    thePersona.CODFISC_CFS = varCf != null ? varCf : null;
                    thePersona.CODCLIEN_TXG = varCodice != null ? varCodice : null;

                    //NOTA IMPORTANTE : se la Persona ha Codice Fiscale, Partita IVA o Codice Cliente, la ricerca duplicati viene eseguita 
                    //cercando Omonimi PER COGNOME+NOME **E** l'elemento (**UNO solo tra**) Partita Iva, Codice Fiscale, O Codice Cliente! 
                    //Controllo anche il campile TIPO che abbia uguale tipologia persona ('P')
                    List<string> lstIdMultipli_thePersona;
                    // A false result means the check itself failed; the throw lands in the outer
                    // catch, which returns false.
                    if (!thePersona.VerificaDuplicati(out lstIdMultipli_thePersona, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // After a successful check, a non-null theErrorMessage is taken as the
                    // duplicate report and used as the skip text. With theScartaOmonimi false the
                    // row goes on and is imported.
                    if (theErrorMessage != null & theScartaOmonimi == true)
                    {
                        theMessaggioRigaSaltata = theErrorMessage.Message;
                        return true;
                    }

                    //Controllo se Persona ha Impiego Associato che comporta Creazione Anagrafica Azienda (ma prima di metterlo per fare un bel controllo se azienda già presente, e se ha già presente tutti i dettagli azienda (città etc))
                    //ed eventualmente miglioro i dati di quella se ho più dettagli ora
                    if (varPostoLavorDesc != null && varPostoLavorDesc != "")
                    {
                        // This is another unsaved probe, used only to collect the ids of matching
                        // companies.
                        CONT theAzienda2 = new CONT();
                        theAzienda2.TIPO_TXC = "A";
                        theAzienda2.AZNDNOME_DNM = varPostoLavorDesc;
                        theAzienda2.AZCOMUNE_CIT = varPostoLavoroCittà != null ? varPostoLavoroCittà : null;
                        theAzienda2.REA_REA = null;  //Rea sarà per forza di cose null perchè è un dato che riguarda solo le aziende!
                        theAzienda2.IVAPART_IVA = null;   //PIVA e/o CF sarà per forza di cose null perchè è un dato che riguarda più direttamente le aziende!
                        theAzienda2.CODFISC_CFS = null;
                        theAzienda2.CODCLIEN_TXG = null;  //Idem per Codice Cliente
                        List<string> lstIdMultipli_theAzienda2;
                        if (!theAzienda2.VerificaDuplicati(out lstIdMultipli_theAzienda2, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // Only a single match is reused. With zero or, for example, two matches,
                        // varIdContattoPrincipaleAzienda stays null and a new company is created
                        // inside the transaction.
                        if (lstIdMultipli_theAzienda2 != null)
                        {
                            //Se ho un solo record di azienda, allora non c'è problema e uso l'ID per l'inserimento Azienda
                            if (lstIdMultipli_theAzienda2.Count == 1)
                            {
                                varIdContattoPrincipaleAzienda = lstIdMultipli_theAzienda2[0].ToString();
                            }
                        }
                    }


                }
                else if (varTipo == "A")
                {
                    // This is an unsaved probe carrying the row's company fields for the duplicate
                    // search.
                    CONT theAzienda = new CONT();
                    theAzienda.TIPO_TXC = "A";
                    theAzienda.AZNDNOME_DNM = varDenominazione;
                    theAzienda.AZCOMUNE_CIT = varCittàRiferimento != null ? varCittàRiferimento : null;
                    theAzienda.REA_REA = varRea != null ? varRea : null;
                    theAzienda.IVAPART_IVA = varPiva != null ? varPiva : null;
                    theAzienda.CODFISC_CFS = varCf != null ? varCf : null;
                    theAzienda.CODCLIEN_TXG = varCodice != null ? varCodice : null;   

                    //NOTA IMPORTANTE : se l'Azienda ha Codice Fiscale o Partita IVA, la ricerca duplicati viene eseguita cercando 
                    //l'elemento (**UNO solo tra**) Partita Iva o Codice Fiscale per evitare falsi positivi dovuti a comuni scritte allo stesso modo!
                    //Controllo anche il campile TIPO che abbia uguale tipologia ('A')
                    List<string> lstIdMultipli_theAzienda;
                    if (!theAzienda.VerificaDuplicati(out lstIdMultipli_theAzienda, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // This uses the same skip rule as the person branch: a non-null message after
                    // a successful check, together with theScartaOmonimi, skips the row.
                    if (theErrorMessage != null)
                    {
                        if (theScartaOmonimi == true && theErrorMessage != null && varTipo == "A")
                        {
                            theMessaggioRigaSaltata = theErrorMessage.Message;
                            return true;
                        }
                    }

                }

                #endregion Process Dati Principali Tabella Contatti





                // When the caller passes a transaction, all writes join it, and commit or rollback
                // is left to the caller. With null, this method owns the transaction it opens.
                SqlTransaction myTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    myTransaction = SqlServerDriver.GetTransaction();
                }


                //Se sono tutti i dati sono corretti procedo nella registrazione dei dati del contatto
                try
                {
                    // theCONT holds the person and theCONTAzienda holds either the main company or
                    // the person's workplace. The later ternaries on varTipo pick the main record
                    // from these two.
                    CONT theCONT = null;
                    CONT theCONTAzienda = null;


                    if (varTipo == "P")
                    {
                        //Contatto Principale PERSONA
                        theCONT = new CONT();
                        theCONT.ID_RGD = null;  //Si aspetta un GUID!
                        theCONT.TIPO_TXC = "P";
                        theCONT.PERSCOGN_COG = varCognome;
                        theCONT.PERSNOME_NOM = varNome;
                        // Optional text fields are stored as null when empty.
                        theCONT.PERSTITL_TXG = (varTitolo == null || varTitolo == "") ? null : varTitolo;
                        theCONT.IVAPART_IVA = (varPiva == null || varPiva == "") ? null : varPiva;
                        theCONT.CODFISC_CFS = (varCf == null || varCf == "") ? null : varCf;
                        theCONT.CODCLIEN_TXG = (varCodice == null || varCodice == "") ? null : varCodice;
                        theCONT.NOTE_NOT = (varNote == null || varNote == "") ? null : varNote;

                        // Any result other than Success is turned into an exception, so the catch
                        // below rolls back an owned transaction.
                        if (theCONT.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        //Contatto Secondario come Azienda legata alla Persona
                        if (varIdContattoPrincipaleAzienda != null)
                        {
                            //Se Azienda già esistente
                            theCONTAzienda = new CONT();
                            // The existing company is only read, to get its ID_RGD for the RAPP
                            // relation; none of its fields is changed by the import.
                            theCONTAzienda.ID_RGD = varIdContattoPrincipaleAzienda;
                            if (!theCONTAzienda.Read(myTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        else if (varPostoLavorDesc != null && varPostoLavorDesc != "")
                        {
                            //Occorre aprire un nuovo contatto di Tipo Azienda
                            theCONTAzienda = new CONT();
                            // The new workplace company takes its name and city from POSTOLAVORO
                            // and POSTOLAVOROCITTA.
                            theCONTAzienda.ID_RGD = null;  //Si aspetta un GUID!
                            theCONTAzienda.TIPO_TXC = "A";
                            theCONTAzienda.AZNDNOME_DNM = varPostoLavorDesc;
                            theCONTAzienda.AZCOMUNE_CIT = (varPostoLavoroCittà == null || varPostoLavoroCittà == "") ? null : varPostoLavoroCittà;
                            theCONTAzienda.REA_REA = (varRea == null || varRea == "") ? null : varRea;
                            theCONTAzienda.IVAPART_IVA = null;   //Idem come sopra
                            theCONTAzienda.CODFISC_CFS = null;

                            if (theCONTAzienda.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }


                        //Se ho registrato anche un contatto azienda associato alla persona fisica, aggiungo la 
                        //relativa relazione di tipo RAPP
                        if (theCONTAzienda != null)
                        {
                            // The relation uses theCONT.ID_RGD after Create, so it relies on
                            // Create having filled the id of the new person.
                            RAPP theRAPP = new RAPP();
                            theRAPP.ID_RGD = null;
                            theRAPP.IDPRIVAT_UID = theCONT.ID_RGD;
                            theRAPP.IDAZIEND_UID = theCONTAzienda.ID_RGD;
                            if (theRAPP.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }

                    }
                    else if (varTipo == "A")
                    {
                        //Contatto Principale AZIENDA
                        theCONTAzienda = new CONT();
                        // ID_RGD starts null here, as in the person branch, and the record is
                        // created with the row's own company fields.
                        theCONTAzienda.ID_RGD = null;  //Si aspetta un GUID!
                        theCONTAzienda.TIPO_TXC = "A";
                        theCONTAzienda.AZNDNOME_DNM = varDenominazione;
                        theCONTAzienda.AZCOMUNE_CIT = (varCittàRiferimento == null || varCittàRiferimento == "") ? null : varCittàRiferimento;
                        theCONTAzienda.REA_REA = (varRea == null || varRea == "") ? null : varRea;
                        theCONTAzienda.IVAPART_IVA = (varPiva == null || varPiva == "") ? null : varPiva;
                        theCONTAzienda.CODFISC_CFS = (varCf == null || varCf == "") ? null : varCf;

                        theCONTAzienda.CODCLIEN_TXG = (varCodice == null || varCodice == "") ? null : varCodice;
                        // For a company row, the client code column is copied into the new
                        // record.
                        if (theCONTAzienda.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }


                    #region Process Tabella Gruppi

                    //Ora provvedo a registrare (a seconda che la colonna covri un gruppo relativo a persona fisica o azienda) il record nella tabella
                    //di accopiamento Contatti<->Gruppi
                    foreach (DictionaryEntry KVP in DictGruppi)
                    {
                        string theKey = KVP.Key.ToString();  //Colonna riferita al gruppo, non mi interessa
                        string theValue = KVP.Value.ToString();  //Valore codice presente nel campo specifico DataRow del file Excel

                        // Values in DictGruppi are already non-empty, so every collected group
                        // column reaches this block.
                        if (theValue != null && theValue != "")
                        {
                            //Prendo l'ID del Gruppo tramite metodo della tabella dei gruppi
                            string theIdGruppo = null;
                            // The group is looked up by its code from the cell. A null theIdGruppo
                            // with a true return means no such group exists, and it is then
                            // created below.
                            if (!GRUP.VerificaGruppoByCodice(myTransaction, theValue, out theIdGruppo, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // The link always points to the main record of the row; for a person
                            // the workplace company gets no group link.
                            CNGR theRec = new CNGR();
                            theRec.ID_RGD = null;  //Si aspetta un GUID!  
                            theRec.CONTID_UID = (varTipo == "P" ? theCONT.ID_RGD : theCONTAzienda.ID_RGD);
                            if (theIdGruppo == null)
                            {
                                //E' il caso in cui va creato anche il Gruppo su tabella gruppi principale
                                GRUP theNuovoGruppo = new GRUP();
                                theNuovoGruppo.ID_RGD = null;  //Si aspetta un GUID!  
                                // A group created during import uses the cell value as both its
                                // code and its name.
                                theNuovoGruppo.CODICE_TXC = theValue;
                                theNuovoGruppo.NOME_TXG = theValue;
                                theNuovoGruppo.IDINFO_UID = null;
                                theNuovoGruppo.IDGRUPFH_UID = null;

                                if (theNuovoGruppo.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                // This reads the id of the group just created, which assumes
                                // Create has filled ID_RGD.
                                theRec.GRUPID_UID = theNuovoGruppo.ID_RGD;
                            }
                            else
                            {
                                theRec.GRUPID_UID = theIdGruppo;
                            }

                            // A failure here rolls back the new group as well, when the
                            // transaction is owned.
                            if (theRec.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }

                    }

                    #endregion Process Tabella Gruppi


                    #region Process Tabella Dettagli Contatti

                    //Ora provvedo a registrare (a seconda che la colonna covri un canale di comunicazione di persona fisica o azienda) il record di Dettaglio Contatto
                    foreach (DictionaryEntry KVP in DictContatti)
                    {
                        string theKey = KVP.Key.ToString();  //Colonna riferita al tipo contatto
                        string theValue = KVP.Value.ToString();  //Valore codice presente nel campo specifico DataRow del file Excel

                        if (theValue != null && theValue != "")
                        {
                            string theValCnt;
                            // Splitting "CONTATTO_CODICE_3" on '_' gives "CONTATTO", "CODICE" and
                            // "3".
                            string[] Spl = theKey.Split('_');

                            // The third piece is the number that pairs this code column with its
                            // value column; here "3" selects CONTATTO_VALORE_3.
                            string theCnt = Spl[2].ToString();

                            string theIdTipoC;

                            //Prendo il valore del Contatto specifico, cioè la colonna "VALORE" specifica del TIPO CONTATTO, salvata in Excel come CONTATTO_VALORE_<<N>>
                            if (theDataRow.Table.Columns.Contains("CONTATTO_VALORE_" + theCnt))
                            {
                                // The value column goes through the same cleaning as every other
                                // cell, so a value the numeric check accepts loses its dots.
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["CONTATTO_VALORE_" + theCnt].Ordinal].ToString(), out theValCnt);
                            }
                            else
                            {
                                // A code column without a matching value column yields no detail
                                // record.
                                theValCnt = null;
                            }

                            // A detail is written only when both the type code and its value are
                            // present.
                            if (theValCnt != null && theValCnt != "")
                            {
                                //Prendo l'ID del Tipo Contatto
                                if (!TCON.GetTipoContattoByCodice(myTransaction, theValue, out theIdTipoC, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                // A type code that TCON does not know is skipped silently, with no
                                // skip message and no error.
                                if (theIdTipoC != null)
                                {
                                    CNTT theDetCnt = new CNTT();
                                    theDetCnt.ID_RGD = null;  //Si aspetta un GUID!  
                                    theDetCnt.CMPONOME_TXC = null;
                                    // Every imported detail gets index 0 and no component name.
                                    theDetCnt.INDICE_ING = 0;
                                    theDetCnt.IDRECORD_UID = (varTipo == "P" ? theCONT.ID_RGD : theCONTAzienda.ID_RGD);
                                    theDetCnt.IDTCON_UID = theIdTipoC;

                                    // The code picks which one of the three value fields receives
                                    // the text. A code not listed here leaves all three
                                    // unassigned, and the record is still created.
                                    switch (theValue)
                                    {
                                        case "APTEL1":
                                        case "APTEL2":
                                        case "APTEL3":
                                        case "APFAX1":
                                        case "APFAX2":
                                        case "APCEL1":
                                        case "APCEL2":
                                            //E' un telefono
                                            theDetCnt.TELEFONO_TEL = theValCnt;
                                            theDetCnt.PECEMAIL_EML = null;
                                            theDetCnt.WEB_TXG = null;
                                            break;
                                        case "APEML1":
                                        case "APEML2":
                                        case "APEML3":
                                        case "APMPEC":
                                            //E' una e-mail
                                            theDetCnt.TELEFONO_TEL = null;
                                            theDetCnt.PECEMAIL_EML = theValCnt;
                                            theDetCnt.WEB_TXG = null;
                                            break;
                                        case "APWEB1":
                                        case "APWEB2":
                                            //E' una pagina Web
                                            theDetCnt.TELEFONO_TEL = null;
                                            theDetCnt.PECEMAIL_EML = null;
                                            theDetCnt.WEB_TXG = theValCnt;
                                            break;
                                    }


                                    // Each detail is created separately, so one row can produce
                                    // several CNTT records, one per numbered column pair.
                                    if (theDetCnt.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }
                            }
                        }
                    }

                    #endregion Process Tabella Dettagli Contatti



                    #region Process Tabella Indirizzi

                    //Ora provvedo a registrare (a seconda che la colonna covri un indirizzo di persona fisica o azienda) il record di Indirizzo
                    foreach (DictionaryEntry KVP in DictIndirizzi)
                    {
                        string theKey = KVP.Key.ToString();  //Colonna riferita al tipo indirizzo
                        string theValue = KVP.Value.ToString();  //Valore codice presente nel campo specifico DataRow del file Excel

                        if (theValue != null && theValue != "")
                        {
                            // For key "INDIRIZZO_TIPO_2" the split gives "INDIRIZZO", "TIPO" and
                            // "2".
                            string[] Spl = theKey.Split('_');

                            // This suffix selects the address columns of the same block, such as
                            // INDIRIZZO_NOMECOMUNE_2.
                            string theIndirizzo = Spl[2].ToString();

                            // Each part stays null when its suffixed column is missing or blank.
                            string theSiglaNazione = null;
                            string theNomeNazione = null;
                            string theSiglaStato = null;
                            string theNomeStato = null;
                            string theIstatRegione = null;
                            string theNomeRegione = null;
                            string theIstatProvincia = null;
                            string theSiglaProvincia = null;
                            string theNomeProvincia = null;
                            string theIstatComune = null;
                            string theNomeComune = null;
                            string theTestoIndirizzo = null;
                            string theCap = null;

                            //Setto le variabili col DataRow per ogni colonna indirizzo della riga corrente del file Excel
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_SIGLANAZIONE_" + theIndirizzo))
                            {
                                // Every suffixed column is optional; which ones are present
                                // decides the lookups below.
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_SIGLANAZIONE_" + theIndirizzo].Ordinal].ToString(), out theSiglaNazione);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_NOMENAZIONE_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_NOMENAZIONE_" + theIndirizzo].Ordinal].ToString(), out theNomeNazione);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_SIGLASTATO_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_SIGLASTATO_" + theIndirizzo].Ordinal].ToString(), out theSiglaStato);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_NOMESTATO_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_NOMESTATO_" + theIndirizzo].Ordinal].ToString(), out theNomeStato);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_ISTATREGIONE_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_ISTATREGIONE_" + theIndirizzo].Ordinal].ToString(), out theIstatRegione);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_NOMEREGIONE_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_NOMEREGIONE_" + theIndirizzo].Ordinal].ToString(), out theNomeRegione);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_ISTATPROVINCIA_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_ISTATPROVINCIA_" + theIndirizzo].Ordinal].ToString(), out theIstatProvincia);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_SIGLAPROVINCIA_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_SIGLAPROVINCIA_" + theIndirizzo].Ordinal].ToString(), out theSiglaProvincia);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_NOMEPROVINCIA_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_NOMEPROVINCIA_" + theIndirizzo].Ordinal].ToString(), out theNomeProvincia);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_ISTATCOMUNE_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_ISTATCOMUNE_" + theIndirizzo].Ordinal].ToString(), out theIstatComune);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_NOMECOMUNE_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_NOMECOMUNE_" + theIndirizzo].Ordinal].ToString(), out theNomeComune);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_TESTOINDIRIZZO_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_TESTOINDIRIZZO_" + theIndirizzo].Ordinal].ToString(), out theTestoIndirizzo);
                            }
                            if (theDataRow.Table.Columns.Contains("INDIRIZZO_CODICECAP_" + theIndirizzo))
                            {
                                LeggiStringaExcel(theDataRow[theDataRow.Table.Columns["INDIRIZZO_CODICECAP_" + theIndirizzo].Ordinal].ToString(), out theCap);
                            }


                            //Gestisco Tipo Indirizzo
                            var theCodiceRuolo = (varTipo == "P" ? "INDP" : "INDA");
                            // The address type is found from the cell code together with a role
                            // code: "INDP" for a person and "INDA" for a company.
                            string theIdTIND = null;
                            // A null theIdTIND is not an error here, but it stops the address from
                            // being written in the check further down.
                            if (!TIND.GetTipoIndirizzoByCodici(myTransaction, theValue, theCodiceRuolo, out theIdTIND, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            //Gestione Nazione - Stato - Regione - Provincia - Comune
                            //*** NOTA IMPORTANTE : prendo prima Regione, Provincia e Comune dai campi ISTAT, perchè se non ci sono (se è un indirizzo estero per esempio),
                            //allora vado a prenderli dai campi denominativi
                            var theIdNazioneItalia = "3f5c7652-d84d-43b1-8999-46cf131861e1";
                            // Fixed ids used as reference values; an Italian address takes
                            // theIdNazioneItalia and theIdStatoItalia, and any other address takes
                            // theIdNazioneNonEuropea.
                            var theIdStatoItalia = "c450b888-afb4-4666-9af4-c3d9c078263d";
                            var theIdNazioneNonEuropea = "8aeca51d-024a-4a59-8a78-dee80f3cd109";
                            // At most one of these flags is set, and an address is written only
                            // when one of them is true.
                            bool theBoolNazioneItaliaConStatoRegioneProvinciaComune = false;
                            bool theBoolNazioneEsteraInfoDettagliSuParola = false;

                            //Casi degli IDs
                            string varTheIdNazione = null;
                            string varTheIdStato = null;
                            string varTheIdRegione = null;
                            string varTheIdProvincia = null;
                            string varTheIdComune = null;

                            //Casi denominativi, nel caso di Nazione Estera
                            string varTheNazione = null;
                            string varTheStato = null;
                            string varTheRegione = null;
                            string varTheProvincia = null;
                            string varTheComune = null;



                            // The full name of the nation is preferred over its code; for example
                            // "Italia" wins over "IT" when both are given.
                            if (theNomeNazione != null && theNomeNazione != "")
                            {
                                varTheNazione = theNomeNazione;
                            }
                            else if (theSiglaNazione != null && theSiglaNazione != "")
                            {
                                varTheNazione = theSiglaNazione;
                            }

                            // The state follows the same rule: full name first, then code, and
                            // null when neither is given.
                            if (theNomeStato != null && theNomeStato != "")
                            {
                                varTheStato = theNomeStato;
                            }
                            else if (theSiglaStato != null && theSiglaStato != "")
                            {
                                varTheStato = theSiglaStato;
                            }

                            // The ISTAT code has priority over the name. If the code is given but
                            // not found, the name is not tried, and both region values stay null.
                            if (theIstatRegione != null && theIstatRegione != "")
                            {
                                REGI theRecRegione = null;
                                if (!REGI.GetRegioneByCodiceIstat(myTransaction, theIstatRegione, out theRecRegione, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (theRecRegione != null)
                                {
                                    varTheRegione = theRecRegione.NOME_TXG;
                                    varTheIdRegione = theRecRegione.ID_RGD;
                                }
                            }
                            else if (theNomeRegione != null && theNomeRegione != "")
                            {
                                // The raw name is kept for the text form of the address even when
                                // no stored region matches it; a match replaces it with the stored
                                // name and id.
                                varTheRegione = theNomeRegione;

                                REGI theRecRegione = null;
                                if (!REGI.GetRegioneByNome(myTransaction, theNomeRegione, out theRecRegione, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (theRecRegione != null)
                                {
                                    varTheRegione = theRecRegione.NOME_TXG;
                                    varTheIdRegione = theRecRegione.ID_RGD;
                                }
                            }

                            // The province is tried by ISTAT code, then by code letters, then by
                            // name. Only the name path keeps the raw text when nothing matches.
                            if (theIstatProvincia != null && theIstatProvincia != "")
                            {
                                PRVN theRecProvincia = null;
                                if (!PRVN.GetProvinciaByCodiceIstat(myTransaction, theIstatProvincia, out theRecProvincia, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (theRecProvincia != null)
                                {
                                    varTheProvincia = theRecProvincia.NOME_TXG;
                                    varTheIdProvincia = theRecProvincia.ID_RGD;
                                }
                            }
                            else if (theSiglaProvincia != null && theSiglaProvincia != "")
                            {
                                PRVN theRecProvincia = null;
                                if (!PRVN.GetProvinciaBySigla(myTransaction, theSiglaProvincia, out theRecProvincia, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (theRecProvincia != null)
                                {
                                    varTheProvincia = theRecProvincia.NOME_TXG;
                                    varTheIdProvincia = theRecProvincia.ID_RGD;
                                }
                            }
                            else if (theNomeProvincia != null && theNomeProvincia != "")
                            {
                                // With a match the stored name replaces this raw value, and the id
                                // becomes available for an Italian address.
                                varTheProvincia = theNomeProvincia;

                                PRVN theRecProvincia = null;
                                if (!PRVN.GetProvinciaByNome(myTransaction, theNomeProvincia, out theRecProvincia, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (theRecProvincia != null)
                                {
                                    varTheProvincia = theRecProvincia.NOME_TXG;
                                    varTheIdProvincia = theRecProvincia.ID_RGD;
                                }
                            }

                            // The ISTAT code is tried first; if it is given but unknown, the name
                            // is not used and the town stays null.
                            if (theIstatComune != null && theIstatComune != "")
                            {
                                COMU theRecComune = null;
                                if (!COMU.GetComuneByCodiceIstat(myTransaction, theIstatComune, out theRecComune, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (theRecComune != null)
                                {
                                    varTheComune = theRecComune.NOME_TXG;
                                    varTheIdComune = theRecComune.ID_RGD;
                                }
                            }
                            else if (theNomeComune != null && theNomeComune != "")
                            {
                                // The raw town name survives for the text form when the lookup
                                // finds nothing.
                                varTheComune = theNomeComune;

                                COMU theRecComune = null;
                                if (!COMU.GetComuneByNome(myTransaction, theNomeComune, out theRecComune, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (theRecComune != null)
                                {
                                    varTheComune = theRecComune.NOME_TXG;
                                    varTheIdComune = theRecComune.ID_RGD;
                                }
                            }


                            // This step decides between the Italian form, which stores ids, and
                            // the foreign form, which stores text.
                            if (varTheNazione != null)
                            {
                                // ToUpper makes the test case-insensitive, so "it", "Italia" and
                                // "ITALIA" all match.
                                if (varTheNazione.ToUpper() == "IT" || varTheNazione.ToUpper() == "ITALIA")
                                {
                                    // All three territorial ids must resolve. If, for example, the
                                    // region and province match but the town does not, neither
                                    // flag is set and the address is dropped without a message.
                                    if (varTheIdRegione != null && varTheIdProvincia != null && varTheIdComune != null)
                                    {
                                        varTheIdNazione = theIdNazioneItalia;
                                        varTheIdStato = theIdStatoItalia;
                                        theBoolNazioneItaliaConStatoRegioneProvinciaComune = true;
                                    }
                                }
                                else
                                {
                                    // Any nation other than Italy takes the text form, whether or
                                    // not its parts were found in the tables.
                                    varTheIdNazione = theIdNazioneNonEuropea;
                                    theBoolNazioneEsteraInfoDettagliSuParola = true;
                                }
                            }
                            else
                            {
                                // With no nation given, the address is also stored in text form,
                                // and the nation text stays null.
                                varTheIdNazione = theIdNazioneNonEuropea;
                                theBoolNazioneEsteraInfoDettagliSuParola = true;
                            }


                            //Inserimento per valori di ID piuttosto che Denominativi per i distaccamenti territoriali
                            if (theIdTIND != null && ((theBoolNazioneItaliaConStatoRegioneProvinciaComune == true) || (theBoolNazioneEsteraInfoDettagliSuParola == true)))
                            {
                                INDI theDetInd = new INDI();
                                theDetInd.ID_RGD = null;  //Si aspetta un GUID!  
                                theDetInd.INDICE_ING = 0;
                                theDetInd.DESCRIZ_TXG = null;
                                theDetInd.CMPONOME_TXC = null;
                                // The address belongs to the main record of the row, never to the
                                // linked workplace company.
                                theDetInd.IDRECORD_UID = (varTipo == "P" ? theCONT.ID_RGD : theCONTAzienda.ID_RGD);
                                theDetInd.IDTIND_UID = theIdTIND;
                                theDetInd.IDNAZION_UID = varTheIdNazione;
                                theDetInd.VIAPIAZZ_IND = (theTestoIndirizzo == null || theTestoIndirizzo == "") ? null : theTestoIndirizzo;
                                // Postcodes longer than five characters are cut to their first
                                // five, so "123456" is stored as "12345".
                                theDetInd.CAP_CAP = (theCap == null || theCap == "") ? null : (theCap.Length <= 5 ? theCap : theCap.Substring(0, 5));

                                // Exactly one of the two blocks runs: the ids for the Italian
                                // form, or the text fields for the others.
                                if (theBoolNazioneItaliaConStatoRegioneProvinciaComune == true)
                                {
                                    theDetInd.IDSTATO_UID = varTheIdStato;
                                    theDetInd.IDREGION_UID = varTheIdRegione;
                                    theDetInd.IDPROVIN_UID = varTheIdProvincia;
                                    theDetInd.IDCOMUNE_UID = varTheIdComune;
                                }
                                if (theBoolNazioneEsteraInfoDettagliSuParola == true)
                                {
                                    theDetInd.NAZIONE_NZE = varTheNazione;
                                    theDetInd.STATO_NZE = varTheStato;
                                    theDetInd.REGIONE_TXC = varTheRegione;
                                    theDetInd.PROVINC_TXC = varTheProvincia;
                                    theDetInd.COMUNE_CIT = varTheComune;
                                }

                                if (theDetInd.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }


                        }

                    }
                    #endregion Process Tabella Indirizzi




                    // Only an owned transaction is committed here; with a caller's transaction the
                    // writes stay pending until the caller commits.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(myTransaction);
                    }
                }
                catch (Exception)
                {
                    // An owned transaction is rolled back so that no part of the row remains. The
                    // rethrow then lets the outer catch build the error result.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(myTransaction);
                    }
                    throw;
                }

                // This is reached after a full import; the skip paths returned earlier with their
                // message set.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including those thrown before the transaction was opened, ends
                // here as a false return with a null skip message.
                theErrorMessage = new ErrorMessage(ex);
                theMessaggioRigaSaltata = null;
                return false;
            }
        }

        /// <summary>
        /// Normalises a cell's text. An empty or whitespace-only cell becomes null. For a value
        /// that Utility.TELNEREX_StringIsNumeric accepts, "%" and "." are removed; for example "1.234"
        /// becomes "1234". The result is always trimmed.
        /// </summary>
        private static void LeggiStringaExcel(string theColumnExcel, out string theColumnValue)
        {
            // The input comes from a cell's ToString, so a DBNull cell arrives as "".
            theColumnValue = theColumnExcel;

            // Only an exactly empty string is caught here; a whitespace-only cell is handled by
            // the Trim at the end.
            if (theColumnValue == "")
            {
                theColumnValue = null;
                return;
            }


            //Correzione per le celle numeriche formattate in Excel (per esempio 5,00%): tolgo il simbolo % e i punti
            if (Utility.TELNEREX_StringIsNumeric(theColumnValue))
            {
                // The test reads the untouched input, so "%" is removed only when the numeric
                // check accepted the original text; for example "12.5%" would become "125".
                if (theColumnExcel.Contains("%"))
                {
                    theColumnValue = theColumnExcel.Replace("%", "");
                }

                // Dots are removed from any value the check accepted, which also covers text such
                // as "5.00", giving "500".
                if (theColumnValue.Contains("."))
                {
                    theColumnValue = theColumnValue.Replace(".", "");
                }
            }


            // Trimming comes after the numeric step, so the numeric test sees the untrimmed text.
            theColumnValue = theColumnValue.Trim();
            if (theColumnValue == "")
            {
                theColumnValue = null;
            }
        }



        /// <summary>
        /// An instance method: it uses this.ID_RGD as the contact id, so the object must already
        /// hold the id of a stored contact. It returns true with up to four addresses, any of which
        /// may be null, or false with theErrorMessage set.
        /// </summary>
        public bool GetContattiEmailPrincipali(SqlTransaction theSqlTransaction, out string theEmail1, out string theEmail2, out string theEmail3, out string theEmailPec, out ErrorMessage theErrorMessage)
        {
            try
            {
                // All outputs start null, so a failed call never leaves an address from an earlier
                // call.
                theErrorMessage= null;
                theEmail1 = null;
                theEmail2 = null;
                theEmail3 = null;
                theEmailPec = null;


                // This follows the same ownership rule as the import: the caller's transaction is
                // reused, or one is opened here and closed below.
                SqlTransaction myTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    myTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable theDTEmailPrincipali = new DataTable();

                    //Eseguo Query Recupero Dettaglio Contatti Email Principali
                    GETEMAILPRINCIPALICONTATTO theDetCntC = new GETEMAILPRINCIPALICONTATTO();
                    //Parametri di input
                    theDetCntC.INPUT_ID_CONTATTO.Value = this.ID_RGD;

                    // The custom query is run with the contact id as its only input, and its
                    // result comes back as a DataTable.
                    if (!SqlServerDriver.ReadCustomTable(theDetCntC, myTransaction, out theDTEmailPrincipali, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }


                    // Only the first row is read. An empty result makes Rows[0] throw, which ends
                    // in the outer catch and a false return.
                    if (theDTEmailPrincipali.Rows[0]["EMAIL1"] != DBNull.Value)
                    {
                        theEmail1 = theDTEmailPrincipali.Rows[0]["EMAIL1"].ToString();
                    }
                    else
                    {
                        theEmail1 = null;
                    }
                    if (theDTEmailPrincipali.Rows[0]["EMAIL2"] != DBNull.Value)
                    {
                        theEmail2 = theDTEmailPrincipali.Rows[0]["EMAIL2"].ToString();
                    }
                    else
                    {
                        theEmail2 = null;
                    }
                    if (theDTEmailPrincipali.Rows[0]["EMAIL3"] != DBNull.Value)
                    {
                        theEmail3 = theDTEmailPrincipali.Rows[0]["EMAIL3"].ToString();
                    }
                    else
                    {
                        theEmail3 = null;
                    }
                    if (theDTEmailPrincipali.Rows[0]["EMAILPEC"] != DBNull.Value)
                    {
                        theEmailPec = theDTEmailPrincipali.Rows[0]["EMAILPEC"].ToString();
                    }
                    else
                    {
                        theEmailPec = null;
                    }



                    // For this read the owned transaction is committed as soon as the four values
                    // are copied.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(myTransaction);
                    }

                }
                catch (Exception)
                {
                    // An owned transaction is rolled back before the rethrow, so the outer catch
                    // only has to build the error result.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(myTransaction);
                    }
                    throw;
                }
            
                // A true return can still carry four null addresses when the contact has none
                // stored.
                return true;
            }
            catch (Exception ex)
            {
                // All four addresses are cleared again, so a caller that ignores the false return
                // does not see partial values.
                theErrorMessage = new ErrorMessage(ex);
                theEmail1 = null;
                theEmail2 = null;
                theEmail3 = null;
                theEmailPec = null;
                return false;
            }
        }


    }
}
