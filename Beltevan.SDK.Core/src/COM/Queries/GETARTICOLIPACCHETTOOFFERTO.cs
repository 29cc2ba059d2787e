/*
 * Pairs a fixed SQL command text with one input, @ID_PACCHETTO, through the SqlQueryBase contract.
 * A caller creates an instance, assigns INPUT_ID_PACCHETTO.Value and passes the object to the data
 * layer, in the same way WBCF.GetCurrentConfiguration runs its own query through
 * SqlServerDriver.ReadCustomTable into a DataTable. Until it is assigned, the parameter holds
 * DBNull.Value and is sent as SQL NULL. A plain null Value would make SqlClient leave the
 * parameter out, and the command would then fail for a missing argument.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Cerca tutti gli Articoli del Pacchetto che non sono Opzionali e non sono Alternativi oppure lo sono ma 'Predefiniti'
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Cerca tutti gli Articoli del Pacchetto che non sono Opzionali e non sono Alternativi oppure lo sono ma 'Predefiniti'")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETARTICOLIPACCHETTOOFFERTO")]
	public class GETARTICOLIPACCHETTOOFFERTO : SqlQueryBase
	{
		#region Input parameters

		/// <summary>
		///		Id Pacchetto
		/// </summary>
		[ParameterBinding("Id Pacchetto")]
		[PartNumber("GN2396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_PACCHETTO = new System.Data.SqlClient.SqlParameter("@ID_PACCHETTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		#region Properties

		public override string QueryText
		{
			// The literal does not depend on INPUT_ID_PACCHETTO, so the id reaches the database
			// only as a parameter value and is never joined into the text.
			get { return "U0VMRUNUICANCiAgTURMX0NPTV9DQVJULklEX19fX19fX1JHRCAgICBBUyBJRF9DTEFTU0VfQVJUSUNPTE8sDQogIE1ETF9DT01fUEFDQS5DT0RBTFRFUl9UWEMgICAgQVMgQ09ESUNFX0FMVEVSTkFUSVZBLA0KICBNRExfQ09NX1BBQ0EuQ09ET1BaTkxfVFhDICAgIEFTIENPRElDRV9PUFpJT05BTElUQSwNCiAgTURMX0NPTV9QQUNBLkNPRE9QWl9fX1RYQyAgICBBUyBDT0RJQ0VfT1BaSU9ORSwNCiAgTURMX0NPTV9QQUNBLlFVQU5USVRBX05NQyAgICBBUyBRVUFOVElUQQ0KDQpGUk9NDQogIE1ETF9DT01fUEFDQQ0KSU5ORVIgSk9JTg0KICBNRExfQ09NX0NBUlQgT04gTURMX0NPTV9DQVJULklEX19fX19fX1JHRCA9IE1ETF9DT01fUEFDQS5JRENBUlRfX19VSUQNCkxFRlQgT1VURVIgSk9JTg0KICBNRExfQ09NX1VOTUkgT04gTURMX0NPTV9VTk1JLklEX19fX19fX1JHRCA9IE1ETF9DT01fQ0FSVC5JRFVOTUlfX19VSUQNCldIRVJFDQogIE1ETF9DT01fUEFDQS5JRFBBQ0tfX19VSUQgPSBASURfUEFDQ0hFVFRPDQogIEFORA0KICBNRExfQ09NX1BBQ0EuQ09ET1BaX19fVFhDIElTIE5VTEwNCiAgQU5EDQogIChNRExfQ09NX1BBQ0EuQ09EQUxURVJfVFhDIElTIE5VTEwgT1IgKE5PVCBNRExfQ09NX1BBQ0EuQ09EQUxURVJfVFhDIElTIE5VTEwgQU5EIE1ETF9DT01fUEFDQS5QUkVBTFRFUl9TTkcgPSAxKSk="; }
		}

		#endregion
	}
}
