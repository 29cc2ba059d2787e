/*
 * Maps a row of MDL_SUP_SUME that links a market (IDMERCAT_UID, parent MERC) to a support plan
 * (IDPIASUP_UID, parent SUPP), with terms and a name. Before deletion it refuses to go on while
 * any PACK, ATME or BEME row refers to the same market, checking them in that order inside the
 * caller's transaction. UIGetListaMercati builds key/label pairs for a market picker from the
 * plan's custom-table query and makes sure the stored market appears even when the query omits it.
 * Both methods report failures through the out ErrorMessage and a false return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Classes;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-SUME")]
    [TableBinding(@"MDL_SUP_SUME", false, true, false)]
    public class SUME : BoundEntity
    {
        [FieldBinding(@"IDMERCAT_UID", null, false, true, "Id Mercato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MERC))]
        [PartNumber("HN9366YD")]
        public string IDMERCAT_UID;
        
        [FieldBinding(@"IDPIASUP_UID", null, false, false, "Id Piano di Supporto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SUPP))]
        [PartNumber("IN0366YD")]
        public string IDPIASUP_UID;
        
        [FieldBinding(@"TERMINI__TXX", null, true, true, "Termini")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("YN9366DD")]
        public string TERMINI_TXX;
        
        [FieldBinding(@"NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("YN7366DD")]
        public string NOME_TXG;
        
        /// <summary>
        /// Read failures are rethrown as ErrorMessageException only so the catch below turns them
        /// into theErrorMessage and false, while the refusals return false directly with their own
        /// message. The lookup is by market, not by this record, so a PACK, ATME or BEME row on the
        /// same market blocks deletion of this link; only when all three are empty does
        /// base.OnBeforeDelete decide.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                MERC aMERC = new MERC();
                aMERC.ID_RGD = IDMERCAT_UID;
                // aMERC is used afterwards only as the parent key, but the read must still
                // succeed; if it fails, deletion stops with the read's error.
                if (!aMERC.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                DataTable aDTPACK = new DataTable();
                PACK aPACK = new PACK();
                if (!aPACK.Read(new BoundEntity.ParentReference(aMERC, @"IDMERCAT_UID"), aDTPACK, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                // The first non-empty table wins: if both PACK and ATME rows exist, only the
                // Package message is reported.
                if (aDTPACK.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Il Mercato selezionato non può essere cancellato perché è utilizzato da uno o più Package del Piano di Supporto");
                    return false;
                }

                DataTable aDTATME = new DataTable();
                ATME aATME = new ATME();
                if (!aATME.Read(new BoundEntity.ParentReference(aMERC, @"IDMERCAT_UID"), aDTATME, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                if (aDTATME.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Il Mercato selezionato non può essere cancellato perché è utilizzato da una o più Attività del Piano di Supporto");
                    return false;
                }

                DataTable aDTBEME = new DataTable();
                BEME aBEME = new BEME();
                if (!aBEME.Read(new BoundEntity.ParentReference(aMERC, @"IDMERCAT_UID"), aDTBEME, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                if (aDTBEME.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Il Mercato selezionato non può essere cancellato perché è utilizzato da uno o più Benefit del Piano di Supporto");
                    return false;
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception theEX)
            {
                theErrorMessage = new ErrorMessage(theEX);
                return false;
            }
        }

        /// <summary>
        /// theDefaultValue is never set to anything but null, and with IDPIASUP_UID null the method
        /// returns true with an empty list.
        /// </summary>
        public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMercati = new List<KeyValuePair<object, string>>();

                SUPP aSUPP = null;
                if (this.IDPIASUP_UID != null)
                {
                    aSUPP = new SUPP();
                    aSUPP.ID_RGD = this.IDPIASUP_UID;
                    if (!aSUPP.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                if (aSUPP != null)
                {
                    DataTable aDataTable = new DataTable();
                    List<SqlParameter> aSQLParams = new List<SqlParameter>();
                    aSQLParams.Add(new SqlParameter(@"@ID_PIANO_SUPPORTO", aSUPP.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable(@"SUP_LISTMERCATIPIANOSUPPORTOAGG", aSQLParams, out aDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    bool aIsPresente = false;
                    foreach (DataRow aDataRow in aDataTable.Rows)
                    {
                        MERC aMERC = new MERC();
                        aMERC.LoadFromDataRow(aDataRow);
                        theListaMercati.Add(new KeyValuePair<object, string>(aMERC.ID_RGD, aMERC.NOME_TXG));

                        // The match ignores case through ToLower on both sides, so a stored id
                        // differing only in letter case still counts as present.
                        if (this.IDMERCAT_UID != null && (this.IDMERCAT_UID.ToLower() == aMERC.ID_RGD.ToLower())) aIsPresente = true;
                    }

                    // Appends the stored market after the query rows when the query did not return
                    // it, so the current value still has a label; for example rows A and B with
                    // stored C give A, B, C, while stored B gives just A, B.
                    if (this.IDMERCAT_UID != null && aIsPresente == false)
                    {
                        MERC aMERC = new MERC();
                        aMERC.ID_RGD = this.IDMERCAT_UID;
                        if (!aMERC.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        theListaMercati.Add(new KeyValuePair<object, string>(aMERC.ID_RGD, aMERC.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception theEX)
            {
                theErrorMessage = new ErrorMessage(theEX);
                theListaMercati = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
