/*
 * Maps one row of MDL_AGE_TPPP onto two fields: a required calendar link and a name. GetListaTipi
 * reads through a separate TPPP instance and copies each returned row into its own TPPP object.
 * Errors are reported through the false return value and an ErrorMessage, not thrown to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Classes {
    [TableBinding("MDL_AGE_TPPP")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-TPPP")]
    public class TPPP : BoundEntity {

        [FieldBinding("IDCALEND_UID", null, false, false, "Id Calendario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof (CALE))]
        [PartNumber("TN0366YD")]    
        public String IDCALEND_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("QN9366YD")]
        public String NOME_TXG;

        /// <summary>
        /// On success this returns true with a list that may be empty. On any exception it returns
        /// false with theTPPPList null and the error wrapped in a new ErrorMessage.
        /// </summary>
        public Boolean GetListaTipi(out List<TPPP> theTPPPList, out ErrorMessage theErrorMessage) {
            try {
                TPPP aTPPPRecord = new TPPP();
                DataTable aTPPPDatatable = new DataTable();
                // The parent reference holds two nulls. A failed read is rethrown so that the
                // catch block builds the returned error.
                if (!aTPPPRecord.Read(new ParentReference(null, null), aTPPPDatatable, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theTPPPList = new List<TPPP>();
                foreach(DataRow aDataRow in aTPPPDatatable.Rows) {
                    // Each row gets its own instance, so every entry in the list is independent.
                    aTPPPRecord = new TPPP();
                    aTPPPRecord.LoadFromDataRow(aDataRow);
                    theTPPPList.Add(aTPPPRecord);
                }
                return true;
            } catch (Exception anException) {
                theErrorMessage = new ErrorMessage(anException);
                theTPPPList = null;
                return false;
            }
        }
    }
}
