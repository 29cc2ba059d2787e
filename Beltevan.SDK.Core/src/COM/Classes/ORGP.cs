/*
 * Binds a row of MDL_COM_ORGP, which ties an OFRG line to a PACK package with a quantity, and
 * keeps ORPA and ORPS child records in step with it. After the row is created, OnAfterCreate
 * expands the package into one ORPA per article-class row and one ORPS per service row returned by
 * the package queries; before the row is deleted, OnBeforeDelete removes those children. Each of
 * the four helpers uses the caller's transaction when one is given, and otherwise opens its own,
 * commits it on success and rolls it back on failure. All of them report errors through an
 * ErrorMessage and a false return.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.COM.Queries;


namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	[TableBinding("MDL_COM_ORGP", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-ORGP")]
	public class ORGP : BoundEntity
	{
		#region Fields
		[FieldBinding("IDOFRG___UID", null, false, false, "Id Riga della Revisione Offerta")]
		[FieldRuleString("UID", true, null) ]
		[ParentBinding(typeof(OFRG)) ]
		[PartNumber("KN3376MD")]
		public string IDOFRG_UID;
		[FieldBinding("IDPACK___UID", null, false, true, "Id Pacchetto")]
		[FieldRuleString("UID", true, null) ]
		[ParentBinding(typeof(PACK)) ]
		[PartNumber("KN4376MD")]
		public string IDPACK_UID;
		[FieldBinding("QUANTITA_NMC", null, true, true, "Quantità")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0d) ]
		[PartNumber("KN5376MD")]
		public decimal QUANTITA_NMC = 0.000000M;
		#endregion
		
		#region Constructors & Destructors			
		#endregion
		
		#region Properties
		#endregion
		
		#region Methods
		/// <summary>
		/// Runs after the insert, so ID_RGD is set and can be stored as IDORGP_UID on each child;
		/// since the transaction is passed in, neither helper commits on its own, and a false from
		/// the article step skips the service step and returns false.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!this.CreaArticoliPacchettoOfferto(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				if (!this.CreaServiziPacchettoOfferto(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// Children are removed before the base delete runs, articles first and then services, in
		/// the same transaction; a failure in either stops the delete with false.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!this.EliminaArticoliPacchettoOfferto(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				if (!this.EliminaServiziPacchettoOfferto(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Crea tutti i servizi corrispondenti alle differenziazioni di Pacchetto che sono state create per Alternativa/Opzione/Opzionalità
		/// </summary>
		public bool CreaServiziPacchettoOfferto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// Without an ID_RGD the new ORPS records would have no parent to point to, so the
				// method refuses before opening any transaction.
				if (this.ID_RGD == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Prima di poter creare Servizi occorre salvare il Pacchetto offerto.");
					return false;
				}

				var trans = theSqlTransaction;
				// When no transaction is passed, this method owns the one it opens and is the one
				// to commit or roll it back below.
				if (trans == null) trans = SqlServerDriver.GetTransaction();

				try
				{
					DataTable dt = null;
					GETSERVIZIPACCHETTOOFFERTO q = new GETSERVIZIPACCHETTOOFFERTO();
					q.INPUT_ID_PACCHETTO.Value = this.IDPACK_UID;
					// The query takes the package ID; each returned row gives a service ID, codes
					// in CODICE_ALTERNATIVA, CODICE_OPZIONALITA and CODICE_OPZIONE, and a
					// quantity.
					if (!SqlServerDriver.ReadCustomTable(q, trans, out dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					if (dt.Rows.Count > 0)
					{
						foreach (DataRow dr in dt.Rows)
						{
							string idServizio = dr["ID_SERVIZIO"].ToString();
							// DBNull becomes null, so an absent code is stored as null rather than
							// as an empty string.
							string codAlt = dr["CODICE_ALTERNATIVA"] == DBNull.Value ? null : dr["CODICE_ALTERNATIVA"].ToString();
							string codOpzNl = dr["CODICE_OPZIONALITA"] == DBNull.Value ? null : dr["CODICE_OPZIONALITA"].ToString();
							string codOpz = dr["CODICE_OPZIONE"] == DBNull.Value ? null : dr["CODICE_OPZIONE"].ToString();
							// Convert.ToDecimal throws on a DBNull quantity, which fails the whole
							// batch through the outer catch.
							decimal quantita = Convert.ToDecimal(dr["QUANTITA"]);

							ORPS servizioDaCreare = new ORPS();
							servizioDaCreare.ID_RGD = null;
							servizioDaCreare.QUANTITA_NMC = quantita;
							servizioDaCreare.CODALTER_TXC = codAlt;
							servizioDaCreare.CODOPZNL_TXC = codOpzNl;
							servizioDaCreare.CODOPZ_TXC = codOpz;
							servizioDaCreare.IDORPSRF_UID = null;
							servizioDaCreare.IDSERV_UID = idServizio;
							servizioDaCreare.IDORGP_UID = this.ID_RGD;

							// Any result other than Success ends the loop; records already created
							// here are undone only when this method opened the transaction.
							if (servizioDaCreare.Create(trans, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
						}
					}

					// A transaction supplied by the caller is left open for the caller to commit.
					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(trans);
					return true;
				}
				catch (Exception ex)
				{
					// Rethrown so the outer catch turns it into theErrorMessage.
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(trans);
					throw ex;
				}

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// Elimina tutti i servizi associati al pacchetto di questa riga
		/// </summary>
		public bool EliminaServiziPacchettoOfferto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// An unsaved row has no children, yet this still returns false with a message,
				// which OnBeforeDelete turns into a failed delete.
				if (this.ID_RGD == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Nessun Servizio da eliminare.");
					return false;
				}

				var trans = theSqlTransaction;
				if (trans == null) trans = SqlServerDriver.GetTransaction();

				try
				{
					ORPS serv = new ORPS();
					DataTable data = new DataTable();
					// Reads every ORPS whose IDORGP___UID column holds this row's ID_RGD.
					if (!serv.Read(new BoundEntity.ParentReference(this,"IDORGP___UID"), data, trans, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					// Descending sort on IDORPSRF_UID puts rows with a value before rows where it
					// is null, since DataTable sorting treats DBNull as the smallest value, so
					// records holding a reference are deleted first.
					foreach (DataRow dr in data.Select("","IDORPSRF_UID DESC"))
					{
						ORPS servDaElim = new ORPS();
						servDaElim.LoadFromDataRow(dr);
						if (!servDaElim.Delete(trans, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					}

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(trans);
					return true;
				}
				catch (Exception ex)
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(trans);
					throw ex;
				}

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// Crea tutti gli articoli corrispondenti alle differenziazioni di Pacchetto che sono state create per Classi Articolo
		/// </summary>
		public bool CreaArticoliPacchettoOfferto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// Same precondition and transaction handling as CreaServiziPacchettoOfferto,
				// driven by article-class rows instead of services.
				if (this.ID_RGD == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Prima di poter creare Articoli occorre salvare il Pacchetto offerto.");
					return false;
				}

				var trans = theSqlTransaction;
				if (trans == null) trans = SqlServerDriver.GetTransaction();

				try
				{
					DataTable dt = null;
					GETARTICOLIPACCHETTOOFFERTO q = new GETARTICOLIPACCHETTOOFFERTO();
					q.INPUT_ID_PACCHETTO.Value = this.IDPACK_UID;
					if (!SqlServerDriver.ReadCustomTable(q, trans, out dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					if (dt.Rows.Count > 0)
					{
						foreach (DataRow dr in dt.Rows)
						{
							// DBNull.ToString gives an empty string, so a missing class ID reaches
							// IDCART_UID as empty rather than null.
							string idClasse = dr["ID_CLASSE_ARTICOLO"].ToString();
							string codAlt = dr["CODICE_ALTERNATIVA"] == DBNull.Value ? null : dr["CODICE_ALTERNATIVA"].ToString();
							string codOpzNl = dr["CODICE_OPZIONALITA"] == DBNull.Value ? null : dr["CODICE_OPZIONALITA"].ToString();
							string codOpz = dr["CODICE_OPZIONE"] == DBNull.Value ? null : dr["CODICE_OPZIONE"].ToString();
							decimal quantita = Convert.ToDecimal(dr["QUANTITA"]);
							
							ORPA ordivendDiff = new ORPA();
							ordivendDiff.ID_RGD = null;
							ordivendDiff.QUANTITA_NMC = quantita;
							ordivendDiff.CODALTER_TXC = codAlt;
							ordivendDiff.CODOPZNL_TXC = codOpzNl;
							ordivendDiff.CODOPZ_TXC = codOpz;
							ordivendDiff.IDORPARF_UID = null;
							ordivendDiff.IDCART_UID = idClasse;
							// Each ORPA points back to this row; EliminaArticoliPacchettoOfferto
							// later finds them by this value.
							ordivendDiff.IDORGP_UID = this.ID_RGD;

							if (ordivendDiff.Create(trans, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
						}
					}

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(trans);
					return true;
				}
				catch (Exception ex)
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(trans);
					throw ex;
				}

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// Elimina tutti gli articoli associati al pacchetto di questa riga
		/// </summary>
		public bool EliminaArticoliPacchettoOfferto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				if (this.ID_RGD == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Nessun Articolo da eliminare.");
					return false;
				}

				var trans = theSqlTransaction;
				if (trans == null) trans = SqlServerDriver.GetTransaction();

				try
				{

					ORPA ordiv = new ORPA();
					DataTable data = new DataTable();
					if (!ordiv.Read(new BoundEntity.ParentReference(this, "IDORGP___UID"), data, trans, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					// Same ordering as the service delete: rows with IDORPARF_UID set go first,
					// rows where it is null last.
					foreach (DataRow dr in data.Select("","IDORPARF_UID DESC"))
					{
						ORPA ordivDaElim = new ORPA();
						ordivDaElim.LoadFromDataRow(dr);
						if (!ordivDaElim.Delete(trans, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					}

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(trans);
					return true;
				}
				catch (Exception ex)
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(trans);
					throw ex;
				}

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		#endregion Methods	
	}
}
