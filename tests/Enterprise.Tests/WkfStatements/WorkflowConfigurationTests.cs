/*
 * Checks against the database that a model can have only one entity workflow and one trigger. It
 * also checks that the source-status list holds the active statuses, plus an inactive one only
 * when that status is already set, and that a status alias is read through the model's workflow.
 * The test removes the model's workflow and trigger rows before it starts and again in a finally
 * block. Its steps run as a user created by Db.User.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.WkfStatements
{
    /// <summary>Workflow configuration through the WKF statements: one entity workflow and one trigger per model, the
    /// status lists the forms offer, and the status aliases.</summary>
    [Collection("Database")]
    public class WorkflowConfigurationTests
    {
        public WorkflowConfigurationTests()
        {
            // xUnit builds a new instance for each test, so each test starts with the it-IT
            // culture on its thread; the error texts asserted below are Italian.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void EntityWorkflowAndTrigger_AreOnePerModel_AndStatusesShowAsConfigured()
        {
            // The model number comes from a fresh PARM, so the workflow, trigger and alias all
            // hang on the model that entity binds to.
            string aModel = new PARM().BindingFigures.ModelNumber;
            string anActive = Db.NewId(), anInactive = Db.NewId(), anOtherInactive = Db.NewId();
            // Any workflow and trigger left for this model are removed first, so the first Create
            // of each can succeed; then three statuses are added under fresh ids, one active and
            // two inactive.
            Db.Run("DELETE FROM SYS_WKF_SENT WHERE MODELMUN_TXC = @0; DELETE FROM SYS_WKF_TRIG WHERE MODELNUM_TXC = @0;" +
                "INSERT INTO SYS_WKF_STTO (ID_______RGD, CODICE___TXC, NOME_____TXG, ATTIVO___SNG) VALUES (@1, 'APERT', 'Aperto', 1), (@2, 'SOSPE', 'Sospeso', 0), (@3, 'ANNUL', 'Annullato', 0)",
                aModel, anActive, anInactive, anOtherInactive);
            Db.AsUser(Db.User(), () =>
            {
                try
                {
                    ErrorMessage anError;
                    var aWorkflow = new SENT { NOME_TXG = "Parametri", MODELMUN_TXC = aModel, IDSTTO_UID = anActive };
                    Assert.True(aWorkflow.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
                    // A second workflow for the same model must fail even under another name;
                    // anError then carries the message checked next.
                    Assert.False(new SENT { NOME_TXG = "Doppio", MODELMUN_TXC = aModel, IDSTTO_UID = anActive }.Create(out anError) == BoundEntity.CreateResult.Success);
                    Assert.Contains("Esiste già uno Stato", anError.Message);
                    aWorkflow.NOME_TXG = "Parametri di sistema";
                    // Renaming the existing workflow must still pass, so the one-per-model rule
                    // does not reject the row's own update.
                    Assert.True(aWorkflow.Update(out anError) == BoundEntity.UpdateResult.Success, anError?.Message);

                    var aTrigger = new TRIG { MODELNUM_TXC = aModel, TXTSQL_TXX = "SELECT NULL" };
                    Assert.True(aTrigger.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
                    // A second trigger for the same model fails, here with no SQL text given.
                    Assert.False(new TRIG { MODELNUM_TXC = aModel }.Create(out anError) == BoundEntity.CreateResult.Success);
                    Assert.Contains("Esiste già un Trigger", anError.Message);
                    aTrigger.UPDATE_SNG = false;
                    Assert.True(aTrigger.Update(out anError) == BoundEntity.UpdateResult.Success, anError?.Message);

                    // The active statuses are offered, and an inactive one only where it is already set.
                    List<KeyValuePair<object, string>> myStatuses; object aDefault;
                    // The source status already set is the inactive one, so the offered list must
                    // include it.
                    Assert.True(new TENT { IDSTTOPR_UID = anInactive }.UIGetListaStatiProvenienza(null, null, out myStatuses, out aDefault, out anError), anError?.Message);
                    // Keys are uppercased before they are compared with the ids from Db.NewId.
                    var myIds = myStatuses.Select(s => s.Key.ToString().ToUpper()).ToList();
                    Assert.Contains(anActive, myIds);
                    // The inactive status that is already set comes last, after the active ones.
                    Assert.Equal(anInactive, myIds.Last());
                    Assert.DoesNotContain(anOtherInactive, myIds);

                    // The alias of a status is that of the model's workflow.
                    Db.Run("INSERT INTO SYS_WKF_SALI (IDSENT___UID, IDSTTO___UID, NOME_____TXG) VALUES (@0, @1, 'In lavorazione')", aWorkflow.ID_RGD, anActive);
                    // Sets SALI's private static field ourAlias to null by reflection before
                    // GetAlias is called, so the lookup does not start from a value stored by
                    // earlier calls.
                    typeof(SALI).GetField("ourAlias", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    Assert.Equal("In lavorazione", SALI.GetAlias(anActive, aModel));
                    // No alias row exists for the inactive status, so GetAlias returns null.
                    Assert.Null(SALI.GetAlias(anInactive, aModel));
                }
                finally
                {
                    // Runs whether or not an assertion failed, so the next run finds no workflow
                    // or trigger for this model.
                    Db.Run("DELETE FROM SYS_WKF_SENT WHERE MODELMUN_TXC = @0; DELETE FROM SYS_WKF_TRIG WHERE MODELNUM_TXC = @0", aModel);
                }
            });
        }
    }
}
