/*
 * Declares a SEG query type that takes no parameters. It derives from SqlQueryBase and supplies
 * only QueryText. The ModelNumber and QueryBinding attributes on the class identify it.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETREGISTROEMERGENZAATTIVO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica dell'esistenza di un Registro di Emergenza")]
    public class GETREGISTROEMERGENZAATTIVO : SqlQueryBase
    {
        #region Constructors
        #endregion

        #region Properties

        #endregion

        #region Methods
        #endregion

        #region Query Body
        public override string QueryText
        {
            get
            {
                // The text is a fixed encoded constant, not readable SQL, and each read returns
                // the same string. The class declares no SqlParameter fields, so nothing has to be
                // set on an instance before its text is used.
                return "U0VMRUNUDQogIE1ETF9TRUdfUkVNRy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfU0VHX1JFTUcNCldIRVJFDQogIE1ETF9TRUdfUkVNRy5EVEZJTlJJQ19EVEMgSVMgTlVMTA==";
            }
        }
        #endregion
    }
}
