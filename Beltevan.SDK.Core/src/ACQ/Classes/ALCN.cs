/*
 * Represents an attachment record tied to a file pointer and a contract, with a one-character
 * type, a name and a number. When a record is created with NUMERO_ING still zero, OnBeforeCreate
 * fills it through GetLastNumero. GetLastNumero reads the parent CNTR and runs
 * GETLASTALLEGATOCONTRNUMBER for that contract and type, inside the caller's SqlTransaction.
 * UIGetListaTipologie supplies the fixed type choices for the user interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using D360V4.Core;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
	[TableBinding("MDL_ACQ_ALCN", false, true, false)]

	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-ALCN")]

	public class ALCN : BoundEntity
	{
		[FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore File")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
		[PartNumber("AN9396PD")]
		public String IDFPTR_UID;

		[FieldBinding("IDCNTR___UID", null, false, false, "Id Contratto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNTR))]
		[PartNumber("BN1396PD")]
		public String IDCNTR_UID;

		[FieldBinding("TIPO_____TXC", null, true, true, "Tipo di allegato")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("AN6396PD")]
		public String TIPO_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome dell'allegato")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("AN7396PD")]
		public String NOME_TXG;

		[FieldBinding("NUMERO___ING", null, true, true, "Numero dell'allegato")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("BN0396PD")]
		public Int64 NUMERO_ING;

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Zero means no number was given; a nonzero value set by the caller is kept
				// unchanged.
				if (NUMERO_ING == 0)
				{
					ErrorMessage theOutputError = null;
					Int64 theNumero = 0;
					if (!GetLastNumero(theSqlTransaction, out theNumero, out theOutputError))
					{
						throw new ErrorMessageException(theOutputError);
					}

					NUMERO_ING = theNumero;
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// The contract is read first, so a missing or unreadable contract stops with its own error
		/// before the query runs. The query is keyed on the contract's stored ID_RGD together with
		/// TIPO_TXC.
		/// </summary>
		private bool GetLastNumero(SqlTransaction theSqlTransaction, out Int64 theAllegatoNumero, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage theOutputError = null;
				CNTR theContratto = new CNTR();
				theContratto.ID_RGD = IDCNTR_UID;
				if (!theContratto.Read(theSqlTransaction, out theOutputError))
				{
					throw new ErrorMessageException(theOutputError);
				}

				DataTable theRecordset = null;
				if (!SqlServerDriver.ReadCustomTable(new GETLASTALLEGATOCONTRNUMBER()
				{
					INPUT_IDCNTR = { Value = theContratto.ID_RGD },
					INPUT_TIPO = { Value = TIPO_TXC }
				}, theSqlTransaction, out theRecordset, out theOutputError))
				{
					throw new ErrorMessageException(theOutputError);
				}

				// The first column of the first row is used as is. An empty result, or a value
				// that is not an Int64, throws; the catch turns that into an ErrorMessage and
				// resets the number to 0.
				theAllegatoNumero = (Int64)theRecordset.Rows[0][0];
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theAllegatoNumero = 0;
				return false;
			}
		}

		/// <summary>
		/// Always offers the two codes A and C. A default is set only when RequireCreate() reports
		/// true, and it is taken from the text of theCustomData; a null theCustomData then ends in
		/// the catch with both outputs null.
		/// </summary>
		public bool UIGetListaTipologie(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaTipologie, out Object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaTipologie = new List<KeyValuePair<object, string>>();
				theListaTipologie.Add(new KeyValuePair<Object, String>("A", "Altri allegati"));
				theListaTipologie.Add(new KeyValuePair<Object, String>("C", "Allegati del contratto"));

				if (RequireCreate())
				{
					theDefaultValue = theCustomData.ToString();
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaTipologie = null;
				theDefaultValue = null;
				return false;
			}
		}
	}

}
