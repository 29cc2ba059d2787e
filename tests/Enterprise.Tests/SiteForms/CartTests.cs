using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// Catalogue orders on the first site: "Aggiungi un articolo al carrello" (CRM_TOOL2) for the seeded company's client
    /// in market IT, with the README's rows (one Licenza, one Abbonamento), and the cart that lists its lines ("Carrello",
    /// CRM ORDNC_datalist).
    /// </summary>
    [Collection("Database")]
    public class CartTests : IClassFixture<FirstSite>
    {
        private const string MARKET = "5EED0040-0000-0000-0000-000000000001";
        private readonly FirstSite ourSite;

        public CartTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        private static string Id(int theNumber) => "CA7A0000-0000-0000-0000-" + theNumber.ToString("D12");

        /// <summary>The README's rows (a product of the client in market IT, a suite and a support package with prices), once.</summary>
        private static void Rows()
        {
            if (Db.Read("SELECT 1 FROM MDL_PSW_PROD WHERE ID_______RGD = @P", "@P", Id(2)).Rows.Count > 0) return;
            Db.Row("MDL_PDM_MODL", new { ID_______RGD = Id(1), MODLNUMB_TXC = "MN-GEST", NOME_____TXG = "Gestionale" });
            Db.Row("MDL_PSW_PROD", new { ID_______RGD = Id(2), IDMODNUM_UID = Id(1), MODELNUM_TXC = "MN-GEST", NOME_____TXG = "Gestionale" });
            Db.Row("MDL_COM_CANA", new { ID_______RGD = Id(3), IDMERCAT_UID = MARKET, NOME_____TXG = "Diretto" });
            Db.Row("MDL_CRM_CLLS", new { ID_______RGD = Id(4), IDCLICNT_UID = "5EED0033-0000-0000-0000-000000000003", IDPRODOT_UID = Id(2), IDMERCAT_UID = MARKET, IDCANALE_UID = Id(3) });
            Db.Row("MDL_COM_UTEN", new { ID_______RGD = Id(7), IDMERCAT_UID = MARKET, NOME_____TXG = "Fino a 5 utenti" });
            Db.Row("MDL_LIC_PLAN", new { ID_______RGD = Id(5), IDPRODOT_UID = Id(2), NOME_____TXG = "Licenze Gestionale" });
            Db.Row("MDL_PDM_PART", new { ID_______RGD = Id(6), IDMODNUM_UID = Id(1), PARTNUMB_TXC = "PN-GEST-SUI", NOME_____TXG = "Suite Gestionale" });
            Db.Row("MDL_PDM_PART", new { ID_______RGD = Id(10), IDMODNUM_UID = Id(1), PARTNUMB_TXC = "PN-GEST-ASS", NOME_____TXG = "Assistenza annuale" });
            Db.Row("MDL_LIC_SUIT", new { ID_______RGD = Id(8), IDPIALIC_UID = Id(5), IDMERCAT_UID = MARKET, IDPARTNU_UID = Id(6), ISACTIVE_SNG = true, ISTRIAL__SNG = false,
                NOME_____TXG = "Suite Gestionale", UTENZA1__UID = Id(7), CANALE1__UID = Id(3), PRSUILIS_IMP = 100m, PRUT1CN1_IMP = 80m });
            Db.Row("MDL_SUP_SUPP", new { ID_______RGD = Id(9), IDPRODOT_UID = Id(2), NOME_____TXG = "Assistenza Gestionale" });
            Db.Row("MDL_SUP_PACK", new { ID_______RGD = Id(11), IDPIASUP_UID = Id(9), IDMERCAT_UID = MARKET, IDPARTNU_UID = Id(10), ISACTIVE_SNG = true, ISTRIAL__SNG = false,
                NOME_____TXG = "Assistenza annuale", UTENZA1__UID = Id(7), CANALE1__UID = Id(3), PRLIPACK_IMP = 50m, PRUT1CN1_IMP = 45m });
            Db.MasterRecord(Id(8), "MDL_LIC_SUIT");
            Db.MasterRecord(Id(11), "MDL_SUP_PACK");
        }

        /// <summary>A CRM_TOOL2 action posted as the page posts it (a custom form without a record: no record id).</summary>
        private dynamic Post(string theAction, params string[] theForm) => new JavaScriptSerializer().DeserializeObject(ourSite.Account.Post("CRM_TOOL2", theAction,
            new[] { "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_PARENT_FIELD", "", "BELTEVAN_CUSTOM_DATA", "" }.Concat(theForm).ToArray()));

        /// <summary>A combo's only item (its parents' values given as name, value pairs): key, and its text into theTexts.</summary>
        private string Choose(List<string> theTexts, string theName, params string[] theParents)
        {
            var aParents = Enumerable.Range(0, theParents.Length / 2).Select(i => new[] { theParents[2 * i], theParents[2 * i + 1] });
            dynamic anAnswer = Post("TELNEREXGetComboItems", "BELTEVAN_CONTROL_NAME", theName, "BELTEVAN_PARENT_KEYS", new JavaScriptSerializer().Serialize(aParents));
            Assert.True(anAnswer["resultLevel"] == 1, (string)anAnswer["message"]);
            var anItem = (Dictionary<string, object>)((object[])anAnswer["data"][0]).Single();
            theTexts.Add((string)anItem["Value"]);
            return (string)anItem["Key"];
        }

        /// <summary>
        /// Chooses type, product, article and utenza, sets the quantity (the form reprices on its change) and presses
        /// "Aggiungi al carrello": the choices' texts, the three prices shown and the answer's message.
        /// </summary>
        private string Add(string theType, string theQuantity)
        {
            var myTexts = new List<string>();
            string aProduct = Choose(myTexts, "IDPRODOT_UID", "TIPOARTI_TXC", theType);
            string anArticle = Choose(myTexts, "IDRECOAR_UID", "TIPOARTI_TXC", theType, "IDPRODOT_UID", aProduct);
            string anUtenza = Choose(myTexts, "UTENZA___UID", "TIPOARTI_TXC", theType, "IDRECOAR_UID", anArticle);
            var myValues = new[] { theType, aProduct, anArticle, anUtenza, theQuantity, "", "", "" };
            dynamic aChange = Post("TELNEREXGetDataForControlValueChange", "BELTEVAN_CONTROL_NAME", "CUSTOM_QUANTITA", "BELTEVAN_CONTROL_VALUE", theQuantity,
                "BELTEVAN_CLIENT_DATA", new JavaScriptSerializer().Serialize(myValues));
            myTexts.AddRange(((object[])aChange["data"]["data"]).Cast<string>());
            string[] myNames = { "TIPOARTI_TXC", "IDPRODOT_UID", "IDRECOAR_UID", "UTENZA___UID", "CUSTOM_QUANTITA", "CUSTOM_PRLISTINO", "CUSTOM_PRSCONTATO", "CUSTOM_PRTOTALE" };
            myValues[5] = myTexts[3]; myValues[6] = myTexts[4]; myValues[7] = myTexts[5];
            dynamic anAdded = Post("TELNEREXCustomFormExecute", "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(myNames.Select((n, i) => new[] { n, myValues[i] })));
            myTexts.Add((string)anAdded["message"]);
            return string.Join("|", myTexts);
        }

        [Fact]
        public void ALicenceAndASubscription_AddedFromTheCatalogueForm_AreListedWithTheirPricesInOneCartOrder()
        {
            Rows();
            Assert.Equal("MN-GEST - Gestionale|Suite Gestionale|Fino a 5 utenti|100|80|160|Articolo inserito nel Carrello con successo!", Add("LICN", "2"));
            Assert.Equal("MN-GEST - Gestionale|Package: Assistenza annuale|Fino a 5 utenti|50|45|135|Articolo inserito nel Carrello con successo!", Add("SOTT", "3"));

            // the cart's columns: Articolo, Descrizione, Quantità, the list, discounted price, extra discount, total; then the order
            string[][] myCart = ourSite.Account.Page("CRM", "ORDNC_datalist");
            string[] aLicence = myCart.Last(r => r[1] == "PN-GEST-SUI"), aSubscription = myCart.Last(r => r[1] == "PN-GEST-ASS");
            Assert.Equal("Suite Gestionale|2|100,00|80,00|0,00|160,00", string.Join("|", aLicence.Skip(2).Take(6)));
            Assert.Equal("Assistenza annuale|3|50,00|45,00|0,00|135,00", string.Join("|", aSubscription.Skip(2).Take(6)));
            Assert.Equal(aLicence[9], aSubscription[9]);
        }
    }
}
