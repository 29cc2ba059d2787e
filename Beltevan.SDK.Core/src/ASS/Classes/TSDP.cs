/*
 * Binds rows of MDL_ASS_TSDP, each recording that one test (IDTSTDIP_UID, parent TEST) depends on
 * another (IDTSTIND_UID) under a code, and builds two choice lists for editing them. The level
 * list is fixed in code. The list of tests to depend on reads the dependent test and queries
 * candidates within its test plan. If the independent test already stored on this record is
 * missing from the results, it is appended, so a stored value stays among the choices.
 */
using System.Collections;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
  [Platform.Data.TableBinding("MDL_ASS_TSDP")]
  [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-ASS-TSDP")]
  public class TSDP : Platform.Data.BoundEntity
  {
    /// <summary>
    /// Unlike IDTSTDIP_UID, this field has no ParentBinding, although the lookup below reads it as
    /// a TEST id.
    /// </summary>
    [Platform.Data.FieldBinding("IDTSTIND_UID", "Id del Test da cui dipende")]
    [Platform.Data.FieldRuleString("UID", true)]
    [Platform.Data.PartNumber("JN9366FD")]
    public string IDTSTIND_UID;

    [Platform.Data.FieldBinding("CODICEDP_TXC", "Codice della Dipendenza")]
    [Platform.Data.FieldRuleString(0, 50, null, true)]
    [Platform.Data.PartNumber("KN0366FD")]
    public string CODICEDP_TXC;


    [Platform.Data.ParentBinding(typeof(Modules.ASS.Classes.TEST))]
    [Platform.Data.FieldBinding("IDTSTDIP_UID", "Id del Test dipendente")]
    [Platform.Data.FieldRuleString("UID", true)]
    [Platform.Data.PartNumber("KN1366FD")]
    public string IDTSTDIP_UID;

    /// <summary>
    /// Returns six fixed code/label pairs in this order: EVER, NORM, WARN, CRIT, NOWA, WACR. The
    /// catch keeps the same false-with-null contract as the other lookups.
    /// </summary>
    public bool UIGetListaLivelliValore(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaLivelliValore, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null; theDefaultValue = null;
        theListaLivelliValore = new List<KeyValuePair<object, string>>();

        // Ritorno hardCodato in quanto é una relazione FISSA
        theListaLivelliValore.Add(new KeyValuePair<object, string>("EVER", "Ever"));
        theListaLivelliValore.Add(new KeyValuePair<object, string>("NORM", "Normal"));
        theListaLivelliValore.Add(new KeyValuePair<object, string>("WARN", "Warning"));
        theListaLivelliValore.Add(new KeyValuePair<object, string>("CRIT", "Critical"));
        theListaLivelliValore.Add(new KeyValuePair<object, string>("NOWA", "Normal and Warning"));
        theListaLivelliValore.Add(new KeyValuePair<object, string>("WACR", "Warning and Critical"));

        return true;
      }
      catch (System.Exception ex)
      { theErrorMessage = new ErrorMessage(ex); theListaLivelliValore = null; theDefaultValue = null; return false; }
    }

    /// <summary>
    /// Candidates come from LISTTESTTESTDIP, with the dependent test's plan id IDPNTEST_UID and its
    /// own id as inputs, so the dependent test must be read first.
    /// </summary>
    public bool UIGetListaTestDaCuiDipende(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTestDaCuiDipende, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null; theDefaultValue = null;
        theListaTestDaCuiDipende = new List<KeyValuePair<object, string>>();

        // Seleziono i TEST che possono dipendere dal Test dipendente
        var aTest = new Modules.ASS.Classes.TEST() { ID_RGD = this.IDTSTDIP_UID };
        if (!aTest.Read(out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        System.Data.DataTable aTable = new System.Data.DataTable();
        if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.LISTTESTTESTDIP() { INPUT_ID_PIANODITEST = { Value = aTest.IDPNTEST_UID }, INPUT_ID_TESTDIP = { Value = aTest.ID_RGD } }, out aTable, out theErrorMessage))
        { throw new ErrorMessageException(theErrorMessage); }

        // Preparo i dati per il ritorno
        theListaTestDaCuiDipende = new List<KeyValuePair<object, string>>();
        var hasCurrent = false;
        foreach (System.Data.DataRow dr in aTable.Rows)
        {
          var anID = dr["ID_______RGD"].ToString();
          var aTestIndipendente = dr["TestIndipendenteCodiceNome"].ToString();

          theListaTestDaCuiDipende.Add(new KeyValuePair<object, string>(anID, aTestIndipendente));

          // The comparison ignores case, so a stored id ABC matches a row id abc and no extra
          // entry is added. Ids here keep their case as read, unlike in NETW.
          if ((this.IDTSTIND_UID != null) && (this.IDTSTIND_UID.ToLower() == anID.ToLower()))
            hasCurrent = true;
        }

        // For example, if the stored id names a test the query did not return, that test is read
        // and appended last, labelled by its NOME_TXG rather than the code-and-name text of the
        // query rows. A null stored id skips this step, and a failed read returns false.
        if ((this.IDTSTIND_UID != null) && (hasCurrent == false))
        {
          // Seleziono il Test da cui dipende attualmente impostato
          var aTestCurrent = new Modules.ASS.Classes.TEST() { ID_RGD = this.IDTSTIND_UID };
          if (!aTestCurrent.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          theListaTestDaCuiDipende.Add(new KeyValuePair<object, string>(aTestCurrent.ID_RGD, aTestCurrent.NOME_TXG));
        }

        return true;
      }
      catch (System.Exception ex)
      { theErrorMessage = new ErrorMessage(ex); theListaTestDaCuiDipende = null; theDefaultValue = null; return false; }
    }

    /// <summary>
    /// The constructor sets nothing, so every field starts null until it is assigned or loaded.
    /// </summary>
    public TSDP()
    {

    }
  }
}
