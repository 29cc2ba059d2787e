/*
 * Defines a query type over SqlQueryBase that pairs one fixed command string with eight input
 * parameters, each held in a public SqlParameter field. A caller sets the Value of the filters it
 * needs on an instance, and the base type uses QueryText and these fields to run the call. Every
 * parameter starts as DBNull.Value, so any filter left untouched is sent as SQL NULL. The
 * parameter names match those in the sibling client queries, so one set of filter values fits all
 * of them.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
using System;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTESISTEMI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona Sistemi attivi di un cliente in base a parametri in entrata")]
	public class LISTCLIENTESISTEMI : SqlQueryBase
	{
		/// <summary>
		/// The getter splices nothing in and returns the same string literal on every read. All
		/// variation between calls therefore reaches the database only through the SqlParameter
		/// fields below, never through the command text.
		/// </summary>
		public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfU0lTVC5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfU0lTVC5OT01FX19fX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfU0lTVA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BSVFMgT04gTURMX0FTU19QUlRTLklEX19fX19fX1JHRCA9IE1ETF9BU1NfU0lTVC5JRFBSVFNfX19VSUQgQU5EIE1ETF9BU1NfUFJUUy5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfVFBTTSBPTiBNRExfQVNTX1BSVFMuSURUUFNNX19fVUlEID0gTURMX0FTU19UUFNNLklEX19fX19fX1JHRCAgDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfRElTUCBPTiBNRExfQVNTX0RJU1AuSURfX19fX19fUkdEID0gTURMX0FTU19TSVNULkRJU1BPU0lEX1VJRCBBTkQgTURMX0FTU19ESVNQLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19QUlREIE9OIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QgPSBNRExfQVNTX0RJU1AuSURQUlREX19fVUlEIEFORCBNRExfQVNTX1BSVEQuQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1RQRFMgT04gTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IE1ETF9BU1NfRElTUC5JRFBSVERfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FTU19TSVRPIE9OIE1ETF9BU1NfRElTUC5TSVRPSURfX19VSUQgPSBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEIEFORCBNRExfQVNTX1NJVE8uQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0FSRUEgT04gTURMX0FTU19TSVRPLklEQVJFQV9fX1VJRCA9IE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfQVJFQS5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQVNTX0FSRUEuSURDTElDTlRfVUlEID0gTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BORFMgT04gTURMX0FTU19QTkRTLklERElTUE9TX1VJRCA9IE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FTU19QTlRTIE9OIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgPSBNRExfQVNTX1BORFMuSURQTlRFU1RfVUlEIEFORCBNRExfQVNTX1BOVFMuQVRUSVZPX19fU05HID0gMQ0KICANCldIRVJFDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9BUkVBLCBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9TSVRPLCBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19UUERTLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9USVBPX0RJU1BPU0lUSVZPLCBNRExfQVNTX1RQRFMuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9QUk9ET1RUX1RJUE9fRElTUCwgTURMX0FTU19QUlRELklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfRElTUE9TSVRJVk8sIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1RQU00uSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX1RJUE9fU0lTVEVNQSwgTURMX0FTU19UUFNNLklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfUFJUUy5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfUFJPRE9UVF9USVBPX1NJU1QsIE1ETF9BU1NfUFJUUy5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1NJU1QuQVRUSVZPX19fU05HID0gMQ=="; } }		
		
	
		/// <summary>
		/// This parameter is input only, so nothing is read back into it after execution. ADO.NET
		/// matches the ParameterName, including its leading @, against a placeholder of the same
		/// name in the command text. Renaming it without changing that text leaves the placeholder
		/// unbound.
		/// </summary>
		[PartNumber("AN8396KD")]
		[ParameterBinding(@"Id Cliente contabilità")]
		public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_CLIENTE_CONTABIL", Value=DBNull.Value};
	
		/// <summary>
		/// Keep the reset value as DBNull.Value, not C# null. With SqlClient a parameter whose
		/// Value is null is not sent at all. DBNull.Value sends an explicit SQL NULL, so to clear a
		/// filter after use, assign DBNull.Value again.
		/// </summary>
		[PartNumber("AN9396KD")]
		[ParameterBinding(@"Id Area")]
		public SqlParameter INPUT_ID_AREA = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_AREA", Value=DBNull.Value};
	
		[PartNumber("BN0396KD")]
		[ParameterBinding(@"Id Sito")]
		public SqlParameter INPUT_ID_SITO = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_SITO", Value=DBNull.Value};
	
		[PartNumber("BN1396KD")]
		[ParameterBinding(@"Id Tipo dispositivo")]
		public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_TIPO_DISPOSITIVO", Value=DBNull.Value};
	
		[PartNumber("BN2396KD")]
		[ParameterBinding(@"Id Prodotto Tipo di Dispositivo")]
		public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_PRODOTT_TIPO_DISP", Value=DBNull.Value};
	
		[PartNumber("BN3396KD")]
		[ParameterBinding(@"Id Dispositivo")]
		public SqlParameter INPUT_ID_DISPOSITIVO = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_DISPOSITIVO", Value=DBNull.Value};
	
		[PartNumber("BN4396KD")]
		[ParameterBinding(@"Id Tipo Sistema")]
		public SqlParameter INPUT_ID_TIPO_SISTEMA = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_TIPO_SISTEMA", Value=DBNull.Value};
	
		/// <summary>
		/// This is the last of the eight inputs. Field order means nothing to SqlClient, which
		/// binds named parameters by name and not by position, so fields can be reordered safely.
		/// </summary>
		[PartNumber("BN5396KD")]
		[ParameterBinding(@"Id Prodotto Tipo di Sistema")]
		public SqlParameter INPUT_ID_PRODOTT_TIPO_SIST = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_PRODOTT_TIPO_SIST", Value=DBNull.Value};
	
	}
}
