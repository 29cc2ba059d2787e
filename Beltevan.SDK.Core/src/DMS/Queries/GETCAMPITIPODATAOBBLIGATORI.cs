/*
 * A query object built on SqlQueryBase. Its QueryText returns a single constant literal, and its
 * one public input parameter, INPUT_ID_CLASSE_DOCUM, is bound as @ID_CLASSE_DOCUM and begins at
 * DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETCAMPITIPODATAOBBLIGATORI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dei campi di tipo data obbligatori")]
    public class GETCAMPITIPODATAOBBLIGATORI : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfQ01QTy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBTWVNfRE1TX0NNUE8NCklOTkVSIEpPSU4NCiAgU1lTX0RNU19UQ01QIE9OIFNZU19ETVNfVENNUC5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0NNUE8uSURUSVBDQU1fVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0NNUE8uSURDTEFET0NfVUlEID0gQElEX0NMQVNTRV9ET0NVTQ0KICBBTkQNCiAgKFNZU19ETVNfQ01QTy5DQVJESU5BTF9UWEMgPSAnMTEnDQogIE9SDQogIFNZU19ETVNfQ01QTy5DQVJESU5BTF9UWEMgPSAnMU4nKQ0KICBBTkQNCiAgU1lTX0RNU19DTVBPLkRBVEFOT1dfX1NORyA9IDENCiAgQU5EDQogIFNZU19ETVNfVENNUC5DT0RJQ0VfX19JTkcgPSA1"; }
        }

        [PartNumber("FN7396ND")]
        [ParameterBinding("Id classe documentale")]
        public SqlParameter INPUT_ID_CLASSE_DOCUM  = new SqlParameter("@ID_CLASSE_DOCUM", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public GETCAMPITIPODATAOBBLIGATORI() : base()
        {
        }
    }
}
