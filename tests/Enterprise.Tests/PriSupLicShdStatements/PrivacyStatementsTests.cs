using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.PriSupLicShdStatements
{
    /// <summary>The PRI statements through their callers: a contact's subscriptions, consents and privacy state, the
    /// treatments it authorises, and the notices' versions.</summary>
    [Collection("Database")]
    public class PrivacyStatementsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the culture is pinned on the running
        /// thread before each one.
        /// </summary>
        public PrivacyStatementsTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Reads the contact's stored privacy state. The read is asserted, so a missing contact
        /// fails here and never yields a default state.
        /// </summary>
        private static long State(string theContact)
        {
            var aContact = new CONT { ID_RGD = theContact };
            ErrorMessage anError;
            Assert.True(aContact.Read(out anError), anError?.Message);
            return aContact.PRISTATO_ING;
        }

        [Fact]
        public void Subscription_GivesConsents_StateAndAuthorisedTreatments_AndANewerOneClosesIt()
        {
            // notice 0 (category 1) with a mandatory treatment 2 (purpose 4) and an optional one 3 (purpose 5); contact 6
            string[] i = Db.NewIds(7);
            Db.Run("INSERT INTO MDL_PRI_ICAT (ID_______RGD, NOME_____TXG) VALUES (@1, 'Clienti');" +
                "INSERT INTO MDL_PRI_INFO (ID_______RGD, IDICAT___UID, PRIORITA_ING, GGTERMIN_ING, NOME_____TXG) VALUES (@0, @1, 1, 0, 'Informativa clienti');" +
                "INSERT INTO MDL_PRI_SCTR (ID_______RGD, CODICE___TXC) VALUES (@4, 'CONTR'), (@5, 'MARKT');" +
                "INSERT INTO MDL_PRI_INSC (ID_______RGD, IDINFO___UID, IDSCTR___UID, DURATAGG_ING, OBBLIGAT_SNG, RICHIEST_SNG, POSIZION_ING) VALUES (@2, @0, @4, -1, 1, 1, 1), (@3, @0, @5, -1, 0, 1, 2);" +
                "INSERT INTO MDL_SEG_CONT (ID_______RGD, TIPO_____TXC, PERSCOGN_COG, PERSNOME_NOM) VALUES (@6, 'P', 'Rossi', 'Anna')", i);
            string aContact = i[6];
            Db.AsUser(Db.User(), () =>
            {
                ErrorMessage anError;
                // Dated a day back so the second subscription, dated now, is strictly newer. The
                // closing step below depends on that order.
                var aSubscription = new SOTT { IDINFO_UID = i[0], IDCONTAT_UID = aContact, DATASOTT_DTC = DateTime.Now.AddDays(-1), MEZZO_TXG = "WEB" };
                Assert.Equal(BoundEntity.CreateResult.Success, aSubscription.Create(out anError));
                // With a subscription and no consents yet, the state is 90.
                Assert.Equal(90, State(aContact));

                // both treatments get a consent, once: the state is "optional consent in force"
                Assert.True(aSubscription.CreaConsensi(null, out anError), anError?.Message);
                // The second call is a repeat. The count of 2 below shows it adds no duplicate
                // consents.
                Assert.True(aSubscription.CreaConsensi(null, out anError), anError?.Message);
                var myConsents = new System.Data.DataTable();
                Assert.True(new SAUT().Read(new BoundEntity.ParentReference(aSubscription, "IDSOTT___UID"), myConsents, null, out anError), anError?.Message);
                Assert.Equal(2, myConsents.Rows.Count);
                // These exact state values are what the statements produce for each step: 10 here,
                // then 15, 90 and 3090 below.
                Assert.Equal(10, State(aContact));

                var aMarketing = new SCTR { ID_RGD = i[5] };
                bool isValid;
                List<string> myContacts;
                Assert.True(aMarketing.VerificaValiditaAttualeTrattamento(null, aContact, out isValid, out anError), anError?.Message);
                Assert.True(isValid);
                Assert.True(aMarketing.ListaContattiAutorizzati(out myContacts, out anError), anError?.Message);
                // Returned ids are upper-cased before being compared with the seeded ids, so a
                // difference in letter case cannot cause a miss.
                Assert.Contains(aContact, myContacts.Select(c => c.ToUpper()));

                // the optional consent revoked: only the mandatory one is in force
                Assert.True(aSubscription.RevocaConsenso(i[3].ToLower(), null, out anError), anError?.Message);
                Assert.Equal(15, State(aContact));
                Assert.True(aMarketing.VerificaValiditaAttualeTrattamento(null, aContact, out isValid, out anError), anError?.Message);
                Assert.False(isValid);
                Assert.True(aMarketing.ListaContattiAutorizzati(out myContacts, out anError), anError?.Message);
                Assert.DoesNotContain(aContact, myContacts.Select(c => c.ToUpper()));

                // a newer subscription to a notice of the category closes this one and revokes its consents
                var aNewer = new SOTT { IDINFO_UID = i[0], IDCONTAT_UID = aContact, DATASOTT_DTC = DateTime.Now, MEZZO_TXG = "EMAIL" };
                Assert.Equal(BoundEntity.CreateResult.Success, aNewer.Create(out anError));
                // A fresh entity re-reads the stored row, because creating the newer subscription
                // changes the old row in the database and not the object held in memory.
                var aClosed = new SOTT { ID_RGD = aSubscription.ID_RGD };
                Assert.True(aClosed.Read(out anError), anError?.Message);
                Assert.Equal(aNewer.ID_RGD.ToUpper(), aClosed.IDSOTTTR_UID.ToUpper());
                Assert.NotNull(aClosed.DATATERM_DTC);
                // Once the old subscription is closed and its consents revoked, the state is back
                // to its value before any consent.
                Assert.Equal(90, State(aContact));

                // deleting the newer one frees the closed one from it
                Assert.True(aNewer.Delete(null, out anError), anError?.Message);
                Assert.True(aClosed.Read(out anError), anError?.Message);
                // Deleting the newer subscription clears the link on the one it closed, but the
                // state becomes 3090, not the 90 it had before.
                Assert.Null(aClosed.IDSOTTTR_UID);
                Assert.Equal(3090, State(aContact));
            });
        }

        [Fact]
        public void NoticeVersions_AreNumbered_AndTheCurrentAndLatestAreFound()
        {
            string aNotice = Db.NewId(), aFile = Db.NewId(), aPointer = Db.NewId();
            // The arguments bind by position: the pointer is @1 and the file is @2, the reverse of
            // their declaration order above.
            Db.Run("INSERT INTO MDL_PRI_INFO (ID_______RGD, NOME_____TXG) VALUES (@0, 'Informativa');" +
                "INSERT INTO SYS_DMS_FPTR (ID_______RGD, IDFILE___UID, IDENTITY_UID, RUOLO____TXC) VALUES (@1, @2, @0, 'INFV')", aNotice, aPointer, aFile);
            Db.AsUser(Db.User(), () =>
            {
                ErrorMessage anError;
                // The old version ends a year ago. The current one starts the next day and runs a
                // year ahead, so only the current one covers today.
                var anOld = new INFV { IDINFO_UID = aNotice, TESTO_TXX = "Prima", DATAINIZ_DTC = DateTime.Today.AddYears(-2), DATAFINE_DTC = DateTime.Today.AddYears(-1) };
                Assert.True(BoundEntity.CreateResult.Success == anOld.Create(out anError), anError?.Message);
                var aCurrent = new INFV { IDINFO_UID = aNotice, TESTO_TXX = "Seconda", DATAINIZ_DTC = DateTime.Today.AddYears(-1).AddDays(1), DATAFINE_DTC = DateTime.Today.AddYears(1), IDFPTR_UID = aPointer };
                Assert.True(BoundEntity.CreateResult.Success == aCurrent.Create(out anError), anError?.Message);
                // Versions are numbered 1, 2 in order of creation within the notice.
                Assert.Equal(new long[] { 1, 2 }, new[] { anOld.VERSIONE_ING, aCurrent.VERSIONE_ING });

                INFV aFound;
                Assert.True(new INFO { ID_RGD = aNotice }.GetVersioneCorrente(out aFound, out anError), anError?.Message);
                Assert.Equal(aCurrent.ID_RGD.ToUpper(), aFound.ID_RGD.ToUpper());

                FPTR aPdf;
                // Only the notice id is set on the subscription. The pointer found is the one on
                // the latest version, which only the current one carries.
                Assert.True(new SOTT { IDINFO_UID = aNotice }.GetPuntatoreUltimaVersioneInformativa(out aPdf, out anError), anError?.Message);
                Assert.Equal(aFile, aPdf.IDFILE_UID.ToUpper());
            });
        }
    }
}
