/*
 * Wraps a constant SQL literal and one input parameter, @ID_APPUNTAMENTO, in a SqlQueryBase
 * subclass. The getter has no branches and no state, so the only thing that changes between
 * executions is the parameter's Value. That Value begins as DBNull.Value and so yields NULL unless
 * it is set.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Beltevan.SDK.Core.Platform.Data;

	/// <summary>
	///	Seleziona tutte le Parti di tutti i Programmi presenti nell'Appuntamento
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-REPORTPARTIAPPUNTAMENTO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona tutte le Parti di tutti i Programmi presenti nell'Appuntamento")]
	public class REPORTPARTIAPPUNTAMENTO : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        #region Database Return Public Structure

        #endregion

        #region Implementation of QueryBase

        public override string QueryText
        {
		    get
		    {
                // Whitespace and ordering inside the literal are part of the fixed text. No
                // instance can supply different text, so editing it changes the result for every
                // caller of this class.
                return @"U0VMRUNUICANCiAgTURMX0FHRV9QUlBBLklEX19fX19fX1JHRCAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgIEFTIFBBUlRFX0lELA0KICBNRExfQUdFX1BSUEEuREFUQUlOSVpfRFRDICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgQVMgUEFSVEVfREFUQUlOSVpJTywNCiAgQ09BTEVTQ0UoTURMX0FHRV9QUk9HLkNPRElDRV9fX1RYQywgTURMX0FHRV9QUk9HLlRJVE9MT19fX1RYRykgDQogICAgKyAnXycgKyBDT0FMRVNDRShNRExfQUdFX1BSUEEuQ09ESUNFX19fVFhDLCBNRExfQUdFX1BSUEEuVElUT0xPX19fVFhHKSBBUyBDQVBUSU9OX0NPTE9OTkENCg0KRlJPTQ0KICBNRExfQUdFX1BSUEENCklOTkVSIEpPSU4NCiAgTURMX0FHRV9QUk9HIE9OIE1ETF9BR0VfUFJPRy5JRF9fX19fX19SR0QgPSBNRExfQUdFX1BSUEEuSURQUk9HUl9fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9BR0VfQVBQVSBPTiBNRExfQUdFX0FQUFUuSURfX19fX19fUkdEID0gTURMX0FHRV9QUk9HLklEQVBQVU5UX1VJRA0KV0hFUkUNCiAgTURMX0FHRV9BUFBVLklEX19fX19fX1JHRCA9IEBJRF9BUFBVTlRBTUVOVE8NCk9SREVSIEJZDQogIENBUFRJT05fQ09MT05OQSBBU0MsICANCiAgUEFSVEVfREFUQUlOSVpJTyBBU0M=";
            }
        }
        #endregion

        #region Input and Output Parameters
        /// <summary>
        /// Public and mutable: callers assign Value directly on this field. If Value is left as
        /// DBNull.Value, the command sends NULL rather than leaving the parameter out.
        /// </summary>
        [PartNumber("VN0396ID")]
        [ParameterBinding("Id Appuntamento")]
        public  SqlParameter INPUT_ID_APPUNTAMENTO = new SqlParameter("@ID_APPUNTAMENTO", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion
    }
}
