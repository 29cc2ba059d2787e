using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>The first site from the seed: the account acts for its company, whose contacts it saves.</summary>
    [Collection("Database")]
    public class FirstSiteTests : IClassFixture<FirstSite>
    {
        private readonly Account ourAccount;

        public FirstSiteTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourAccount = theSite.Account;
        }

        [Fact]
        public void TheSeededAccountActsForItsCompanyWhoseCustomerAndSupplierListsAnswer()
        {
            Assert.Equal("5EED0033-0000-0000-0000-000000000001|Azienda Esempio S.r.l.", ourAccount.Company());
            // Without a company their where clauses compare the customer and supplier ids with '' and fail.
            Assert.DoesNotContain(ourAccount.Page("COM", "OFFRT_datalist"), r => r.Length == 1);
            Assert.DoesNotContain(ourAccount.Page("CNT", "FPAST_datalist"), r => r.Length == 1);
            // A company that is no supplier: the supplier lists compare with an id no supplier has, and are empty.
            string aCustomerOnly = Db.Row("MDL_SEG_CONT", new { TIPO_____TXC = "A", AZNDNOME_DNM = "Solo Cliente S.r.l." }).ToString();
            try
            {
                ourAccount.Company(aCustomerOnly, "Solo Cliente S.r.l.");
                Assert.Empty(ourAccount.Page("CNT", "FPAST_datalist"));
                Assert.Empty(ourAccount.Page("CNT", "FODOA_datalist"));
            }
            finally
            {
                ourAccount.Company("5EED0033-0000-0000-0000-000000000001", "Azienda Esempio S.r.l.");
            }
        }

        [Fact]
        public void ACompanyContactWithAddressEmailAndPhoneSavesAndReadsBack()
        {
            string anId = ourAccount.Save("SEG_CONTA", "", "", "", "AZNDNOME_DNM", "Cliente Prova S.p.A.", "INDIR1___IND", "Via Roma 1", "CAP1_____CAP", "20121", "CITTA1___CIT", "Milano",
                "NAZIONE1_NZE", "Italia", "EMAIL1___EML", "info@clienteprova.example.com", "TELEF1___TEL", "02 1234567");
            Assert.True(Guid.TryParse(anId, out _), anId);
            Assert.Equal("Cliente Prova S.p.A.|Via Roma 1|Milano|Italia|info@clienteprova.example.com|02 1234567",
                ourAccount.Read(anId, "AZNDNOME_DNM", "INDIR1___IND", "CITTA1___CIT", "NAZIONE1_NZE", "EMAIL1___EML", "TELEF1___TEL"));
            // The contact's rows, one per type: created by the types' codes, updated by their fixed ids.
            Assert.Equal(anId, ourAccount.Save("SEG_CONTA", anId, "", "", "TELEF1___TEL", "02 7654321"));
            Assert.Equal(new[] { "Email 1|info@clienteprova.example.com", "Telefono 1|02 7654321" },
                ourAccount.Page("SEG_CONTA", "datalist_CNTT", anId).Select(r => r[1] + "|" + r[2]).OrderBy(r => r));
            Assert.Equal(new[] { "Indirizzo fatturazione|Via Roma 1|20121|Milano" },
                ourAccount.Page("SEG_CONTA", "datalist1", anId).Select(r => string.Join("|", r.Skip(1).Take(4))));
        }
    }
}
