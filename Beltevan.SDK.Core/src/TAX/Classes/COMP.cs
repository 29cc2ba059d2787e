/*
 * Maps one table row that links two IMPO records, labelled compensating and compensated tax, to an
 * optional MOVM movement reference and an amount. It adds no behaviour of its own and inherits all
 * persistence and validation from BoundEntity.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
[TableBinding("MDL_TAX_COMP", false, true, false)]
[ModelNumber("MSTMDL-PRJ-ERP-TAX-COMP")]
public class COMP : BoundEntity
{
  #region Chiavi

  [FieldBinding("IDIMPNTE_UID", null, false, false, "Imposta Compensante")]
  [FieldRuleString("UID", true, null)]
  [ParentBinding(typeof(IMPO))]
  [PartNumber("FN8376OD")]
  public string IDIMPNTE_UID;

  [FieldBinding("IDIMPATA_UID", null, false, true, "Imposta Compensata")]
  [FieldRuleString("UID", true, null)]
  [ParentBinding(typeof(IMPO))]
  [PartNumber("FN9376OD")]
  public string IDIMPATA_UID;

  #endregion

  #region Colonne

  [FieldBinding("IDMOVM___UID", null, true, true, "Id Movimento Coantabilità")]
  [FieldRuleString("UID", false, null)]
  [ParentBinding(typeof(CNT.Classes.MOVM))]
  [PartNumber("GN0376OD")]
  public string IDMOVM_UID;

  /// <summary>
  /// Starts at zero, so a new record has a defined amount before any value is assigned.
  /// </summary>
  [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
  [FieldRuleNumeric("IMP", 0)]
  [PartNumber("FN7376OD")]
  public decimal IMPORTO_IMP = 0.000000M;

  #endregion

  #region Metodi ereditati dalla classe base BoundEntity

  #endregion
}}
