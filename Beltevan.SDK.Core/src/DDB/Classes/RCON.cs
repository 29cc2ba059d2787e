/*
 * Maps rows of table MDL_DDB_RCON and guards two rules. The code and name of a stored row may not
 * change when a system record update is evaluated. Turning a row inactive deactivates its active
 * TCON children in the same transaction.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
	[Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-DDB-RCON")]
	[Platform.Data.TableBinding("MDL_DDB_RCON", false, true, false)]
	public class RCON : Platform.Data.BoundEntity
	{
		[Platform.Data.FieldRuleString(4, 4, null, true, null)]
		[Platform.Data.PartNumber("CN6396CD")]
		[Platform.Data.FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		public string CODICE_TXC;

		[Platform.Data.FieldRuleString("TXG", true, null)]
		[Platform.Data.PartNumber("CN7396CD")]
		[Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		public string NOME_TXG;

		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("LN9396CD")]
		[Platform.Data.FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		public bool ATTIVO_SNG;
		
		/// <summary>
		/// Reads the stored copy by ID_RGD inside the transaction and compares it with this
		/// instance. The return value says whether the check ran; theCanUpdate says whether the
		/// change is allowed, and it is false with a message when code or name differ. String !=
		/// compares values, so null against null counts as unchanged.
		/// </summary>
		public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theCannotUpdateMessage = null;
				
				RCON theRCON = new RCON();
				theRCON.ID_RGD = this.ID_RGD;
				
				if(theRCON.Read(theSqlTransaction, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(this.CODICE_TXC != theRCON.CODICE_TXC || this.NOME_TXG != theRCON.NOME_TXG)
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
		/// Runs on every update that leaves ATTIVO_SNG false, even when the row was already
		/// inactive; children that are already inactive are skipped, so a repeat does no writes.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.ATTIVO_SNG == false)
				{
					// se imposto come record non attivo il record di un RCON, disattivo anche i record di TCON referenziati, evitando il controllo di ATTIVO_SNG

					TCON theTCON = new TCON();

					System.Data.DataTable theTCONRecords = new System.Data.DataTable();

					// Loads the TCON rows whose IDRCON___UID points at this row into the
					// DataTable.
					if(theTCON.Read(new Platform.Data.BoundEntity.ParentReference(this, "IDRCON___UID"), theTCONRecords, theSqlTransaction, out theErrorMessage) == false)
					{
						throw new Platform.ErrorMessageException(theErrorMessage);
					}

					foreach(System.Data.DataRow theRow in theTCONRecords.Rows)
					{
						theTCON = new TCON();
						theTCON.LoadFromDataRow(theRow);

						if(theTCON.ATTIVO_SNG)
						{
							// The flag is cleared only after a successful Update. On failure the
							// exception leaves it set, but that instance is dropped when the loop
							// exits through the catch.
							theTCON.ourHandlingUpdateRCON = true;

							theTCON.ATTIVO_SNG = false;

							if(theTCON.Update(theSqlTransaction, out theErrorMessage) != Platform.Data.BoundEntity.UpdateResult.Success)
							{
								throw new Platform.ErrorMessageException(theErrorMessage);
							}

							theTCON.ourHandlingUpdateRCON = false;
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
