/*
 * Defines a query type over SqlQueryBase that has a fixed command string and three input
 * SqlParameter fields for client, area and site. They start as DBNull.Value and have the same
 * names as the matching fields in the sibling client queries.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
using System;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTETIPIDISPOSITIVO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona i Tipi di Dispositivo di un cliente")]
	public class LISTCLIENTETIPIDISPOSITIVO : SqlQueryBase
	{
		/// <summary>
		/// The same literal is returned on every read, whatever the parameter values are.
		/// </summary>
		public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfVFBEUy5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfVFBEUy5OT01FX19fX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfVFBEUw0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BSVEQgT04gTURMX0FTU19UUERTLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUFJURC5JRFRQRFNfX19VSUQgQU5EIE1ETF9BU1NfUFJURC5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfRElTUCBPTiBNRExfQVNTX1BSVEQuSURfX19fX19fUkdEID0gTURMX0FTU19ESVNQLklEUFJURF9fX1VJRCBBTkQgTURMX0FTU19ESVNQLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19TSVRPIE9OIE1ETF9BU1NfRElTUC5TSVRPSURfX19VSUQgPSBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEIEFORCBNRExfQVNTX1NJVE8uQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0FSRUEgT04gTURMX0FTU19TSVRPLklEQVJFQV9fX1VJRCA9IE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfQVJFQS5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQVNTX0FSRUEuSURDTElDTlRfVUlEID0gTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BORFMgT04gTURMX0FTU19QTkRTLklERElTUE9TX1VJRCA9IE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FTU19QTlRTIE9OIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgPSBNRExfQVNTX1BORFMuSURQTlRFU1RfVUlEIEFORCBNRExfQVNTX1BOVFMuQVRUSVZPX19fU05HID0gMQ0KICANCldIRVJFDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9BUkVBLCBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9TSVRPLCBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEKQ=="; } }		
		
	
		/// <summary>
		/// The initializer runs once per instance, so each query object owns its own SqlParameter.
		/// Values set on one instance never carry over to another.
		/// </summary>
		[PartNumber("CN7396KD")]
		[ParameterBinding(@"Id Cliente contabilità")]
		public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_CLIENTE_CONTABIL", Value=DBNull.Value};
	
		[PartNumber("CN8396KD")]
		[ParameterBinding(@"Id Area")]
		public SqlParameter INPUT_ID_AREA = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_AREA", Value=DBNull.Value};
	
		/// <summary>
		/// This is the last of the three inputs. Any filter left unset goes to the server as SQL
		/// NULL.
		/// </summary>
		[PartNumber("CN9396KD")]
		[ParameterBinding(@"Id Sito")]
		public SqlParameter INPUT_ID_SITO = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_SITO", Value=DBNull.Value};
	
	}
}
