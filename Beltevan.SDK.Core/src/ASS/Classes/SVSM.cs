/*
 * Binds rows of MDL_ASS_SVSM, each linking a system (IDSISTEM_UID, parent SIST) to a service type
 * (IDTPSV_UID, parent TPSV). It also builds the list of service types that system may take. The
 * lookup reads the SIST record, queries the service types of that system's product, and loads each
 * result row into a TPSV to take its id and name.
 */
using System.Collections;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
  [Platform.Data.TableBinding("MDL_ASS_SVSM")]
  [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-ASS-SVSM")]
  public class SVSM : Platform.Data.BoundEntity
  {
    [Platform.Data.ParentBinding(typeof(Modules.ASS.Classes.SIST))]
    [Platform.Data.FieldBinding("IDSISTEM_UID", "Id Sistema")]
    [Platform.Data.FieldRuleString("UID", true)]
    [Platform.Data.PartNumber("HN0366ZD")]
    public string IDSISTEM_UID;

    [Platform.Data.ParentBinding(typeof(Modules.ASS.Classes.TPSV))]
    [Platform.Data.FieldBinding("IDTPSV___UID", "Id Tipo di Servizio")]
    [Platform.Data.FieldRuleString("UID", true)]
    [Platform.Data.PartNumber("HN1366ZD")]
    public string IDTPSV_UID;

        /// <summary>
        /// On success it returns true with theDefaultValue null. A failed read or query is caught
        /// and returns false, with both out values null and the error in theErrorMessage.
        /// </summary>
        public bool UIGetListaTipiServizioSistema(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiServizioSistema, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null; theDefaultValue = null;
                theListaTipiServizioSistema = new List<KeyValuePair<object, string>>();

                var aSistema = new Modules.ASS.Classes.SIST() { ID_RGD = this.IDSISTEM_UID };
                if (!aSistema.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Seleziono i TIPI DI SERVIZIO DEL PRODOTTO DEL SISTEMA SELEZIONATO
                System.Data.DataTable aTable = new System.Data.DataTable();
                // The system's IDPRTS_UID keys the query, not the system id itself, so systems
                // that share a product get the same list.
                if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.LISTTIPISERVIZIOSISTEMA() { INPUT_ID_PRODOTTO = { Value = aSistema.IDPRTS_UID } }, out aTable, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }
                foreach (System.Data.DataRow aRow in aTable.Rows)
                {
                    var aTipoServizio = new Modules.ASS.Classes.TPSV();
                    // Unlike the lists in NETW, the pair key here is ID_RGD as LoadFromDataRow set
                    // it, without lowercasing, and the label is NOME_TXG.
                    aTipoServizio.LoadFromDataRow(aRow);
                    theListaTipiServizioSistema.Add(new KeyValuePair<object, string>(aTipoServizio.ID_RGD, aTipoServizio.NOME_TXG));
                }
                return true;
            }
            catch (System.Exception ex)
            { theErrorMessage = new ErrorMessage(ex); theListaTipiServizioSistema = null; theDefaultValue = null; return false; }
        }

    }
}
