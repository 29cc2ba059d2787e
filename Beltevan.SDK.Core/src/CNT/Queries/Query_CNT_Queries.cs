/*
 * Defines five query classes on SqlQueryBase, and each one pairs a fixed query text with its own
 * input parameters. Each class declares public SqlParameter fields that start with DBNull.Value
 * and ParameterDirection.Input, and overrides QueryText to return a constant string literal. A
 * caller supplies inputs by assigning Value on those fields. QueryText never reads the fields, so
 * input values travel only through the parameter objects and never change the text. Every field
 * initializer runs per instance, so two query objects never share a SqlParameter.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Query per trovare il Tipo di pagamento predefinito
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDTIPOPAGAMENTOPREDEFINITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica l'esistenza di un Tipo di pagamento predefinito")]
    public class FINDTIPOPAGAMENTOPREDEFINITO : SqlQueryBase
    {
        /// <summary>
        /// Parametro di input
        /// </summary>
        [PartNumber("MN6396LD")]
        [ParameterBinding("Id Tipo di pagamento")]
        public SqlParameter INPUT_ID_TIPO_PAGAMENTO = new SqlParameter("@ID_TIPO_PAGAMENTO", DBNull.Value) {Direction = ParameterDirection.Input};

        /// <summary>
        /// Overrides the base member. The result is the same constant on every call, whether or not
        /// INPUT_ID_TIPO_PAGAMENTO has been given a value.
        /// </summary>
        public override string QueryText
        {
            // The literal is not plain readable SQL, so it cannot be changed by editing words
            // inside it. It has to be rebuilt as a whole in the form that SqlQueryBase's users
            // read. It is a regular string, not verbatim, but it holds no backslashes, so both
            // forms give the same value.
            get { return
"U0VMRUNUICANCiAgTURMX0NOVF9UUEFHLklEX19fX19fX1JHRA0KDQpGUk9NICAgICAgICAgDQogIE1ETF9DTlRfVFBBRw0KV0hFUkUNCiAgTURMX0NOVF9UUEFHLlBSRURFRklOX1NORyA9IDENCiAgQU5EDQogIE1ETF9DTlRfVFBBRy5JRF9fX19fX19SR0QgPD4gQElEX1RJUE9fUEFHQU1FTlRP"; }
        }
    }

    /// <summary>
    /// Ricerca di una Voce di costo tramite il codice
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDVOCECOSTOBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di una Voce di costo tramite il codice")]
    public class FINDVOCECOSTOBYCODICE : SqlQueryBase
    {
        /// <summary>
        /// Parametro di input
        /// </summary>
        [PartNumber("MN8396LD")]
        [ParameterBinding("Codice Voce di costo")]
        public SqlParameter INPUT_CODICE_VOCECOSTO = new SqlParameter("@CODICE_VOCECOSTO", DBNull.Value) {Direction = ParameterDirection.Input};

        /// <summary>
        /// Parametro di input
        /// </summary>
        [PartNumber("TN7396MD")]
        [ParameterBinding("Id della macro voce di costo")]
        public SqlParameter INPUT_ID_MACROVOCECOSTO = new SqlParameter("@ID_MACROVOCECOSTO", DBNull.Value) {Direction = ParameterDirection.Input};

        /// <summary>
        /// Parametro di input
        /// </summary>
        [PartNumber("TN8396MD")]
        [ParameterBinding("Id del gruppo di costo")]
        public SqlParameter INPUT_ID_GRUPPOCOSTO = new SqlParameter("@ID_GRUPPOCOSTO", DBNull.Value) {Direction = ParameterDirection.Input};
        
        /// <summary>
        /// This is the only class here with more than one parameter. INPUT_CODICE_VOCECOSTO,
        /// INPUT_ID_MACROVOCECOSTO and INPUT_ID_GRUPPOCOSTO each start at DBNull.Value. Any of them
        /// left unassigned is sent as SQL NULL rather than being left out.
        /// </summary>
        public override string QueryText
        {
            // This is a verbatim literal, while the first class uses a regular one. Since the
            // characters include no quotes or backslashes, the @ prefix has no effect on the
            // value. The getter builds nothing at run time, so the text cannot reflect the values
            // set on the three fields.
            get { return @"U0VMRUNUDQogIE1ETF9DTlRfQ1ZPQy4qDQpGUk9NDQogIE1ETF9DTlRfQ1ZPQw0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0NNVkMgT04gTURMX0NOVF9DVk9DLklEQ01WQ19fX1VJRCA9IE1ETF9DTlRfQ01WQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DR1JVIE9OIE1ETF9DTlRfQ01WQy5JRENHUlVfX19VSUQgPSBNRExfQ05UX0NHUlUuSURfX19fX19fUkdEDQpXSEVSRQ0KICBDT0FMRVNDRShNRExfQ05UX0NWT0MuQ09ESUNFX19fVFhDLCAnJykgPSBAQ09ESUNFX1ZPQ0VDT1NUTw0KICBBTkQNCiAgTURMX0NOVF9DTVZDLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9NQUNST1ZPQ0VDT1NUTywgTURMX0NOVF9DTVZDLklEX19fX19fX1JHRCkgDQogIEFORA0KICBNRExfQ05UX0NHUlUuSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX0dSVVBQT0NPU1RPLCBNRExfQ05UX0NHUlUuSURfX19fX19fUkdEKQ=="; }
        }
    }

    /// <summary>
    /// Ricerca dell'autofattura di riferimento di una fattura passiva
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETAUTOFATTURAATTIVARIFERIMENT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'autofattura di riferimento di una fattura passiva")]
    public class GETAUTOFATTURAATTIVARIFERIMENT : SqlQueryBase
    {
        /// <summary>
        /// Parametro di input
        /// </summary>
        [PartNumber("NN0396LD")]
        [ParameterBinding("Id Fattura passiva")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) {Direction = ParameterDirection.Input};

        /// <summary>
        /// As in the other classes, the property has only a getter and no setter. Callers can't
        /// swap the text per instance, and only the single INPUT_ID_FATTURA_PASSIVA field varies
        /// between uses.
        /// </summary>
        public override string QueryText
        {
            // This literal is the shortest of the five. Like the rest, it starts on the line after
            // return, and that line break is outside the quotes, so it does not become part of the
            // value.
            get { return 
"U0VMRUNUDQogIE1ETF9DTlRfRkFUVC5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ05UX0ZBVFQNCldIRVJFDQogIE1ETF9DTlRfRkFUVC5JREFVRlBBU19VSUQgPSBASURfRkFUVFVSQV9QQVNTSVZB"; }
        }
    }

    /// <summary>
    /// Query per trovare tutti i Budget dei Centri di Costo a cui dovrà modificare il totale dell'Importo Oneri 
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETBUDGETCOSTOBYFPIC")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Query per trovare tutti i Budget dei Centri di Costo a cui dovrà modificare il totale dell'Importo Oneri")]
    public class GETBUDGETCOSTOBYFPIC : SqlQueryBase
    {
        /// <summary>
        /// Parametro di input
        /// </summary>
        [PartNumber("NN2396LD")]
        [ParameterBinding("Id Imputazione costi fattura passiva")]
        public SqlParameter INPUT_ID_FPIC = new SqlParameter("@ID_FPIC", DBNull.Value) {Direction = ParameterDirection.Input};
        
        /// <summary>
        /// The getter returns a constant for the class that takes INPUT_ID_FPIC. Because the text
        /// is fixed, the only per-call input is that one parameter, which is sent as NULL when left
        /// at its default DBNull.Value.
        /// </summary>
        public override string QueryText
        {
            // This is one of the two longest literals in the file, held as a single verbatim
            // string on one line. Any change must keep the whole string intact, because cutting or
            // wrapping it would change the returned value.
            get { return @"U0VMRUNUIERJU1RJTkNUDQogIEJVREdFVF9DT1NUTy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ05UX0ZQSUMNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9GUElNIElNUFVUQVpJT05FX1JJR0EgT04gSU1QVVRBWklPTkVfUklHQS5JRF9fX19fX19SR0QgPSBNRExfQ05UX0ZQSUMuSURGUElNX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfRlBSRyBSSUdBX0ZBVFRVUkFfUEFTU0lWQSBPTiBSSUdBX0ZBVFRVUkFfUEFTU0lWQS5JRF9fX19fX19SR0QgPSBJTVBVVEFaSU9ORV9SSUdBLkZQUkdJRF9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0ZQQVMgRkFUVFVSQV9QQVNTSVZBIE9OIEZBVFRVUkFfUEFTU0lWQS5JRF9fX19fX19SR0QgPSBSSUdBX0ZBVFRVUkFfUEFTU0lWQS5GUEFTSURfX19VSUQNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19SRUNPIFJFQ09fRlBBUyBPTiBSRUNPX0ZQQVMuSURfX19fX19fUkdEID0gRkFUVFVSQV9QQVNTSVZBLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBTWVNfV0tGX1NSRUMgT04gU1lTX1dLRl9TUkVDLklEUkVDT19fX1VJRCA9IFJFQ09fRlBBUy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX1dLRl9USFJEIE9OIFNZU19XS0ZfVEhSRC5JRFNSRUNDUl9VSUQgPSBTWVNfV0tGX1NSRUMuSURfX19fX19fUkdEDQoJICAgICAgICAgIEFORCBTWVNfV0tGX1RIUkQuSURfX19fX19fUkdEID0gU1lTX1dLRl9TUkVDLklEVEhSRF9fX1VJRA0KSU5ORVIgSk9JTg0KICBTWVNfV0tGX1BSTVQgT04gU1lTX1dLRl9QUk1ULklEVEhSRF9fX1VJRCA9IFNZU19XS0ZfVEhSRC5JRF9fX19fX19SR0QNCiAgLS0tLSBQcm9jZWR1cmEgZGkgdGlwbyBQYWdhbWVudG8gRmF0dHVyYSBQYXNzaXZhDQpJTk5FUiBKT0lODQogIFNZU19XS0ZfUFJDRCBPTiBTWVNfV0tGX1BSQ0QuSURfX19fX19fUkdEID0gU1lTX1dLRl9QUk1ULklEUFJDRF9fX1VJRA0KCQkJICBBTkQgU1lTX1dLRl9QUkNELklEUFJPQ19fX1VJRCA9ICc5NmJiNDZiYy1mZDM5LTQ5MjUtODEzNC1kNjY2ZWY4ZWQ0ZjMnDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBSRUNPX1BSQ0QgT04gUkVDT19QUkNELklEX19fX19fX1JHRCA9IFNZU19XS0ZfUFJDRC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0dFU19DTkNPIENFTlRST19DT1NUT19GUElDIE9OIENFTlRST19DT1NUT19GUElDLklEX19fX19fX1JHRCA9IE1ETF9DTlRfRlBJQy5JRENOQ09fX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DVk9DIFZPQ0VfQ09TVE9fRlBJTSBPTiBWT0NFX0NPU1RPX0ZQSU0uSURfX19fX19fUkdEID0gSU1QVVRBWklPTkVfUklHQS5DVk9DSURfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DTVZDIE1BQ1JPVk9DRV9DT1NUT19GUElNIE9OIFZPQ0VfQ09TVE9fRlBJTS5JRENNVkNfX19VSUQgPSBNQUNST1ZPQ0VfQ09TVE9fRlBJTS5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DR1JVIEdSVVBQT19DT1NUT19GUElNIE9OIEdSVVBQT19DT1NUT19GUElNLklEX19fX19fX1JHRCA9IE1BQ1JPVk9DRV9DT1NUT19GUElNLklEQ0dSVV9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfR0VTX0JVQ08gQlVER0VUX0NPU1RPIE9OIEJVREdFVF9DT1NUTy5JRENOQ09fX19VSUQgPSBDRU5UUk9fQ09TVE9fRlBJQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0dFU19FUEVSIFBFUklPRE9fQlVDTyBPTiBQRVJJT0RPX0JVQ08uSURfX19fX19fUkdEID0gQlVER0VUX0NPU1RPLklERVBFUl9fX1VJRA0KICAtLS0tIFBlcmlvZG8gZGVsIEJ1ZGdldCBjaGUgc2kgaW50ZXJzZWNhIGNvbiBsZSBEYXRlIGRpIFJpZmVyaW1lbnRvIGRlbGxlIFJpZ2hlIChzZSBwcmVzZW50aSkgbyBsYSBEYXRhIGRlbGxhIEZhdHR1cmENCiAgICAgICAgICAgICAgICAgICAgICAgICAgIEFORCAoKE5PVCBSSUdBX0ZBVFRVUkFfUEFTU0lWQS5EQVRBSU5SRl9EVEMgSVMgTlVMTCBBTkQgTk9UIFJJR0FfRkFUVFVSQV9QQVNTSVZBLkRBVEFGTlJGX0RUQyBJUyBOVUxMIEFORA0KICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgZGJvLkVSUF9HRVNfR0dJTlRFUlNFWjJQKFJJR0FfRkFUVFVSQV9QQVNTSVZBLkRBVEFJTlJGX0RUQywgUklHQV9GQVRUVVJBX1BBU1NJVkEuREFUQUZOUkZfRFRDLCANCgkJCQkJCQkJCQkJICAgICAgICAgICAgICAgICAgICAgICAgICAgIFBFUklPRE9fQlVDTy5EQVRBSU5JWl9EVEMsIFBFUklPRE9fQlVDTy5EQVRBRklORV9EVEMpID4gMCkNCgkJCQkJCQkJT1IgKEZBVFRVUkFfUEFTU0lWQS5EQVRBX19fX19EVEMgQkVUV0VFTiBQRVJJT0RPX0JVQ08uREFUQUlOSVpfRFRDIEFORCBQRVJJT0RPX0JVQ08uREFUQUZJTkVfRFRDKSkNCldIRVJFDQogIE1ETF9DTlRfRlBJQy5JRF9fX19fX19SR0QgPSBASURfRlBJQw=="; }
        }
    }

    /// <summary>
    /// Query per trovare tutti i Budget a cui dovrà modificare il totale dell'Importo Oneri 
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETBUDGETCOSTOBYONIC")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Query per trovare tutti i Budget a cui dovrà modificare il totale dell'Importo Oneri")]
    public class GETBUDGETCOSTOBYONIC : SqlQueryBase
    {
        /// <summary>
        /// Parametro di input
        /// </summary>
        [PartNumber("NN4396LD")]
        [ParameterBinding("Id Imputazione costi oneri")]
        public SqlParameter INPUT_ID_ONIC = new SqlParameter("@ID_ONIC", DBNull.Value) {Direction = ParameterDirection.Input};
        
        /// <summary>
        /// It works like GETBUDGETCOSTOBYFPIC but takes INPUT_ID_ONIC instead. Each instance
        /// creates its own SqlParameter, so setting INPUT_ID_ONIC on one object leaves other
        /// instances of this class untouched.
        /// </summary>
        public override string QueryText
        {
            // This is a verbatim literal returned unchanged on every call, with no concatenation
            // or formatting, so no runtime value can enter the text. It has to be replaced as one
            // whole string, just like the other four query texts.
            get { return @"U0VMRUNUDQoJQlVER0VUX0NPU1RPLklEX19fX19fX1JHRCAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgIEFTIElEX0JVREdFVF9DT1NUTywNCglEQVRFRElGRihEQVksIFBFUklPRE9fT05FUi5EQVRBSU5JWl9EVEMsIFBFUklPRE9fT05FUi5EQVRBRklORV9EVEMpICsgMSAgQVMgR0lPUk5JX09ORVJFLA0KCUNBU0UgDQoJV0hFTiBQRVJJT0RPX0JVQ08uREFUQUZJTkVfRFRDID49IFBFUklPRE9fT05FUi5EQVRBRklORV9EVEMgQU5EIFBFUklPRE9fT05FUi5EQVRBSU5JWl9EVEMgPj0gUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQyBUSEVOIERBVEVESUZGKERBWSwgUEVSSU9ET19PTkVSLkRBVEFJTklaX0RUQywgUEVSSU9ET19PTkVSLkRBVEFGSU5FX0RUQykgKyAxDQoJV0hFTiBQRVJJT0RPX0JVQ08uREFUQUZJTkVfRFRDID49IFBFUklPRE9fT05FUi5EQVRBRklORV9EVEMgQU5EIFBFUklPRE9fT05FUi5EQVRBSU5JWl9EVEMgPCAgUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQyBUSEVOIERBVEVESUZGKERBWSwgUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQywgUEVSSU9ET19PTkVSLkRBVEFGSU5FX0RUQykgKyAxDQoJV0hFTiBQRVJJT0RPX0JVQ08uREFUQUZJTkVfRFRDIDwgIFBFUklPRE9fT05FUi5EQVRBRklORV9EVEMgQU5EIFBFUklPRE9fT05FUi5EQVRBSU5JWl9EVEMgPj0gUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQyBUSEVOIERBVEVESUZGKERBWSwgUEVSSU9ET19PTkVSLkRBVEFJTklaX0RUQywgUEVSSU9ET19CVUNPLkRBVEFGSU5FX0RUQykgKyAxDQoJV0hFTiBQRVJJT0RPX0JVQ08uREFUQUZJTkVfRFRDIDwgIFBFUklPRE9fT05FUi5EQVRBRklORV9EVEMgQU5EIFBFUklPRE9fT05FUi5EQVRBSU5JWl9EVEMgPCAgUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQyBUSEVOIERBVEVESUZGKERBWSwgUEVSSU9ET19CVUNPLkRBVEFGSU5FX0RUQywgUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQykgKyAxDQoJRU5EICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgIEFTIEdJT1JOSV9JTlRFUlNFWklPTkUNCg0KRlJPTQ0KCU1ETF9DTlRfT05JQw0KSU5ORVIgSk9JTg0KCU1ETF9DTlRfT05JTSBJTVBVVEFaSU9ORV9PTkVSRSBPTiBJTVBVVEFaSU9ORV9PTkVSRS5JRF9fX19fX19SR0QgPSBNRExfQ05UX09OSUMuSURPTklNX19fVUlEDQpJTk5FUiBKT0lODQoJTURMX0dFU19DTkNPIENFTlRST19DT1NUT19PTklDIE9OIENFTlRST19DT1NUT19PTklDLklEX19fX19fX1JHRCA9IE1ETF9DTlRfT05JQy5JRENOQ09fX19VSUQNCklOTkVSIEpPSU4NCglNRExfQ05UX09ORVIgT05FUkUgT04gT05FUkUuSURfX19fX19fUkdEID0gSU1QVVRBWklPTkVfT05FUkUuSURPTkVSX19fVUlEDQpJTk5FUiBKT0lODQoJTURMX0dFU19FUEVSIFBFUklPRE9fT05FUiBPTiBQRVJJT0RPX09ORVIuSURfX19fX19fUkdEID0gT05FUkUuSURFUEVSX19fVUlEDQpJTk5FUiBKT0lODQoJTURMX0dFU19CVUNPIEJVREdFVF9DT1NUTyBPTiBCVURHRVRfQ09TVE8uSURDTkNPX19fVUlEID0gQ0VOVFJPX0NPU1RPX09OSUMuSURfX19fX19fUkdEDQotLS0tIEdsaSBPbmVyaSBpbCBjdWkgUGVyaW9kbyDDqCBpbmNsdXNvIG5laSBQZXJpb2RpIGRlaSBCdWRnZXQgcGVyIGkgQ2VudHJpIGRpIENvc3RvIChCVUNPKQ0KSU5ORVIgSk9JTg0KCU1ETF9HRVNfRVBFUiBQRVJJT0RPX0JVQ08gT04gUEVSSU9ET19CVUNPLklEX19fX19fX1JHRCA9IEJVREdFVF9DT1NUTy5JREVQRVJfX19VSUQNCgkgICAgICAgICAgICAgICAgICAgICAgICAgQU5EIChQRVJJT0RPX09ORVIuREFUQUlOSVpfRFRDIEJFVFdFRU4gUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQyBBTkQgUEVSSU9ET19CVUNPLkRBVEFGSU5FX0RUQw0KCQkJCQkJCSAgIE9SIFBFUklPRE9fT05FUi5EQVRBRklORV9EVEMgQkVUV0VFTiBQRVJJT0RPX0JVQ08uREFUQUlOSVpfRFRDIEFORCBQRVJJT0RPX0JVQ08uREFUQUZJTkVfRFRDDQoJCQkJCQkJICAgT1IgUEVSSU9ET19CVUNPLkRBVEFJTklaX0RUQyBCRVRXRUVOIFBFUklPRE9fT05FUi5EQVRBSU5JWl9EVEMgQU5EIFBFUklPRE9fT05FUi5EQVRBRklORV9EVEMNCgkJCQkJCQkgICBPUiBQRVJJT0RPX0JVQ08uREFUQUZJTkVfRFRDIEJFVFdFRU4gUEVSSU9ET19PTkVSLkRBVEFJTklaX0RUQyBBTkQgUEVSSU9ET19PTkVSLkRBVEFGSU5FX0RUQykNCldIRVJFDQoJTURMX0NOVF9PTklDLklEX19fX19fX1JHRCA9IEBJRF9PTklD"; }
        }
    }
}
