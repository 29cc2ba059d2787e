/*
 * Maps the tables MDL_CNT_TMOV, TION, TCNT and TPRO to BoundEntity classes that each hold only a
 * name, and MDL_CNT_RVOC to RVOC, which adds a summary label and a merge into another record.
 * GetSummary reads the parent RMVC record, then that record's RGRU parent, inside the caller's
 * transaction to build the label. Unisci walks the tables listed by GETFOREIGNKEYVOCERICAVO and
 * repoints each referencing row through UpdateFKOrDeleteBoundEntity. It deletes this record only
 * if no stop occurs. All three methods catch exceptions and return false with an ErrorMessage.
 */
using System;
using System.Collections.Generic;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{


    /// <summary>
    /// TMOV, TION, TCNT and TPRO share one shape: a single NOME_TXG string bound to the column
    /// NOME_____TXG of their own table. Only TPRO's binding also passes the label "Nome".
    /// </summary>
    [TableBinding("MDL_CNT_TMOV")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-TMOV")]
    public class TMOV : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true)]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("PN2356WD")]
        public string NOME_TXG;
    }

    [TableBinding("MDL_CNT_TION")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-TION")]
    public class TION : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true)]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("FN4356XD")]
        public string NOME_TXG;
    }

    [TableBinding("MDL_CNT_TCNT")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-TCNT")]
    public class TCNT : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true)]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("NN0356WD")]
        public string NOME_TXG;
    }

    [TableBinding("MDL_CNT_TPRO")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-TPRO")]
    public class TPRO : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("WN6366QD")]
        public string NOME_TXG;
    }

    /// <summary>
    /// Column names in the bindings are padded with underscores, as in IDRMVC___UID, while the
    /// fields use one underscore. Unisci and UpdateFKOrDeleteBoundEntity work with the padded
    /// database names, such as ID_______RGD.
    /// </summary>
    [TableBinding("MDL_CNT_RVOC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-RVOC")]
    public class RVOC : BoundEntity
    {

        /// <summary>
        /// GetSummary reads the parent RMVC by this id and returns false if that read fails.
        /// </summary>
        [FieldBinding("IDRMVC___UID", null, false, false, "Id Macro Voce di Ricavo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RMVC))]
        [PartNumber("WN2386XD")]
        public string IDRMVC_UID;

        [FieldBinding("IDCECL___UID", null, true, true, "Id Classe Conto Economico")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CECL))]
        [PartNumber("XN0386XD")]
        public string IDCECL_UID;

        [FieldBinding("IDSPCL___UID", null, true, true, "Id Classe Stato Patrimoniale")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SPCL))]
        [PartNumber("KN4386YD")]
        public string IDSPCL_UID;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("AN1376CD")]
        public bool ATTIVO_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("AN2376CD")]
        public string NOME_TXG;

        /// <summary>
        /// CODICE_TXC may be null. GetSummary adds the bracketed code only when it is not null.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("SN2376LD")]
        public string CODICE_TXC;


        /// <summary>
        /// Questo metodo viene sovrascritto per generare una descrizione del SelfEntity
        /// che è più complessa della semplice descrizione della prima colonna indicata
        /// nel campo theTableColumn.
        /// </summary>
        /// <param name="theSummaryText">Il testo generato.</param>

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The text starts empty so the name can be appended. On any failure the catch sets
                // it to null, so callers get either a full label or null.
                theSummaryText = "";

                // RMVC must be read first because the group id used next comes from its IDRGRU_UID
                // field. Both reads pass the caller's transaction.
                var theMacroVocediRicavo = new RMVC();
                theMacroVocediRicavo.ID_RGD = this.IDRMVC_UID;
                if (!theMacroVocediRicavo.Read(theSqlTransaction, out theErrorMessage))
                {
                    // Throwing moves control to the catch, which turns the failure into a false
                    // return with an ErrorMessage built from the exception.
                    throw new ErrorMessageException(theErrorMessage);
                }

                var theFigliaGruppo = new RGRU();
                theFigliaGruppo.ID_RGD = theMacroVocediRicavo.IDRGRU_UID;
                if (!theFigliaGruppo.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A null NOME_TXG appends nothing, since C# string concatenation treats null as
                // empty.
                theSummaryText = theSummaryText + this.NOME_TXG;

                // Only null is tested here, so an empty code still adds " []".
                if (this.CODICE_TXC != null)
                {
                    theSummaryText = theSummaryText + " [" + this.CODICE_TXC + "]";
                }

                // Four cases follow from whether the macro voce code and the group code are null.
                // For example, name Vendite, code V1, group Ricavi/G1 and macro voce Servizi/M2
                // give "Vendite [V1] (Gruppo: Ricavi [G1] / Macro Voce: Servizi [M2])".
                if (theMacroVocediRicavo.CODICE_TXC != null)
                {
                    if (theFigliaGruppo.CODICE_TXC != null)
                    {

                        theSummaryText = theSummaryText + " (Gruppo: " + theFigliaGruppo.NOME_TXG + " [" + theFigliaGruppo.CODICE_TXC + "] /";
                        theSummaryText = theSummaryText + " Macro Voce: " + theMacroVocediRicavo.NOME_TXG + " [" + theMacroVocediRicavo.CODICE_TXC + "])";

                    }
                    else
                    {

                        theSummaryText = theSummaryText + " (Gruppo: " + theFigliaGruppo.NOME_TXG + " /";
                        theSummaryText = theSummaryText + " Macro Voce: " + theMacroVocediRicavo.NOME_TXG + " [" + theMacroVocediRicavo.CODICE_TXC + "])";
                    }
                }
                else
                {
                    // Without a macro voce code, the macro part is written as " (Macro Voce:
                    // name)". With group Ricavi/G1, macro voce Servizi and a null own code, the
                    // text is "Vendite (Gruppo: Ricavi [G1] / (Macro Voce: Servizi)".
                    if (theFigliaGruppo.CODICE_TXC != null)
                    {

                        theSummaryText = theSummaryText + " (Gruppo: " + theFigliaGruppo.NOME_TXG + " [" + theFigliaGruppo.CODICE_TXC + "] /";
                        theSummaryText = theSummaryText + " (Macro Voce: " + theMacroVocediRicavo.NOME_TXG + ")";

                    }
                    else
                    {

                        theSummaryText = theSummaryText + " (Gruppo: " + theFigliaGruppo.NOME_TXG + " /";
                        theSummaryText = theSummaryText + " (Macro Voce: " + theMacroVocediRicavo.NOME_TXG + ")";
                    }
                }

                theErrorMessage = null;

                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                theSummaryText = null;
                return false;
            }
        }



        /// <summary>
        /// Il seguente metodo mi consente di unire due voci di ricavo
        /// </summary>
        public bool Unisci(IProgressManager theProgressManager, string theIdVoceRicavoDestinazione, out ErrorMessage theErrorMessage)
        {
            try
            {

                DataTable dt;
                // Each result row must carry the columns TableWithForeignKey and ForeignKeyColumn,
                // which the loop reads. An empty result skips the loop and goes straight to
                // deleting this record.
                if (!SqlServerDriver.ReadCustomTable(new GETFOREIGNKEYVOCERICAVO(), out dt, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                // The outer progress counts tables, and a nested StartProgress for each table
                // counts its rows. EndProgress runs once, in the finally.
                theProgressManager.StartProgress("Unione Voce di Ricavo", dt.Rows.Count);
                // theStopped carries a user stop out of both loops so that the record is not
                // deleted.
                bool theStopped = false;

                try
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        string localTableWithForeignKey = row["TableWithForeignKey"].ToString();
                        string localCamp = row["ForeignKeyColumn"].ToString();

                        // Table and column names cannot be SQL parameters, so they are
                        // concatenated into the text; only the id is bound. For table T and column
                        // C this builds "SELECT T.* FROM T WHERE T.C = @ID_RGD".
                        string strQuery = "";
                        strQuery += "SELECT ";
                        strQuery += localTableWithForeignKey + ".* ";
                        strQuery += "FROM ";
                        strQuery += localTableWithForeignKey + " ";
                        strQuery += "WHERE ";
                        strQuery += localTableWithForeignKey + "." + localCamp + " = ";
                        strQuery += "@ID_RGD";

                        var theParameters = new List<SqlParameter>();
                        // ID_RGD is this record's own id, so the query finds the rows that still
                        // point at the record being merged away. A null id is sent as DBNull.
                        theParameters.Add(new SqlParameter("@ID_RGD", (object)ID_RGD ?? DBNull.Value));

                        DataTable theElements = new DataTable();

                        if (!SqlServerDriver.ReadCustomTable(strQuery, theParameters, out theElements, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        theProgressManager.StartProgress("Tabella " + localTableWithForeignKey, theElements.Rows.Count);

                        foreach (DataRow dr2 in theElements.Rows)
                        {
                            // Each referencing table must expose its primary key as the column
                            // ID_______RGD. UpdateFKOrDeleteBoundEntity uses it to load the row as
                            // an entity.
                            string thePrimaryKey = dr2["ID_______RGD"].ToString();
                            if (!UpdateFKOrDeleteBoundEntity(localTableWithForeignKey, localCamp, thePrimaryKey, theIdVoceRicavoDestinazione, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // A false from ProgressAndContinue sets theStopped. Rows already
                            // changed stay changed, because no transaction is passed to these
                            // calls here.
                            if (!theProgressManager.ProgressAndContinue())
                            {
                                theStopped = true;
                                break;
                            }
                        }

                        // After each table the outer progress advances once. Because of the
                        // short-circuit, a stop inside the inner loop skips that extra call.
                        if (theStopped || !theProgressManager.ProgressAndContinue())
                        {
                            theStopped = true;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    theProgressManager.EndProgress();
                }

                if (theStopped)
                {
                    // A stop ends as a false return carrying this message, and this record is
                    // kept.
                    throw new Exception("Unione Voce di Ricavo interrotta.");
                }

                // Deletion comes last, so the record is removed only after every referencing row
                // has been repointed to the destination or deleted.
                if (!Delete(theParentReference: null, theErrorMessage: out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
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
        /// Loads one row of the given table as a typed BoundEntity and sets its foreign key column
        /// to the new id. It then writes the row back, or deletes it when the unique constraint
        /// test fails.
        /// </summary>
        private bool UpdateFKOrDeleteBoundEntity(string theNomeTabella, string theNomeColonna, string theIdBoundEntity, string theNewIdForeignKey, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                Type t = null;

                // The type is derived from the table name. "MDL_CNT_RVOC" gives module "CNT"
                // (characters 4 to 6) and class "RVOC" (characters 8 to 11), which resolves to
                // Beltevan.SDK.Core.Modules.CNT.Classes.RVOC. Names shorter than 12 characters
                // make Substring throw, and the method returns false.
                if (theNomeTabella.StartsWith("MDL") || theNomeTabella.StartsWith("SYS") || theNomeTabella.StartsWith("ERP"))
                {
                    t = typeof(BoundEntity).Assembly.GetType("Beltevan.SDK.Core.Modules." + theNomeTabella.Substring(4, 3) + ".Classes." + theNomeTabella.Substring(8, 4));
                }
                else
                {
                    // Any other prefix looks the class up in the application's custom core
                    // assembly, using that assembly's name as the namespace root.
                    t = BoundApplication.Current.CustomCoreAssembly.GetType(BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + theNomeTabella.Substring(4, 3) + ".Classes." + theNomeTabella.Substring(8, 4));
                }

                // If GetType finds no class, t is null and CreateInstance throws
                // ArgumentNullException. A class that is not a BoundEntity fails the cast. Both
                // cases end in the catch and a false return.
                var theBoundEntity = (BoundEntity)Activator.CreateInstance(t);
                theBoundEntity.ID_RGD = theIdBoundEntity;



                // Reading by primary key loads the row's current field values before only the
                // foreign key column is changed.
                if (!theBoundEntity.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The column is addressed by its database name, as returned in ForeignKeyColumn,
                // not by the C# field name.
                theBoundEntity.BindingFigures.SetFieldValue(theNomeColonna, theNewIdForeignKey);


                var testFilter = false;

                // The test runs after the foreign key has been changed, so it checks the new
                // value. The failing test's ErrorMessage is replaced by Delete's, and a successful
                // delete returns true.
                if (!theBoundEntity.TestUniqueConstraintValidate(
                                theSqlTransaction: null,
                                theExcludeMySelf: testFilter,
                                theErrorMessage: out theErrorMessage
                                ))
                {
                    // se sono già presenti degli elementi di destinazione e quindi ho un vincolo UC, 
                    // si cancellano gli elementi di provenienza
                    if (!theBoundEntity.Delete(theParentReference: null, theErrorMessage: out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    // Any result other than Success is treated as failure, and Unisci then aborts
                    // the whole merge.
                    if (theBoundEntity.UpdateRaw(out theErrorMessage) != Beltevan.SDK.Core.Platform.Data.BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }

    }



}
