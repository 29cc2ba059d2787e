/*
 * Entity bound to table ERP_RAG_GCGI holding a filter text, a name, a highlight flag and an active
 * flag; it has no methods.
 */
using System.Data.SqlClient;
using D360V4.Core;
using D360V4.Service;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Classes
{
  [TableBinding("ERP_RAG_GCGI", false, true, false),ModelNumber("TELNEREX-PRJ-ERP-RAG-GCGI")]
  public class GCGI : BoundEntity
  {
    /// <summary>
    /// Column names in FieldBinding are padded with underscores; the binding, not the field name,
    /// sets the column.
    /// </summary>
    [FieldBinding("FILTRO___TXG", null, true, true, "Filtro"),FieldRuleString("TXG", true),PartNumber("YN6396QD")]
			public string FILTRO_TXG;
    [FieldBinding("NOME_____TXG", null, true, true, "Nome"),FieldRuleString("TXG", true),PartNumber("YN7396QD")]
			public string NOME_TXG;
    [FieldBinding("EVIDENZI_SNG", null, true, true, "Evidenzia in situazione"),FieldRuleBoolean("SNG", false),PartNumber("YN8396QD")]
			public bool EVIDENZI_SNG;
    /// <summary>
    /// New instances start active.
    /// </summary>
    [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo"),FieldRuleBoolean("SNG", true),PartNumber("YN5396QD")]
			public bool ATTIVO_SNG = true;
	}
}
