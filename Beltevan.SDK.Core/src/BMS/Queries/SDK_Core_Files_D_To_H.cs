/*
 * Holds eight SqlQueryBase subclasses. Each pairs a constant QueryText with zero to three public
 * input SqlParameter fields and is tagged with ModelNumber and QueryBinding attributes, plus
 * ParameterBinding and PartNumber on each parameter. No class shares state with another, because
 * every instance creates its own parameters in field initializers with Value set to DBNull.Value
 * and Direction set to Input. GETLASTBOOKNUMBER and GETLASTRESERVATIONNUMBER declare no parameters
 * and give a caller nothing to fill. The other six need each parameter's Value assigned first, or
 * SQL NULL is sent in its place.
 */
namespace Beltevan.SDK.Core.Modules.BMS.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;

	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETINDIRIZZOSEDE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona indirizzi di una determinata sede")]
    public class GETINDIRIZZOSEDE : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // Returned unchanged on every read. The only value run with it comes from
                // INPUT_ID_RECORD, so the '@ID_RECORD' name below has to match how this text names
                // its placeholder.
                return @"U0VMRUNUICANCiAgTURMX0REQl9JTkRJLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX0lOREkNCldIRVJFDQogIE1ETF9EREJfSU5ESS5JRFJFQ09SRF9VSUQgPSBASURfUkVDT1JE";
            }
        }

        #endregion

        #region PARAMETRI
       
        /// <summary>
        /// A public field rather than a property, so callers set INPUT_ID_RECORD.Value directly.
        /// For example, assigning 42 sends 42, while leaving the field untouched sends NULL.
        /// </summary>
        [ParameterBinding("Id Record")]
        [PartNumber ("HN3396KD") ]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter("@ID_RECORD", DBNull.Value) { Direction = ParameterDirection.Input };
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// The body is empty because the field initializer for INPUT_ID_RECORD has already run by
        /// the time this constructor finishes.
        /// </summary>
        public GETINDIRIZZOSEDE() { }
        #endregion
    }
    

	/// <summary>
	/// Declares no parameters and has an empty PARAMETRI region, so an instance is complete as soon
	/// as it is constructed.
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETLASTBOOKNUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'ultimo numero disponibile da assegnare al Book")]
    public class GETLASTBOOKNUMBER : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // Same getter pattern as the other classes: a fixed literal with no input values
                // to combine with it.
                return @"U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQk1TX0JPT0s=";
            }
        }

        #endregion

        #region PARAMETRI
        #endregion

        #region CONSTRUCTORS
        public GETLASTBOOKNUMBER() { }
        #endregion
    }
    

	/// <summary>
	/// Shaped like GETLASTBOOKNUMBER, parameterless and with an empty PARAMETRI region. It differs
	/// only in its ModelNumber, its QueryBinding label and its literal.
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETLASTRESERVATIONNUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'ultimo numero disponibile da assegnare alla prenotazione")]
    public class GETLASTRESERVATIONNUMBER : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // Returned as is. With no parameters there is nothing a caller can vary, so every
                // instance yields identical text.
                return @"U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQk1TX1JTUlY=";
            }
        }

        #endregion

        #region PARAMETRI
        #endregion

        #region CONSTRUCTORS
        public GETLASTRESERVATIONNUMBER() { }
        #endregion
    }
    

	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETOPZIONIDEFAULTBYRSCS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca Opzioni del Gruppo del Tipo di Servizio")]
    public class GETOPZIONIDEFAULTBYRSCS : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // Like every QueryText here, this literal is only returned, never formatted, so
                // the one input reaches the server through the parameter and never through string
                // concatenation.
                return @"U0VMRUNUDQogIE1ETF9CTVNfVFNPUC5JRF9fX19fX19SR0QgQVMgSURfT1BaSU9ORQ0KICANCkZST00NCiAgTURMX0JNU19UU09QDQpJTk5FUiBKT0lODQogIE1ETF9CTVNfVFNPRyBPTiBNRExfQk1TX1RTT0cuSURfX19fX19fUkdEID0gTURMX0JNU19UU09QLklEVFNPR19fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQk1TX1JDUk8gT04gTURMX0JNU19SQ1JPLklEVFNPR19fX1VJRCA9IE1ETF9CTVNfVFNPRy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0JNU19SQ1JTIE9OIE1ETF9CTVNfUkNSUy5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JDUk8uSURSQ1JTX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9CTVNfUlNDUyBPTiBNRExfQk1TX1JTQ1MuSURSQ1JTX19fVUlEID0gTURMX0JNU19SQ1JTLklEX19fX19fX1JHRCAgDQpXSEVSRSANCiAgTURMX0JNU19SU0NTLklEX19fX19fX1JHRCA9IEBJRF9TRVJWSVpJT19SSVNFUlZBVA0KICBBTkQNCiAgTURMX0JNU19UU09QLkRFRkFVTFRfX1NORyA9IDE=";
            }
        }

        #endregion

        #region PARAMETRI
        [ParameterBinding("Id Servizio riservato")]
        [PartNumber ("IN0396KD") ]
        public SqlParameter INPUT_ID_SERVIZIO_RISERVAT = new SqlParameter("@ID_SERVIZIO_RISERVAT", DBNull.Value) { Direction = ParameterDirection.Input };
        #endregion

        #region CONSTRUCTORS
        public GETOPZIONIDEFAULTBYRSCS() { }
        #endregion
    }
    
    
	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETQUANTITADARISERVAREBYBOOK")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca le Quantità da riservare in lista servizi richiesi di BOOK")]
    public class GETQUANTITADARISERVAREBYBOOK : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // This is the longest literal in the group, yet it is handled like the rest:
                // returned unchanged, with values supplied only through the two parameters
                // declared below.
                return @"U0VMRUNUICANCiAgIE1ETF9CTVNfQk9PSy5JRF9fX19fX19SR0QsDQogICBTVU0oQ09BTEVTQ0UoTURMX0JNU19CT1RTLlFVQU5USVRBX0lORywgMCkpICBBUyBTRVJWSVpJT19SSUNISUVTVE9fUVVBTlRJVEEsDQogICBTVU0oQ09BTEVTQ0UoU1VCMi5RVUFOVElUQV9SSVNFUlZBVEUsIDApKSAgICBBUyBRVUFOVElUQV9SSVNFUlZBVEUsDQogICBTVU0oQ09BTEVTQ0UoTURMX0JNU19CT1RTLlFVQU5USVRBX0lORywgMCkpDQogICAgLSBTVU0oQ09BTEVTQ0UoU1VCMi5RVUFOVElUQV9SSVNFUlZBVEUsIDApKSBBUyBRVUFOVElUQV9EQV9SSVNFUlZBUkUNCiAgIA0KIEZST00NCiAgIE1ETF9CTVNfRklUUw0KIElOTkVSIEpPSU4NCiAgIE1ETF9CTVNfVFNFUiBPTiBNRExfQk1TX1RTRVIuSURfX19fX19fUkdEID0gTURMX0JNU19GSVRTLklEVFNFUl9fX1VJRAkgICANCiBJTk5FUiBKT0lODQogICBNRExfQk1TX0ZJTkEgT04gTURMX0JNU19GSVRTLklERklOQV9fX1VJRCA9IE1ETF9CTVNfRklOQS5JRF9fX19fX19SR0QNCiBJTk5FUiBKT0lODQogICBNRExfQk1TX0JPT0sgT04gTURMX0JNU19CT09LLklERklOQV9fX1VJRCA9IE1ETF9CTVNfRklOQS5JRF9fX19fX19SR0QgICANCiBJTk5FUiBKT0lODQogICBNRExfQk1TX0JPVFMgT04gTURMX0JNU19CT1RTLklERklUU19fX1VJRCA9IE1ETF9CTVNfRklUUy5JRF9fX19fX19SR0QNCiAgICAgICAgICAgICAgIEFORCBNRExfQk1TX0JPVFMuSURCT09LX19fVUlEID0gTURMX0JNU19CT09LLklEX19fX19fX1JHRA0KIExFRlQgT1VURVIgSk9JTg0KICAgLS0gUVVBTlRJVEEgUklTRVJWQVRFDQogICAoDQogICAgIFNFTEVDVA0KICAgICAgIE1ETF9CTVNfUlNSVi5JREJPT0tfX19VSUQgICAgICAgICAgICAgICAgICAgQVMgSURfQk9PSywNCiAgICAgICBNRExfQk1TX1RTRVIuSURfX19fX19fUkdEICAgICAgICAgICAgICAgICAgIEFTIElEX1RTRVIsDQogICAgICAgU1VNKENPQUxFU0NFKE1ETF9CTVNfUlNDUy5RVUFOVElUQV9JTkcsIDApKSBBUyBRVUFOVElUQV9SSVNFUlZBVEUNCiAgICAgICANCiAgICAgRlJPTQ0KICAgICAgIE1ETF9CTVNfUlNSVg0KICAgICBJTk5FUiBKT0lODQogICAgICAgTURMX0JNU19CT09LIE9OIE1ETF9CTVNfQk9PSy5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JTUlYuSURCT09LX19fVUlECSAgICAgICANCiAgICAgSU5ORVIgSk9JTg0KICAgICAgIE1ETF9CTVNfUlNDUyBPTiBNRExfQk1TX1JTQ1MuSURSU1JWX19fVUlEID0gTURMX0JNU19SU1JWLklEX19fX19fX1JHRA0KICAgICBJTk5FUiBKT0lODQogICAgICAgTURMX0JNU19SQ1JTIE9OIE1ETF9CTVNfUkNSUy5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JTQ1MuSURSQ1JTX19fVUlEDQogICAgIElOTkVSIEpPSU4NCiAgICAgICBNRExfQk1TX1JTRVIgT04gTURMX0JNU19SU0VSLklEX19fX19fX1JHRCA9IE1ETF9CTVNfUkNSUy5JRFJTRVJfX19VSUQJDQogICAgIElOTkVSIEpPSU4NCiAgICAgICBNRExfQk1TX1RTRVIgT04gTURMX0JNU19UU0VSLklEX19fX19fX1JHRCA9IE1ETF9CTVNfUlNFUi5JRFRTRVJfX19VSUQJICAgICAgICAgICAgICAJICAgICAgIA0KICAgICBHUk9VUCBCWQ0KICAgICAgIE1ETF9CTVNfUlNSVi5JREJPT0tfX19VSUQsDQogICAgICAgTURMX0JNU19UU0VSLklEX19fX19fX1JHRA0KICAgKVNVQjIgT04gTURMX0JNU19CT09LLklEX19fX19fX1JHRCA9IFNVQjIuSURfQk9PSw0KICAgICAgICBBTkQgTURMX0JNU19UU0VSLklEX19fX19fX1JHRCA9IFNVQjIuSURfVFNFUg0KIFdIRVJFDQogICBNRExfQk1TX0JPT0suSURfX19fX19fUkdEID0gQElEX0JPT0sNCiAgIEFORA0KICAgTURMX0JNU19UU0VSLklEX19fX19fX1JHRCA9IEBJRF9USVBPX1NFUlZJWklPDQogR1JPVVAgQlkNCiAgIE1ETF9CTVNfQk9PSy5JRF9fX19fX19SR0Q=";
            }
        }

        #endregion

        #region PARAMETRI
        [ParameterBinding("Id Book")]
        [PartNumber ("IN2396KD") ]
        public SqlParameter INPUT_ID_BOOK = new SqlParameter("@ID_BOOK", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Declared after INPUT_ID_BOOK. SqlClient matches these by name rather than by position,
        /// so the order of the fields does not decide which value fills which placeholder.
        /// </summary>
        [ParameterBinding("Id Tipo Servizio")]
        [PartNumber ("IN3396KD") ]
        public SqlParameter INPUT_ID_TIPO_SERVIZIO = new SqlParameter("@ID_TIPO_SERVIZIO", DBNull.Value) { Direction = ParameterDirection.Input };
        #endregion

        #region CONSTRUCTORS
        public GETQUANTITADARISERVAREBYBOOK() { }
        #endregion
    }
    
	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETSERVIZIDISPONCONFIGURBYRSCE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i servizi disponibili per la configurazione in base alla Reservation")]
    public class GETSERVIZIDISPONCONFIGURBYRSCE : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // Fixed text, returned on every read. All three parameters below must keep the '@'
                // names this literal is run with.
                return @"U0VMRUNUDQogIE1ETF9CTVNfUkNSUy5JRF9fX19fX19SR0QgQVMgSURfUkNSUw0KICANCkZST00NCiAgTURMX0JNU19SQ1JTDQpJTk5FUiBKT0lOICANCiAgTURMX0JNU19SU0VSIE9OIE1ETF9CTVNfUlNFUi5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JDUlMuSURSU0VSX19fVUlEDQpJTk5FUiBKT0lOICANCiAgTURMX0JNU19SQ05GIE9OIE1ETF9CTVNfUkNORi5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JDUlMuSURSQ05GX19fVUlEDQpJTk5FUiBKT0lOICANCiAgTURMX0JNU19ST09NIE9OIE1ETF9CTVNfUk9PTS5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JDTkYuSURST09NX19fVUlEDQogICAgICAgICAgICAgIEFORCBNRExfQk1TX1JPT00uSURfX19fX19fUkdEID0gTURMX0JNU19SU0VSLklEUk9PTV9fX1VJRA0KTEVGVCBPVVRFUiBKT0lOICANCiAgTURMX0JNU19SU1JFIE9OIE1ETF9CTVNfUlNSRS5JRFJTRVJfX19VSUQgPSBNRExfQk1TX1JTRVIuSURfX19fX19fUkdEDQpMRUZUIE9VVEVSIEpPSU4gIA0KICBNRExfQk1TX1JFUlMgT04gTURMX0JNU19SRVJTLklEUlNFUl9fX1VJRCA9IE1ETF9CTVNfUlNFUi5JRF9fX19fX19SR0QgDQpMRUZUIE9VVEVSIEpPSU4gIA0KICBNRExfQk1TX1JFUVAgT04gTURMX0JNU19SRVFQLklEX19fX19fX1JHRCA9IE1ETF9CTVNfUlNSRS5JRFJFUVBfX19VSUQNCiAgICAgICAgICAgICAgIE9SIE1ETF9CTVNfUkVRUC5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JFUlMuSURSRVFQX19fVUlEDQpXSEVSRQ0KICBNRExfQk1TX1JDTkYuSURfX19fX19fUkdEID0gQElEX0NPTkZJR1VSQVpJT05FDQogIEFORCAgDQogIE1ETF9CTVNfUkVRUC5JRF9fX19fX19SR0QgPSBASURfQVBQQVJFQ0NIX1NBTEENCiAgQU5EDQogIE1ETF9CTVNfUkNSUy5JRF9fX19fX19SR0QgTk9UIElOICgNCiAgICBTRUxFQ1QNCiAgICAgIE1ETF9CTVNfUlNDUy5JRFJDUlNfX19VSUQNCiAgICBGUk9NDQogICAgICBNRExfQk1TX1JTQ1MNCiAgICBXSEVSRQ0KICAgICAgTURMX0JNU19SU0NTLklEUlNSVl9fX1VJRCA9IEBJRF9SRVNFUlZBVElPTg0KICAp";
            }
        }

        #endregion

        #region PARAMETRI
        /// <summary>
        /// Same name as the field on GETAPPARECCHIATDISPCONFBYRSCS but a different PartNumber
        /// string. The two are unrelated objects and must each be set on their own instance.
        /// </summary>
        [ParameterBinding("Id Configurazione")]
        [PartNumber ("IN5396KD") ]
        public SqlParameter INPUT_ID_CONFIGURAZIONE = new SqlParameter("@ID_CONFIGURAZIONE", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Id Apparecchiatura Sala")]
        [PartNumber ("IN6396KD") ]
        public SqlParameter INPUT_ID_APPARECCH_SALA = new SqlParameter("@ID_APPARECCH_SALA", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Starts at DBNull.Value like the other two. A caller that sets only the configuration and
        /// the apparecch values still sends NULL here.
        /// </summary>
        [ParameterBinding("Id Reservation")]
        [PartNumber ("IN7396KD") ]
        public SqlParameter INPUT_ID_RESERVATION = new SqlParameter("@ID_RESERVATION", DBNull.Value) { Direction = ParameterDirection.Input };
        #endregion

        #region CONSTRUCTORS
        public GETSERVIZIDISPONCONFIGURBYRSCE() { }
        #endregion
    }
    
	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETVINCOLIDUPLICATI_RSRE_RERS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica che non possono esistere due vincoli identici per la stessa Configurazione")]
    public class GETVINCOLIDUPLICATI_RSRE_RERS : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // Returned as is. Because the getter adds nothing, the three inputs are the only
                // way to vary what this query runs with.
                return @"U0VMRUNUDQogIE1ETF9CTVNfUkVSUy5JRF9fX19fX19SR0QgQVMgSURfUkVSUywNCiAgTURMX0JNU19SU1JFLklEX19fX19fX1JHRCBBUyBJRF9SU1JFDQogIA0KRlJPTQ0KICBNRExfQk1TX1JPT00NCklOTkVSIEpPSU4NCiAgTURMX0JNU19SRVFQIE9OIE1ETF9CTVNfUkVRUC5JRFJPT01fX19VSUQgPSBNRExfQk1TX1JPT00uSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9CTVNfUlNFUiBPTiBNRExfQk1TX1JTRVIuSURST09NX19fVUlEID0gTURMX0JNU19ST09NLklEX19fX19fX1JHRA0KTEVGVCBPVVRFUiBKT0lODQogIE1ETF9CTVNfUkVSUyBPTiBNRExfQk1TX1JFUVAuSURfX19fX19fUkdEID0gTURMX0JNU19SRVJTLklEUkVRUF9fX1VJRA0KICAgICAgICAgICAgICBBTkQgTURMX0JNU19SU0VSLklEX19fX19fX1JHRCA9IE1ETF9CTVNfUkVSUy5JRFJTRVJfX19VSUQgICAgICAgICAgICAgICAgDQpMRUZUIE9VVEVSIEpPSU4NCiAgTURMX0JNU19SU1JFIE9OIE1ETF9CTVNfUkVRUC5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JTUkUuSURSRVFQX19fVUlEDQogICAgICAgICAgICAgIEFORCBNRExfQk1TX1JTRVIuSURfX19fX19fUkdEID0gTURMX0JNU19SU1JFLklEUlNFUl9fX1VJRCAgICAgICAgICAgICAgICANCldIRVJFDQogIE1ETF9CTVNfUk9PTS5JRF9fX19fX19SR0QgPSBASURfU0FMQQ0KICBBTkQNCiAgTURMX0JNU19SRVFQLklEX19fX19fX1JHRCA9IEBJRF9BUFBBUkVDQ0hJQVRVUkENCiAgQU5EDQogIE1ETF9CTVNfUlNFUi5JRF9fX19fX19SR0QgPSBASURfU0VSVklaSU8=";
            }
        }

        #endregion

        #region PARAMETRI
        /// <summary>
        /// Each of the three parameters here is independent, so leaving any one unset sends NULL
        /// for that name only.
        /// </summary>
        [ParameterBinding("Id Sala")]
        [PartNumber ("IN9396KD") ]
        public SqlParameter INPUT_ID_SALA = new SqlParameter("@ID_SALA", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Id Apparecchiatura")]
        [PartNumber ("JN0396KD") ]
        public SqlParameter INPUT_ID_APPARECCHIATURA = new SqlParameter("@ID_APPARECCHIATURA", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Id Servizio")]
        [PartNumber ("JN1396KD") ]
        public SqlParameter INPUT_ID_SERVIZIO = new SqlParameter("@ID_SERVIZIO", DBNull.Value) { Direction = ParameterDirection.Input };
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// An empty constructor. Field initializers give each new instance fresh parameters, so
        /// reusing one instance keeps whatever Values were set on it before.
        /// </summary>
        public GETVINCOLIDUPLICATI_RSRE_RERS() { }
        #endregion
    }
    

	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-LISTCONFIGURAZIONIBLOCCABILI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Configurazioni bloccabili")]
    public class LISTCONFIGURAZIONIBLOCCABILI : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // Fixed text with no formatting. @ID_CONFIG_BLOCCANTE and @ID_SEDE are the only
                // values supplied alongside it.
                return @"U0VMRUNUICANCiAgTURMX0JNU19SQ05GLklEX19fX19fX1JHRCBBUyBJRF9DT05GSUdVUkFaSU9ORSwNCiAgTURMX0JNU19SQ05GLk5PTUVfX19fX1RYRyArICcgKFNlZGU6ICcgKyBNRExfQk1TX1NFREUuTk9NRV9fX19fVFhHICsgJyAtIFNhbGE6ICcgKyBNRExfQk1TX1JPT00uTk9NRV9fX19fVFhHICsgJyknIEFTIENBUFRJT04NCg0KRlJPTSAgICAgICAgIA0KICBNRExfQk1TX1JDTkYNCklOTkVSIEpPSU4gICAgICAgDQogIE1ETF9CTVNfUk9PTSBPTiBNRExfQk1TX1JPT00uSURfX19fX19fUkdEID0gTURMX0JNU19SQ05GLklEUk9PTV9fX1VJRA0KSU5ORVIgSk9JTiAgICAgICANCiAgTURMX0JNU19TRURFIE9OIE1ETF9CTVNfU0VERS5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JPT00uSURTRURFX19fVUlEDQpXSEVSRQ0KICBNRExfQk1TX1JDTkYuSURfX19fX19fUkdEIDw+IEBJRF9DT05GSUdfQkxPQ0NBTlRFDQogIEFORA0KICBNRExfQk1TX1NFREUuSURfX19fX19fUkdEID0gQElEX1NFREUNCiAgQU5EDQogIE1ETF9CTVNfUkNORi5JRF9fX19fX19SR0QgTk9UIElOICgNCiAgICBTRUxFQ1QNCiAgICAgIE1ETF9CTVNfUkNOSS5JRFJDTkZCVF9VSUQNCiAgICBGUk9NDQogICAgICBNRExfQk1TX1JDTkkNCiAgICBXSEVSRQ0KICAgICAgTURMX0JNU19SQ05JLklEUkNORkJMX1VJRCA9IEBJRF9DT05GSUdfQkxPQ0NBTlRFDQogICkNCk9SREVSIEJZDQogIE1ETF9CTVNfUkNORi5OT01FX19fX19UWEc=";
            }
        }

        #endregion

        #region PARAMETRI
        /// <summary>
        /// A public mutable field. A caller can change Value between runs on the same instance, and
        /// the next run sends the new value.
        /// </summary>
        [ParameterBinding("Id Configurazione bloccante")]
        [PartNumber ("JN3396KD") ]
        public SqlParameter INPUT_ID_CONFIG_BLOCCANTE = new SqlParameter("@ID_CONFIG_BLOCCANTE", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Id Sede")]
        [PartNumber ("JN4396KD") ]
        public SqlParameter INPUT_ID_SEDE = new SqlParameter("@ID_SEDE", DBNull.Value) { Direction = ParameterDirection.Input };
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// The body is empty, like every constructor in this group. By the time it returns, both
        /// parameter fields already hold DBNull.Value with Direction set to Input.
        /// </summary>
        public LISTCONFIGURAZIONIBLOCCABILI() { }
        #endregion
    }
}
