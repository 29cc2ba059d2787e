/*
 * A project record bound to table MDL_PSW_PROJ, linked by parent bindings to a USER, a PROD and a
 * MODL. Creating a project first reads its product and that product's model. It then creates a new
 * MODL and a PART with ISPHANTO_SNG set, all in the caller's transaction, and stores the new
 * model's id on the project. Deleting the project clears the product's PROJMN_UID link and removes
 * that PART and MODL. The public Get methods each run one named custom read through
 * SqlServerDriver and load every returned row into a list of entities; every method reports
 * failure as false plus an ErrorMessage instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    /// <summary>
    /// Field names drop the underscore padding of their column names; for example, field AUTHOR_TXG
    /// maps to column AUTHOR___TXG.
    /// </summary>
    [TableBinding("MDL_PSW_PROJ", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-PROJ")]
    public class PROJ: BoundEntity
    {
        [FieldBinding("IDULTRES_UID", null, true, false, "Id User Ultimo Responsabile")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(USER))]
        [PartNumber("NN4376DD")]
        public string IDULTRES_UID;

        /// <summary>
        /// OnBeforeCreate and OnAfterDelete both read the PROD with this id, and either one fails
        /// if that read fails.
        /// </summary>
        [FieldBinding("IDPRODOT_UID", null, false, false, "Id Prodotto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROD))]
        [PartNumber("SN4366WD")]
        public string IDPRODOT_UID;

        /// <summary>
        /// OnBeforeCreate sets this to the id of the MODL it creates, replacing any value given
        /// before the create; OnAfterDelete deletes the model this field points to.
        /// </summary>
        [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("XN5366WD")]
        public string IDMODNUM_UID;

        [FieldBinding("AUTHOR___TXG", null, true, true, "Autore")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("LN0366AD")]
        public string AUTHOR_TXG;

        /// <summary>
        /// OnBeforeCreate uses this as the new model's number and cuts off its last four characters
        /// for the PART's MODLNMID_TXC.
        /// </summary>
        [FieldBinding("MODELNUM_TXC", null, false, false, "Model Number")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("KN6366AD")]
        public string MODELNUM_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("KN7366AD")]
        public string NOME_TXG;

        [FieldBinding("PRODUCER_TXG", null, true, true, "Produttore")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("KN9366AD")]
        public string PRODUCER_TXG;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("RN7376HD")]
        public string TESTO_TXX;

        [FieldBinding("DATACHIU_DTC", null, true, true, "Data di chiusura")]
        [FieldRuleDate(0, 3155378112000000000L, true, false, 0L)]
        [PartNumber("FN9396HD")]
        public DateTime? DATACHIU_DTC;

        /// <summary>
        /// NOME_TXG "Alpha" and MODELNUM_TXC "X-1000" give "Alpha (M/N: X-1000)"; string
        /// concatenation turns a null field into empty text rather than throwing.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG + " (M/N: "+MODELNUM_TXC+")";

                theErrorMessage = null;
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// All steps share theSqlTransaction. A failing read or create throws
        /// ErrorMessageException, and the single catch turns it into false with a new ErrorMessage
        /// built from the exception.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROD theParent= new PROD();
                theParent.ID_RGD = IDPRODOT_UID;
                if (!theParent.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                // The product's own model is read so the PART below can record it in IDMODNUM_UID;
                // if this read fails, the create fails.
                MODL grandParent = new MODL();
                grandParent.ID_RGD = theParent.IDMODNUM_UID;
                if (!grandParent.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The new model must exist before the PART, because the PART takes this model's
                // MODLNUMB_TXC and reads its ID_RGD after Create.
                MODL myChild= new MODL();
                myChild.MODLNUMB_TXC = MODELNUM_TXC;
                myChild.NOME_TXG = NOME_TXG;
                if (myChild.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                PART theChild = new PART();
                // Drops the last four characters: "ABCD-0001" has length 9, so Remove(5) leaves
                // "ABCD-". A model number that is null or shorter than four characters throws
                // here, and the catch reports a failed create.
                theChild.MODLNMID_TXC = MODELNUM_TXC.Remove(MODELNUM_TXC.Length - 4);
                theChild.NOME_TXG = NOME_TXG;
                theChild.ISPHANTO_SNG = true;
                theChild.ISABSTRA_SNG = false;
                theChild.ISCHECKE_SNG = false;
                // REFMODID_TXC and IDMODREF_UID point the PART at the newly created model, while
                // IDMODNUM_UID points it at the product's model.
                theChild.REFMODID_TXC = myChild.MODLNUMB_TXC;
                theChild.IDMODNUM_UID = grandParent.ID_RGD;
                theChild.IDMODREF_UID = myChild.ID_RGD;
                if (theChild.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Links the project to the model just created; OnAfterDelete later reads this
                // field to find the PART rows and the model to remove.
                IDMODNUM_UID = myChild.ID_RGD;
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Works back through what OnBeforeCreate built: it clears the product's PROJMN_UID,
        /// deletes the PART rows tied to the project's model, then deletes the model itself. The
        /// steps run in that order within theSqlTransaction and stop at the first failure.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROD theParent = new PROD();
                theParent.ID_RGD = IDPRODOT_UID;
                if (!theParent.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theParent.PROJMN_UID = null;
                // An update that does not succeed is treated
                // as a failure.
                if (theParent.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Here grandParent holds the project's own IDMODNUM_UID, which after
                // OnBeforeCreate is the model created there, not the product's model.
                MODL grandParent = new MODL();
                grandParent.ID_RGD = IDMODNUM_UID;

                PART theChild = new PART();
                // nameof gives the field name IDMODREF_UID, and the reference pairs it with the
                // model, so the PART delete is scoped by that link rather than by a single PART
                // id.
                BoundEntity.ParentReference grandParentReference= new BoundEntity.ParentReference(grandParent, nameof(theChild.IDMODREF_UID));
                if (!theChild.Delete(theSqlTransaction, grandParentReference, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The model goes last, after the PART rows that reference it; this delete's result
                // and message become the method's own.
                return grandParent.Delete(theSqlTransaction, null, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        public bool GetFilesRisorse(out List<FPTR> theFiles, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> args = new List<SqlParameter>();
                args.Add(new SqlParameter("@ID_PROGETTO", ID_RGD));
                DataTable theTable;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETFILESRISORSEPROGETTO", args, out theTable,
                    out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFiles = new List<FPTR>();
                foreach (DataRow row in theTable.Rows)
                {
                    FPTR myPTR = new FPTR();
                    myPTR.LoadFromDataRow(row);
                    theFiles.Add(myPTR);
                }
               
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theFiles = default;
                return false;
            }
        }

        /// <summary>
        /// Sends no parameters, so the result does not depend on this instance's ID_RGD; each row
        /// is loaded into a new PROJ.
        /// </summary>
        public bool GetProgettiPubblici(out List<PROJ> thePROJs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> args = new List<SqlParameter>();
                DataTable theTable;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETPROGETTIPUBBLICI", args, out theTable,
                    out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                thePROJs = new List<PROJ>();
                foreach (DataRow row in theTable.Rows)
                {
                    PROJ myPROJ = new PROJ();
                    myPROJ.LoadFromDataRow(row);
                    thePROJs.Add(myPROJ);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                thePROJs = default;
                return false;
            }
        }

        public bool GetTipiKBProgetto(out List<KTIP> theKTIPs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> args = new List<SqlParameter>();
                args.Add(new SqlParameter("@ID", ID_RGD));
                DataTable theTable;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETTIPIKBPROGETTO", args, out theTable,
                    out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theKTIPs = new List<KTIP>();
                foreach (DataRow row in theTable.Rows)
                {
                    KTIP myKTIP = new KTIP();
                    myKTIP.LoadFromDataRow(row);
                    theKTIPs.Add(myKTIP);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theKTIPs = default;
                return false;
            }
        }

        public bool GetFunzioniPrincipali(out List<FUNZ> theFUNZs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> args = new List<SqlParameter>();
                args.Add(new SqlParameter("@ID", ID_RGD));
                DataTable theTable;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETFUNZIONIPRINCIPALIPROGETTO", args, out theTable,
                    out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFUNZs = new List<FUNZ>();
                foreach (DataRow row in theTable.Rows)
                {
                    FUNZ myFUNZ = new FUNZ();
                    myFUNZ.LoadFromDataRow(row);
                    theFUNZs.Add(myFUNZ);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theFUNZs = default;
                return false;
            }
        }

        public bool GetKB(string myTypeId, out List<KBAS> theKBASs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> args = new List<SqlParameter>();
                // A null myTypeId is sent as DBNull.Value, which is SQL NULL, because a
                // SqlParameter whose Value is null is not sent as NULL. The cast to object gives
                // both operands of ?? the same type.
                args.Add(new SqlParameter("@TYPEID", myTypeId??(object) DBNull.Value));
                args.Add(new SqlParameter("@ID", ID_RGD));
                DataTable theTable;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETKBPROGETTO", args, out theTable,
                    out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theKBASs = new List<KBAS>();
                foreach (DataRow row in theTable.Rows)
                {
                    KBAS myKBAS = new KBAS();
                    myKBAS.LoadFromDataRow(row);
                    theKBASs.Add(myKBAS);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theKBASs = default;
                return false;
            }
        }

        public bool GetNoteRilascio(Version theStartVersion, Version theEndVersion, out List<NRIL> theNRILs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> args = new List<SqlParameter>();
                // Each version is encoded as Major*100000000 + Minor*10000 + Build, so 2.3.15
                // becomes 200030015. When an end version is given, the start gets +1 so the range
                // begins after theStartVersion: start 2.3.15 with end 2.4.0 sends 200030016 and
                // 200040000. With theEndVersion null, both bounds equal the start's code. The
                // ordering holds only while Minor and Build stay below 10000, and a two-part
                // Version has Build -1, so 2.3 encodes as 200029999.
                args.Add(new SqlParameter("@STARTVERSION", theEndVersion!=default? theStartVersion.Major*100000000+ theStartVersion.Minor * 10000+theStartVersion.Build+1: theStartVersion.Major * 100000000 + theStartVersion.Minor * 10000 + theStartVersion.Build));
                // theStartVersion is read in both branches, so a null start throws and the method
                // returns false. The sums are Int32, which holds a Major only up to 21.
                args.Add(new SqlParameter("@ENDVERSION", theEndVersion!=default? theEndVersion.Major*100000000+ theEndVersion.Minor * 10000+theEndVersion.Build: theStartVersion.Major * 100000000 + theStartVersion.Minor * 10000 + theStartVersion.Build));
                args.Add(new SqlParameter("@ID", ID_RGD));
                DataTable theTable;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETNOTERILASCIOPROGETTO", args, out theTable,
                    out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theNRILs = new List<NRIL>();
                foreach (DataRow row in theTable.Rows)
                {
                    NRIL myNRIL = new NRIL();
                    myNRIL.LoadFromDataRow(row);
                    theNRILs.Add(myNRIL);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theNRILs = default;
                return false;
            }
        }

        public bool GetVersioniRilasciate(Version theStartVersion, Version theEndVersion, out List<VERS> theVERSs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> args = new List<SqlParameter>();
                args.Add(new SqlParameter("@ID", ID_RGD));
                DataTable theTable;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETVERSIONIRILASCIATEPROGETTO", args, out theTable,
                    out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theVERSs = new List<VERS>();
                foreach (DataRow row in theTable.Rows)
                {
                    VERS myVERS = new VERS();
                    myVERS.LoadFromDataRow(row);
                    theVERSs.Add(myVERS);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theVERSs = default;
                return false;
            }
        }
    }
}
