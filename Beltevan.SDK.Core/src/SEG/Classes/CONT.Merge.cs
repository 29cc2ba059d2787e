/*
 * Merges a duplicate contact record into the current CONT instance inside one SQL Server
 * transaction, with one entry point for contacts of type "P" and one for type "A". Each entry
 * point reads the other record by id and checks that both records have the required type. It then
 * fills empty fields of the current record from the other one and collects a label for every field
 * where both hold different values. Any collected label stops the merge with a message listing
 * them; otherwise every row that references the other record is repointed to the current one by
 * UpdateFKOrDeleteBoundEntity, or deleted when repointing fails unique validation. The current
 * record is then saved, its history is repointed, the other record is deleted and privacy state is
 * refreshed, all in the caller's transaction if one is passed or in one opened, committed or
 * rolled back here otherwise.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Windows.Forms;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    public partial class CONT : BoundEntity
    {
        /// <summary>
        /// Merges the contact whose id is theIdContattoFromDataTransfer into this instance when
        /// both are of type "P". It returns true on success, and false with theErrorMessage set on
        /// refusal or failure. This instance is not re-read: its current field values are compared,
        /// completed and saved with Update, so they should reflect the stored record before the
        /// call. The other record is loaded inside the working transaction. Every exception,
        /// including those raised on purpose after a failed step, becomes a false return through
        /// the outer catch, so callers only test the result.
        /// </summary>
        public bool MergePersoneFisiche(SqlTransaction theSqlTransaction, string theIdContattoFromDataTransfer, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Assigned first because C# requires out parameters to be set on every path,
                // including the early returns further down.
                theErrorMessage = null;
                // Transaction ownership is decided here. A null argument means this method opens
                // the transaction and must commit or roll it back. A non-null one belongs to the
                // caller and is never committed or rolled back by this method.
                SqlTransaction sqlTransactionWrk = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    sqlTransactionWrk = SqlServerDriver.GetTransaction();
                }
                // The inner try exists only to roll back an owned transaction on any failure and
                // rethrow, so that the outer catch can turn the exception into theErrorMessage.
                try
                {
                    //carichiamo il dato da fondere
                    CONT contToMerge = new CONT();
                    // Only the id is set before Read, which loads the other record through the
                    // working transaction. A false result is raised as ErrorMessageException so
                    // that the rollback in the catch below runs.
                    contToMerge.ID_RGD = theIdContattoFromDataTransfer;
                    if (!contToMerge.Read(sqlTransactionWrk,out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Both records must be type "P"; any other combination, including one "P" and
                    // one "A", stops before anything is written. The owned transaction is rolled
                    // back right here because a plain return does not pass through the catch
                    // block.
                    if (!(this.TIPO_TXC == "P" && contToMerge.TIPO_TXC == "P"))
                    {
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(sqlTransactionWrk);
                        }
                        // This refusal carries the LogicalViolation type, unlike the
                        // field-mismatch message built further down, which is created without an
                        // explicit type.
                        theErrorMessage = new ErrorMessage("Per poter procedere al Merge occorre che i due Contatti selezionati siano entrambi 'Persone'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // Gathers labels of the fields on which the two records disagree. The merge
                    // goes ahead only if this list is still empty after every check.
                    List<string> listaDatiDaVerificare = new List<string>();
                    // First and last name are never copied from the other record; they must match,
                    // ignoring case. For example, "Alfa" against "ALFA" passes, while "Alfa"
                    // against "Beta" adds one label for both fields. A null name makes ToLower
                    // throw, which leads through the rollback to a false return carrying the
                    // exception message.
                    if (((this.PERSCOGN_COG).ToLower() != (contToMerge.PERSCOGN_COG).ToLower()) ||
                        ((this.PERSNOME_NOM).ToLower() != (contToMerge.PERSNOME_NOM).ToLower()))
                    {
                        listaDatiDaVerificare.Add("Nome e Cognome della Persona");
                    }
                    // Each block from here follows the same rule. A null field here takes the
                    // other record's value, even if that value is also null. A null on the other
                    // record keeps this value. Two different non-null values add the block's
                    // label. For example, a title null here and set on the other record is copied,
                    // while a title set on both and different adds "Titolo della Persona".
                    if (this.PERSTITL_TXG == null)
                    {
                        // Values copied into this instance stay in memory even if the merge is
                        // refused later. Only the database is protected by the rollback; nothing
                        // resets the object's fields.
                        this.PERSTITL_TXG = contToMerge.PERSTITL_TXG;
                    }
                    else
                    {
                        if ((contToMerge.PERSTITL_TXG != null)
                            && (contToMerge.PERSTITL_TXG != this.PERSTITL_TXG))
                        {
                            listaDatiDaVerificare.Add("Titolo della Persona");
                        }
                    }
                    // The birth date gets no normalisation: the values are compared with != on
                    // whatever type the property has.
                    if (this.PERSDNAS_DTN == null)
                    {
                        this.PERSDNAS_DTN = contToMerge.PERSDNAS_DTN;
                    }
                    else
                    {
                        if ((contToMerge.PERSDNAS_DTN != null)
                            && (contToMerge.PERSDNAS_DTN != this.PERSDNAS_DTN))
                        {
                            listaDatiDaVerificare.Add("Data di Nascita");
                        }
                    }
                    // Gender follows the same fill-or-flag rule, so two different non-null values
                    // block the merge rather than one being preferred.
                    if (this.PERSSESS_SEX == null)
                    {
                        this.PERSSESS_SEX = contToMerge.PERSSESS_SEX;
                    }
                    else
                    {
                        if ((contToMerge.PERSSESS_SEX != null)
                            && (contToMerge.PERSSESS_SEX != this.PERSSESS_SEX))
                        {
                            listaDatiDaVerificare.Add("Gender della Persona");
                        }
                    }
                    // The codice fiscale is compared ignoring case, so "abc" and "ABC" count as
                    // equal. Most other fields below use plain != with no case folding.
                    if (CODFISC_CFS == null)
                    {
                        CODFISC_CFS = contToMerge.CODFISC_CFS;
                    }
                    else
                    {
                        if ((contToMerge.CODFISC_CFS != null)
                            && (contToMerge.CODFISC_CFS.ToLower() != this.CODFISC_CFS.ToLower()))
                        {
                            listaDatiDaVerificare.Add("Codice Fiscale");
                        }
                    }
                    // Partita IVA, country id and EORI code are compared exactly, so values that
                    // differ only in case or spacing still count as a mismatch.
                    if (this.IVAPART_IVA == null)
                    {
                        this.IVAPART_IVA = contToMerge.IVAPART_IVA;
                    }
                    else
                    {
                        if ((contToMerge.IVAPART_IVA != null)
                            && (contToMerge.IVAPART_IVA != this.IVAPART_IVA))
                        {
                            listaDatiDaVerificare.Add("Partita IVA");
                        }
                    }
                    if (this.IDPAESE_TXC == null)
                    {
                        this.IDPAESE_TXC = contToMerge.IDPAESE_TXC;
                    }
                    else
                    {
                        if ((contToMerge.IDPAESE_TXC != null)
                            && (contToMerge.IDPAESE_TXC != this.IDPAESE_TXC))
                        {
                            listaDatiDaVerificare.Add("ID PAESE");
                        }
                    }
                    if (this.CODEORI_TXC == null)
                    {
                        this.CODEORI_TXC = contToMerge.CODEORI_TXC;
                    }
                    else
                    {
                        if ((contToMerge.CODEORI_TXC != null)
                            && (contToMerge.CODEORI_TXC != this.CODEORI_TXC))
                        {
                            listaDatiDaVerificare.Add("Codice EORI");
                        }
                    }
                    // Both IBAN slots are checked slot by slot. The same IBAN stored in slot 1 on
                    // one record and in slot 2 on the other is not recognised as the same value.
                    if (this.IBAN1_IBA == null)
                    {
                        this.IBAN1_IBA = contToMerge.IBAN1_IBA;
                    }
                    else
                    {
                        if ((contToMerge.IBAN1_IBA != null)
                            && (contToMerge.IBAN1_IBA != this.IBAN1_IBA))
                        {
                            listaDatiDaVerificare.Add("Codice IBAN 1");
                        }
                    }
                    if (this.IBAN2_IBA == null)
                    {
                        this.IBAN2_IBA = contToMerge.IBAN2_IBA;
                    }
                    else
                    {
                        if ((contToMerge.IBAN2_IBA != null)
                            && (contToMerge.IBAN2_IBA != this.IBAN2_IBA))
                        {
                            listaDatiDaVerificare.Add("Codice IBAN 2");
                        }
                    }
                    // Sia in caso di Persone Fisiche che Persone Giuridiche, le Note possono essere merge-ate tranquillamente
                    if (this.NOTE_NOT == null)
                    {
                        this.NOTE_NOT = contToMerge.NOTE_NOT;
                    }
                    else
                    {
                        if ((contToMerge.NOTE_NOT != null)
                            && (contToMerge.NOTE_NOT != this.NOTE_NOT))
                        {
                            // Notes never block the merge. Two different notes are joined with " -
                            // ", so "first" and "second" become "first - second", while identical
                            // notes are kept once.
                            this.NOTE_NOT = this.NOTE_NOT + " - " + contToMerge.NOTE_NOT;
                        }
                    }
                    // Phones, mobiles, faxes, web fields, emails and PEC are compared position by
                    // position with exact !=, with no trimming or case folding.
                    if (this.TELEF1_TEL == null)
                    {
                        this.TELEF1_TEL = contToMerge.TELEF1_TEL;
                    }
                    else
                    {
                        if ((contToMerge.TELEF1_TEL != null)
                            && (contToMerge.TELEF1_TEL != this.TELEF1_TEL))
                        {
                            listaDatiDaVerificare.Add("Telefono 1");
                        }
                    }
                    if (this.TELEF2_TEL == null)
                    {
                        this.TELEF2_TEL = contToMerge.TELEF2_TEL;
                    }
                    else
                    {
                        if ((contToMerge.TELEF2_TEL != null)
                            && (contToMerge.TELEF2_TEL != this.TELEF2_TEL))
                        {
                            listaDatiDaVerificare.Add("Telefono 2");
                        }
                    }
                    if (this.TELEF3_TEL == null)
                    {
                        this.TELEF3_TEL = contToMerge.TELEF3_TEL;
                    }
                    else
                    {
                        if ((contToMerge.TELEF3_TEL != null)
                            && (contToMerge.TELEF3_TEL != this.TELEF3_TEL))
                        {
                            listaDatiDaVerificare.Add("Telefono 3");
                        }
                    }
                    if (this.MOBILE1_CEL == null)
                    {
                        this.MOBILE1_CEL = contToMerge.MOBILE1_CEL;
                    }
                    else
                    {
                        if ((contToMerge.MOBILE1_CEL != null)
                            && (contToMerge.MOBILE1_CEL != this.MOBILE1_CEL))
                        {
                            listaDatiDaVerificare.Add("Telefono Cellulare 1");
                        }
                    }
                    if (this.MOBILE2_CEL == null)
                    {
                        this.MOBILE2_CEL = contToMerge.MOBILE2_CEL;
                    }
                    else
                    {
                        if ((contToMerge.MOBILE2_CEL != null)
                            && (contToMerge.MOBILE2_CEL != this.MOBILE2_CEL))
                        {
                            listaDatiDaVerificare.Add("Telefono Cellulare 2");
                        }
                    }
                    if (this.FAX1_FAX == null)
                    {
                        this.FAX1_FAX = contToMerge.FAX1_FAX;
                    }
                    else
                    {
                        if ((contToMerge.FAX1_FAX != null)
                            && (contToMerge.FAX1_FAX != this.FAX1_FAX))
                        {
                            listaDatiDaVerificare.Add("Telefono Fax 1");
                        }
                    }
                    if (this.FAX2_FAX == null)
                    {
                        this.FAX2_FAX = contToMerge.FAX2_FAX;
                    }
                    else
                    {
                        if ((contToMerge.FAX2_FAX != null)
                            && (contToMerge.FAX2_FAX != this.FAX2_FAX))
                        {
                            listaDatiDaVerificare.Add("Telefono Fax 2");
                        }
                    }
                    // The web fields carry the labels "Telefono Web 1" and "Telefono Web 2" in the
                    // refusal message.
                    if (this.WEB1_TXG == null)
                    {
                        this.WEB1_TXG = contToMerge.WEB1_TXG;
                    }
                    else
                    {
                        if ((contToMerge.WEB1_TXG != null)
                            && (contToMerge.WEB1_TXG != this.WEB1_TXG))
                        {
                            listaDatiDaVerificare.Add("Telefono Web 1");
                        }
                    }
                    if (this.WEB2_TXG == null)
                    {
                        this.WEB2_TXG = contToMerge.WEB2_TXG;
                    }
                    else
                    {
                        if ((contToMerge.WEB2_TXG != null)
                            && (contToMerge.WEB2_TXG != this.WEB2_TXG))
                        {
                            listaDatiDaVerificare.Add("Telefono Web 2");
                        }
                    }
                    if (this.EMAIL1_EML == null)
                    {
                        this.EMAIL1_EML = contToMerge.EMAIL1_EML;
                    }
                    else
                    {
                        if ((contToMerge.EMAIL1_EML != null)
                            && (contToMerge.EMAIL1_EML != this.EMAIL1_EML))
                        {
                            listaDatiDaVerificare.Add("Email 1");
                        }
                    }
                    if (this.EMAIL2_EML == null)
                    {
                        this.EMAIL2_EML = contToMerge.EMAIL2_EML;
                    }
                    else
                    {
                        if ((contToMerge.EMAIL2_EML != null)
                            && (contToMerge.EMAIL2_EML != this.EMAIL2_EML))
                        {
                            listaDatiDaVerificare.Add("Email 2");
                        }
                    }
                    if (this.EMAIL3_EML == null)
                    {
                        this.EMAIL3_EML = contToMerge.EMAIL3_EML;
                    }
                    else
                    {
                        if ((contToMerge.EMAIL3_EML != null)
                            && (contToMerge.EMAIL3_EML != this.EMAIL3_EML))
                        {
                            listaDatiDaVerificare.Add("Email 3");
                        }
                    }
                    if (this.PEC_EML == null)
                    {
                        this.PEC_EML = contToMerge.PEC_EML;
                    }
                    else
                    {
                        if ((contToMerge.PEC_EML != null)
                            && (contToMerge.PEC_EML != this.PEC_EML))
                        {
                            listaDatiDaVerificare.Add("Email PEC");
                        }
                    }
                    // Street, city, postal code and country are compared exactly. The two province
                    // codes further down are the only address fields compared ignoring case.
                    if (this.INDIR1_IND == null)
                    {
                        this.INDIR1_IND = contToMerge.INDIR1_IND;
                    }
                    else
                    {
                        if ((contToMerge.INDIR1_IND != null)
                            && (contToMerge.INDIR1_IND != this.INDIR1_IND))
                        {
                            listaDatiDaVerificare.Add("Indirizzo 1");
                        }
                    }
                    if (this.INDIR2_IND == null)
                    {
                        this.INDIR2_IND = contToMerge.INDIR2_IND;
                    }
                    else
                    {
                        if ((contToMerge.INDIR2_IND != null)
                            && (contToMerge.INDIR2_IND != this.INDIR2_IND))
                        {
                            listaDatiDaVerificare.Add("Indirizzo 2");
                        }
                    }
                    if (this.CITTA1_CIT == null)
                    {
                        this.CITTA1_CIT = contToMerge.CITTA1_CIT;
                    }
                    else
                    {
                        if ((contToMerge.CITTA1_CIT != null)
                            && (contToMerge.CITTA1_CIT != this.CITTA1_CIT))
                        {
                            listaDatiDaVerificare.Add("Città 1");
                        }
                    }
                    if (this.CITTA2_CIT == null)
                    {
                        this.CITTA2_CIT = contToMerge.CITTA2_CIT;
                    }
                    else
                    {
                        if ((contToMerge.CITTA2_CIT != null)
                            && (contToMerge.CITTA2_CIT != this.CITTA2_CIT))
                        {
                            listaDatiDaVerificare.Add("Città 2");
                        }
                    }
                    // A province differing only in case, such as "mi" against "MI", does not add a
                    // label.
                    if (this.PROV1_UID == null)
                    {
                        this.PROV1_UID = contToMerge.PROV1_UID;
                    }
                    else
                    {
                        if ((contToMerge.PROV1_UID != null)
                            && (contToMerge.PROV1_UID.ToLower() != this.PROV1_UID.ToLower()))
                        {
                            listaDatiDaVerificare.Add("Provincia 1");
                        }
                    }
                    if (this.PROV2_UID == null)
                    {
                        this.PROV2_UID = contToMerge.PROV2_UID;
                    }
                    else
                    {
                        if ((contToMerge.PROV2_UID != null)
                            && (contToMerge.PROV2_UID.ToLower() != this.PROV2_UID.ToLower()))
                        {
                            listaDatiDaVerificare.Add("Provincia 2");
                        }
                    }
                    if (this.CAP1_CAP == null)
                    {
                        this.CAP1_CAP = contToMerge.CAP1_CAP;
                    }
                    else
                    {
                        if ((contToMerge.CAP1_CAP != null)
                            && (contToMerge.CAP1_CAP != this.CAP1_CAP))
                        {
                            listaDatiDaVerificare.Add("CAP 1");
                        }
                    }
                    if (this.CAP2_CAP == null)
                    {
                        this.CAP2_CAP = contToMerge.CAP2_CAP;
                    }
                    else
                    {
                        if ((contToMerge.CAP2_CAP != null)
                            && (contToMerge.CAP2_CAP != this.CAP2_CAP))
                        {
                            listaDatiDaVerificare.Add("CAP 2");
                        }
                    }
                    if (this.NAZIONE1_NZE == null)
                    {
                        this.NAZIONE1_NZE = contToMerge.NAZIONE1_NZE;
                    }
                    else
                    {
                        if ((contToMerge.NAZIONE1_NZE != null)
                            && (contToMerge.NAZIONE1_NZE != this.NAZIONE1_NZE))
                        {
                            listaDatiDaVerificare.Add("Nazione 1");
                        }
                    }
                    if (this.NAZIONE2_NZE == null)
                    {
                        this.NAZIONE2_NZE = contToMerge.NAZIONE2_NZE;
                    }
                    else
                    {
                        if ((contToMerge.NAZIONE2_NZE != null)
                            && (contToMerge.NAZIONE2_NZE != this.NAZIONE2_NZE))
                        {
                            listaDatiDaVerificare.Add("Nazione 2");
                        }
                    }
                    
                    // A non-empty list refuses the whole merge. Only reads have been made so far,
                    // and an owned transaction is rolled back before returning.
                    if (listaDatiDaVerificare.Count > 0)
                    {
                        // The message is the header, a blank line, then one label per line in
                        // check order. With mismatches on "Email 1" and "CAP 1", the text ends
                        // with those two lines, each followed by a newline.
                        string testoErroreBase = "Attenzione! Per poter procedere al Merge occorre una ulteriore verifica sugli errori riscontrati nella seguente lista:" + Environment.NewLine + Environment.NewLine;
                        foreach (string elementoLista in listaDatiDaVerificare)
                        {
                            testoErroreBase = testoErroreBase + elementoLista + Environment.NewLine;
                        }
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(sqlTransactionWrk);
                        }

                        theErrorMessage = new ErrorMessage(testoErroreBase);
                        return false;
                    }
                    else
                    {
                        // Each row of this metadata query names a referencing table and column,
                        // read below through the columns TableWithForeignKey and ForeignKeyColumn.
                        // A failed read is raised so the owned transaction is rolled back.
                        DataTable infoForeignKey = new DataTable();
                        if (!SqlServerDriver.ReadCustomTable(new Queries.GETFOREIGNKEYCONTATTO(), sqlTransactionWrk, out infoForeignKey, out theErrorMessage) ) { 
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        foreach (DataRow item in infoForeignKey.Rows)
                        {
                            string tableName = item["TableWithForeignKey"].ToString();
                            string columnForeignKey = item["ForeignKeyColumn"].ToString();

                            // The table and column names from the metadata row are spliced into
                            // the SQL text, while the contact id travels as the parameter
                            // @idContattoDaUnire. With table T and column C, the text becomes
                            // "SELECT T.* FROM T WHERE T.C = @idContattoDaUnire".
                            string dynamicSQLWrk = "";
                            dynamicSQLWrk = dynamicSQLWrk + "SELECT ";
                            dynamicSQLWrk = dynamicSQLWrk + tableName + ".* ";
                            dynamicSQLWrk = dynamicSQLWrk + "FROM ";
                            dynamicSQLWrk = dynamicSQLWrk + tableName + " ";
                            dynamicSQLWrk = dynamicSQLWrk + "WHERE ";
                            dynamicSQLWrk = dynamicSQLWrk + tableName + "." + columnForeignKey + " = ";
                            dynamicSQLWrk = dynamicSQLWrk + "@idContattoDaUnire";

                            DataTable pippoResult = new DataTable();
                            List<SqlParameter> paramsTemp = new List<SqlParameter>();
                            // The parameter holds the id of the record being absorbed, not of this
                            // one, so the query finds rows that still point at the record to be
                            // deleted.
                            paramsTemp.Add(new SqlParameter("@idContattoDaUnire", contToMerge.ID_RGD));
                            if (!SqlServerDriver.ReadCustomTable(dynamicSQLWrk, paramsTemp, sqlTransactionWrk, out pippoResult, out theErrorMessage) ) { 
                                throw new Platform.ErrorMessageException(theErrorMessage);
                            }
                            // Each matching row must expose an ID_______RGD column, or the DataRow
                            // indexer throws. Its value identifies the entity that
                            // UpdateFKOrDeleteBoundEntity loads and points at this.ID_RGD.
                            foreach (DataRow dritto in pippoResult.Rows)
                            {
                                string idBoundEntityBase = dritto["ID_______RGD"].ToString();
                                if (!UpdateFKOrDeleteBoundEntity(sqlTransactionWrk, tableName, columnForeignKey, idBoundEntityBase, this.ID_RGD, out theErrorMessage))
                                {
                                    throw new Platform.ErrorMessageException(theErrorMessage);
                                }
                            }
                        }

                        // Saves this record after the repointing loop, with a fixed change
                        // description. This writes the fields filled in from the other record.
                        string descModificaWrk = "Modifica eseguita durante la procedura di unione con scheda anagrafica omonima";
                        if (Update(sqlTransactionWrk, descModificaWrk, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        // History is repointed from the absorbed record while that record still
                        // exists in the database, before the Delete below.
                        if (!RepointingCronology(sqlTransactionWrk, contToMerge, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        // The absorbed record is deleted only after every referencing row found
                        // above has been moved or removed, so none of those rows still points at
                        // it.
                        if (!contToMerge.Delete(sqlTransactionWrk, null, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        // Privacy state is refreshed on this instance last, after its merged
                        // values have been saved.
                        if (!AggiornaStatoPrivacy(sqlTransactionWrk, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                        // Only an owned transaction is committed here. With a caller's
                        // transaction, all the writes above stay pending until the caller commits.
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.CommitTransaction(sqlTransactionWrk);
                        }
                    }
                }
                catch
                {
                    // The same ownership rule applies on failure: a caller's transaction is left
                    // for the caller to roll back. The rethrow hands the exception to the outer
                    // catch.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(sqlTransactionWrk);
                    }
                    throw;
                }
                // Reached only when the merge has completed; every refusal and failure path has
                // already returned or thrown.
                return true;
            }
            catch (Exception ex)
            {
                // Thrown ErrorMessageException values from failed steps reach the caller this way,
                // wrapped into a new ErrorMessage.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Merges the contact whose id is theIdContattoFromDataTransfer into this instance when
        /// both are of type "A", with the same transaction handling, return contract and
        /// persistence steps as MergePersoneFisiche. The identity check uses the company name
        /// instead of first and last name. The company's acronym, REA number and legal form replace
        /// the person's title, birth date and gender. The tax, payment, contact and address fields
        /// and the joining of notes follow the same rules as in the type "P" merge.
        /// </summary>
        public bool MergePersoneGiuridiche(SqlTransaction theSqlTransaction, string theIdContattoFromDataTransfer, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                SqlTransaction sqlTransactionWrk = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    sqlTransactionWrk = SqlServerDriver.GetTransaction();
                }
                try
                {
                    //carichiamo il dato da fondere
                    CONT contToMerge = new CONT();
                    contToMerge.ID_RGD = theIdContattoFromDataTransfer;
                    if (!contToMerge.Read(sqlTransactionWrk, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Both records must be type "A"; a mix with a type "P" contact is refused
                    // before any write. Unlike the type "P" refusal, this message has no explicit
                    // type.
                    if (!(this.TIPO_TXC == "A" && contToMerge.TIPO_TXC == "A"))
                    {
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(sqlTransactionWrk);
                        }
                        theErrorMessage = new ErrorMessage("Attenzione! Per poter procedere al Merge occorre che i due Contatti selezionati siano entrambi 'Aziende'.");
                        return false;
                    }

                    List<string> listaDatiDaVerificare = new List<string>();
                    // The company name must match ignoring case and is never copied from the other
                    // record. A null name on either side throws and ends in a false return through
                    // the catch blocks.
                    if ((this.AZNDNOME_DNM).ToLower() != (contToMerge.AZNDNOME_DNM).ToLower())
                    {
                        listaDatiDaVerificare.Add("Denominazione dell'Azienda");
                    }
                    // The acronym is compared ignoring case, like the codice fiscale and the
                    // provinces below. REA number and legal form use exact !=.
                    if (this.SIGLA_TXG == null)
                    {
                        this.SIGLA_TXG = contToMerge.SIGLA_TXG;
                    }
                    else
                    {
                        if ((contToMerge.SIGLA_TXG != null)
                            && (contToMerge.SIGLA_TXG.ToLower() != this.SIGLA_TXG.ToLower()))
                        {
                            listaDatiDaVerificare.Add("Sigla dell'Azienda");
                        }
                    }
                    // A REA number present on only one record is carried over; two different REA
                    // numbers block the merge.
                    if (this.REA_REA == null)
                    {
                        this.REA_REA = contToMerge.REA_REA;
                    }
                    else
                    {
                        if ((contToMerge.REA_REA != null)
                            && (contToMerge.REA_REA != this.REA_REA))
                        {
                            listaDatiDaVerificare.Add("Numero REA dell'Azienda");
                        }
                    }
                    // The legal form is compared exactly, so two spellings of the same form count
                    // as a mismatch and need a manual check.
                    if (this.FORMASOC_TXG == null)
                    {
                        this.FORMASOC_TXG = contToMerge.FORMASOC_TXG;
                    }
                    else
                    {
                        if ((contToMerge.FORMASOC_TXG != null)
                            && (contToMerge.FORMASOC_TXG != this.FORMASOC_TXG))
                        {
                            listaDatiDaVerificare.Add("Forma Sociale dell'Azienda");
                        }
                    }
                    // Unlike the type "P" merge, this null check names the field through this
                    // explicitly; the behaviour is the same.
                    if (this.CODFISC_CFS == null)
                    {
                        this.CODFISC_CFS = contToMerge.CODFISC_CFS;
                    }
                    else
                    {
                        if ((contToMerge.CODFISC_CFS != null)
                            && (contToMerge.CODFISC_CFS.ToLower() != this.CODFISC_CFS.ToLower()))
                        {
                            listaDatiDaVerificare.Add("Codice Fiscale");
                        }
                    }
                    if (this.IVAPART_IVA == null)
                    {
                        this.IVAPART_IVA = contToMerge.IVAPART_IVA;
                    }
                    else
                    {
                        if ((contToMerge.IVAPART_IVA != null)
                            && (contToMerge.IVAPART_IVA != this.IVAPART_IVA))
                        {
                            listaDatiDaVerificare.Add("Partita IVA");
                        }
                    }
                    if (this.IDPAESE_TXC == null)
                    {
                        this.IDPAESE_TXC = contToMerge.IDPAESE_TXC;
                    }
                    else
                    {
                        if ((contToMerge.IDPAESE_TXC != null)
                            && (contToMerge.IDPAESE_TXC != this.IDPAESE_TXC))
                        {
                            listaDatiDaVerificare.Add("ID PAESE");
                        }
                    }
                    if (this.CODEORI_TXC == null)
                    {
                        this.CODEORI_TXC = contToMerge.CODEORI_TXC;
                    }
                    else
                    {
                        if ((contToMerge.CODEORI_TXC != null)
                            && (contToMerge.CODEORI_TXC != this.CODEORI_TXC))
                        {
                            listaDatiDaVerificare.Add("Codice EORI");
                        }
                    }
                    if (this.IBAN1_IBA == null)
                    {
                        this.IBAN1_IBA = contToMerge.IBAN1_IBA;
                    }
                    else
                    {
                        if ((contToMerge.IBAN1_IBA != null)
                            && (contToMerge.IBAN1_IBA != this.IBAN1_IBA))
                        {
                            listaDatiDaVerificare.Add("Codice IBAN 1");
                        }
                    }
                    if (this.IBAN2_IBA == null)
                    {
                        this.IBAN2_IBA = contToMerge.IBAN2_IBA;
                    }
                    else
                    {
                        if ((contToMerge.IBAN2_IBA != null)
                            && (contToMerge.IBAN2_IBA != this.IBAN2_IBA))
                        {
                            listaDatiDaVerificare.Add("Codice IBAN 2");
                        }
                    }
                    // Sia in caso di Persone Fisiche che Persone Giuridiche, le Note possono essere merge-ate tranquillamente
                    if (this.NOTE_NOT == null)
                    {
                        this.NOTE_NOT = contToMerge.NOTE_NOT;
                    }
                    else
                    {
                        if ((contToMerge.NOTE_NOT != null)
                            && (contToMerge.NOTE_NOT != this.NOTE_NOT))
                        {
                            // Notes are joined with " - " here as well, so the company merge never
                            // refuses over differing notes.
                            this.NOTE_NOT = this.NOTE_NOT + " - " + contToMerge.NOTE_NOT;
                        }
                    }
                    if (this.TELEF1_TEL == null)
                    {
                        this.TELEF1_TEL = contToMerge.TELEF1_TEL;
                    }
                    else
                    {
                        if ((contToMerge.TELEF1_TEL != null)
                            && (contToMerge.TELEF1_TEL != this.TELEF1_TEL))
                        {
                            listaDatiDaVerificare.Add("Telefono 1");
                        }
                    }
                    if (this.TELEF2_TEL == null)
                    {
                        this.TELEF2_TEL = contToMerge.TELEF2_TEL;
                    }
                    else
                    {
                        if ((contToMerge.TELEF2_TEL != null)
                            && (contToMerge.TELEF2_TEL != this.TELEF2_TEL))
                        {
                            listaDatiDaVerificare.Add("Telefono 2");
                        }
                    }
                    if (this.TELEF3_TEL == null)
                    {
                        this.TELEF3_TEL = contToMerge.TELEF3_TEL;
                    }
                    else
                    {
                        if ((contToMerge.TELEF3_TEL != null)
                            && (contToMerge.TELEF3_TEL != this.TELEF3_TEL))
                        {
                            listaDatiDaVerificare.Add("Telefono 3");
                        }
                    }
                    if (this.MOBILE1_CEL == null)
                    {
                        this.MOBILE1_CEL = contToMerge.MOBILE1_CEL;
                    }
                    else
                    {
                        if ((contToMerge.MOBILE1_CEL != null)
                            && (contToMerge.MOBILE1_CEL != this.MOBILE1_CEL))
                        {
                            listaDatiDaVerificare.Add("Telefono Cellulare 1");
                        }
                    }
                    if (this.MOBILE2_CEL == null)
                    {
                        this.MOBILE2_CEL = contToMerge.MOBILE2_CEL;
                    }
                    else
                    {
                        if ((contToMerge.MOBILE2_CEL != null)
                            && (contToMerge.MOBILE2_CEL != this.MOBILE2_CEL))
                        {
                            listaDatiDaVerificare.Add("Telefono Cellulare 2");
                        }
                    }
                    if (this.FAX1_FAX == null)
                    {
                        this.FAX1_FAX = contToMerge.FAX1_FAX;
                    }
                    else
                    {
                        if ((contToMerge.FAX1_FAX != null)
                            && (contToMerge.FAX1_FAX != this.FAX1_FAX))
                        {
                            listaDatiDaVerificare.Add("Telefono Fax 1");
                        }
                    }
                    if (this.FAX2_FAX == null)
                    {
                        this.FAX2_FAX = contToMerge.FAX2_FAX;
                    }
                    else
                    {
                        if ((contToMerge.FAX2_FAX != null)
                            && (contToMerge.FAX2_FAX != this.FAX2_FAX))
                        {
                            listaDatiDaVerificare.Add("Telefono Fax 2");
                        }
                    }
                    if (this.WEB1_TXG == null)
                    {
                        this.WEB1_TXG = contToMerge.WEB1_TXG;
                    }
                    else
                    {
                        if ((contToMerge.WEB1_TXG != null)
                            && (contToMerge.WEB1_TXG != this.WEB1_TXG))
                        {
                            listaDatiDaVerificare.Add("Telefono Web 1");
                        }
                    }
                    if (this.WEB2_TXG == null)
                    {
                        this.WEB2_TXG = contToMerge.WEB2_TXG;
                    }
                    else
                    {
                        if ((contToMerge.WEB2_TXG != null)
                            && (contToMerge.WEB2_TXG != this.WEB2_TXG))
                        {
                            listaDatiDaVerificare.Add("Telefono Web 2");
                        }
                    }
                    if (this.EMAIL1_EML == null)
                    {
                        this.EMAIL1_EML = contToMerge.EMAIL1_EML;
                    }
                    else
                    {
                        if ((contToMerge.EMAIL1_EML != null)
                            && (contToMerge.EMAIL1_EML != this.EMAIL1_EML))
                        {
                            listaDatiDaVerificare.Add("Email 1");
                        }
                    }
                    if (this.EMAIL2_EML == null)
                    {
                        this.EMAIL2_EML = contToMerge.EMAIL2_EML;
                    }
                    else
                    {
                        if ((contToMerge.EMAIL2_EML != null)
                            && (contToMerge.EMAIL2_EML != this.EMAIL2_EML))
                        {
                            listaDatiDaVerificare.Add("Email 2");
                        }
                    }
                    if (this.EMAIL3_EML == null)
                    {
                        this.EMAIL3_EML = contToMerge.EMAIL3_EML;
                    }
                    else
                    {
                        if ((contToMerge.EMAIL3_EML != null)
                            && (contToMerge.EMAIL3_EML != this.EMAIL3_EML))
                        {
                            listaDatiDaVerificare.Add("Email 3");
                        }
                    }
                    if (this.PEC_EML == null)
                    {
                        this.PEC_EML = contToMerge.PEC_EML;
                    }
                    else
                    {
                        if ((contToMerge.PEC_EML != null)
                            && (contToMerge.PEC_EML != this.PEC_EML))
                        {
                            listaDatiDaVerificare.Add("Email PEC");
                        }
                    }
                    if (this.INDIR1_IND == null)
                    {
                        this.INDIR1_IND = contToMerge.INDIR1_IND;
                    }
                    else
                    {
                        if ((contToMerge.INDIR1_IND != null)
                            && (contToMerge.INDIR1_IND != this.INDIR1_IND))
                        {
                            listaDatiDaVerificare.Add("Indirizzo 1");
                        }
                    }
                    if (this.INDIR2_IND == null)
                    {
                        this.INDIR2_IND = contToMerge.INDIR2_IND;
                    }
                    else
                    {
                        if ((contToMerge.INDIR2_IND != null)
                            && (contToMerge.INDIR2_IND != this.INDIR2_IND))
                        {
                            listaDatiDaVerificare.Add("Indirizzo 2");
                        }
                    }
                    if (this.CITTA1_CIT == null)
                    {
                        this.CITTA1_CIT = contToMerge.CITTA1_CIT;
                    }
                    else
                    {
                        if ((contToMerge.CITTA1_CIT != null)
                            && (contToMerge.CITTA1_CIT != this.CITTA1_CIT))
                        {
                            listaDatiDaVerificare.Add("Città 1");
                        }
                    }
                    if (this.CITTA2_CIT == null)
                    {
                        this.CITTA2_CIT = contToMerge.CITTA2_CIT;
                    }
                    else
                    {
                        if ((contToMerge.CITTA2_CIT != null)
                            && (contToMerge.CITTA2_CIT != this.CITTA2_CIT))
                        {
                            listaDatiDaVerificare.Add("Città 2");
                        }
                    }
                    // The province codes are again the only address fields compared ignoring case.
                    if (this.PROV1_UID == null)
                    {
                        this.PROV1_UID = contToMerge.PROV1_UID;
                    }
                    else
                    {
                        if ((contToMerge.PROV1_UID != null)
                            && (contToMerge.PROV1_UID.ToLower() != this.PROV1_UID.ToLower()))
                        {
                            listaDatiDaVerificare.Add("Provincia 1");
                        }
                    }
                    if (this.PROV2_UID == null)
                    {
                        this.PROV2_UID = contToMerge.PROV2_UID;
                    }
                    else
                    {
                        if ((contToMerge.PROV2_UID != null)
                            && (contToMerge.PROV2_UID.ToLower() != this.PROV2_UID.ToLower()))
                        {
                            listaDatiDaVerificare.Add("Provincia 2");
                        }
                    }
                    if (this.CAP1_CAP == null)
                    {
                        this.CAP1_CAP = contToMerge.CAP1_CAP;
                    }
                    else
                    {
                        if ((contToMerge.CAP1_CAP != null)
                            && (contToMerge.CAP1_CAP != this.CAP1_CAP))
                        {
                            listaDatiDaVerificare.Add("CAP 1");
                        }
                    }
                    if (this.CAP2_CAP == null)
                    {
                        this.CAP2_CAP = contToMerge.CAP2_CAP;
                    }
                    else
                    {
                        if ((contToMerge.CAP2_CAP != null)
                            && (contToMerge.CAP2_CAP != this.CAP2_CAP))
                        {
                            listaDatiDaVerificare.Add("CAP 2");
                        }
                    }
                    if (this.NAZIONE1_NZE == null)
                    {
                        this.NAZIONE1_NZE = contToMerge.NAZIONE1_NZE;
                    }
                    else
                    {
                        if ((contToMerge.NAZIONE1_NZE != null)
                            && (contToMerge.NAZIONE1_NZE != this.NAZIONE1_NZE))
                        {
                            listaDatiDaVerificare.Add("Nazione 1");
                        }
                    }
                    if (this.NAZIONE2_NZE == null)
                    {
                        this.NAZIONE2_NZE = contToMerge.NAZIONE2_NZE;
                    }
                    else
                    {
                        if ((contToMerge.NAZIONE2_NZE != null)
                            && (contToMerge.NAZIONE2_NZE != this.NAZIONE2_NZE))
                        {
                            listaDatiDaVerificare.Add("Nazione 2");
                        }
                    }

                    // When the merge is refused here, the database is untouched, but this instance
                    // keeps any values it took from the other record above.
                    if (listaDatiDaVerificare.Count > 0)
                    {
                        string testoErroreBase = "Attenzione! Per poter procedere al Merge occorre una ulteriore verifica sugli errori riscontrati nella seguente lista:" + Environment.NewLine + Environment.NewLine;
                        foreach (string elementoLista in listaDatiDaVerificare)
                        {
                            testoErroreBase = testoErroreBase + elementoLista + Environment.NewLine;
                        }
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(sqlTransactionWrk);
                        }

                        theErrorMessage = new ErrorMessage(testoErroreBase);
                        return false;
                    }
                    else
                    {
                        // If the metadata query returns no rows, the loop below does nothing and
                        // the merge goes straight to saving, repointing history and deleting.
                        DataTable infoForeignKey = new DataTable();
                        if (!SqlServerDriver.ReadCustomTable(new Queries.GETFOREIGNKEYCONTATTO(), sqlTransactionWrk, out infoForeignKey, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        foreach (DataRow item in infoForeignKey.Rows)
                        {
                            string tableName = item["TableWithForeignKey"].ToString();
                            string columnForeignKey = item["ForeignKeyColumn"].ToString();

                            string dynamicSQLWrk = "";
                            dynamicSQLWrk = dynamicSQLWrk + "SELECT ";
                            dynamicSQLWrk = dynamicSQLWrk + tableName + ".* ";
                            dynamicSQLWrk = dynamicSQLWrk + "FROM ";
                            dynamicSQLWrk = dynamicSQLWrk + tableName + " ";
                            dynamicSQLWrk = dynamicSQLWrk + "WHERE ";
                            dynamicSQLWrk = dynamicSQLWrk + tableName + "." + columnForeignKey + " = ";
                            dynamicSQLWrk = dynamicSQLWrk + "@idContattoDaUnire";

                            DataTable pippoResult = new DataTable();
                            List<SqlParameter> paramsTemp = new List<SqlParameter>();
                            // The bound value is the absorbed contact's id, the same value the
                            // foreign-key column holds on rows still to be moved.
                            paramsTemp.Add(new SqlParameter("@idContattoDaUnire", contToMerge.ID_RGD));
                            if (!SqlServerDriver.ReadCustomTable(dynamicSQLWrk, paramsTemp, sqlTransactionWrk, out pippoResult, out theErrorMessage))
                            {
                                throw new Platform.ErrorMessageException(theErrorMessage);
                            }
                            // If any referencing row cannot be moved or removed, the exception
                            // ends the loop. When the transaction is owned, the rollback also
                            // undoes rows already repointed for earlier tables.
                            foreach (DataRow dritto in pippoResult.Rows)
                            {
                                string idBoundEntityBase = dritto["ID_______RGD"].ToString();
                                if (!UpdateFKOrDeleteBoundEntity(sqlTransactionWrk, tableName, columnForeignKey, idBoundEntityBase, this.ID_RGD, out theErrorMessage))
                                {
                                    throw new Platform.ErrorMessageException(theErrorMessage);
                                }
                            }
                        }

                        string descModificaWrk = "Modifica eseguita durante la procedura di unione con scheda anagrafica omonima";
                        // Update takes a change description for this record, while referencing
                        // rows are saved with UpdateRaw in UpdateFKOrDeleteBoundEntity, which
                        // takes none.
                        if (Update(sqlTransactionWrk, descModificaWrk, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                        if (!RepointingCronology(sqlTransactionWrk, contToMerge, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                        // Deleting the absorbed contact follows history repointing, as in the type
                        // "P" merge, so RepointingCronology still sees it in the database.
                        if (!contToMerge.Delete(sqlTransactionWrk, null, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                        if (!AggiornaStatoPrivacy(sqlTransactionWrk, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                        // Commit happens only after the privacy refresh has succeeded, so a
                        // failure there rolls back the whole owned merge.
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.CommitTransaction(sqlTransactionWrk);
                        }
                    }
                }
                catch
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(sqlTransactionWrk);
                    }
                    throw;
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Points one referencing row at a new contact id, or deletes that row when the change
        /// fails unique validation. The entity class is found by reflection from the table name:
        /// characters 4 to 6 give the module and 8 to 11 the class. A name laid out like
        /// "MDL_SEG_CONT" therefore maps to Beltevan.SDK.Core.Modules.SEG.Classes.CONT. Tables
        /// starting with MDL, SYS or ERP are looked up in the assembly that defines BoundEntity.
        /// Any other prefix is looked up in the running application's custom core assembly, under
        /// that assembly's name. Any exception becomes a false return.
        /// </summary>
        private bool UpdateFKOrDeleteBoundEntity(SqlTransaction theSqlTransaction, string theNomeTabella, string theNomeColonna, string theIdBoundEntity, string theNewIdForeignKey, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                Type boundEntityType = null;
                if (theNomeTabella.StartsWith("MDL") || theNomeTabella.StartsWith("SYS") || theNomeTabella.StartsWith("ERP"))
                {
                    // A table name shorter than 12 characters makes Substring throw. A class that
                    // does not exist makes GetType return null, so CreateInstance throws. Both
                    // cases end in the catch with a false return.
                    boundEntityType = typeof(BoundEntity).Assembly.GetType("Beltevan.SDK.Core.Modules."
                        + theNomeTabella.Substring(4, 3) + ".Classes." + theNomeTabella.Substring(8, 4));
                }
                else
                {
                    boundEntityType = (BoundApplication.Current.CustomCoreAssembly.GetType(BoundApplication.Current.CustomCoreAssembly.GetName().Name
                        + ".Modules." + theNomeTabella.Substring(4, 3) + ".Classes." + theNomeTabella.Substring(8, 4)));
                }

                // The class needs a public parameterless constructor for CreateInstance, and it
                // must derive from BoundEntity or the cast throws.
                BoundEntity boundEntityObj = (BoundEntity)Activator.CreateInstance(boundEntityType);
                boundEntityObj.ID_RGD = theIdBoundEntity;
                if (!boundEntityObj.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                // The foreign-key column is set by name through BindingFigures to the surviving
                // contact's id. Nothing is written until UpdateRaw or Delete below.
                boundEntityObj.BindingFigures.SetFieldValue(theNomeColonna, theNewIdForeignKey);
                // This flag is always false in this method and is only passed to
                // TestUniqueConstraintValidate.
                bool eseguiModificaAnyway = false;
                // Any false result from the unique check, whatever its cause, removes the
                // referencing row instead of saving the new foreign key. The validation message is
                // then replaced by the one from Delete.
                if (!boundEntityObj.TestUniqueConstraintValidate(theSqlTransaction, eseguiModificaAnyway, out theErrorMessage))
                {
                    if (!boundEntityObj.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    // The changed foreign key is saved here, once unique validation has passed.
                    if (boundEntityObj.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // This also covers the exceptions raised after a failed Read, Delete or UpdateRaw.
                // The caller receives false and raises it again, which rolls back an owned merge
                // transaction.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
