/*
 * Builds one meeting with four participants, proxies and attendance rows, then checks how RIUN and
 * RCON turn them into entitled-voter totals, proxy and attendance warnings, presence values at
 * given times and voting weights. Every expected number follows from the seed: Rossi holds 100
 * votes with 10 in arrears, Bianchi 50, Verdi 0 and Neri 40. Rossi delegates 30 to Bianchi and 50
 * to Verdi, while Neri's 40 to Bianchi carries a withdrawal time and is left out of each count
 * checked here. Bianchi is present from 9:00 with no exit, and Verdi from 9:00 to 10:00.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;
using static Enterprise.Tests.Org005.OrgData;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Org005
{
    /// <summary>A meeting (RIUN) of a commission: participants' votes, proxies and attendance through ORG's named
    /// statements, as the meeting's checks and vote counts read them.</summary>
    [Collection("Database")]
    public class MeetingTests
    {
        public MeetingTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void Meeting_CountsVotesProxiesAndAttendance()
        {
            AsAdmin(() =>
            {
                string aMeeting = Insert("MDL_ORG_RIUN", "IDCOMM___UID", Guid.NewGuid().ToString());
                Func<string, decimal, decimal, string> aParticipant = (theSurname, theVotes, theArrears) =>
                    Insert("MDL_ORG_RCON", "IDRIUN___UID", aMeeting, "IDCONT___UID", Person(theSurname, "N"), "VOTI_____NMC", theVotes, "VOTIMORO_NMC", theArrears);
                string rossi = aParticipant("Rossi", 100m, 10m), bianchi = aParticipant("Bianchi", 50m, 0m), verdi = aParticipant("Verdi", 0m, 0m), neri = aParticipant("Neri", 40m, 0m);
                Insert("MDL_ORG_RDEL", "IDRIUN___UID", aMeeting, "IDRCONDN_UID", rossi, "IDRCONDT_UID", bianchi, "VOTI_____NMC", 30m);
                Insert("MDL_ORG_RDEL", "IDRIUN___UID", aMeeting, "IDRCONDN_UID", rossi, "IDRCONDT_UID", verdi, "VOTI_____NMC", 50m);
                Insert("MDL_ORG_RDEL", "IDRIUN___UID", aMeeting, "IDRCONDN_UID", neri, "IDRCONDT_UID", bianchi, "VOTI_____NMC", 40m, "DTRITIRO_DTC", new DateTime(2024, 3, 1, 8, 0, 0));
                Insert("MDL_ORG_RCPR", "IDRCON___UID", bianchi, "DATAENTR_DTC", new DateTime(2024, 3, 1, 9, 0, 0));
                Insert("MDL_ORG_RCPR", "IDRCON___UID", verdi, "DATAENTR_DTC", new DateTime(2024, 3, 1, 9, 0, 0), "DATAUSCI_DTC", new DateTime(2024, 3, 1, 10, 0, 0));

                ErrorMessage anError;
                var aRIUN = new RIUN { ID_RGD = aMeeting };
                Assert.True(aRIUN.Read(out anError), anError?.Message);
                Assert.True(aRIUN.AggiornaAventiDirittoVoti(null, out anError), anError?.Message);
                var aTotals = Read("SELECT NUMAVDIR_NMC, NAVDIRDL_NMC, NUMVOTI__NMC, NVOTIDL__NMC, VOTIMORO_NMC FROM MDL_ORG_RIUN WHERE ID_______RGD = @R", "@R", aMeeting).Rows[0];
                // These are 3 entitled voters (Verdi has no votes), 1 of them delegating (Rossi),
                // 190 = 100 + 50 + 40 votes, 80 = 30 + 50 delegated votes and 10 in arrears.
                Assert.Equal(new object[] { 3m, 1m, 190m, 80m, 10m }, aTotals.ItemArray);

                string aWarning;
                Assert.True(aRIUN.VerificaValiditaDeleghe(null, out aWarning, out anError), anError?.Message);
                Assert.Contains("Il partecipante Rossi N ha assegnato un totale di n. 80", aWarning);
                Assert.DoesNotContain("Neri", aWarning);
                Assert.True(aRIUN.VerificaPresenze(null, out aWarning, out anError), anError?.Message);
                // Four participants are convened, and only Bianchi's attendance row has no exit
                // time.
                Assert.Contains("Su un totale di n. 4 Convocati ne risultano presenti n. 1", aWarning);

                decimal aHeads, aHeadsByProxy, aVotes, aVotesByProxy;
                Assert.True(Read<RCON>(rossi).GetValoriPresenzaConvocato(null, new DateTime(2024, 3, 1, 9, 30, 0), out aHeads, out aHeadsByProxy, out aVotes, out aVotesByProxy, out anError), anError?.Message);
                // At 9:30 both of Rossi's delegates are present, so 30 + 50 = 80 of his 100 votes
                // count, which is 0.8 as a head.
                Assert.Equal(new[] { 0.8m, 0.8m, 80m, 80m }, new[] { aHeads, aHeadsByProxy, aVotes, aVotesByProxy });
                Assert.True(Read<RCON>(rossi).GetValoriPresenzaConvocato(null, new DateTime(2024, 3, 1, 10, 30, 0), out aHeads, out aHeadsByProxy, out aVotes, out aVotesByProxy, out anError), anError?.Message);
                // At 10:30 Verdi has left, leaving only the 30 given to Bianchi: 0.3 as a head and
                // 30 votes.
                Assert.Equal(new[] { 0.3m, 30m }, new[] { aHeads, aVotes });
                Assert.True(Read<RCON>(bianchi).GetValoriVotazioneConvocato(null, out aHeads, out aHeadsByProxy, out aVotes, out aVotesByProxy, out anError), anError?.Message);
                // Bianchi counts his own 1 head and 50 votes plus Rossi's proxy of 0.3 and 30,
                // giving 1.3 and 80 in all.
                Assert.Equal(new[] { 1.3m, 0.3m, 80m, 30m }, new[] { aHeads, aHeadsByProxy, aVotes, aVotesByProxy });

                var aChairman = Read<RCON>(rossi);
                aChairman.PRESIDEN_SNG = true;
                // A participant who has delegated votes cannot be made chairman.
                Assert.False(aChairman.Validate(null, out anError));
                Assert.Contains("già un Delegante", anError.Message);

                // the minutes' summary (its report layout is absent, so read as RIUN's minutes read it)
                DataTable aSummary;
                Assert.True(SqlServerDriver.ReadCustomTable("ORG_REPORT_CONVOCATIRIEPILOGO", new List<SqlParameter> { new SqlParameter("@IDRIUN", aMeeting) }, out aSummary, out anError), anError?.Message);
                // The summary shows 4 convened and 1 present, and its 30 proxy votes present are
                // the share Rossi gave to Bianchi.
                Assert.Equal(new object[] { 4, 1, 1, 30m }, new[] { aSummary.Rows[0]["ENTI_TOTALI"], aSummary.Rows[0]["ENTI_PRESENTI"],
                    aSummary.Rows[0]["ENTI_PRESENTI_DELEGA_FORMALE"], aSummary.Rows[0]["VOTI_PRESENTI_DELEGA_FORMALE"] });
            });
        }
    }
}
