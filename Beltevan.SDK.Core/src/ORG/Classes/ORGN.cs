/*
 * Maps one row of MDL_ORG_ORGN, whose IDCLAORG_UID can point at another ORGN row. Updates go
 * straight to the base hook. Deletion is refused while any COMM row references this row through
 * IDORGANO_UID, and the refusal message names each such COMM row. Both hooks turn any exception
 * into an ErrorMessage and a false result.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.MSG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ORG.Classes {
	[TableBinding("MDL_ORG_ORGN")]
  [ModelNumber("MSTMDL-PRJ-ERP-ORG-ORGN")]
  public class ORGN : BoundEntity {
		///<summary>
    ///Id Informativa Privacy
    ///</summary> 
    [FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(Beltevan.SDK.Core.Modules.PRI.Classes.INFO))]
    [PartNumber("TN1376FD")]
    public string IDINFO_UID;
		///<summary>
    ///Id Classe Organo Padre
    ///</summary> 
    [FieldBinding("IDCLAORG_UID", null, true, true, "Id Classe Organo Padre")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(Beltevan.SDK.Core.Modules.ORG.Classes.ORGN))]
    [PartNumber("ZN3366PD")]
    public string IDCLAORG_UID;
		///<summary>
    ///Nome
    ///</summary> 
    [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("GN6366OD")]
    public string NOME_TXG;
		///<summary>
    ///Forma Plurale del Nome
    ///</summary> 
    [FieldBinding("PLURNOME_TXG", null, true, true, "Forma Plurale del Nome")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("GN8366OD")]
    public string PLURNOME_TXG;
		///<summary>
    ///Pubblico
    ///</summary> 
    [FieldBinding("PUBBLICO_SNG", null, true, true, "Pubblico")]
    [FieldRuleBoolean("SNG",false)]
    [PartNumber("ZN2366PD")]
    public bool PUBBLICO_SNG;
		///<summary>
    ///Codice
    ///</summary> 
    [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
    [FieldRuleString("TXG", false, null)]
    [PartNumber("IN2396PD")]
    public string CODICE_TXG;
		/// <summary>
		/// Adds no checks of its own. It only wraps the base hook, so an exception there becomes an
		/// ErrorMessage instead of escaping.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {
        return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
      }
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// Reads every COMM row linked to this one through IDORGANO_UID inside the caller's
		/// transaction. A failed read is rethrown to the catch below and returned as an
		/// ErrorMessage.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {
			try {
		    COMM _Commissioni = new COMM();
        System.Data.DataTable _tblCommissioni = new System.Data.DataTable();
        if (_Commissioni.Read(new BoundEntity.ParentReference(this, "IDORGANO_UID"), _tblCommissioni, theSqlTransaction, out theErrorMessage) == false) {
	        throw new ErrorMessageException(theErrorMessage);
        }
        String _Filtro = null;
        // Each linked row is loaded into a fresh COMM, and its NOME_TXG is added after the header
        // with Environment.NewLine, so two linked rows give a three-line message. _Filtro stays
        // null when nothing is found, and that is the only path to the base hook.
        if (_tblCommissioni.Rows.Count > 0) {
            _Filtro = "Attenzione! La classe non può essere eliminata perché è utilizzata dai seguenti Organi:" + Environment.NewLine;
            foreach (System.Data.DataRow _dtrRow in _tblCommissioni.Rows) {
                _Commissioni = new COMM();
                _Commissioni.LoadFromDataRow(_dtrRow);
                _Filtro = _Filtro + _Commissioni.NOME_TXG + Environment.NewLine;
            }
        }
        if (_Filtro != null) {
          theErrorMessage = new ErrorMessage(_Filtro);
          return false;
        }
        // Reached only when no COMM row references this one, and the base hook then decides the
        // result.
        return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
  }
}
