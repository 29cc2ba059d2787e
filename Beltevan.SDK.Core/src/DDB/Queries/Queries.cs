/*
 * Defines fourteen query classes deriving from SqlQueryBase, each pairing an encoded QueryText
 * with zero, one or two input SqlParameter fields. Every class carries a ModelNumber attribute and
 * a QueryBinding attribute of type Query with a description, and every parameter field carries a
 * PartNumber attribute and a ParameterBinding label. A caller creates an instance, assigns Value
 * on the public parameter fields it needs, and hands the object on for execution; fields left
 * untouched go to the server as SQL NULL. The classes hold no logic, and their only state is their
 * own parameter objects.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{

    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETTIPOCONTATTOBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Tipo Contatto in base al Codice")]
    public class GETTIPOCONTATTOBYCODICE : SqlQueryBase
    {

        /// <summary>
        /// Returns an encoded constant rather than readable SQL text, so it must be decoded before
        /// use; editing it means re-encoding the whole statement, and any placeholder it names has
        /// to keep matching a ParameterName below.
        /// </summary>
        public override string QueryText
                => "U0VMRUNUDQogIE1ETF9EREJfVENPTi4qDQoNCkZST00NCiAgTURMX0REQl9UQ09ODQpXSEVSRQ0KICBNRExfRERCX1RDT04uQ09ESUNFX19fVFhDID0gQENPRElDRQ==";

        /// <summary>
        /// Defaults to DBNull.Value rather than a C# null, because SqlClient treats a parameter
        /// whose Value is null as not supplied and fails, while DBNull.Value is sent as an explicit
        /// SQL NULL.
        /// </summary>
        [PartNumber("ZN8396MD")]
        [ParameterBinding("Codice")]
        public SqlParameter INPUT_CODICE = new SqlParameter() { ParameterName = "@CODICE", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    /// <summary>
    /// Needs both parameters; if only one is set, the other still reaches the server as NULL rather
    /// than being left out.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETTIPOINDIRIZZOBYCODICI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Tipo Indirizzo in base ai codici Tipo e Ruolo")]
    public class GETTIPOINDIRIZZOBYCODICI : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUDQogIE1ETF9EREJfVElORC4qDQoNCkZST00NCiAgTURMX0REQl9USU5EDQpJTk5FUiBKT0lODQogIE1ETF9EREJfUklORCBPTiBNRExfRERCX1JJTkQuSURfX19fX19fUkdEID0gTURMX0REQl9USU5ELklEUklORF9fX1VJRA0KV0hFUkUNCiAgTURMX0REQl9USU5ELkNPRElDRV9fX1RYQyA9IEBUSVBPX0NPRElDRQ0KICBBTkQNCiAgTURMX0REQl9SSU5ELkNPRElDRV9fX1RYQyA9IEBSVU9MT19DT0RJQ0U=";

        /// <summary>
        /// ParameterName keeps its leading @, so the placeholder inside the encoded text has to use
        /// that exact spelling for the value to bind.
        /// </summary>
        [PartNumber("AN0396ND")]
        [ParameterBinding("Codice del Tipo")]
        public SqlParameter INPUT_TIPO_CODICE = new SqlParameter() { ParameterName = "@TIPO_CODICE", Value = DBNull.Value, Direction = ParameterDirection.Input };
        /// <summary>
        /// Direction is Input, so nothing is read back into this object after execution, and its
        /// Value stays whatever the caller assigned.
        /// </summary>
        [PartNumber("AN1396ND")]
        [ParameterBinding("Codice del Ruolo")]
        public SqlParameter INPUT_RUOLO_CODICE = new SqlParameter() { ParameterName = "@RUOLO_CODICE", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTCOMUNIPROVINCIA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Comuni di una Provincia")]
    public class LISTCOMUNIPROVINCIA : SqlQueryBase
    {

        /// <summary>
        /// Returns a fixed string, so each read yields the same text and the property holds no
        /// state.
        /// </summary>
        public override string QueryText
                => "U0VMRUNUICANCiAgTURMX0REQl9DT01VLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX0NPTVUNCldIRVJFDQogIE1ETF9EREJfQ09NVS5JRFBST1ZJTl9VSUQgPSBASURfUFJPVklOQ0lBDQpPUkRFUiBCWQ0KICBNRExfRERCX0NPTVUuTk9NRV9fX19fVFhH";

        /// <summary>
        /// Each instance builds its own SqlParameter in the field initializer, so two query objects
        /// never share one parameter object.
        /// </summary>
        [PartNumber("AN3396ND")]
        [ParameterBinding("Id Provincia")]
        public SqlParameter INPUT_ID_PROVINCIA = new SqlParameter() { ParameterName = "@ID_PROVINCIA", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    /// <summary>
    /// Declares no SqlParameter fields, so it runs with no caller input and nothing needs to be set
    /// before execution.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTNAZIONIATTIVE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle Nazioni Attive ordinate per Nome")]
    public class LISTNAZIONIATTIVE : SqlQueryBase
    {
        /// <summary>
        /// Because no parameter fields exist, this text cannot refer to any @ placeholder that a
        /// caller could supply.
        /// </summary>
        public override string QueryText
                => "U0VMRUNUICANCiAgTURMX0REQl9OQVpJLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX05BWkkNCldIRVJFDQogIE1ETF9EREJfTkFaSS5BVFRJVk9fX19TTkcgPSAxDQpPUkRFUiBCWQ0KICBNRExfRERCX05BWkkuTk9NRV9fX19fVFhH";

    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTPROVINCE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Provincie attive di una Nazione in base al suo codice")]
    public class LISTPROVINCE : SqlQueryBase
    {

        /// <summary>
        /// This is the longest encoded text in the file; it is still a single expression-bodied
        /// property, so the whole statement lives in one literal.
        /// </summary>
        public override string QueryText
                => "U0VMRUNUICANCiAgTURMX0REQl9QUlZOLioNCkZST00gICAgICAgICANCiAgTURMX0REQl9QUlZODQpJTk5FUiBKT0lODQogIE1ETF9EREJfUkVHSSBPTiBNRExfRERCX1BSVk4uSURSRUdJT05fVUlEID0gTURMX0REQl9SRUdJLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfRERCX1NUQVQgT04gTURMX0REQl9SRUdJLklEU1RBVE9fX1VJRCA9IE1ETF9EREJfU1RBVC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0REQl9OQVpJIE9OIE1ETF9EREJfU1RBVC5JRE5BWklPTl9VSUQgPSBNRExfRERCX05BWkkuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfRERCX05BWkkuQ09ESUNFX19fVFhDID0gQENPRElDRV9OQVpJT05FDQogIEFORA0KICBNRExfRERCX05BWkkuQVRUSVZPX19fU05HID0gMQ0KICBBTkQNCiAgTURMX0REQl9TVEFULkFUVElWT19fX1NORyA9IDENCiAgQU5EDQogIE1ETF9EREJfUkVHSS5BVFRJVk9fX19TTkcgPSAxDQogIEFORA0KICBNRExfRERCX1BSVk4uQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgTURMX0REQl9QUlZOLk5PTUVfX19fX1RYRw==";

        [PartNumber("AN6396ND")]
        [ParameterBinding("Codice della Nazione")]
        public SqlParameter INPUT_CODICE_NAZIONE = new SqlParameter() { ParameterName = "@CODICE_NAZIONE", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTPROVINCEREGIONE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle Provincie di una specifica Regione")]
    public class LISTPROVINCEREGIONE : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUICANCiAgTURMX0REQl9QUlZOLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX1BSVk4NCldIRVJFDQogIE1ETF9EREJfUFJWTi5JRFJFR0lPTl9VSUQgPSBASURfUkVHSU9ORQ0KT1JERVIgQlkNCiAgTURMX0REQl9QUlZOLk5PTUVfX19fX1RYRw==";

        /// <summary>
        /// A SqlParameter can belong to only one SqlParameterCollection at a time, so the same
        /// instance cannot be attached to two commands at once.
        /// </summary>
        [PartNumber("AN8396ND")]
        [ParameterBinding("Id Regione")]
        public SqlParameter INPUT_ID_REGIONE = new SqlParameter() { ParameterName = "@ID_REGIONE", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTPROVINCESTATO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle Provincie di uno Stato")]
    public class LISTPROVINCESTATO : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUICANCiAgTURMX0REQl9QUlZOLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX1BSVk4NCklOTkVSIEpPSU4NCiAgTURMX0REQl9SRUdJIE9OIE1ETF9EREJfUkVHSS5JRF9fX19fX19SR0QgPSBNRExfRERCX1BSVk4uSURSRUdJT05fVUlEIA0KSU5ORVIgSk9JTg0KICBNRExfRERCX1NUQVQgT04gTURMX0REQl9TVEFULklEX19fX19fX1JHRCA9IE1ETF9EREJfUkVHSS5JRFNUQVRPX19VSUQNCldIRVJFDQogIE1ETF9EREJfU1RBVC5JRF9fX19fX19SR0QgPSBASURfU1RBVE8NCk9SREVSIEJZDQogIE1ETF9EREJfUFJWTi5OT01FX19fX19UWEc=";

        [PartNumber("BN0396ND")]
        [ParameterBinding("Id Stato")]
        public SqlParameter INPUT_ID_STATO = new SqlParameter() { ParameterName = "@ID_STATO", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTREGIONISTATO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione delle Regioni di uno Stato")]
    public class LISTREGIONISTATO : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUICANCiAgTURMX0REQl9SRUdJLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX1JFR0kNCldIRVJFDQogIE1ETF9EREJfUkVHSS5JRFNUQVRPX19VSUQgPSBASURfU1RBVE8NCk9SREVSIEJZDQogIE1ETF9EREJfUkVHSS5OT01FX19fX19UWEc=";

        /// <summary>
        /// Its ParameterBinding label matches the one in LISTPROVINCESTATO, while its PartNumber
        /// differs.
        /// </summary>
        [PartNumber("BN2396ND")]
        [ParameterBinding("Id Stato")]
        public SqlParameter INPUT_ID_STATO = new SqlParameter() { ParameterName = "@ID_STATO", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTSTATINAZIONE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione degli Stati di una Nazione")]
    public class LISTSTATINAZIONE : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUICANCiAgTURMX0REQl9TVEFULioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX1NUQVQNCldIRVJFDQogIE1ETF9EREJfU1RBVC5JRE5BWklPTl9VSUQgPSBASURfTkFaSU9ORQ0KT1JERVIgQlkNCiAgTURMX0REQl9TVEFULk5PTUVfX19fX1RYRw==";

        /// <summary>
        /// The field name drops the @ that ParameterName keeps; binding relies on ParameterName,
        /// not on the field name.
        /// </summary>
        [PartNumber("BN4396ND")]
        [ParameterBinding("Id Nazione")]
        public SqlParameter INPUT_ID_NAZIONE = new SqlParameter() { ParameterName = "@ID_NAZIONE", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTTIPICONTATTOBYRUOLO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Tipi di contatto in base al Ruolo")]
    public class LISTTIPICONTATTOBYRUOLO : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUDQogIE1ETF9EREJfVENPTi4qDQogIA0KRlJPTQ0KICBNRExfRERCX1RDT04NCklOTkVSIEpPSU4NCiAgTURMX0REQl9SQ09OIE9OIE1ETF9EREJfUkNPTi5JRF9fX19fX19SR0QgPSBNRExfRERCX1RDT04uSURSQ09OX19fVUlEDQpXSEVSRQ0KICBNRExfRERCX1JDT04uQ09ESUNFX19fVFhDID0gQFJVT0xPDQogIEFORA0KICBNRExfRERCX1RDT04uQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgTURMX0REQl9UQ09OLk9SRElOQUxFX0lORywNCiAgTURMX0REQl9UQ09OLk5PTUVfX19fX1RYRw==";

        [PartNumber("BN6396ND")]
        [ParameterBinding("Ruolo")]
        public SqlParameter INPUT_RUOLO = new SqlParameter() { ParameterName = "@RUOLO", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTTIPICONTATTOBYRUOLOACCOUNT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Tipo di contatto in base al codice del ruolo e ai ruoli account")]
    public class LISTTIPICONTATTOBYRUOLOACCOUNT : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUDQogIE1ETF9EREJfVENPTi4qDQogIA0KRlJPTQ0KICBNRExfRERCX1RDT04NCklOTkVSIEpPSU4NCiAgTURMX0REQl9SQ09OIE9OIE1ETF9EREJfUkNPTi5JRF9fX19fX19SR0QgPSBNRExfRERCX1RDT04uSURSQ09OX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9EREJfUlVUQyBPTiBNRExfRERCX1JVVEMuSURUQ09OX19fVUlEID0gTURMX0REQl9UQ09OLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1JVT0wgT04gTURMX0NNU19SVU9MLklEX19fX19fX1JHRCA9IE1ETF9EREJfUlVUQy5JRFJVT0xfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NNU19SVUFDIE9OIE1ETF9DTVNfUlVBQy5JRFJVT0xPX19VSUQgPSBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQ01TX1JVQUMuSURBQ0NPVU5fVUlEID0gQElEX0FDQ09VTlQNCiAgQU5EDQogIE1ETF9EREJfUkNPTi5DT0RJQ0VfX19UWEMgPSBAUlVPTE8NCiAgQU5EDQogIE1ETF9EREJfVENPTi5BVFRJVk9fX19TTkcgPSAxDQpPUkRFUiBCWQ0KICBNRExfRERCX1RDT04uT1JESU5BTEVfSU5HLA0KICBNRExfRERCX1RDT04uTk9NRV9fX19fVFhH";

        /// <summary>
        /// Declared before INPUT_RUOLO; with named parameters, SqlClient matches values by name,
        /// not by position.
        /// </summary>
        [PartNumber("BN8396ND")]
        [ParameterBinding("Id Account")]
        public SqlParameter INPUT_ID_ACCOUNT = new SqlParameter() { ParameterName = "@ID_ACCOUNT", Value = DBNull.Value, Direction = ParameterDirection.Input };
        /// <summary>
        /// Its label is the same as the one on INPUT_RUOLO in LISTTIPIINDIRIZZOBYRUOLO, but its
        /// PartNumber is distinct.
        /// </summary>
        [PartNumber("BN9396ND")]
        [ParameterBinding("Codice del Ruolo")]
        public SqlParameter INPUT_RUOLO = new SqlParameter() { ParameterName = "@RUOLO", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-LISTTIPIINDIRIZZOBYRUOLO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Tipi di Indirizzo in base al Ruolo")]
    public class LISTTIPIINDIRIZZOBYRUOLO : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUDQogIE1ETF9EREJfVElORC4qDQogIA0KRlJPTQ0KICBNRExfRERCX1RJTkQNCklOTkVSIEpPSU4NCiAgTURMX0REQl9SSU5EIE9OIE1ETF9EREJfUklORC5JRF9fX19fX19SR0QgPSBNRExfRERCX1RJTkQuSURSSU5EX19fVUlEDQpXSEVSRQ0KICBNRExfRERCX1JJTkQuQ09ESUNFX19fVFhDID0gQFJVT0xPDQogIEFORA0KICBNRExfRERCX1RJTkQuQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgTURMX0REQl9USU5ELk9SRElOQUxFX0lORywNCiAgTURMX0REQl9USU5ELk5PTUVfX19fX1RYRw==";

        /// <summary>
        /// Starts as DBNull.Value like every other field here, so a forgotten assignment shows up
        /// as a NULL comparison rather than an exception.
        /// </summary>
        [PartNumber("CN1396ND")]
        [ParameterBinding("Codice del Ruolo")]
        public SqlParameter INPUT_RUOLO = new SqlParameter() { ParameterName = "@RUOLO", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-VERIFICAOCCORRENZETIPOCONTATTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei contatti di un Record in base al Tipo")]
    public class VERIFICAOCCORRENZETIPOCONTATTO : SqlQueryBase
    {

        public override string QueryText
                => "U0VMRUNUDQogIE1ETF9EREJfQ05UVC5JRF9fX19fX19SR0QNCiAgDQpGUk9NDQogIE1ETF9EREJfQ05UVA0KSU5ORVIgSk9JTg0KICBNRExfRERCX1RDT04gT04gTURMX0REQl9UQ09OLklEX19fX19fX1JHRCA9IE1ETF9EREJfQ05UVC5JRFRDT05fX19VSUQNCldIRVJFDQogIE1ETF9EREJfVENPTi5JRF9fX19fX19SR0QgPSBASURfVElQT19DT05UQVRUTw0KICBBTkQNCiAgTURMX0REQl9DTlRULklEUkVDT1JEX1VJRCA9IEBJRF9SRUNPUkQ=";

        /// <summary>
        /// Set both this field and INPUT_ID_RECORD on the same instance before execution, since
        /// each one left at its default is sent as NULL.
        /// </summary>
        [PartNumber("CN3396ND")]
        [ParameterBinding("Id Tipo Contatto")]
        public SqlParameter INPUT_ID_TIPO_CONTATTO = new SqlParameter() { ParameterName = "@ID_TIPO_CONTATTO", Value = DBNull.Value, Direction = ParameterDirection.Input };
        [PartNumber("CN4396ND")]
        [ParameterBinding("Id Record")]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter() { ParameterName = "@ID_RECORD", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-VERIFICAOCCORRENZETIPOINDIRIZZ")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista degli indirizzi di un Record in base al Tipo")]
    public class VERIFICAOCCORRENZETIPOINDIRIZZ : SqlQueryBase
    {

        /// <summary>
        /// Like every QueryText here, this literal cannot be read as SQL directly, so any change to
        /// its placeholders has to be made in the encoded form.
        /// </summary>
        public override string QueryText
                => "U0VMRUNUDQogIE1ETF9EREJfSU5ESS5JRF9fX19fX19SR0QNCiAgDQpGUk9NDQogIE1ETF9EREJfSU5ESQ0KSU5ORVIgSk9JTg0KICBNRExfRERCX1RJTkQgT04gTURMX0REQl9USU5ELklEX19fX19fX1JHRCA9IE1ETF9EREJfSU5ESS5JRFRJTkRfX19VSUQNCldIRVJFDQogIE1ETF9EREJfVElORC5JRF9fX19fX19SR0QgPSBASURfVElQT19JTkRJUklaWk8NCiAgQU5EDQogIE1ETF9EREJfSU5ESS5JRFJFQ09SRF9VSUQgPSBASURfUkVDT1JE";

        [PartNumber("CN6396ND")]
        [ParameterBinding("Id Tipo Indirizzo")]
        public SqlParameter INPUT_ID_TIPO_INDIRIZZO = new SqlParameter() { ParameterName = "@ID_TIPO_INDIRIZZO", Value = DBNull.Value, Direction = ParameterDirection.Input };
        [PartNumber("CN7396ND")]
        [ParameterBinding("Id Record")]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter() { ParameterName = "@ID_RECORD", Value = DBNull.Value, Direction = ParameterDirection.Input };
    }
}
