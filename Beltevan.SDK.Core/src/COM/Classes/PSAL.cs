/*
 * Models a record bound to table MDL_COM_PSAL that ties a file pointer to a series record (PSER)
 * and adds a free-text description. It declares only fields and overrides no BoundEntity methods.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	// Implementation of the representative class for "/SdkTest/COM/PSAL".

	[TableBinding("MDL_COM_PSAL", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-PSAL")]
	public class PSAL : BoundEntity
	{
		[FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
		[PartNumber("CN1376MD")]
		public string IDFPTR_UID;

		[FieldBinding("IDPSER___UID", null, false, false, "Id Serie della Linea del Produttore")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PSER))]
		[PartNumber("CN2376MD")]
		public string IDPSER_UID;

		[FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("CN0376MD")]
		public string DESCRIZ_TXG;
	}
}
