/*
 * Models one cost item row and the operations around it: a readable summary, merging it into
 * another cost item, and lookups by code. GetSummary reads the linked macro item and that item's
 * group, and joins their codes or names into a label. Unisci uses a foreign key query to find
 * every table that points at this item. It repoints each matching row to a target item through
 * UpdateFKOrDeleteBoundEntity, or deletes that row when the new value breaks a unique rule, and
 * then deletes this item. ID_RGD must be set before Unisci or GetSummary is called.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{

/// <summary>
/// CVOC - Voci di Costo
/// </summary>
[TableBinding("MDL_CNT_CVOC", false, true, false)]
[ModelNumber("MSTMDL-PRJ-ERP-CNT-CVOC")]
public class CVOC : BoundEntity
{
	/// <summary>
	/// Id Macro Voce di Costo
	/// </summary>
	[FieldBinding("IDCMVC___UID", null, false, false, "Id Macro Voce di Costo")]
    [PartNumber("VN6386XD")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(CMVC))]
	public string IDCMVC_UID;

	/// <summary>
	/// Id Classe Conto Economico
	/// </summary>
	[FieldBinding("IDCECL___UID", null, true, true, "Id Classe Conto Economico")]
    [PartNumber("WN9386XD")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(CECL))]
	public string IDCECL_UID;

	/// <summary>
	/// Id Classe Stato Patrimoniale
	/// </summary>
	[FieldBinding("IDSPCL___UID", null, true, true, "Id Classe Stato Patrimoniale")]
    [PartNumber("KN3386YD")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(SPCL))]
	public string IDSPCL_UID;

	/// <summary>
	/// Nome
	/// </summary>
	[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [PartNumber("KN0356XD")]
    [FieldRuleString("TXG", true)]
	public string NOME_TXG;

	/// <summary>
	/// Attivo
	/// </summary>
	[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
    [PartNumber("ZN4376BD")]
    [FieldRuleBoolean("SNG", false)]
	public bool ATTIVO_SNG;

	/// <summary>
	/// Codice
	/// </summary>
	[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
    [PartNumber("SN0376LD")]
    [FieldRuleString(0, 50, null, false)]
	public string CODICE_TXC;

	/// <summary>
	/// Aliquota detraibilità Iva
	/// </summary>
	[FieldBinding("DETRAIVA_ALI", null, true, true, "Aliquota detraibilità Iva")]
    [PartNumber("JN1396GD")]
    [FieldRuleNumeric("ALI", 0.000000)]
	public Decimal DETRAIVA_ALI = 0.000000m;

	/// <summary>
	/// Aliquota Deducibilità Costo
	/// </summary>
	[FieldBinding("DEDUCCOS_ALI", null, true, true, "Aliquota Deducibilità Costo")]
    [PartNumber("JN2396GD")]
    [FieldRuleNumeric("ALI", 0.000000)]
	public Decimal DEDUCCOS_ALI = 0.000000m;

	/// <summary>
	/// Ricavo sintesi
	/// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
        try
        {
            // Starts empty so the appends below build the label in order; the result begins with a
            // space before the bracket.
            theSummaryText = "";
            CMVC lEntityCMVC = new CMVC();
            lEntityCMVC.ID_RGD = this.IDCMVC_UID;
            // Read loads the macro item by the id copied into ID_RGD. A failed read becomes an
            // exception, so the catch returns false with the error wrapped and a null summary.
            if (!lEntityCMVC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            CGRU lEntityCGRUCMVC = new CGRU();
            // The group is reached through the macro item's own link rather than through a field
            // of this entity, so the chain is group, then macro item, then this item.
            lEntityCGRUCMVC.ID_RGD = lEntityCMVC.IDCGRU_UID;
            if (!lEntityCGRUCMVC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            // Example: group code "G1", macro code null with name "Viaggi", own code "V3", name
            // "Taxi" gives " [G1/Viaggi/V3] Taxi".
            theSummaryText += " [";
            // Only null falls back to the name; an empty code is still appended as is, leaving "/"
            // with nothing before it.
            if (lEntityCGRUCMVC.CODICE_TXC != null)
            {
                theSummaryText += lEntityCGRUCMVC.CODICE_TXC + "/";
            }
            else
            {
                theSummaryText += lEntityCGRUCMVC.NOME_TXG + "/";
            }
            if (lEntityCMVC.CODICE_TXC != null)
            {
                theSummaryText += lEntityCMVC.CODICE_TXC;
            }
            else
            {
                theSummaryText += lEntityCMVC.NOME_TXG;
            }
            // This item's code has no fallback: when it is null the bracket holds only two parts,
            // as in " [G1/Viaggi] Taxi".
            if (this.CODICE_TXC != null)
            {
                theSummaryText += "/" + this.CODICE_TXC;
            }
            theSummaryText += "] ";
            theSummaryText += this.NOME_TXG;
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
    /// Unisci 
    /// </summary>
    public bool Unisci(IProgressManager theProgressManager, string theIdVoceCostoDestinazione, out ErrorMessage theErrorMessage)
    {
        try
        {
            //Leggo le FK
            DataTable lDataTableFK = null;
            // Each result row must supply the TableWithForeignKey and ForeignKeyColumn columns
            // read in the loop below; the row count also sizes the outer progress bar.
            if (SqlServerDriver.ReadCustomTable(new GETFOREIGNKEYVOCECOSTO(), out lDataTableFK, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
            //Inizializzo P. bar
            theProgressManager.StartProgress("Unione Voce di Costo", lDataTableFK.Rows.Count);
            // Carries a cancel from the inner row loop out to the table loop and then past the
            // finally block.
            bool lCancelled = false;
            try
            {
                //Ciclo templ tabelle
                foreach (DataRow lDataRowFK in lDataTableFK.Rows)
                {
                    //Prendo il nome tabella e la colonna FK
                    string lTableWithForeignKey;
                    string lForeignKeyColumn;
                    lTableWithForeignKey = lDataRowFK["TableWithForeignKey"].ToString();
                    lForeignKeyColumn = lDataRowFK["ForeignKeyColumn"].ToString();
                    //Compongo la query per leggere le entità collegate
                    string lSqlQueryBoundEntities = "";
                    lSqlQueryBoundEntities += "SELECT ";
                    lSqlQueryBoundEntities += lTableWithForeignKey + ".* ";
                    lSqlQueryBoundEntities += "FROM ";
                    lSqlQueryBoundEntities += lTableWithForeignKey + " ";
                    lSqlQueryBoundEntities += "WHERE ";
                    // Table and column names come from the foreign key query and are concatenated
                    // into the SQL text; only the id value is passed as a parameter.
                    lSqlQueryBoundEntities += lTableWithForeignKey + "." + lForeignKeyColumn + " = ";
                    lSqlQueryBoundEntities += "@ID_RGD";
                    List<SqlParameter> lSqlParameters = new List<SqlParameter>();
                    // A null id is sent as an empty string, so the filter matches rows whose
                    // foreign key is empty, not rows where it is NULL.
                    lSqlParameters.Add(new SqlParameter("@ID_RGD", (object)this.ID_RGD ?? string.Empty));
                    //leggo le entity collegate
                    DataTable lDataTableBoundEntities = new DataTable();
                    if (SqlServerDriver.ReadCustomTable(lSqlQueryBoundEntities, lSqlParameters, out lDataTableBoundEntities, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                    //Inizializzo sottorpgress bar
                    theProgressManager.StartProgress("Tabella " + lTableWithForeignKey, lDataTableBoundEntities.Rows.Count);
                    //Ciclo le entity per aggioranere il link
                    foreach (DataRow lDataRowBoundEntities in lDataTableBoundEntities.Rows)
                    {
                        //Prendo l'id
                        string lIdBoundEntity = lDataRowBoundEntities["ID_______RGD"].ToString();
                        //Aggiorno fk o eseguo delete eneity collegata
                        if (UpdateFKOrDeleteBoundEntity(lTableWithForeignKey, lForeignKeyColumn, lIdBoundEntity, theIdVoceCostoDestinazione, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
                        //Non esco
                        if (theProgressManager.ProgressAndContinue() == false) { lCancelled = true; break; }
                    }
                    //Esco da ciclo tab di colleagemnto
                    if (lCancelled || theProgressManager.ProgressAndContinue() == false) { lCancelled = true; break; }
                }
            }
            finally
            {
                // Runs even when a row update throws, so the progress display is closed on every
                // exit path.
                theProgressManager.EndProgress();
            }
            //Elimino l'entity
            if (lCancelled) throw new Exception("Unione Voce di Costo annullata");
            // Reached only when every listed table has been processed. A cancel throws first, so
            // this item is kept, but rows already repointed or deleted are not undone by this
            // method.
            if (Delete((ParentReference)null, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
            //Tutto ok
            return true;
        }
        catch (Exception ex)
        {
            // Any failure, including the cancel above, ends here and returns false with the
            // exception wrapped.
            theErrorMessage = new ErrorMessage(ex);
            return false;
        }
    }
    /// <summary>
    /// Aggiorna la foreign  o comunque la entity dalla tabella-nome colonna-entity
    /// </summary>
    private bool UpdateFKOrDeleteBoundEntity(string theNomeTabella, string theNomeColonna, string theIdBoundEntity, string theNewIdForeignKey, out ErrorMessage theErrorMessage)
    {
        try
        {
            theErrorMessage = null;
            //Mi calcoro l' assembly nel core
            System.Type lType = null;
            // Tables with these prefixes resolve to classes in the same assembly as BoundEntity;
            // any other prefix resolves in the application's custom core assembly.
            if (theNomeTabella.StartsWith("MDL") || theNomeTabella.StartsWith("SYS") || theNomeTabella.StartsWith("ERP"))
            {
                // The module name is taken from characters 4–6 and the class name from characters
                // 8–11. For example, "MDL_CNT_FAIM" gives
                // "Beltevan.SDK.Core.Modules.CNT.Classes.FAIM". A name shorter than 12 characters
                // throws, and the catch turns that into false.
                lType = typeof(BoundEntity).Assembly.GetType("Beltevan.SDK.Core.Modules." + theNomeTabella.Substring(4, 3) + ".Classes." + theNomeTabella.Substring(8, 4));
            }
            else
            {
                // Builds the same Modules.<module>.Classes.<class> path, but starts from the
                // custom assembly's own name.
                lType = BoundApplication.Current.CustomCoreAssembly.GetType(BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + theNomeTabella.Substring(4, 3) + ".Classes." + theNomeTabella.Substring(8, 4));
            }
            // If no type matched, lType is null and creating the instance throws. The catch
            // reports this as a failure and stops the whole merge.
            BoundEntity lBoundEntityForeign = (BoundEntity)Activator.CreateInstance(lType);
            lBoundEntityForeign.ID_RGD = theIdBoundEntity;
            if (lBoundEntityForeign.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
            //Imposto il nuovo ide in vece che macrovoce
            lBoundEntityForeign.BindingFigures.SetFieldValue(theNomeColonna, theNewIdForeignKey);
            //Testo se  a quel giro la combinazionne onica va in conflitto
            bool lSaveAsNew = false;
            // The record is tested as an update (lSaveAsNew false). If the new key breaks a unique
            // rule, the row is deleted instead of updated, because a matching row already points
            // at the target.
            if (lBoundEntityForeign.TestUniqueConstraintValidate(null, lSaveAsNew, out theErrorMessage) == false)
            {
                //Svuolamente elimino l'entity, va in conflitto la combinazione unica 
                if (lBoundEntityForeign.Delete((ParentReference)null, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
            }
            else
            {
                //Aggiorno l' entity
                if (lBoundEntityForeign.UpdateRaw(out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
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
    /// Cerca la voce di costo tramite codice
    /// </summary>
    public bool FindByCodice(string theCodiceGruppo, string theCodiceMacroVoce, string theCodiceVoce, out String theIdVoceCosto, out ErrorMessage theErrorMessage)
    {
        try
        {
            DataTable lDataTableVoceCosto = null;
            // The group, macro item and cost item codes are all passed, so the lookup is narrowed
            // by the full code chain.
            if (SqlServerDriver.ReadCustomTable(new GETIDVOCECOSTOBYCODICE() { INPUT_CODICE_CGRU = { Value = theCodiceGruppo }, INPUT_CODICE_CMVC = { Value = theCodiceMacroVoce }, INPUT_CODICE_CVOC = { Value = theCodiceVoce } }, out lDataTableVoceCosto, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
            theIdVoceCosto = null;
            // Only an exact single match yields an id. No match or several matches leave the id
            // null and still return true, so callers must check for null.
            if (lDataTableVoceCosto.Rows.Count == 1)
            {
                theIdVoceCosto = lDataTableVoceCosto.Rows[0][0].ToString();
            }
            //TUTTO OK
            return true;
        }
        catch (Exception ex)
        {
            //Output
            theIdVoceCosto = null;
            theErrorMessage = new ErrorMessage(ex);
            return false;
        }
    }
    /// <summary>
    /// Recupero tutti i dati della voce di costo tramite il codice, se non esiste torna null senza errore.
    /// </summary>
    public bool TELNEREX_GetByCode(SqlTransaction theSqlTransaction, string theCode, out CVOC theCVOC, out ErrorMessage theErrorMessage)
    {
        try
        {
            DataTable lDataTable = null;
            // The query runs inside the caller's transaction, so rows written earlier in that
            // transaction can be found.
            if (SqlServerDriver.ReadCustomTable(new GETCVOCBYCODICE() { INPUT_CODICE = { Value = theCode } }, theSqlTransaction, out lDataTable, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
            // Exactly one row fills a new CVOC from the data row; zero or several rows return null
            // without an error.
            if (lDataTable.Rows.Count == 1)
            {
                theCVOC = new CVOC();
                theCVOC.LoadFromDataRow(lDataTable.Rows[0]);
            }
            else
            {
                theCVOC = null;
            }
            theErrorMessage = null;
            return true;
        }
        catch (Exception ex)
        {
            theErrorMessage = new ErrorMessage(ex);
            theCVOC = null;
            return false;
        }
    }
}

}
