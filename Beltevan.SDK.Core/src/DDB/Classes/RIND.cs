/*
 * Maps rows of table MDL_DDB_RIND and mirrors RCON. Code and name may not change in a system
 * record update, and turning a row inactive deactivates its active TIND children within the same
 * transaction.
 */
using System;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
	[Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-DDB-RIND")]
	[Platform.Data.TableBinding("MDL_DDB_RIND", false, true, false)]
	public class RIND : Platform.Data.BoundEntity
	{
		[Platform.Data.FieldRuleString("TXG", true, null)]
		[Platform.Data.PartNumber("ON3376FD")]
		[Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		public string NOME_TXG;

		[Platform.Data.FieldRuleString(4, 4, null, true, null)]
		[Platform.Data.PartNumber("ON4376FD")]
		[Platform.Data.FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		public string CODICE_TXC;

		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("LN7396CD")]
		[Platform.Data.FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		public bool ATTIVO_SNG;

		/// <summary>
		/// Reads the stored row by ID_RGD in the transaction and compares its code and name with
		/// this instance. Returning true means the check ran; theCanUpdate carries the answer, and
		/// on a difference it is false with a message. Null on both sides counts as equal.
		/// </summary>
		public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theCannotUpdateMessage = null;
				
				RIND theRIND = new RIND();
				theRIND.ID_RGD = this.ID_RGD;
				
				if(theRIND.Read(theSqlTransaction, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(this.CODICE_TXC != theRIND.CODICE_TXC || this.NOME_TXG != theRIND.NOME_TXG)
				{
					theCanUpdate = false;
					theCannotUpdateMessage = "Non è possibile modificare i campi 'Nome' o 'Codice'";
				}
				else
				{
					theCanUpdate = true;
				}

				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				theCanUpdate = false;
				theCannotUpdateMessage = null;
				return false;
			}
		}

		/// <summary>
		/// Fires on every update that leaves ATTIVO_SNG false; children that are already inactive
		/// are skipped, so repeating the update writes nothing more.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.ATTIVO_SNG == false)
				{
					// se imposto come record non attivo il record di un RIND, disattivo anche i record di TIND referenziati, evitando il controllo di ATTIVO_SNG

					TIND theTIND = new TIND();

					System.Data.DataTable theTINDRecords = new System.Data.DataTable();

					// Selects the TIND rows whose IDRIND___UID refers to this row.
					if(theTIND.Read(new Platform.Data.BoundEntity.ParentReference(this, "IDRIND___UID"), theTINDRecords, theSqlTransaction, out theErrorMessage) == false)
					{
						throw new Platform.ErrorMessageException(theErrorMessage);
					}

					foreach(System.Data.DataRow theRow in theTINDRecords.Rows)
					{
						theTIND = new TIND();
						theTIND.LoadFromDataRow(theRow);

						if(theTIND.ATTIVO_SNG)
						{
							// Set just for this Update and reset after it succeeds. A failing
							// Update throws before the reset, and the whole cascade stops at the
							// first failing child.
							theTIND.ourHandlingUpdateRIND = true;

							theTIND.ATTIVO_SNG = false;

							if(theTIND.Update(theSqlTransaction, out theErrorMessage) != Platform.Data.BoundEntity.UpdateResult.Success)
							{
								throw new Platform.ErrorMessageException(theErrorMessage);
							}

							theTIND.ourHandlingUpdateRIND = false;
						}
					}
				}

				return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				return false;
			}
		}		
	}
}
