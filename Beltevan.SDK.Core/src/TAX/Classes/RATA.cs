/*
 * Maps a row of MDL_TAX_RATA that belongs to one IMPO through IDIMPO_UID and holds a date, an
 * amount and a number. The create and update hooks check NUMERO_ING against the other rows of the
 * same IMPO before passing on to the base hooks. On create, a zero number is instead filled from
 * TAX_GETLASTNUMBERRATAIMPOSTA. GetSummary joins this row with its IMPO and that IMPO's DPRE, and
 * GetImportoIncassato reads an amount through a GETRATATASSEIMPORTOPAGATO query object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
	[ModelNumber("MSTMDL-PRJ-ERP-TAX-RATA")]
	[TableBinding("MDL_TAX_RATA", false, true, false)]
	public partial class RATA : BoundEntity
	{

		[FieldBinding("IDIMPO___UID", null, true, true, "Imposta")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("LN6356WD")]
		[ParentBinding(typeof(IMPO))]
		public string IDIMPO_UID;

		/// <summary>
		/// GetSummary reads .Value, so a null date throws there and the summary call returns false
		/// with null text.
		/// </summary>
		[FieldBinding("DATA_____DTC", null, true, true, "Data della Scadenza")]
		[FieldRuleDate(0,3155378112000000000, false, true, 0)]
		[PartNumber("KN6356WD")]
		public Nullable<DateTime> DATA_DTC = null;

		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0d)]
		[PartNumber("KN7356WD")]
		public decimal IMPORTO_IMP = 0.000000m;

		/// <summary>
		/// Zero marks the number as unassigned. OnBeforeCreate then takes it from the database, and
		/// OnBeforeUpdate skips the duplicate scan.
		/// </summary>
		[FieldBinding("NUMERO___ING", null, true, true, "Numero")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("ON4376KD")]
		public Int64 NUMERO_ING = 0;



		/// <summary>
		/// Unlike IMPO.GetSummary, a failed read returns false directly and leaves theSummaryText
		/// as the empty string set above, not null.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = string.Empty;

				IMPO myImposta = new IMPO();
				myImposta.ID_RGD = IDIMPO_UID;

				if (!myImposta.Read(theSqlTransaction, out theErrorMessage))
				{
					return false;
				}
				
				DPRE myDocumentoPrescrittivo = new DPRE();
				myDocumentoPrescrittivo.ID_RGD = myImposta.IDDOCPRE_UID;

				if (!myDocumentoPrescrittivo.Read(theSqlTransaction, out theErrorMessage))
				{
					return false;
				}
				// Shaped as Data: d - Importo Rata: r Euro - Importo Imposta: i Euro - Documento:
				// name.
				theSummaryText = "Data: " + this.DATA_DTC.Value.ToShortDateString() + " - Importo Rata: " + this.IMPORTO_IMP.ToString() + " Euro" + " - Importo Imposta: " + myImposta.IMPORTO_IMP.ToString() + " Euro" + " - Documento: " + myDocumentoPrescrittivo.NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch(Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSummaryText = null;
				return false;
			}
		}
		/// <summary>
		/// A nonzero NUMERO_ING is checked against every RATA of the same IMPO, read inside the
		/// transaction. For example, with existing numbers 1, 2 and 3, a new 2 is rejected with a
		/// message and a new 4 passes. base.OnBeforeCreate runs only after these checks succeed.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (this.NUMERO_ING == 0)
				{
					long myUltimoNumeroRataImposta = -1;
					if (!GetUltimoNumeroRataImposta(theSqlTransaction, out myUltimoNumeroRataImposta, out theErrorMessage))
					{
						return false;
					}

					// The value is used exactly as the query returns it, with no further
					// arithmetic here.
					this.NUMERO_ING = myUltimoNumeroRataImposta;
				}
				else
				{
					IMPO myImposta = new IMPO();
					myImposta.ID_RGD = this.IDIMPO_UID;
					if (!myImposta.Read(theSqlTransaction, out theErrorMessage))
					{
						return false;
					}

					RATA myRata = new RATA();
					DataTable myListaRate = new DataTable();
					if (!myRata.Read(new BoundEntity.ParentReference(myImposta, "IDIMPO___UID"), myListaRate, theSqlTransaction, out theErrorMessage))
					{
						return false;
					}

					if (myListaRate.Rows.Count > 0)
					{
						foreach(DataRow myRow in myListaRate.Rows)
						{
							RATA myRataTrovata = new RATA();
							myRataTrovata.LoadFromDataRow(myRow);
							if (myRataTrovata.NUMERO_ING == this.NUMERO_ING)
							{
								theErrorMessage = new ErrorMessage("Attenzione! Il Numero di Rata inserito è già presente tra le Rate dell'Imposta.");
								return false;
							}
						}
					}
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		/// <summary>
		/// Runs the same duplicate scan as on create, but excludes the row being saved by comparing
		/// ID_RGD case-insensitively through ToLower. For example, with rows A(1) and B(2),
		/// updating A to 2 fails, while resaving A as 1 passes.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.NUMERO_ING != 0)
				{
					IMPO myImposta = new IMPO();
					myImposta.ID_RGD = this.IDIMPO_UID;
					if (!myImposta.Read(theSqlTransaction, out theErrorMessage))
					{
						return false;
					}

					RATA myRata = new RATA();
					DataTable myListaRate = new DataTable();
					if (!myRata.Read(new BoundEntity.ParentReference(myImposta, "IDIMPO___UID"), myListaRate, theSqlTransaction, out theErrorMessage))
					{
						return false;
					}

					if (myListaRate.Rows.Count > 0)
					{
						foreach (DataRow myRow in myListaRate.Rows)
						{
							myRata = new RATA();
							myRata.LoadFromDataRow(myRow);
							if (myRata.NUMERO_ING == this.NUMERO_ING && myRata.ID_RGD.ToLower() != this.ID_RGD.ToLower())
							{
								theErrorMessage = new ErrorMessage("Attenzione! Il Numero di Rata inserito è già presente tra le Rate dell'Imposta.");
								return false;
							}
						}
					}
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// When RequireCreate() is true, it skips the query and returns zero with true. Otherwise
		/// it binds ID_RGD to INPUT_IDRATATX_UID and casts the first cell to decimal. On failure,
		/// theImportoIncassato keeps the zero assigned before the try.
		/// </summary>
		public bool GetImportoIncassato(out decimal theImportoIncassato, out ErrorMessage theErrorMessage)
		{
			theErrorMessage = null;
			theImportoIncassato = 0;

			try
			{
				if (!RequireCreate())
				{
					DataTable myDataTable = null;

					GETRATATASSEIMPORTOPAGATO myQueryTelaio = new GETRATATASSEIMPORTOPAGATO();
					myQueryTelaio.INPUT_IDRATATX_UID.Value = this.ID_RGD;

					if (!SqlServerDriver.ReadCustomTable((SqlQueryBase)myQueryTelaio, out myDataTable, out theErrorMessage))
                    {
						throw new ErrorMessageException(theErrorMessage);
                    }

					theImportoIncassato = (decimal)myDataTable.Rows[0][0];

				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		/// <summary>
		/// Runs TAX_GETLASTNUMBERRATAIMPOSTA for this row's IDIMPO_UID inside the caller's
		/// transaction.
		/// </summary>
		private bool GetUltimoNumeroRataImposta(SqlTransaction theSqlTransaction, out long theUltimoNumeroRataImposta, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable myData = null;

				List<SqlParameter> myParams = new List<SqlParameter>();
				myParams.Add(new SqlParameter("@ID_IMPOSTA", this.IDIMPO_UID));

				if (!SqlServerDriver.ReadCustomTable("TAX_GETLASTNUMBERRATAIMPOSTA", myParams, theSqlTransaction, out myData, out theErrorMessage))
				{
					theUltimoNumeroRataImposta = 0;
					return false;
				}

				// Unboxing to long requires a bigint cell. An int or DBNull throws
				// InvalidCastException, and the catch returns false with zero.
				theUltimoNumeroRataImposta = (long)myData.Rows[0][0];

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theUltimoNumeroRataImposta = 0;
				return false;
			}
		}

	}
}
