using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	/// <summary>
	///Rappresenta l'Entity, appartenente al Modulo <i>Dati Personali</i> (<b>SEG</b>), che definisce l'aggancio tra un Gruppo e un Contatto
	///</summary>
	[TableBinding("MDL_SEG_CNGR")]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-CNGR")]
	[UniqueConstraint(theNumericCode: "GN9376KD", theNote: "Univocità Gruppo - Contatto")]
	public class CNGR : BoundEntity
	{
		/// <summary>
		///Identificativo del gruppo
		///</summary>
		[FieldBinding("GRUPID___UID", null, false, true, "Id Gruppo")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(GRUP))]
		[PartNumber("VN4356WD")]
		[FieldUniqueConstraint(theConstraintNumericCode: "GN9376KD")]
		public string GRUPID_UID;
		
		/// <summary>
		///Identificativo del contatto
		///</summary>
		[FieldBinding("CONTID___UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("UN9356WD")]
		[FieldUniqueConstraint(theConstraintNumericCode: "GN9376KD")]
		public string CONTID_UID;
		
		/// <summary>
		///Fornisce un SOT basato sull'oggetto stesso, che è in grado di ricercare a DB il CNGR in base sul Gruppo e sul Contatto indicati
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theContactId'>Identificativo del Contatto</param>
		/// <param name='theGroupCode'>Codice di aggancio del Gruppo</param>
		/// <param name='theCNGR'>Oggetto CNGR trovato</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		public bool TELNEREX_FindByContactAndGroupCode(SqlTransaction theSqlTransaction, string theContactId, string theGroupCode, out CNGR theCNGR, out ErrorMessage theErrorMessage)
		{
			// Any failure inside the lookup is turned into a false return with theCNGR null, so
			// callers never see an exception from this method.
			try
			{
				DataTable xDataTable = new DataTable();

				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new FINDCNGRBYCONTACTANDGROUPCODE { INPUT_CONTACTID = { Value = theContactId }, INPUT_GROUPCODE = { Value = theGroupCode } }, theTransaction: theSqlTransaction, theDataTable: out xDataTable, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

				// Only exactly one row counts as a match; zero rows, or more than one, leave
				// theCNGR null while still returning true, so callers must check theCNGR and not
				// just the return value.
				if (xDataTable.Rows.Count == 1)
				{
					theCNGR = new CNGR();
					theCNGR.LoadFromDataRow(theDataRow: xDataTable.Rows[0]);
				}
				else theCNGR = null;

				theErrorMessage = null;
				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				theCNGR = null;
				return false;
			}
		}


		/// <summary>
		///Fornisce un SOT basato sull'oggetto stesso, che è in grado di generare un CNGR in base al Contatto e al Gruppo indicati, se non già esistente
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theContactId'>Identificativo del Contatto</param>
		/// <param name='theGroupCode'>Codice del Gruppo</param>
		/// <param name='theCNGR'>Oggetto CNGR creato</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		public bool TELNEREX_CreateByContactAndGroupCode(SqlTransaction theSqlTransaction, string theContactId, string theGroupCode, out CNGR theCNGR, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable xDataTable = new DataTable();
				// The group is resolved by its code first, because the link stores the group's own
				// ID and not the code.
				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new GETGRUPPOBYCODICE { INPUT_CODICE = { Value = theGroupCode } }, theTransaction: theSqlTransaction, theDataTable: out xDataTable, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);
				// theCNGR stays null when the group code is unknown or the link already exists; in
				// both cases the method still returns true, so null means nothing was created and
				// not that an error occurred.
				theCNGR = null;

				if (xDataTable.Rows.Count == 1)
				{
					GRUP xGRUP = new GRUP();
					xGRUP.LoadFromDataRow(theDataRow: xDataTable.Rows[0]);

					xDataTable = new DataTable();
					if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new GETCONTATTIGRUPPI { INPUT_ID_CONTATTO = { Value = theContactId }, INPUT_ID_GRUPPO = { Value = xGRUP.ID_RGD } }, theTransaction: theSqlTransaction, theDataTable: out xDataTable, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

					// A link is only created when no row for this contact and group exists, which
					// keeps the Gruppo - Contatto unique constraint from being hit on repeated
					// calls.
					if (xDataTable.Rows.Count == 0)
					{
						theCNGR = new CNGR();
						theCNGR.CONTID_UID = theContactId;
						theCNGR.GRUPID_UID = xGRUP.ID_RGD;
						// The create runs in the caller's transaction, so a failure here is
						// reported as false and leaves rollback to the caller.
						if (theCNGR.Create(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage) != CreateResult.Success) throw new ErrorMessageException(theErrorMessage: theErrorMessage);
					}
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				theCNGR = null;
				return false;
			}
		}
	}
}
