/*
 * Binds rows of MDL_ASS_NETW to fields and builds two lookup lists, one for choosing a component
 * and one for choosing a network. Both list methods follow one pattern. They reset the out values,
 * run a query through SqlServerDriver.ReadCustomTable, turn each row into an id/text pair with a
 * lowercased id, and return true. Any failure, from a record read or from the query, is thrown as
 * ErrorMessageException, caught, and reported as false with the list and the default value set to
 * null. The component list filters directly on DISPID_UID, while the network list reaches the
 * customer through DISP, SITO and AREA reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
  [Platform.Data.TableBinding("MDL_ASS_NETW")]
  [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-ASS-NETW")]
  public class NETW : Platform.Data.BoundEntity
  {
    /// <summary>
    /// Both lookups below start from DISPID_UID, so it needs a value before either one runs.
    /// </summary>
    [Platform.Data.ParentBinding(typeof(Modules.ASS.Classes.DISP))]
    [Platform.Data.FieldBinding("DISPID___UID", "Id Dispositivo")]
    [Platform.Data.FieldRuleString("UID", true)]
    [Platform.Data.PartNumber("BN0356YD")]
    public string DISPID_UID;

    [Platform.Data.ParentBinding(typeof(Modules.ASS.Classes.COMP))]
    [Platform.Data.FieldBinding("IDCOMPON_UID", "Id Componente")]
    [Platform.Data.FieldRuleString("UID")]
    [Platform.Data.PartNumber("FN4366ZD")]
    public string IDCOMPON_UID;

    [Platform.Data.ParentBinding(typeof(Modules.ASS.Classes.RETE))]
    [Platform.Data.FieldBinding("IDRETE___UID", "Id Rete")]
    [Platform.Data.FieldRuleString("UID")]
    [Platform.Data.PartNumber("FN5366ZD")]
    public string IDRETE_UID;

    [Platform.Data.FieldBinding("NOME_____TXG", "Nome")]
    [Platform.Data.FieldRuleString("TXG", true)]
    [Platform.Data.PartNumber("BN1356YD")]
    public string NOME_TXG;

    [Platform.Data.FieldBinding("IPIND____TXC", "Indirizzo IP")]
    [Platform.Data.FieldRuleString(0, 15)]
    [Platform.Data.PartNumber("BN2356YD")]
    public string IPIND_TXC;

    [Platform.Data.FieldBinding("MACADDR__TXC", "MAC Address")]
    [Platform.Data.FieldRuleString(0, 17)]
    [Platform.Data.PartNumber("BN5356YD")]
    public string MACADDR_TXC;

    [Platform.Data.FieldBinding("NOTE_____TXC", "Note")]
    [Platform.Data.FieldRuleString(0, 900)]
    [Platform.Data.PartNumber("BN6356YD")]
    public string NOTE_TXC;

    /// <summary>
    /// Builds the component choices for the device in DISPID_UID. theDefaultValue is null on every
    /// return path.
    /// </summary>
    public bool UIGetListaComponentiDispositivo(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaComponentiDispositivo, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null; theDefaultValue = null;
        theListaComponentiDispositivo = new List<KeyValuePair<object, string>>();

        // Seleziono i modelli possibili
        System.Data.DataTable aTable = new System.Data.DataTable();
        // A false return from the driver is turned into an exception, so the single catch below
        // handles every failure the same way.
        if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.LISTCOMPONENTIDISPOSITIVO() { INPUT_ID_DISPOSITIVO = { Value = this.DISPID_UID } }, out aTable, out theErrorMessage))
        { throw new ErrorMessageException(theErrorMessage); }

        // Preparo i dati per il ritorno
        foreach (System.Data.DataRow dr in aTable.Rows)
        {
          // The id is lowercased, while the TIPO_PRODUTTORE_MODELLO_DESCRIZIONE label is kept as
          // read. A DBNull value becomes an empty string through ToString rather than throwing.
          var anID = dr["ID_______RGD"].ToString().ToLower();
          var aModello = dr["TIPO_PRODUTTORE_MODELLO_DESCRIZIONE"].ToString();

          theListaComponentiDispositivo.Add(new KeyValuePair<object, string>(anID, aModello));
        }

        return true;
      }
      catch (System.Exception ex)
      { theErrorMessage = new ErrorMessage(ex); theListaComponentiDispositivo = null; theDefaultValue = null; return false; }
    }

    /// <summary>
    /// Lists the networks of the customer that owns the device. It finds that customer by walking
    /// from device to site to area, then queries with the area's IDCLICNT_UID.
    /// </summary>
    public bool UIGetListaRetiCliente(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRetiCliente, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null; theDefaultValue = null;
        theListaRetiCliente = new List<KeyValuePair<object, string>>();

                // Each Read must succeed before the next step, because the next key (SITOID_UID,
                // then IDAREA_UID) comes from the record just read. The first failure ends the
                // method with false.
                var aDispositivo = new Modules.ASS.Classes.DISP() { ID_RGD = this.DISPID_UID };
                if (!aDispositivo.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var aSito = new Modules.ASS.Classes.SITO() { ID_RGD = aDispositivo.SITOID_UID };
                if (!aSito.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var anArea = new Classes.AREA() { ID_RGD = aSito.IDAREA_UID };
                if(!anArea.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Seleziono le reti del Cliente del Dispositivo
                System.Data.DataTable aTable = new System.Data.DataTable();
                // The query is keyed on the customer id taken from the area, not on the device, so
                // every network of that customer is offered.
                if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.LISTRETICLIENTE() { INPUT_ID_CLIENTE_CONTABIL = { Value = anArea.IDCLICNT_UID } }, out aTable, out theErrorMessage))
          { throw new ErrorMessageException(theErrorMessage); }

        // Preparo i dati per il ritorno
        foreach (System.Data.DataRow dr in aTable.Rows)
        {
          // Ids are lowercased as in the component list, and NOME_INDIRIZZO supplies the display
          // text.
          var anID = dr["ID_______RGD"].ToString().ToLower();
          var aRete = dr["NOME_INDIRIZZO"].ToString();

          theListaRetiCliente.Add(new KeyValuePair<object, string>(anID, aRete));
        }

        return true;
      }
      catch (System.Exception ex)
      { theErrorMessage = new ErrorMessage(ex); theListaRetiCliente = null; theDefaultValue = null; return false; }
    }
  }
}
