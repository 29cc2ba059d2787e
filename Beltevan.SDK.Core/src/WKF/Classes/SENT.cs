/*
 * Defines a bound entity on table SYS_WKF_SENT that ties a generic state (IDSTTO_UID, parent STTO)
 * to an entity model number, a name and an SQL text used to name the thread. Its create and update
 * hooks run the WKF_GETSTATOENTITABYMODELNUMBER lookup inside the caller's transaction and refuse
 * to save when it returns any row for this model number. Deletion first removes the SALI rows that
 * reference this record, and only then runs the base delete logic. UIGetListaStati builds the
 * choice list for the generic state, and EvaluateSystemRecordUpdate locks Model Number and Nome on
 * records whose RECO entry is flagged as a system record. Every method reports failure by
 * returning false with an ErrorMessage instead of letting an exception escape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using SDKSecurity = Beltevan.SDK.Core.Modules.SEC.Classes;
#pragma warning disable CS1711, CS1574, IDE1006, RCS1163

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
  [TableBinding("SYS_WKF_SENT", false, true, false), ModelNumber("MSTSYS-PRJ-ERP-WKF-SENT")]
  public class SENT : BoundEntity
  {
	// Id Stato generico
	[FieldBinding("IDSTTO___UID", null, true, true, "Id Stato generico"), FieldRuleString("UID", true), ParentBinding(typeof(STTO)), PartNumber("KN4376DD")]
	public string IDSTTO_UID;

    // Nome
    [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("KN3376DD")]
    public string NOME_TXG;

	// Model Number
	[FieldBinding("MODELMUN_TXC", null, true, true, "Model Number"), FieldRuleString(0, 50, null, true, null), PartNumber("KN2376DD")]
	public string MODELMUN_TXC;

    // Query SQL per l'assegnazione del Nome al Thread
    [FieldBinding("NOMETHRD_SQL", null, true, true, "Query SQL per l'assegnazione del Nome al Thread"), FieldRuleString("SQL", false), PartNumber("CN1376PD")]
    public string NOMETHRD_SQL;

//##SECTION BEGIN [Type: WKF::SENT - CustomMethods]
	protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		// Any exception, including the ErrorMessageException raised when the lookup fails, is
		// turned into theErrorMessage with a false result, so the create is refused.
		try
		{
			// Controllo che non ci siano già Stati associati al Model Number di questo SENT
			var SQLParams = new List<SqlParameter>
			{
				new SqlParameter("@MODEL_NUMBER", MODELMUN_TXC),
				new SqlParameter("@ID_STATO_ENTITA", Guid.NewGuid().ToString())
			};

			var dataTable = new DataTable();

			// The lookup gets a freshly generated GUID as @ID_STATO_ENTITA, while the update check
			// passes this record's own ID_RGD.
			if (!SqlServerDriver.ReadCustomTable("WKF_GETSTATOENTITABYMODELNUMBER", SQLParams, theSqlTransaction, out dataTable, out theErrorMessage))
				throw new ErrorMessageException(theErrorMessage);

			if (dataTable.Rows.Count > 0)
			{
				// Any returned row is enough to refuse the create; the base OnBeforeCreate is not
				// reached in that case.
				theErrorMessage = new ErrorMessage("Attenzione! Esiste già uno Stato per l'Entità configurata con lo stesso Model Number.");

				return false;
			}

			// Only when no row shares the model number does the base class run its own pre-create
			// checks.
			return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
		}	
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);

			return false;
		}		
	}

	protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		// Same duplicate check as on create, but @ID_STATO_ENTITA carries this record's ID_RGD.
		try
		{
			// Controllo che non ci siano già Stati associati al Model Number di questo SENT
			var SQLParams = new List<SqlParameter>
			{
				new SqlParameter("@MODEL_NUMBER", MODELMUN_TXC),
				new SqlParameter("@ID_STATO_ENTITA", ID_RGD)
			};

			var dataTable = new DataTable();

			if (!SqlServerDriver.ReadCustomTable("WKF_GETSTATOENTITABYMODELNUMBER", SQLParams, theSqlTransaction, out dataTable, out theErrorMessage))
				throw new ErrorMessageException(theErrorMessage);

			if (dataTable.Rows.Count > 0)
			{
				theErrorMessage = new ErrorMessage("Attenzione! Esiste già uno Stato per l'Entità configurata con lo stesso Model Number.");

				return false;
			}

			return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);

			return false;
		}
	}

	protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
	{
		try
		{
			// Child SALI rows linked through IDSENT___UID are deleted in the same transaction
			// before the base delete runs; if that delete fails, the whole delete is refused.
			var SALI = new SALI();

			if (!SALI.Delete(theSqlTransaction, new ParentReference(this, "IDSENT___UID"), out theErrorMessage))
				throw new ErrorMessageException(theErrorMessage);

			return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);

			return false;
		}
	}

	public bool UIGetListaStati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStati, out object theDefaultValue, out ErrorMessage theErrorMessage)
	{
		// theCustomData and theParentKeys are not read, and theDefaultValue stays null on every
		// path; each list entry pairs the STTO id with its name.
		try
		{
			theErrorMessage = null;
			theDefaultValue = null;
			theListaStati = new List<KeyValuePair<object, string>>();
			
			// Carica la lista degli Stati Generici
			var dataTable = new DataTable();

			if (!SqlServerDriver.ReadCustomTable("WKF_LISTSTATIGENERICIATTIVI", new List<SqlParameter>(), out dataTable, out theErrorMessage))
				throw new ErrorMessageException(theErrorMessage);

			bool bStatoGenericoImpostato = false;

			foreach (DataRow dataRow in dataTable.Rows)
			{
				var STTO = new STTO();
				STTO.LoadFromDataRow(dataRow);

				theListaStati.Add(new KeyValuePair<object, string>(STTO.ID_RGD, STTO.NOME_TXG));

				// The match against the currently set IDSTTO_UID ignores case, so an id stored in
				// a different case still counts as present.
				if (IDSTTO_UID != null && IDSTTO_UID.ToLower() == STTO.ID_RGD.ToLower())
					bStatoGenericoImpostato = true;
			}

			// Aggiunge se non fa già parte della lista lo Stato Generico impostato oltre la soglia prevista negli Stati Generici attivi
			if (IDSTTO_UID != null && !bStatoGenericoImpostato)
			{
				// When the current state is not among the active ones returned above, it is read
				// by id and added at the end, so the stored value can still be shown.
				var STTO = new STTO();
				STTO.ID_RGD = IDSTTO_UID;

				if (!STTO.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				
				theListaStati.Add(new KeyValuePair<object, string>(STTO.ID_RGD, STTO.NOME_TXG));
			}

			return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			theListaStati = null;
			theDefaultValue = null;

			return false;
		}
	}

	public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage)
	{
		try
		{
			// A second SENT instance holds the values stored in the database, so they can be
			// compared with the edited values on this instance.
			var SENT = new SENT();
			SENT.ID_RGD = this.ID_RGD;

			if (!SENT.Read(theSqlTransaction, out theErrorMessage))
				throw new ErrorMessageException(theErrorMessage);

			var RECO = new SDKSecurity.RECO();
			RECO.ID_RGD = this.ID_RGD;

			if (!RECO.Read(out theErrorMessage))
				throw new ErrorMessageException(theErrorMessage);

			// Only on system records are Model Number and Nome locked; a change to either one
			// returns true with theCanUpdate false and an explanatory message, while other fields
			// stay editable.
			if (RECO.SISTEMA_SNG)
			{
				if (!Utility.NullableStringEquals(SENT.MODELMUN_TXC, this.MODELMUN_TXC) || !Utility.NullableStringEquals(SENT.NOME_TXG, this.NOME_TXG))
				{
					theCanUpdate = false;
					theCannotUpdateMessage = "Non è possibile modificare i campi Model Number e Nome";
				}
				else
				{
					theCanUpdate = true;
					theCannotUpdateMessage = "";
				}
			}
			else
			{
				theCanUpdate = true;
				theCannotUpdateMessage = "";
			}

			return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			// On failure the method reports that the update cannot go ahead, and the message is
			// null.
			theCanUpdate = false;
			theCannotUpdateMessage = null;

			return false;
		}
	}
//##SECTION END [Type: WKF::SENT - CustomMethods]

  }
}
