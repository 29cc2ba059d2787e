/*
 * Defines a query type over SqlQueryBase that pairs a fixed command string with six input
 * SqlParameter fields, all starting as DBNull.Value. Its parameter names are the same as the first
 * six of the eight-parameter client query, without the two system-type names. A caller can
 * therefore fill both types from the same filter values. Only the Value of each field is meant to
 * change per call; the name and direction are fixed by the initializers.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
using System;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTETIPICOMPONENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona i Tipi di Componente di un cliente")]
	public class LISTCLIENTETIPICOMPONENTE : SqlQueryBase
	{
		/// <summary>
		/// Like its siblings, the getter returns a single literal, and the parameters carry every
		/// per-call value.
		/// </summary>
		public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfVFBDTS5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfVFBDTS5OT01FX19fX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfVFBDTQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BSVEMgT04gTURMX0FTU19UUENNLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUFJUQy5JRFRQQ01fX19VSUQgQU5EIE1ETF9BU1NfUFJUQy5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfQ09NUCBPTiBNRExfQVNTX0NPTVAuSURQUlRDX19fVUlEID0gTURMX0FTU19QUlRDLklEX19fX19fX1JHRCBBTkQgTURMX0FTU19DT01QLkFUVElWT19fX1NORyA9IDEgIA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0RJU1AgT04gTURMX0FTU19ESVNQLklEX19fX19fX1JHRCA9IE1ETF9BU1NfQ09NUC5ESVNQSURfX19VSUQgQU5EIE1ETF9BU1NfRElTUC5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfUFJURCBPTiBNRExfQVNTX1BSVEQuSURfX19fX19fUkdEID0gTURMX0FTU19ESVNQLklEUFJURF9fX1VJRCBBTkQgTURMX0FTU19QUlRELkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19UUERTIE9OIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QgPSBNRExfQVNTX0RJU1AuSURQUlREX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfU0lUTyBPTiBNRExfQVNTX0RJU1AuU0lUT0lEX19fVUlEID0gTURMX0FTU19TSVRPLklEX19fX19fX1JHRCBBTkQgTURMX0FTU19TSVRPLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19BUkVBIE9OIE1ETF9BU1NfU0lUTy5JREFSRUFfX19VSUQgPSBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEIEFORCBNRExfQVNTX0FSRUEuQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0NVU1QgT04gTURMX0FTU19BUkVBLklEQ0xJQ05UX1VJRCA9IE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FTU19QTkRTIE9OIE1ETF9BU1NfUE5EUy5JRERJU1BPU19VSUQgPSBNRExfQVNTX0RJU1AuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfUE5UUyBPTiBNRExfQVNTX1BOVFMuSURfX19fX19fUkdEID0gTURMX0FTU19QTkRTLklEUE5URVNUX1VJRCBBTkQgTURMX0FTU19QTlRTLkFUVElWT19fX1NORyA9IDENCiAgDQpXSEVSRQ0KICBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEID0gQElEX0NMSUVOVEVfQ09OVEFCSUwNCiAgQU5EDQogIE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfQVJFQSwgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfU0lUTy5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfU0lUTywgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfVFBEUy5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfVElQT19ESVNQT1NJVElWTywgTURMX0FTU19UUERTLklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfUFJPRE9UVF9USVBPX0RJU1AsIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX0RJU1AuSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX0RJU1BPU0lUSVZPLCBNRExfQVNTX0RJU1AuSURfX19fX19fUkdEKQ=="; } }		
		
	
		/// <summary>
		/// No SqlDbType or Size is given, so SqlClient infers the type from the value assigned. For
		/// example, an int becomes an Int parameter and a string becomes NVarChar.
		/// </summary>
		[PartNumber("CN0396KD")]
		[ParameterBinding(@"Id Cliente contabilità")]
		public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_CLIENTE_CONTABIL", Value=DBNull.Value};
	
		[PartNumber("CN1396KD")]
		[ParameterBinding(@"Id Area")]
		public SqlParameter INPUT_ID_AREA = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_AREA", Value=DBNull.Value};
	
		/// <summary>
		/// A SqlParameter can belong to only one parameter collection at a time. These fields on
		/// one instance of this query therefore cannot be attached to two commands at once, for
		/// example on two threads.
		/// </summary>
		[PartNumber("CN2396KD")]
		[ParameterBinding(@"Id Sito")]
		public SqlParameter INPUT_ID_SITO = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_SITO", Value=DBNull.Value};
	
		[PartNumber("CN3396KD")]
		[ParameterBinding(@"Id Tipo Dispositivo")]
		public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_TIPO_DISPOSITIVO", Value=DBNull.Value};
	
		[PartNumber("CN4396KD")]
		[ParameterBinding(@"Id Prodotto Tipo di Dispositivo")]
		public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_PRODOTT_TIPO_DISP", Value=DBNull.Value};
	
		/// <summary>
		/// Unlike the eight-parameter client query, this one has no system-type filters, so values
		/// meant for those names have no field here.
		/// </summary>
		[PartNumber("CN5396KD")]
		[ParameterBinding(@"Id Dispositivo")]
		public SqlParameter INPUT_ID_DISPOSITIVO = new SqlParameter() { Direction=ParameterDirection.Input, ParameterName="@ID_DISPOSITIVO", Value=DBNull.Value};
	
	}
}
