/*
 * Declares a SqlQueryBase query with no parameters, whose command is the constant QueryText string
 * alone. With no input or output fields, the base type has only that text to work with from this
 * class.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTTITOLIDMS")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Titoli del DMS con relativo percorso")]
	public class LISTTITOLIDMS : SqlQueryBase
	{

		#region INPUT Parameters



		#endregion

		#region OUTPUT Parameters



		#endregion


		#region Metodi sovrascritti

		/// <summary>
		/// No parameter fields exist, so this literal must be complete on its own. It is identical
		/// for every instance and call.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return "U0VMRUNUDQogIFNVQjEuSURfX19fX19fUkdELA0KICBTVUIxLlBlcmNvcnNvTm9tZQ0KICANCkZST00NCigNCiBTRUxFQ1QNCiAgIFNZU19ETVNfVElUTC5JRF9fX19fX19SR0QsDQogICBDQVNFDQogICAgIFdIRU4gU1lTX0RNU19USVRMLlBFUkNPUlNPX1RYRyA9ICdcJw0KICAgICBUSEVOIFNZU19ETVNfVElUTC5QRVJDT1JTT19UWEcgKyBTWVNfRE1TX1RJVEwuTk9NRV9fX19fVFhHDQogICAgIEVMU0UgU1lTX0RNU19USVRMLlBFUkNPUlNPX1RYRyArICdcJyArIFNZU19ETVNfVElUTC5OT01FX19fX19UWEcNCiAgIEVORCBBUyBQZXJjb3Jzb05vbWUNCiAgIA0KIEZST00NCiAgIFNZU19ETVNfVElUTA0KKSBBUyBTVUIxDQpPUkRFUiBCWQ0KICBTVUIxLlBlcmNvcnNvTm9tZQ==";
			}
		}

		#endregion
	}
}
