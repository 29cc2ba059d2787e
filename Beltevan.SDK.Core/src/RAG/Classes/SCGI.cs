/*
 * Maps one row of table ERP_RAG_SCGI onto public fields and enforces its bookkeeping rules through
 * the BoundEntity hooks, each running inside the caller's SqlTransaction. On create, the entry
 * gets a date, the fiscal year covering that date and a progressive number. When a specific number
 * is requested, existing entries are shifted up to make room. Validation keeps the entry's day no
 * earlier than a date read for the year and requires exactly one of the two amounts. Only BOZZA
 * entries may be edited or deleted, and moves between BOZZA and COMPL are refused when a check
 * query returns rows. Every hook turns any exception into an ErrorMessage and returns false
 * instead of throwing.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.RAG.Classes {

	/// <summary>
	/// The status attributes on DTBOZZA_DTC and DTCOMPL_DTC define the BOZZA and COMPL codes that
	/// the hooks below compare against. DARE_IMP and AVERE_IMP start at zero and are limited to
	/// plus or minus 999999999999 with two decimals.
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-RAG-SCGI")]
	[TableBinding("ERP_RAG_SCGI", false, true, false)]
	public class SCGI: BoundEntity {

			/// <summary>
			/// Id Esercizio
			/// </summary>
			[PartNumber("NN6396QD")]
			[FieldBinding("IDESER___UID", "Id Esercizio")]
			[FieldRuleString("UID")]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.GES.Classes.ESER))]
		public string IDESER_UID;

			/// <summary>
			/// Id Conto
			/// </summary>
			[PartNumber("NN7396QD")]
			[FieldBinding("IDCOGI___UID", "Id Conto")]
			[FieldRuleString("UID",true)]
			[ParentBinding(typeof(COGI))]
		public string IDCOGI_UID;

			/// <summary>
			/// Id Conto contropartita
			/// </summary>
			[PartNumber("NN8396QD")]
			[FieldBinding("IDCOGICP_UID", "Id Conto contropartita")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(COGI))]
		public string IDCOGICP_UID;

			/// <summary>
			/// Id Fattura Attiva
			/// </summary>
			[PartNumber("NN9396QD")]
			[FieldBinding("IDFATT___UID", "Id Fattura Attiva")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FATT))]
		public string IDFATT_UID;

			/// <summary>
			/// Id Fattura Passiva
			/// </summary>
			[PartNumber("ON0396QD")]
			[FieldBinding("IDFPAS___UID", "Id Fattura Passiva")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FPAS))]
		public string IDFPAS_UID;

			/// <summary>
			/// Id Movimento
			/// </summary>
			[PartNumber("ON1396QD")]
			[FieldBinding("IDMOVM___UID", "Id Movimento")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.MOVM))]
		public string IDMOVM_UID;

			/// <summary>
			/// Id Onere
			/// </summary>
			[PartNumber("TN4396QD")]
			[FieldBinding("IDONER___UID", "Id Onere")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.ONER))]
		public string IDONER_UID;

			/// <summary>
			/// Id Movimento Giroconto
			/// </summary>
			[PartNumber("TN5396QD")]
			[FieldBinding("IDMOVMGC_UID", "Id Movimento Giroconto")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.MOVM))]
		public string IDMOVMGC_UID;

			/// <summary>
			/// Id Imposta
			/// </summary>
			[PartNumber("TN9396QD")]
			[FieldBinding("IDIMPO___UID", "Id Imposta")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.TAX.Classes.IMPO))]
		public string IDIMPO_UID;

			/// <summary>
			/// Numero progressivo
			/// </summary>
			[PartNumber("ON2396QD")]
			[FieldBinding("NUMPROG__ING", "Numero progressivo")]
			[FieldRuleNumeric("ING",0)]
		public long NUMPROG_ING;

			/// <summary>
			/// Data
			/// </summary>
			[PartNumber("ON3396QD")]
			[FieldBinding("DATA_____DTG", "Data")]
			[FieldRuleDate("DTG",true)]
		public System.Nullable<System.DateTime> DATA_DTG;

			/// <summary>
			/// Descrizione
			/// </summary>
			[PartNumber("ON4396QD")]
			[FieldBinding("DESCRIZ__TXG", "Descrizione")]
			[FieldRuleString("TXG",true)]
		public string DESCRIZ_TXG;

			/// <summary>
			/// Numero documento
			/// </summary>
			[PartNumber("ON5396QD")]
			[FieldBinding("NUMDOC___TXG", "Numero documento")]
			[FieldRuleString("TXG",false)]
		public string NUMDOC_TXG;

			/// <summary>
			/// Data documento
			/// </summary>
			[PartNumber("ON6396QD")]
			[FieldBinding("DATADOC__DTG", "Data documento")]
			[FieldRuleDate("DTG",false)]
		public System.Nullable<System.DateTime> DATADOC_DTG;

			/// <summary>
			/// Importo Dare
			/// </summary>
			[PartNumber("ON7396QD")]
			[FieldBinding("DARE_____IMP", "Importo Dare")]
			[FieldRuleNumeric(-999999999999,999999999999,2)]
		public decimal DARE_IMP = 0.00M;

			/// <summary>
			/// Importo Avere
			/// </summary>
			[PartNumber("ON8396QD")]
			[FieldBinding("AVERE____IMP", "Importo Avere")]
			[FieldRuleNumeric(-999999999999,999999999999,2)]
		public decimal AVERE_IMP = 0.00M;

			/// <summary>
			/// Data Bozza
			/// </summary>
			[PartNumber("AN9396RD")]
			[FieldBinding("DTBOZZA__DTC", "GETDATE()", true, true, "Data Bozza")]
			[FieldRuleDate(true)]
			[FieldStatusBinding("Data messa in Bozza","BOZZA")]
			[FieldStatusTransition(null,10,"Crea in bozza")]
			[FieldStatusTransition("COMPL",20,"Rimetti in bozza")]
		public System.Nullable<System.DateTime> DTBOZZA_DTC;

			/// <summary>
			/// Data completamento
			/// </summary>
			[PartNumber("PN9396QD")]
			[FieldBinding("DTCOMPL__DTC", "Data completamento")]
			[FieldRuleDate(true)]
			[FieldStatusBinding("Completata","COMPL")]
			[FieldStatusTransition("BOZZA",10,"Completa scrittura")]
		public System.Nullable<System.DateTime> DTCOMPL_DTC;

			/// <summary>
			/// Id Altro Provento
			/// </summary>
			[PartNumber("XN3396QD")]
			[FieldBinding("IDPROV___UID", "Id Altro Provento")]
			[FieldRuleString("UID",false)]
			[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.PROV))]
		public string IDPROV_UID;

		private bool ourNativeStatusChanging = false;

		/// <summary>
		/// Runs before insert and fills in three values. IDESER_UID is always overwritten from the
		/// date, DATA_DTG is set only when null, and NUMPROG_ING is set only when zero.
		/// </summary>
		protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction,out ErrorMessage theErrorMessage)
		{
			try 
			{
				ErrorMessage sqlErrMsg;

				#region data e progressivo giornale

				// A missing date comes from the database server through the same transaction, so
				// the fiscal year lookup below always has a value to work with.
				if (!DATA_DTG.HasValue)
				{
					DateTime? svrdate;

					if (!SqlServerDriver.GetServerDate(out svrdate,theSqlTransaction,out sqlErrMsg)) 
						throw new ErrorMessageException(sqlErrMsg);

					this.DATA_DTG = (DateTime?)svrdate;
				}

				System.Data.DataTable esDT = null;

				// The fiscal year id is the first column of the first row returned for the date.
				// No row means no year covers that date, and creation stops before any number is
				// assigned.
				if (!SqlServerDriver.ReadCustomTable(new Modules.GES.Queries.GETESERCIZIOBYDATA() {INPUT_DATARIF = {Value = this.DATA_DTG.Value}},theSqlTransaction,out esDT,out sqlErrMsg))
					throw new ErrorMessageException(sqlErrMsg);

				if (esDT.Rows.Count == 0)
					throw new ErrorMessageException(new ErrorMessage("Esercizio non configurato per la data indicata",ErrorMessage.ErrorMessageTypes.LogicalViolation));

				IDESER_UID = esDT.Rows[0][0].ToString();

				System.Data.DataTable progDt = null;

				// The year's progressive is read even when a number was requested, but its result
				// is used only in the zero case.
				if (!SqlServerDriver.ReadCustomTable(new Modules.RAG.Queries.GETPROGRESSIVOGIORN() {INPUT_IDESER = {Value = IDESER_UID}},theSqlTransaction,out progDt,out sqlErrMsg))
					throw new ErrorMessageException(sqlErrMsg);

				// Zero means no number was requested, so the first cell of the result is taken as
				// the number. For example, if it holds 57, the new entry gets 57.
				if (this.NUMPROG_ING == 0)
				{
					this.NUMPROG_ING = (long)progDt.Rows[0][0];
				} else {
					// controllo esistenza e rinumerazione
					progDt = null;
					// With a requested number, each row returned for the year and that number is
					// loaded as an entry and moved up by one. If the rows are entries 12, 13 and
					// 14 for a requested 12, they become 13, 14 and 15, leaving 12 for the new
					// entry.
					if (!SqlServerDriver.ReadCustomTable(new Modules.RAG.Queries.GETSCRITTUREFINOULTIMA() {INPUT_IDESER = {Value = IDESER_UID}, INPUT_PROGRESSIVO = {Value = this.NUMPROG_ING}},theSqlTransaction,out progDt,out sqlErrMsg))
						throw new ErrorMessageException(sqlErrMsg);

					foreach (System.Data.DataRow r in progDt.Rows)
					{

						var blad = new SCGI();
						blad.LoadFromDataRow(r);

						// A returned entry that is not in BOZZA stops creation with a logical
						// violation, because renumbering is allowed only on draft entries.
						if (blad.GetNativeStatusCode() != "BOZZA")
							throw new ErrorMessageException(new ErrorMessage("La scrittura selezionata non è in bozza non è possibile modificarne il progressivo", ErrorMessage.ErrorMessageTypes.LogicalViolation));

						blad.NUMPROG_ING += 1;

						// Each shifted entry is written with UpdateRaw in the same transaction,
						// and any result other than Success aborts creation.
						if (blad.UpdateRaw(theSqlTransaction,out sqlErrMsg) != BoundEntity.UpdateResult.Success)
							throw new ErrorMessageException(sqlErrMsg);

					}
				}

				#endregion
				theErrorMessage = null;
				return true;
			} catch (Exception e) {
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Runs after validation, so it sees the final date and amounts, including a date filled in
		/// on create.
		/// </summary>
		protected override bool OnAfterValidate(System.Data.SqlClient.SqlTransaction theSqlTransaction,out ErrorMessage theErrorMessage)
		{
			try 
			{
				ErrorMessage sqlErrMsg = null;

				System.Data.DataTable ldt = null;
				if (!SqlServerDriver.ReadCustomTable(new Modules.RAG.Queries.GETDATAMAXGIORCOMPL() {INPUT_IDESER = {Value = IDESER_UID}},theSqlTransaction,out ldt,out sqlErrMsg))
					throw new ErrorMessageException(sqlErrMsg);
				// Only the calendar day of DATA_DTG is compared with the first cell of the query
				// result, so an entry on that same day passes whatever its time. A null DATA_DTG
				// throws here and is reported through the catch.
				if(new DateTime(this.DATA_DTG.Value.Year, this.DATA_DTG.Value.Month, this.DATA_DTG.Value.Day) < (System.DateTime)ldt.Rows[0][0])
					throw new ErrorMessageException(new ErrorMessage("La data indicata non è valida in quanto precedente l'ultima registrata nel libro giornale",ErrorMessage.ErrorMessageTypes.LogicalViolation));
	
				// Exactly one amount must be non-zero. DARE 100 with AVERE 0 passes, both 0 fails
				// here, and DARE 100 with AVERE 50 fails at the next check. Negative amounts are
				// not rejected.
				if (this.DARE_IMP == 0 && this.AVERE_IMP == 0)
					throw new ErrorMessageException(new ErrorMessage("Indicare un importo per Dare o Avere",ErrorMessage.ErrorMessageTypes.LogicalViolation));

				if (this.DARE_IMP != 0 && this.AVERE_IMP != 0)
					throw new ErrorMessageException(new ErrorMessage("Non è possibile indicare un importo per Dare che per Avere",ErrorMessage.ErrorMessageTypes.LogicalViolation));

			
				theErrorMessage = null;
				return true;
			} catch (Exception e) {
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Deletion is allowed only while the entry's status code is BOZZA.
		/// </summary>
		protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction,string theCausal,out ErrorMessage theErrorMessage)
		{
			try 
			{
				if (this.GetNativeStatusCode() != "BOZZA")
					throw new ErrorMessageException(new ErrorMessage("E' possibile eliminare solo scritture in bozza", ErrorMessage.ErrorMessageTypes.LogicalViolation));

				theErrorMessage = null;
				return true;
			} catch (Exception e) {
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Updates follow the same draft-only rule as deletion.
		/// </summary>
		protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction,out ErrorMessage theErrorMessage)
		{
			try 
			{
				// A non-BOZZA entry can still be written while the TELNEREXNativeStatusChanging
				// flag is true, so this check does not block writes made during that state.
				if (this.GetNativeStatusCode() != "BOZZA" && !this.TELNEREXNativeStatusChanging )
					throw new ErrorMessageException(new ErrorMessage("E' possibile modificare solo scritture in bozza", ErrorMessage.ErrorMessageTypes.LogicalViolation));

				theErrorMessage = null;
				return true;
			} catch (Exception e) {
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Checks ordering against other entries of the same fiscal year before a status change,
		/// using IDESER_UID and NUMPROG_ING as query inputs.
		/// </summary>
		protected override bool OnBeforeSetNativeStatus(System.Data.SqlClient.SqlTransaction theSqlTransaction,string theCurrentNativeStatusCode,string theTargetNativeStatusCode,string theWorkflowTransitionNote,object theCustomData,out ErrorMessage theErrorMessage)
		{
			try 
			{
				ErrorMessage sqlErrMsg = null;

				// Moving to COMPL is refused if the query returns any row for this year and
				// number.
				if (theTargetNativeStatusCode == "COMPL")
				{
					System.Data.DataTable ldt = null;

					if (!SqlServerDriver.ReadCustomTable(new Modules.RAG.Queries.GETSCRITTPRECBOZZA() {INPUT_IDESER = {Value = IDESER_UID}, INPUT_NUMPROG = {Value = NUMPROG_ING}},theSqlTransaction,out ldt,out sqlErrMsg))
						throw new ErrorMessageException(sqlErrMsg);

					if (ldt.Rows.Count > 0)
						throw new ErrorMessageException(new ErrorMessage("Completare prima le scritture precedenti",ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}
				else if (theTargetNativeStatusCode == "BOZZA")
				{
					System.Data.DataTable ldt = null;

					if (!SqlServerDriver.ReadCustomTable(new Modules.RAG.Queries.GETSCRITTSUCCCOMPLETATE() {INPUT_IDESER = {Value = IDESER_UID}, INPUT_NUMPROG = {Value = NUMPROG_ING}},theSqlTransaction,out ldt,out sqlErrMsg))
						throw new ErrorMessageException(sqlErrMsg);

					if (ldt.Rows.Count > 0)
						throw new ErrorMessageException(new ErrorMessage("Mettere in bozza prima le scritture successive",ErrorMessage.ErrorMessageTypes.LogicalViolation));

				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception e) {
				theErrorMessage = new ErrorMessage(e);
				return false;
			}

		}

	}
 
}

namespace Beltevan.SDK.Core.Modules.PSW.Datasets {
 
    /// <summary>
    /// Declares no members and is not referenced by SCGI.
    /// </summary>
    public class BNE_TELNEREX_SESSIONE_TEST {
    }
}
