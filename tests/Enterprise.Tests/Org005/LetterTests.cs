/*
 * Exercises the letter entity LETT against the database: yearly numbering on create, the recipient
 * list of a service, the date-order checks on update, and the running index of a letter's
 * recipients (LDES). Seed rows come from Insert, whose returned ids serve as foreign keys, and
 * every step runs inside AsAdmin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.LET.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;
using static Enterprise.Tests.Org005.OrgData;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Org005
{
    /// <summary>Letters (LET): recipients, numbering by year, template and date order through LET's named statements.</summary>
    [Collection("Database")]
    public class LetterTests
    {
        public LetterTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void Letters_TakeRecipientsNumbersTemplateAndKeepTheirDateOrder()
        {
            AsAdmin(() =>
            {
                // A fresh code gives each run its own letter type, so its numbering starts empty
                // and the first letter can be expected to get 1.
                string aCode = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
                string aType = Insert("ERP_LET_TLET", "NOME_____TXG", "Circolare", "CODICE___TXC", aCode, "TIPNUMER_TXC", "A", "ATTIVO___SNG", true);
                string aService = Insert("ERP_LET_SERV", "SIGLA____TXG", "SEG", "ATTIVO___SNG", true);
                Insert("ERP_LET_DEST", "IDSERV___UID", aService, "NOME_____TXG", "Soci", "TESTO____TXX", "Ai soci");
                Insert("ERP_LET_DEST", "IDSERV___UID", aService, "NOME_____TXG", "Consiglieri", "TESTO____TXX", "Ai consiglieri");
                ErrorMessage anError;
                // Creates one letter on the given date; it assigns the outer anError, so later
                // asserts read the message of the most recent create or update.
                Func<DateTime, LETT> aLetter = theDate =>
                {
                    var aLETT = new LETT { IDTLET_UID = aType, IDSERV_UID = aService, DATA_DTC = theDate, OGGETTO_TXC = "Assemblea" };
                    var aResult = aLETT.Create(out anError);
                    Assert.True(aResult == BoundEntity.CreateResult.Success, aResult + ": " + anError?.Message);
                    return aLETT;
                };
                var aFirst = aLetter(new DateTime(2024, 1, 10));
                var aSecond = aLetter(new DateTime(2024, 2, 10));
                var aNextYear = aLetter(new DateTime(2025, 1, 5));
                // Numbering restarts each year: the two 2024 letters get 1 and 2, and the 2025
                // letter gets 1 again.
                Assert.Equal(new[] { 1L, 2L, 1L }, new[] { aFirst.NUMERO_ING, aSecond.NUMERO_ING, aNextYear.NUMERO_ING });

                List<KeyValuePair<object, string>> myRecipients;
                object aDefault;
                Assert.True(aFirst.UIGetListaDestinatariAstratti(null, new SortedList { { "IDSERV___UID", aService } }, out myRecipients, out aDefault, out anError), anError?.Message);
                // The list comes back sorted by name, so Consiglieri precedes Soci even though
                // Soci was inserted first.
                Assert.Equal(new[] { "Consiglieri", "Soci" }, myRecipients.Select(r => r.Value).ToArray());

                // The first letter is not the latest of its type, because the second is dated
                // later, so its date cannot change.
                aFirst.DATA_DTC = new DateTime(2024, 1, 11);
                Assert.NotEqual(BoundEntity.UpdateResult.Success, aFirst.Update(out anError));
                Assert.Contains("non è l'ultima della sua tipologia", anError.Message);
                // The latest letter may not move before the letter preceding it; the later date
                // two steps on is accepted.
                aSecond.DATA_DTC = new DateTime(2024, 1, 5);
                Assert.NotEqual(BoundEntity.UpdateResult.Success, aSecond.Update(out anError));
                Assert.Contains("precedente all'ultima", anError.Message);
                aSecond.DATA_DTC = new DateTime(2024, 3, 1);
                Assert.Equal(BoundEntity.UpdateResult.Success, aSecond.Update(out anError));

                foreach (var anIndex in new[] { 1L, 2L })
                {
                    // Each pass adds a new contact to the first letter, and INDICE_ING runs 1,
                    // then 2, within that letter.
                    var aRecipient = new LDES { IDLETT_UID = aFirst.ID_RGD, IDCONT_UID = Person("Rossi", "Mario") };
                    Assert.Equal(BoundEntity.CreateResult.Success, aRecipient.Create(out anError));
                    Assert.Equal(anIndex, aRecipient.INDICE_ING);
                }
            });
        }
    }
}
