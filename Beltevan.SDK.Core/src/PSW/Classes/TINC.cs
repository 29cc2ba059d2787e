/*
 * Maps rows of MDL_PSW_TINC to a name field and a code field. Unlike the other entities here, it
 * overrides no hooks and declares no parent binding, so all of its behavior comes from
 * BoundEntity.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_TINC")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-TINC")]

    public class TINC : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)] 
        [PartNumber("CN3376HD")]
        public string NOME_TXG; 

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")] 
        [FieldRuleString(0,50, null, false)] 
        [PartNumber("CN2376HD")]
        public string CODICE_TXC; 

    }
}
