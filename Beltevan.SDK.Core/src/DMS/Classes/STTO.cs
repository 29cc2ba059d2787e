/*
 * Defines the STTO record bound to SYS_DMS_STTO, holding NOME_TXG and a SISTEMA_SNG flag; the STDC
 * and STTR lists read it to label STCL choices, adding " (di sistema)" when the flag is set.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.Logger.Core;

namespace Beltevan.SDK.Core.Modules.DMS.Classes {
  [TableBinding("SYS_DMS_STTO", false, true, false)]
  [ModelNumber("MSTSYS-PRJ-ERP-DMS-STTO")]
  public class STTO : BoundEntity {
    [FieldBinding("SISTEMA__SNG", null, false, false, "Stato di Sistema")]
    [FieldRuleBoolean("SNG", false)]
    [PartNumber("ZN5366JD")]
    public Boolean SISTEMA_SNG;

    [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
    [FieldRuleDate("DTR", true)]
    [PartNumber("ZN3366JD")]
    public DateTime? REGDATA_DTR;

    [FieldBinding("NOME_____TXG", null, false, true, "Nome")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("ZN4366JD")]
    public String NOME_TXG;
	}
}
