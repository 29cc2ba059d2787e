/*
 * Defines the task-type record bound to MDL_PSW_TATP, holding a code and a name; TASK refers to it
 * through IDTATP_UID.
 */
namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    using Beltevan.SDK.Core.Platform.Data;
    
    /// <summary>
    /// Only the table name is given, so the other binding options take the attribute's defaults,
    /// and no BoundEntity hooks are overridden.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.TableBinding("MDL_PSW_TATP")]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-PSW-TATP")]
    public class TATP : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        #region FIELDS
        
		/// <summary>
        /// Codice
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CODICE___TXG", null, true, true, "Codice")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("AN7376DD")]
		public string CODICE_TXG;
        
		/// <summary>
        /// Nome
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", true, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("AN6376DD")]
		public string NOME_TXG;

        #endregion

    }
}
