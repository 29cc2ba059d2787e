#pragma warning disable RECS0092
#pragma warning disable IDE1006
#pragma warning disable RECS0060
#pragma warning disable RECS0063
#pragma warning disable RECS0054
#pragma warning disable SA1200 // 0 warnings
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Modules.PRI.Classes;


/// <summary>
/// GRUP - Gestione Gruppi
/// </summary>
namespace Beltevan.SDK.Core.Modules.SEG.Classes 
{
	// - - - - - - - - - - T A B L E   B I N D I N G S - - - - - - - - - -
	/// <summary>
	/// MDL_SEG_GRUP
	/// </summary>
	[TableBinding("MDL_SEG_GRUP", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-GRUP")]
	[UniqueConstraint("GN9396GD", "Univocità del Codice Gruppo")]
	public class GRUP : BoundEntity
	{
		// - - - - - - - - - - F I E L D S / M E M B E R S - - - - - - - - - -
		/// <summary>
		/// Id Informativa Privacy
		/// </summary>
		[FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(INFO))]
		[PartNumber("SN9376FD")]
		public string IDINFO_UID;
		
		/// <summary>
		/// Id Gruppo Padre
		/// </summary>
		[FieldBinding("IDGRUPFH_UID", null, true, true, "Id Gruppo Padre")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(GRUP))]
		[PartNumber("QN4376ND")]
		public string IDGRUPFH_UID;
		
		/// <summary>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("VN3356WD")]
		public string NOME_TXG;
		
		/// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[FieldUniqueConstraint("GN9396GD")]
		[PartNumber("GN8396GD")]
		public string CODICE_TXC;
		
		/// <summary>
		/// Tipo
		/// </summary>
		[FieldBinding("TIPO_____TXC", "M", true, true, "Tipo")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("YN0396PD")]
		public string TIPO_TXC;
		
		// - - - - - - - - - - G L O B A L S - - - - - - - - - -
		/// <summary>
		/// Override di GetSummary
		/// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// The summary is the group name; a null NOME_TXG gives a null summary text with a true
			// result.
			try
			{
				theSummaryText = this.NOME_TXG;
				theErrorMessage = null;
				return (true);
			}  // try
			catch(Exception e)
            {
            	theErrorMessage = new ErrorMessage(e);
            	theSummaryText = null;
            	return(false);
            }  // catch
		}  // m.GetSummary

		/// <summary>
		/// STEP DELETE 1: sempre prima della cancellazione
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{	
				CNGR theCNGR = new CNGR();
				// Group members pointing at this group through GRUPID___UID are deleted first, so
				// no member rows are left referring to a removed group.
				if (!theCNGR.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "GRUPID___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Child groups whose IDGRUPFH_UID is this group are deleted through the same
				// Delete path, so each child runs this method in turn and the whole subtree goes,
				// deepest levels first.
				GRUP theGRUP = new GRUP();
				if (!theGRUP.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDGRUPFH_UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// The base step runs only after both cascades have succeeded; a failure in either
				// one stops the delete of this group.
				return(base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
			}
			catch(Exception e)
			{
            	theErrorMessage = new ErrorMessage(e);
            	// Any exception from the child deletes is turned into an ErrorMessage here, so
            	// callers only ever see a false return and never a throw.
            	return(false);
			}
		}	// m.OnBeforeDelete
		
		// - - - - - - - - - - U S E R   I N T E R F A C E - - - - - - - - - -
		// - - - P O O L   A P I - - -
		/// <summary>
		/// Trova il gruppo tramite il codice
		/// Se il parametro in ingresso è null o empty, non verrà eseguita alcuna verifica
		/// </summary>
		public static bool VerificaGruppoByCodice(SqlTransaction theSqlTransaction, string theCodice, out string theIdGruppo, out ErrorMessage theErrorMessage)
		{
            try
            {
				theErrorMessage = null;
				theIdGruppo = null;

				// Null or empty code means no lookup: the call succeeds with theIdGruppo left
				// null, the same result as a code that matches no group.
				if (theCodice == null || theCodice == "")
				{
					return (true);
				}

				DataTable theGruppi = new DataTable();

				GETGRUPPOBYCODICE theGETGRUPPOBYCODICE = new GETGRUPPOBYCODICE()
				{
					INPUT_CODICE = {Value = theCodice},
				};
				
				if (!SqlServerDriver.ReadCustomTable(theGETGRUPPOBYCODICE, theSqlTransaction, out theGruppi, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// An id is returned only when exactly one row matches; zero rows, or more than
				// one, leave theIdGruppo null while the call still returns true.
				if(theGruppi.Rows.Count == 1)
				{
					GRUP theGRUP = new GRUP();

					theGRUP.LoadFromDataRow(theGruppi.Rows[0]);

					theIdGruppo = theGRUP.ID_RGD;
				}
				return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theIdGruppo = null;
                return (false);
            }
		}
				
		// - - - U S E R - I N T E R F A C E - - -
		/// <summary>
		/// Lista dei tipi di gruppo
		/// </summary>
		public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaValori, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaValori = new List<KeyValuePair<object, string>>();

				// The keys M, P and A are the one-character values TIPO_TXC accepts, and M is the
				// field's default in the binding; the default value passed back here is left null.
				theListaValori.Add(new KeyValuePair<object, string>("M", "Misto"));
				theListaValori.Add(new KeyValuePair<object, string>("P", "Solo Persone"));
				theListaValori.Add(new KeyValuePair<object, string>("A", "Solo Aziende"));

				return (true);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaValori = null;
				theDefaultValue = null;
				return false;
			}
		}
	}  // c.class GRUP
}  // ns.Beltevan.SDK.Core.Modules.SEG.Classes
