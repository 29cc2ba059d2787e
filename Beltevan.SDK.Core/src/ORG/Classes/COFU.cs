/*
 * Maps table MDL_ORG_COFU to an entity that links a COMM parent and a FUNZ parent by UID and holds
 * two Int64 thresholds. Both UID fields carry the unique-constraint tag PN6396ED, declared at
 * class level. Validate checks the thresholds first and calls the base BoundEntity validation only
 * when they pass.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DDB.Classes;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [TableBinding("MDL_ORG_COFU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-COFU")]
    [UniqueConstraint("PN6396ED", "Vincolo univoco tra Commissione e Funzione")]
    public class COFU : BoundEntity
    {
        
        [FieldBinding("IDCOMM___UID", null, false, false, "Id Commissione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(COMM))]
        [FieldUniqueConstraint("PN6396ED")]
        [PartNumber("PN2396ED")]
        public string IDCOMM_UID;
        [FieldBinding("IDFUNZ___UID", null, false, true, "Id Funzione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FUNZ))]
        [FieldUniqueConstraint("PN6396ED")]
        [PartNumber("PN3396ED")]
        public string IDFUNZ_UID;
        [FieldBinding("RAPPRLIM_ING", null, true, true, "Soglia Limite per rappresentanza Azienda")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN4396ED")]
        public Int64 RAPPRLIM_ING;
        [FieldBinding("RAPPRWAR_ING", null, true, true, "Soglia Warning per rappresentanza Azienda")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN5396ED")]
        public Int64 RAPPRWAR_ING;

        /// <summary>
        /// Returns false with a message on the first broken threshold rule. Otherwise it returns
        /// the base result. Any exception becomes an ErrorMessage and false, so callers always get
        /// a result rather than a throw.
        /// </summary>
        public override bool Validate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
		      try
		      {
                // Fails only when both thresholds are zero. A single zero passes this check.
                if (this.RAPPRWAR_ING == 0 && this.RAPPRLIM_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Soglia di Warning e la Soglia Limite per la Funzione non possono essere uguali a zero.");
                    return false;
                }
                else
                if (this.RAPPRWAR_ING != 0 && this.RAPPRLIM_ING != 0 && this.RAPPRWAR_ING >= this.RAPPRLIM_ING)
                {
                    // Ordering is checked only when both thresholds are non-zero. Warning 50 with
                    // limit 100 passes, while 100 with 100 or 120 with 100 fails. Pairs such as 0
                    // and 100, or 50 and 0, skip this check.
                    theErrorMessage = new ErrorMessage("Attenzione! La Soglia di Warning non può essere uguale o superare la Soglia Limite per la Funzione.");
                    return false;
                }
			      // The base checks run only after both local rules have passed.
			      return base.Validate(theSqlTransaction, out theErrorMessage);
		      }
		      catch (Exception theEx)
		      {
			      theErrorMessage = new ErrorMessage(theEx);
			      return false;
		      }
        }
    }
}
