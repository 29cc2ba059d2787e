/*
 * Defines a query type over SqlQueryBase that has a fixed command string and only two input
 * parameters. Both are public SqlParameter fields that start as DBNull.Value. Their names repeat
 * the client and area names used by the other client queries.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
using System;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTESITI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona i Siti di un cliente")]
	public class LISTCLIENTESITI : SqlQueryBase
	{
		/// <summary>
		/// The string is a constant, so changing what runs means replacing this literal. The
		/// parameter fields never alter it.
		/// </summary>
		public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUICANCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCwNCiAgTURMX0FTU19TSVRPLk5PTUVfX19fX1RYRw0KDQpGUk9NICAgICAgICAgDQogIE1ETF9BU1NfU0lUTw0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0FSRUEgT04gTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IE1ETF9BU1NfU0lUTy5JREFSRUFfX19VSUQgQU5EIE1ETF9BU1NfQVJFQS5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQVNTX0FSRUEuSURDTElDTlRfVUlEID0gTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0RJU1AgT04gTURMX0FTU19ESVNQLlNJVE9JRF9fX1VJRCA9IE1ETF9BU1NfU0lUTy5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfRElTUC5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfUE5EUyBPTiBNRExfQVNTX1BORFMuSURESVNQT1NfVUlEID0gTURMX0FTU19ESVNQLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BOVFMgT04gTURMX0FTU19QTlRTLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUE5EUy5JRFBOVEVTVF9VSUQgQU5EIE1ETF9BU1NfUE5UUy5BVFRJVk9fX19TTkcgPSAxDQogIA0KV0hFUkUNCiAgTURMX0NOVF9DVVNULklEX19fX19fX1JHRCA9IEBJRF9DTElFTlRFX0NPTlRBQklMDQogIEFORA0KICBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX0FSRUEsIE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1NJVE8uQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgTURMX0FTU19TSVRPLk5PTUVfX19fX1RYRw=="; } }		
		
	
		[PartNumber("BN7396KD")]
		[ParameterBinding(@"Id Cliente contabilità")]
		public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_CLIENTE_CONTABIL", Value=DBNull.Value};
	
		/// <summary>
		/// If a caller leaves this at DBNull.Value, it still goes to the server as an explicit NULL
		/// rather than being dropped from the call.
		/// </summary>
		[PartNumber("BN8396KD")]
		[ParameterBinding(@"Id Area")]
		public SqlParameter INPUT_ID_AREA = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_AREA", Value=DBNull.Value};
	
	}
}
