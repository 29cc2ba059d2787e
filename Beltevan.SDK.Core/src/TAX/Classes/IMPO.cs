/*
 * Maps a record of table MDL_TAX_IMPO and links it to parent TIPO, DPRE, COGI and EPER records
 * through UID fields. Most methods follow one pattern. They run their work in a try block and turn
 * a false result from a read or delete into an ErrorMessageException. The catch then converts any
 * exception into an ErrorMessage and returns false. GetSummary builds display text from the TIPO,
 * its ENTE and the EPER dates supplied by GetPeriodoCompetenza, and OnBeforeDelete clears
 * dependent RATA, IMRO, STOR and COMP rows inside the caller's transaction. Four amount getters
 * run named database queries keyed on ID_RGD, and two UI list providers feed cascading selectors,
 * the second filtered by the choice made in the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.RAG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
	[ModelNumber("MSTMDL-PRJ-ERP-TAX-IMPO")]
	[TableBinding("MDL_TAX_IMPO", false, true, false)]
	public partial class IMPO : BoundEntity
    {

		/// <summary>
		/// Key of the parent TIPO. GetSummary reads that TIPO and then its ENTE, so a value with no
		/// readable TIPO makes GetSummary return false.
		/// </summary>
		[FieldBinding("IDTIPO___UID", null, true, true, "Tipo imposta")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("JN2356WD")]
		[ParentBinding(typeof(TIPO))]
		public string IDTIPO_UID;

		/// <summary>
		/// Key of the parent DPRE. RATA.GetSummary reads it to show the document's NOME_TXG next to
		/// each instalment.
		/// </summary>
		[FieldBinding("IDDOCPRE_UID", null, false, false, "Documento prescrittivo")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("KN2356WD")]
		[ParentBinding(typeof(DPRE))]
		public string IDDOCPRE_UID;

		/// <summary>
		/// Key of the parent COGI record, carried as bound data. The methods in this file do not
		/// use it.
		/// </summary>
		[FieldBinding("IDCOGI___UID", null, true, true, "Id Conto Libro Giornale")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("TN6396QD")]
		[ParentBinding(typeof(COGI))]
		public string IDCOGI_UID;

		/// <summary>
		/// Optional period key. When it is null, GetPeriodoCompetenza succeeds with both dates null
		/// and GetSummary leaves out the date range.
		/// </summary>
		[FieldBinding("IDEPER___UID", null, true, true, "Id periodio di competenza")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("UN0396QD")]
		[ParentBinding(typeof(EPER))]
		public string IDEPER_UID;

		/// <summary>
		/// The literal has scale six, so a record that was never loaded prints as 0.000000 through
		/// the plain ToString used in the summaries.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0d)]
		[PartNumber("PN8356WD")]
		public decimal IMPORTO_IMP = 0.000000m;
		

		




		/// <summary>
		/// Builds text shaped like Ente: N - Tipo: C (dal d1 al d2 - Importo: n) within the given
		/// transaction. A failed TIPO, ENTE or period read is rethrown, lands in the catch and
		/// yields false with null summary text.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = string.Empty;

				TIPO myTipo = new TIPO();
				myTipo.ID_RGD = this.IDTIPO_UID;
				if (!myTipo.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage); 
				}

				ENTE myEnte = new ENTE();
				myEnte.ID_RGD = myTipo.IDENTE_UID;
				if (!myEnte.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage); 
				}

				theSummaryText = theSummaryText + "Ente: " + myEnte.NOME_TXG;

				// CODICE_TXG wins whenever it is not null, even when it is empty. NOME_TXG is
				// shown only for a null code.
				if(myTipo.CODICE_TXG != null)
					theSummaryText = theSummaryText + " - " + "Tipo: " + myTipo.CODICE_TXG;
				else
					theSummaryText = theSummaryText + " - " + "Tipo: " + myTipo.NOME_TXG;


				Nullable<DateTime> myDataInizioCompetenza = null;
				Nullable<DateTime> myDataFineCompetenza = null;
				// GetPeriodoCompetenza returns true with two nulls when IDEPER_UID is null, so a
				// missing period does not fail the summary.
				if(!GetPeriodoCompetenza(out myDataInizioCompetenza, out myDataFineCompetenza, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				// Both dates are needed for the range. For example, a start date with a null end
				// falls back to just (Importo: n).
				if(myDataInizioCompetenza.HasValue && myDataFineCompetenza.HasValue)
					theSummaryText = theSummaryText + " (" + "dal " + myDataInizioCompetenza.Value.ToShortDateString() + " al " + myDataFineCompetenza.Value.ToShortDateString() + " - " + "Importo: " + IMPORTO_IMP.ToString() + ")";
				else
					theSummaryText = theSummaryText + " (" + "Importo: " + IMPORTO_IMP.ToString() + ")";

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
        /// Clears dependent rows from the delete hook: RATA and IMRO by their IDIMPO___UID column,
        /// STOR by IDIMPNEW_UID and COMP by IDIMPNTE_UID. All four deletes share the caller's
        /// transaction. The first failure stops the chain and returns false, so the later children
        /// are not attempted.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RATA myRata = new RATA();
                // ParentReference takes the column name as bound in the child's FieldBinding,
                // IDIMPO___UID with its padding underscores, not the C# field name IDIMPO_UID.
                if (!myRata.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDIMPO___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                IMRO myImRo = new IMRO();
                if (!myImRo.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDIMPO___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                STOR myStorno1 = new STOR();
                // STOR has two IMPO links. Only rows whose IDIMPNEW_UID column holds this record's
                // key are deleted here.
                if (!myStorno1.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDIMPNEW_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                COMP myComp = new COMP();
                if (!myComp.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDIMPNTE_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        public bool GetImportoEseguito(out decimal theImportoEseguito, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theImportoEseguito = 0;

                if(!RequireCreate())
                {
                    DataTable myData = null;

                    List<SqlParameter> myParams = new List<SqlParameter>();
                    myParams.Add(new SqlParameter("@ID_IMPOSTA", ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("TAX_GETIMPORTOESEGUITOBYIMPOSTA", myParams, out myData, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }


                    // Unboxing needs the cell to be exactly a decimal. Any other type, DBNull
                    // included, raises InvalidCastException.
                    theImportoEseguito = (decimal)myData.Rows[0][0];
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theImportoEseguito = 0;
                return false;
            }
        }
        /// <summary>
        /// Same shape as GetImportoEseguito, but with query TAX_GETIMPORTODOVUTOBYIMPOSTA. Like the
        /// other three getters, it takes no transaction.
        /// </summary>
        public bool GetImportoDovuto(out decimal theImportoDovuto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theImportoDovuto = 0;

                if (!RequireCreate())
                {
                    DataTable myData = null;

                    List<SqlParameter> myParams = new List<SqlParameter>();
                    myParams.Add(new SqlParameter("@ID_IMPOSTA", ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("TAX_GETIMPORTODOVUTOBYIMPOSTA", myParams, out myData, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theImportoDovuto = (decimal)myData.Rows[0][0];
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theImportoDovuto = 0;
                return false;
            }
        }
        /// <summary>
        /// Same shape as GetImportoEseguito, using TAX_GETIMPORTOCOMPENSANTEBYIMPOSTA and the same
        /// zero result when RequireCreate() is true.
        /// </summary>
        public bool GetImportoCompensante(out decimal theImportoCompensante, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theImportoCompensante = 0;

                if (!RequireCreate())
                {
                    DataTable myData = null;

                    List<SqlParameter> myParams = new List<SqlParameter>();
                    myParams.Add(new SqlParameter("@ID_IMPOSTA", ID_RGD));
                    

                    if (!SqlServerDriver.ReadCustomTable("TAX_GETIMPORTOCOMPENSANTEBYIMPOSTA", myParams, out myData, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theImportoCompensante = (decimal)myData.Rows[0][0];
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theImportoCompensante = 0;
                return false;
            }
        }
        /// <summary>
        /// Same shape as GetImportoEseguito, using TAX_GETIMPORTOCOMPENSATOBYIMPOSTA. On any
        /// failure it returns false and zero.
        /// </summary>
        public bool GetImportoCompensato(out decimal theImportoCompensato, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theImportoCompensato = 0;

                if (!RequireCreate())
                {
                    DataTable myData = null;

                    List<SqlParameter> myParams = new List<SqlParameter>();
                    myParams.Add(new SqlParameter("@ID_IMPOSTA", ID_RGD));
                    

                    if (!SqlServerDriver.ReadCustomTable("TAX_GETIMPORTOCOMPENSATOBYIMPOSTA", myParams, out myData, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theImportoCompensato = (decimal)myData.Rows[0][0];
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theImportoCompensato = 0;
                return false;
            }
        }
        /// <summary>
        /// Returns DATAINIZ_DTC and DATAFINE_DTC of the EPER named by IDEPER_UID. Either date may
        /// still be null when the EPER holds no value for it.
        /// </summary>
        public bool GetPeriodoCompetenza(out Nullable<DateTime> theDataInizio, out Nullable<DateTime> theDataFine, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDataInizio = null;
				theDataFine = null;

				if (this.IDEPER_UID != null)
				{
					ErrorMessage myEM = null;

					EPER myPeriodoCompetenza = new EPER();
					myPeriodoCompetenza.ID_RGD = this.IDEPER_UID;
					// The EPER read calls the overload without a transaction. A false result is
					// rethrown and reported through the catch with both dates reset to null.
					if (!myPeriodoCompetenza.Read(out myEM))
					{
						throw new ErrorMessageException(myEM);
					}

					theDataInizio = myPeriodoCompetenza.DATAINIZ_DTC;
					theDataFine = myPeriodoCompetenza.DATAFINE_DTC;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataInizio = null;
                theDataFine = null;
                return false;
            }
        }



        /// <summary>
        /// Produces key/label pairs of ENTE ID_RGD and NOME_TXG, in the order the rows come back.
        /// theCustomData and theParentKeys are not consulted here, and theDefaultValue stays null.
        /// </summary>
        public bool UIGetListaEnti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaEnti, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaEnti = new List<KeyValuePair<object, string>>();


                DataTable myEntiTable = new DataTable();

                ENTE myEnte = new ENTE();
                // The read gets a ParentReference with a null owner and an empty column name, and
                // its rows fill myEntiTable.
                if (!myEnte.Read(new BoundEntity.ParentReference(null, string.Empty), myEntiTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow myRow in myEntiTable.Rows)
                {
                    myEnte = new ENTE();
                    myEnte.LoadFromDataRow(myRow);
                    theListaEnti.Add(new KeyValuePair<object, string>(myEnte.ID_RGD, myEnte.NOME_TXG));
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaEnti = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// Second level of a cascade: the TIPO choices depend on the ENTE selected in the control
        /// keyed cmbEnte within theParentKeys.
        /// </summary>
        public bool UIGetListaTipoImposta(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipoImposta, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipoImposta = new List<KeyValuePair<object, string>>();

                // With no keys or no selection, it returns true and an empty list, so the
                // dependent selector stays blank instead of reporting an error.
                if (theParentKeys == null || theParentKeys["cmbEnte"] == null)
                    return true;

                // The ENTE instance read here becomes the parent that the TIPO query filters on
                // through IDENTE___UID. A failed read aborts with false.
                ENTE myEnte = new ENTE();
                myEnte.ID_RGD = theParentKeys["cmbEnte"].ToString();
                if (!myEnte.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                TIPO myTipoImposta = new TIPO();
                DataTable myTipoImpostaTable = new DataTable();
                if (!myTipoImposta.Read(new BoundEntity.ParentReference(myEnte, "IDENTE___UID"), myTipoImpostaTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Select with an empty filter keeps every row, returned sorted by CODICE___TXG
                // ascending, while the table itself is left unsorted.
                foreach (DataRow myRow in myTipoImpostaTable.Select("", "CODICE___TXG ASC"))
                {
                    myTipoImposta = new TIPO();
                    myTipoImposta.LoadFromDataRow(myRow);
					// The label is the code, followed by the name in parentheses when the name is
					// present. For example, code A1 and name N give A1 (N), and a null name gives
					// A1 alone.
					string myDisplayValue = myTipoImposta.CODICE_TXG;
					if(myTipoImposta.NOME_TXG != null)
						myDisplayValue = myDisplayValue + " (" + myTipoImposta.NOME_TXG + ")";
					theListaTipoImposta.Add(new KeyValuePair<object, string>(myTipoImposta.ID_RGD, myDisplayValue));
                    
                }
                    return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaTipoImposta = null;
                theDefaultValue = null;
                return false;
            }
        }

	}
}
