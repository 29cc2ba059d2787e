//------------------------------------------------------------------------------
// 
//     Classe ROOM
//     Contiene l'implementazione dell'entità ROOM   
// 
// - NON MODIFICARE -     
//      
//     Contenuto autogenerato il 09/02/2026 11.34.58
// 
//     Template personalizzato aggiornato il 26/02/2024
// 
// SDK Versione 7.40.100.0
// 
//------------------------------------------------------------------------------
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
	/// <summary>
	/// La classe ROOM implementa l'entità ROOM.
	/// </summary>
	[TableBinding("MDL_BMS_ROOM")]
	[ModelNumber("MSTMDL-PRJ-ERP-BMS-ROOM")]
	public class ROOM : BoundEntity
	{
		/// <summary>
		/// Id Sede
		/// </summary>
		[FieldBinding("IDSEDE___UID", null, false, false, "Id Sede")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SEDE))]
		[PartNumber("MN4376GD")]
		public string IDSEDE_UID;

		/// <summary>
		/// Descrizione
		/// </summary>
		[FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
		[FieldRuleString("TXG")]
		[PartNumber("MN5376GD")]
		public string DESCRIZ_TXG;

		/// <summary>
		/// Colore Carattere Rosso
		/// </summary>
		[FieldBinding("CLCRROSS_ING", null, true, true, "Colore Carattere Rosso")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("MN9376GD")]
		public long CLCRROSS_ING;

		/// <summary>
		/// Colore Sfonfo Blue
		/// </summary>
		[FieldBinding("CLSFBLUE_ING", null, true, true, "Colore Sfonfo Blue")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("NN1376GD")]
		public long CLSFBLUE_ING;

		/// <summary>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("MN6376GD")]
		public string NOME_TXG;

		/// <summary>
		/// Colore Carattere Blue
		/// </summary>
		[FieldBinding("CLCRBLUE_ING", null, true, true, "Colore Carattere Blue")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("MN8376GD")]
		public long CLCRBLUE_ING;

		/// <summary>
		/// Location
		/// </summary>
		[FieldBinding("LOCATION_TXG", null, true, true, "Location")]
		[FieldRuleString("TXG")]
		[PartNumber("MN7376GD")]
		public string LOCATION_TXG;

		/// <summary>
		/// Colore Sfonfo Rosso
		/// </summary>
		[FieldBinding("CLSFROSS_ING", null, true, true, "Colore Sfonfo Rosso")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("NN2376GD")]
		public long CLSFROSS_ING;

		/// <summary>
		/// Colore Sfonfo Verde
		/// </summary>
		[FieldBinding("CLSFVERD_ING", null, true, true, "Colore Sfonfo Verde")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("NN3376GD")]
		public long CLSFVERD_ING;

		/// <summary>
		/// Colore Carattere Verde
		/// </summary>
		[FieldBinding("CLCRVERD_ING", null, true, true, "Colore Carattere Verde")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("NN0376GD")]
		public long CLCRVERD_ING;
	
		/// <summary>
		/// Runs before this ROOM is deleted. It removes dependent RCNF, RSER and REQP records, each
		/// selected by a ParentReference built from this ROOM on the IDROOM___UID column. All three
		/// deletes share the caller's theSqlTransaction. It returns true only when all three
		/// succeed, and otherwise returns false with the reason from the step that failed.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Each step creates an empty instance and sets none of its fields. The
				// ParentReference passed to Delete is what ties the call to this ROOM.
				RCNF iRCNF = new RCNF();
				// A false result from Delete is turned into an exception, so control jumps
				// straight to the catch and the steps after it are not attempted.
				if (!iRCNF.Delete(theSqlTransaction, new ParentReference(this, "IDROOM___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The deletes run in the order RCNF, RSER, REQP. When RSER fails, the RCNF
				// deletion already issued is not undone here; it stays part of the shared
				// transaction.
				RSER iRSER = new RSER();
				if (!iRSER.Delete(theSqlTransaction, new ParentReference(this, "IDROOM___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// REQP goes last, after RCNF and RSER, under the same ParentReference column name
				// used by the two earlier steps.
				REQP iREQP = new REQP();
				if (!iREQP.Delete(theSqlTransaction, new ParentReference(this, "IDROOM___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception innerException)
			{
				// The exception thrown on a failed step, or any other exception, is folded into
				// theErrorMessage, and false is returned.
				theErrorMessage = new ErrorMessage(innerException);
				return false;
			}
		}
	}
	
}
