/*
 * Exercises the commission component (COMP) and commission (COMM) classes against the database. It
 * covers creation limits, the public list, deletion on the web with role checks, role and function
 * lookups by session or account, the company removal tool and the SqlDataViewEngine data lists.
 * Each test builds its own organ, commission, functions, companies and persons through the Insert,
 * Person and Relationship helpers, mostly inside AsAdmin. It then checks the method's boolean
 * result, its out error and the rows left in the tables. Create reduces a COMP creation to null or
 * an error message, Session builds a web session with roles, and List reads a data list's first
 * page as joined strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;
using static Enterprise.Tests.Org005.OrgData;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Org005
{
    /// <summary>The components of a commission (ORG_COMM and ORG_COMP screens, ORG_TOOL1 removal): the checks COMP and
    /// COMM run through ORG's named statements, and the screens' data lists.</summary>
    [Collection("Database")]
    public class ComponentTests
    {
        /// <summary>
        /// xUnit creates one instance per test, so the Italian culture is set on the thread before
        /// each test of the class.
        /// </summary>
        public ComponentTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Inserts a contact of type A with the given company name and returns the new row's id.
        /// </summary>
        private static string Company(string theName) => Insert("MDL_SEG_CONT", "TIPO_____TXC", "A", "AZNDNOME_DNM", theName);

        /// <summary>
        /// Every commission starts with RAPPRWAR_ING and RAPPRLIM_ING at 0, with the caller's
        /// column/value pairs appended after. A column can therefore appear twice, as RAPPRLIM_ING
        /// does in the numbering test, which expects its later value of 3 to be the one applied.
        /// </summary>
        private static string Commission(string theOrgan, string theName, params object[] theMore) =>
            Insert("MDL_ORG_COMM", new object[] { "IDORGANO_UID", theOrgan, "NOME_____TXG", theName, "RAPPRWAR_ING", 0L, "RAPPRLIM_ING", 0L }.Concat(theMore).ToArray());

        /// <summary>
        /// IDRAPPER_UID is set only when a company is given, to the id Relationship returns for
        /// that person and company. IDCONTDL_UID takes theDelegating as passed, null by default.
        /// </summary>
        private static COMP Component(string theCommission, string theFunction, string thePerson, string theCompany = null, string theDelegating = null) =>
            new COMP { IDCOMMIS_UID = theCommission, IDFUNZ_UID = theFunction, IDCONPER_UID = thePerson, IDRAPPER_UID = theCompany == null ? null : Relationship(thePerson, theCompany), IDCONTDL_UID = theDelegating };

        /// <summary>
        /// Null means the creation returned Success. Otherwise the error's message is returned, so
        /// callers assert Null for success and Contains for the expected refusal text.
        /// </summary>
        private static string Create(COMP theComponent)
        {
            ErrorMessage anError;
            return theComponent.Create(out anError) == BoundEntity.CreateResult.Success ? null : anError.Message;
        }

        [Fact]
        public void Create_NumbersComponentsAndRefusesPastCapsThresholdsAndDuplicates()
        {
            AsAdmin(() =>
            {
                string anOrgan = Insert("MDL_ORG_ORGN", "NOME_____TXG", "Consiglio");
                string aCommission = Commission(anOrgan, "Giunta", "RAPPRLIM_ING", 3L, "EXTGHOLD_SNG", true);
                string aCategory = Guid.NewGuid().ToString();
                string aNotice = Insert("MDL_PRI_INFO", "IDICAT___UID", aCategory, "PRIORITA_ING", 1L, "NOME_____TXG", "Trasparenza");
                // Presidente allows one component (MAXCOMFN_ING 1). Membro has 0, and this test
                // still creates several members under it.
                string aPresident = Insert("MDL_ORG_FUNZ", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Presidente", "MAXCOMFN_ING", 1L, "FOGLIA___SNG", true);
                string aMember = Insert("MDL_ORG_FUNZ", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Membro", "MAXCOMFN_ING", 0L, "IDINFO___UID", aNotice, "FOGLIA___SNG", true);
                string alfa = Company("Alfa"), beta = Company("Beta"), gamma = Company("Gamma");
                // Beta is recorded as the holding of Gamma, which is what gets the last Gialli
                // attempt refused.
                Insert("MDL_SEG_HOLD", "IDAZHOLD_UID", beta, "IDAZPART_UID", gamma);
                string rossi = Person("Rossi", "Mario", alfa), bianchi = Person("Bianchi", "Anna", alfa), verdi = Person("Verdi", "Luca", alfa);
                string neri = Person("Neri", "Carla"), gialli = Person("Gialli", "Ugo", beta);
                // Gialli, a Beta person, also gets a relationship with Gamma, so a component can
                // be tried through either company.
                Insert("MDL_SEG_RAPP", "IDPRIVAT_UID", gialli, "IDAZIEND_UID", gamma);
                // each member is already subscribed to the notice of the function, or to a stronger one of its category
                foreach (var aPerson in new[] { bianchi, verdi, neri, gialli, rossi })
                    Insert("MDL_PRI_SOTT", "IDCONTAT_UID", aPerson, "IDINFO___UID", aPerson == verdi
                        ? Insert("MDL_PRI_INFO", "IDICAT___UID", aCategory, "PRIORITA_ING", 2L) : aNotice);

                // The first accepted component gets position 1 and the next accepted one gets 2,
                // as POSIZION_ING shows right after Create.
                var aFirst = Component(aCommission, aPresident, rossi, alfa);
                Assert.Null(Create(aFirst));
                Assert.Equal(1L, aFirst.POSIZION_ING);
                // A second Presidente is refused even with a different person, because Rossi
                // already fills the function's cap of 1.
                Assert.Contains("numero massimo di 1 Componenti", Create(Component(aCommission, aPresident, bianchi, alfa)));
                var aSecond = Component(aCommission, aMember, bianchi, alfa);
                Assert.Null(Create(aSecond));
                Assert.Equal(2L, aSecond.POSIZION_ING);
                Assert.Null(Create(Component(aCommission, aMember, verdi, alfa)));
                // Rossi, Bianchi and Verdi already represent Alfa, so a fourth Alfa component
                // passes the limit of 3 set on this commission and is refused.
                Assert.Contains("soglia massima di n. 3 rappresentanti per azienda", Create(Component(aCommission, aMember, rossi, alfa)));

                // Neri has no company. The first creation passes, and the identical second one is
                // refused as a duplicate without a company.
                Assert.Null(Create(Component(aCommission, aMember, neri)));
                Assert.Contains("senza indicazione dell'azienda", Create(Component(aCommission, aMember, neri)));
                Assert.Null(Create(Component(aCommission, aMember, gialli, beta)));
                // Gialli is accepted through Beta but refused through Gamma, since Beta holds
                // Gamma and the commission has EXTGHOLD_SNG set.
                Assert.Contains("stesso gruppo o holding", Create(Component(aCommission, aMember, gialli, gamma)));
                // The five rows are Rossi as president and Bianchi, Verdi, Neri and Gialli as
                // members; no refused attempt left a row.
                Assert.Equal(5, Read("SELECT ID_______RGD FROM MDL_ORG_COMP WHERE IDCOMMIS_UID = @C", "@C", aCommission).Rows.Count);
            });
        }

        /// <summary>A web session (MDL_CMS_ACSS) of a new account, holding the given roles through the account (RUAC) or
        /// its role list.</summary>
        private static string Session(string theAccountRole = null, string theListedRole = null)
        {
            // A random eight-character suffix keeps each username distinct.
            string anAccount = Insert("MDL_CMS_ACCN", "USERNAME_TXG", "u" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // A role given here is bound to the account itself through a RUAC row.
            if (theAccountRole != null) Insert("MDL_CMS_RUAC", "IDACCOUN_UID", anAccount, "IDRUOLO__UID", theAccountRole);
            // ROLES____TXX holds the listed role id lower-cased between pipes, or a single pipe
            // when no role is listed. For example, an id ABC is stored as |abc|.
            return Insert("MDL_CMS_ACSS", "IDACCCMS_UID", anAccount, "ROLES____TXX", theListedRole == null ? "|" : "|" + theListedRole.ToLower() + "|");
        }

        /// <summary>
        /// Returns the account id of the session from its row.
        /// </summary>
        private static string AccountOf(string theSession) =>
            Read("SELECT IDACCCMS_UID FROM MDL_CMS_ACSS WHERE ID_______RGD = @S", "@S", theSession).Rows[0][0].ToString();

        [Fact]
        public void PublicList_CountsEachCommissionsOwnComponentsByRole()
        {
            // two public commissions of one public organ type: the first with two members, the second with one
            string aType = "Giunta " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string anOrgan = Insert("MDL_ORG_ORGN", "NOME_____TXG", aType, "PUBBLICO_SNG", true);
            string aMember = Insert("MDL_ORG_FUNZ", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Membro", "PLURNOME_TXG", "Membri", "PUBBLICO_SNG", true);
            string aFirst = Commission(anOrgan, "Prima", "PUBBLICO_SNG", true, "POSIZION_ING", 1L), aSecond = Commission(anOrgan, "Seconda", "PUBBLICO_SNG", true, "POSIZION_ING", 2L);
            // Prima appears twice in the loop, giving it two members, and Seconda gets one.
            foreach (string aCommission in new[] { aFirst, aFirst, aSecond })
                Insert("MDL_ORG_COMP", "IDCOMMIS_UID", aCommission, "IDFUNZ___UID", aMember, "IDCONPER_UID", Person("Rossi", "N"));

            COMM.listOutput aList;
            ErrorMessage anError;
            // loadRoles asks for the per-function component counts. Unlike most tests here, this
            // call runs without AsAdmin.
            Assert.True(new COMM().APIList(null, new COMM.listInputParams { types = new List<string> { aType }, loadRoles = true }, out aList, out anError), anError?.Message);
            // Each commission prints as its name followed by a count and function name for each
            // role. The count picks the plural PLURNOME_TXG for 2 and the singular NOME_____TXG
            // for 1.
            Assert.Equal(new[] { "Prima 2 Membri", "Seconda 1 Membro" },
                aList.commissions.Select(c => c.name + string.Concat(c.roles.Select(r => " " + r.components + " " + r.name))));
        }

        [Fact]
        public void Delete_OnTheWeb_NeedsARoleOfTheFunctionAndTakesSubordinatesAndDelegates()
        {
            AsAdmin(() =>
            {
                string anOrgan = Insert("MDL_ORG_ORGN", "NOME_____TXG", "Assemblea");
                string aCommission = Commission(anOrgan, "Direttivo");
                // Esecutivo is made subordinate to Direttivo through IDCOMMIS_UID and has
                // RICHCOMP_SNG set.
                string aSubordinate = Commission(anOrgan, "Esecutivo", "IDCOMMIS_UID", aCommission, "RICHCOMP_SNG", true);
                // created through FUNZ: removing a component updates its function's branch and leaf flags
                var aFUNZ = new FUNZ { IDORGANO_UID = anOrgan, NOME_TXG = "Consigliere", CODICE_TXG = "CONS", PLURNOME_TXG = "Consiglieri" };
                ErrorMessage anError;
                Assert.Equal(BoundEntity.CreateResult.Success, aFUNZ.Create(out anError));
                string aFunction = aFUNZ.ID_RGD;
                string aRole = Insert("MDL_CMS_RUOL", "NOME_____TXG", "Referente");
                // The role reaches the function in two steps: a RUCO row binds the role to the
                // commission, and a RUFU row binds that pairing to the function. This is the right
                // the web delete looks for.
                Insert("MDL_ORG_RUFU", "IDRUCO___UID", Insert("MDL_ORG_RUCO", "IDCOMM___UID", aCommission, "IDRUOL___UID", aRole), "IDFUNZ___UID", aFunction);
                string rossi = Person("Rossi", "Mario"), bianchi = Person("Bianchi", "Anna"), verdi = Person("Verdi", "Luca");
                var aComponent = Component(aCommission, aFunction, rossi);
                var anOther = Component(aCommission, aFunction, verdi);
                // Four components are created: Rossi in Direttivo, Rossi in Esecutivo, Bianchi in
                // Direttivo delegated by Rossi, and Verdi in Direttivo.
                foreach (var aCOMP in new[] { aComponent, Component(aSubordinate, aFunction, rossi), Component(aCommission, aFunction, bianchi, null, rossi), anOther })
                    Assert.Null(Create(aCOMP));

                // A session with no roles cannot delete, and the error message names the missing
                // privileges.
                aComponent.SetSessionId(Session());
                Assert.False(aComponent.Delete(null, null, "ALTRO", out anError));
                Assert.Contains("privilegi necessari", anError.Message);

                // Holding the role only in the session's role list is enough to delete.
                aComponent.SetSessionId(Session(null, aRole));
                Assert.True(aComponent.Delete(null, null, "ALTRO", out anError), anError?.Message);
                // Only Verdi's component remains, because deleting Rossi's also removed his
                // component in the subordinate commission and Bianchi's, whose delegating person
                // is Rossi. Ids are lower-cased on both sides so stored case does not affect the
                // comparison.
                Assert.Equal(new[] { anOther.ID_RGD.ToLower() }, Read("SELECT ID_______RGD FROM MDL_ORG_COMP WHERE IDCOMMIS_UID IN (@C, @S)", "@C", aCommission, "@S", aSubordinate)
                    .Rows.Cast<DataRow>().Select(r => r[0].ToString().ToLower()).ToArray());
                // The deletion is logged in SYS_SEC_DROP under the deleted component's id, with
                // the commission name, function name, surname and the cause passed to Delete.
                var aDrop = Read("SELECT DATA01___TXX, DATA02___TXX, DATA03___TXX, CAUSALE__TXG FROM SYS_SEC_DROP WHERE RECOID___UID = @R", "@R", aComponent.ID_RGD).Rows[0];
                Assert.Equal(new object[] { "Direttivo", "Consigliere", "Rossi", "ALTRO" }, aDrop.ItemArray);
            });
        }

        [Fact]
        public void SessionAndAccount_GiveTheCommissionsRolesFunctionsAndEditRight()
        {
            AsAdmin(() =>
            {
            // The role is bound to both a leaf function and a branch function (RAMO_____SNG set)
            // of the same commission.
            string anOrgan = Insert("MDL_ORG_ORGN", "NOME_____TXG", "Comitato");
            string aCommission = Commission(anOrgan, "Tecnico");
            string aLeaf = Insert("MDL_ORG_FUNZ", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Esperto");
            string aBranch = Insert("MDL_ORG_FUNZ", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Esperti", "RAMO_____SNG", true);
            string aRole = Insert("MDL_CMS_RUOL", "NOME_____TXG", "Delegato tecnico");
            string aRuco = Insert("MDL_ORG_RUCO", "IDCOMM___UID", aCommission, "IDRUOL___UID", aRole);
            Insert("MDL_ORG_RUFU", "IDRUCO___UID", aRuco, "IDFUNZ___UID", aLeaf);
            Insert("MDL_ORG_RUFU", "IDRUCO___UID", aRuco, "IDFUNZ___UID", aBranch);
            // The first session holds the role through its account, and the stranger's session
            // holds no role.
            string aSession = Session(aRole), aStranger = Session();

            ErrorMessage anError;
            var aCOMM = new COMM { ID_RGD = aCommission };
            List<RUOL> myRoles;
            Assert.True(aCOMM.GetRuoliCommissioneBySession(aSession, out myRoles, out anError), anError?.Message);
            Assert.Equal(new[] { "Delegato tecnico" }, myRoles.Select(r => r.NOME_TXG).ToArray());
            // A session without roles still succeeds and returns an empty list rather than an
            // error.
            Assert.True(aCOMM.GetRuoliCommissioneBySession(aStranger, out myRoles, out anError), anError?.Message);
            Assert.Empty(myRoles);
            // The account lookup uses the id given by SetAccountId and finds the same single role.
            aCOMM.SetAccountId(AccountOf(aSession));
            Assert.True(aCOMM.GetRuoliCommissioneByAccount(out myRoles, out anError), anError?.Message);
            Assert.Single(myRoles);

            var aCOMP = new COMP { IDCOMMIS_UID = aCommission };
            aCOMP.SetAccountId(AccountOf(aSession));
            List<KeyValuePair<object, string>> myFunctions;
            object aDefault;
            // Only the leaf Esperto is offered, and it is also the default, although the role also
            // covers the branch Esperti. The default id is compared ignoring case.
            Assert.True(aCOMP.UIWebCrmGetListaFunzioniOrgano(null, new SortedList { { "IDCOMMIS_UID", aCommission }, { "IDSESSIONE", aSession } }, out myFunctions, out aDefault, out anError), anError?.Message);
            Assert.Equal(new[] { "Esperto" }, myFunctions.Select(f => f.Value).ToArray());
            Assert.Equal(aLeaf, aDefault.ToString(), StringComparer.OrdinalIgnoreCase);
            // The plain UI list, given only the commission, also leaves the branch out.
            Assert.True(aCOMP.UIGetListaFunzioniOrgano(null, new SortedList { { "IDCOMMIS_UID", aCommission } }, out myFunctions, out aDefault, out anError), anError?.Message);
            Assert.Equal(new[] { "Esperto" }, myFunctions.Select(f => f.Value).ToArray());

            bool isEditable;
            // The edit right follows the session's roles: true with the role and false for the
            // stranger, while both calls succeed.
            Assert.True(aCOMP.VerificaPrivilegiByCommissioneAndRuoliSessione(aSession, out isEditable, out anError), anError?.Message);
            Assert.True(isEditable);
            Assert.True(aCOMP.VerificaPrivilegiByCommissioneAndRuoliSessione(aStranger, out isEditable, out anError), anError?.Message);
            Assert.False(isEditable);
            });
        }

        [Fact]
        public void RemovalTool_ReadsLockLastComponentCommissionsAndRelationshipsThenRemovesTheCompanysComponents()
        {
            AsAdmin(() =>
            {
                string anOrgan = Insert("MDL_ORG_ORGN", "NOME_____TXG", "Camera");
                // Sezione A has CRMLOANA_SNG set and Sezione B does not.
                string aLocking = Commission(anOrgan, "Sezione A", "CRMLOANA_SNG", true), anOther = Commission(anOrgan, "Sezione B");
                var aFUNZ = new FUNZ { IDORGANO_UID = anOrgan, NOME_TXG = "Socio", CODICE_TXG = "SOC", PLURNOME_TXG = "Soci" };
                ErrorMessage anError;
                Assert.Equal(BoundEntity.CreateResult.Success, aFUNZ.Create(out anError));
                string alfa = Company("Alfa"), rossi = Person("Rossi", "Mario"), verdi = Person("Verdi", "Luca", alfa);
                // This relationship carries the function Tecnico and the sector Nord, which the
                // relationship list later shows as Tecnico/Nord.
                Insert("MDL_SEG_RAPP", "IDPRIVAT_UID", rossi, "IDAZIEND_UID", alfa,
                    "IDFUNZ___UID", Insert("MDL_SEG_FUNZ", "NOME_____TXG", "Tecnico"), "IDSETT___UID", Insert("MDL_SEG_SETT", "NOME_____TXG", "Nord"));
                var aComponent = Component(aLocking, aFUNZ.ID_RGD, rossi, alfa);
                Assert.Null(Create(aComponent));
                Assert.Null(Create(Component(anOther, aFUNZ.ID_RGD, rossi, alfa)));

                bool isYes;
                // Rossi, a component of the commission with CRMLOANA_SNG set, gets true. Verdi,
                // not yet a component, gets false.
                Assert.True(aComponent.TELNEREX_GetModificaAnagraficaInibita(null, rossi, out isYes, out anError), anError?.Message);
                Assert.True(isYes);
                Assert.True(aComponent.TELNEREX_GetModificaAnagraficaInibita(null, verdi, out isYes, out anError), anError?.Message);
                Assert.False(isYes);
                // With Rossi as the only Alfa person among the components the answer is true.
                // After Verdi joins Sezione A through Alfa, it turns false.
                Assert.True(aComponent.TELNEREX_GetUltimoComponente(null, alfa, out isYes, out anError), anError?.Message);
                Assert.True(isYes);
                Assert.Null(Create(Component(aLocking, aFUNZ.ID_RGD, verdi, alfa)));
                Assert.True(aComponent.TELNEREX_GetUltimoComponente(null, alfa, out isYes, out anError), anError?.Message);
                Assert.False(isYes);
                DataTable aCommissions;
                // Both commissions have an Alfa component, so two rows come back.
                Assert.True(aComponent.TELNEREX_GetCommissioniPresenzaContattoByAzienda(null, alfa, out aCommissions, out anError), anError?.Message);
                Assert.Equal(2, aCommissions.Rows.Count);

                // The relationship checks below take the company from the ourIdAzienda field, so
                // it is set first.
                aComponent.ourIdAzienda = alfa;
                Assert.True(aComponent.UIEsistenzaRapportiProfessionaliByCRM(out isYes, out anError), anError?.Message);
                Assert.True(isYes);
                List<KeyValuePair<object, string>> myRelationships;
                object aDefault;
                Assert.True(aComponent.UIGetListaRapportiProfessionaliByCRM(null, new SortedList { { "IDCONPER_UID", rossi } }, out myRelationships, out aDefault, out anError), anError?.Message);
                Assert.Equal(new[] { "Tecnico/Nord" }, myRelationships.Select(r => r.Value).ToArray());

                int aNotRemoved;
                // After the batch for Alfa, with no component reported as not removed, Verdi's is
                // the only component left in either commission.
                Assert.True(aComponent.TELNEREX_EliminazioneBatch(null, alfa, false, true, out aNotRemoved, out anError), anError?.Message);
                Assert.Equal(0, aNotRemoved);
                Assert.Equal(new object[] { "Verdi" }, Read("SELECT C.PERSCOGN_COG FROM MDL_ORG_COMP P INNER JOIN MDL_SEG_CONT C ON C.ID_______RGD = P.IDCONPER_UID WHERE P.IDCOMMIS_UID IN (@A, @B)",
                    "@A", aLocking, "@B", anOther).Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
            });
        }

        /// <summary>The rows a data list shows, through the data-list engine as the 008 controller defines it.</summary>
        private static string[] List(string theView, string theWhere, params object[] theNamesAndValues)
        {
            // theNamesAndValues alternates parameter name and value, so it must have an even
            // length.
            var myParameters = new SortedList();
            for (int i = 0; i < theNamesAndValues.Length; i += 2) myParameters.Add(theNamesAndValues[i], theNamesAndValues[i + 1]);
            var anEngine = new SqlDataViewEngine(theView, myParameters, theWhere, null, null, null);
            // The cast fixes which Start overload the first null argument binds to.
            anEngine.Start((TELNEREXGetTextFilterHandler)null, null, null, null, null, null, null);
            int aCount;
            // Only the first page, of up to 50 rows, is read.
            var aPage = anEngine.GetDataPage(0, 50, false, out aCount);
            // Each row skips its first column and joins the next four for a view ending in
            // AZND_LIST, whose rows lead with a company name, or the next three otherwise.
            return aPage.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Skip(1).Take(theView.EndsWith("AZND_LIST") ? 4 : 3))).ToArray();
        }

        [Fact]
        public void Lists_ShowTheCompanysAndTheOtherCompaniesComponentsAndTheCompanysPersons()
        {
            AsAdmin(() =>
            {
                string anOrgan = Insert("MDL_ORG_ORGN", "NOME_____TXG", "Collegio");
                string aCommission = Commission(anOrgan, "Revisori");
                string aFunction = Insert("MDL_ORG_FUNZ", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Revisore");
                string alfa = Company("Alfa"), beta = Company("Beta");
                string rossi = Person("Rossi", "Mario", alfa), bianchi = Person("Bianchi", "Anna", alfa), verdi = Person("Verdi", "Luca", beta);
                // Neri has a relationship with Alfa but has DATOBLIO_DTC set, and does not appear
                // in the persons list below.
                Insert("MDL_SEG_RAPP", "IDPRIVAT_UID", Insert("MDL_SEG_CONT", "TIPO_____TXC", "P", "PERSCOGN_COG", "Neri", "DATOBLIO_DTC", DateTime.Now), "IDAZIEND_UID", alfa);
                string aCrmUser = Insert("SYS_SEC_USER", "USERNAME_TXG", "beltevan.crm");
                // Bianchi's record is owned by the CRM user, which the Inserito dal CRM column
                // reports at the end.
                Insert("SYS_SEC_RECO", "ID_______RGD", bianchi, "OWNER____OWN", aCrmUser);
                // The post-decrement gives Rossi position 3, Verdi 2 and Bianchi 1.
                int aPosition = 3;
                foreach (var aPerson in new[] { new[] { rossi, alfa }, new[] { verdi, beta }, new[] { bianchi, alfa } })
                    Insert("MDL_ORG_COMP", "IDCOMMIS_UID", aCommission, "IDFUNZ___UID", aFunction, "IDCONPER_UID", aPerson[0], "IDRAPPER_UID", Relationship(aPerson[0], aPerson[1]), "POSIZION_ING", (long)aPosition--);

                // Alfa's components list Bianchi first; both her position of 1 and her surname put
                // her ahead of Rossi.
                Assert.Equal(new[] { "Bianchi Anna Revisore", "Rossi Mario Revisore" },
                    List("ORG_WEBCRM_COMP_LIST", "ID_COMMISSIONE = @ID AND ID_AZIENDA = @ID_AZIENDA", "@ID", aCommission, "@ID_AZIENDA", alfa));
                // The other-company list leads with the company name, so Verdi shows after Beta.
                Assert.Equal(new[] { "Beta Verdi Luca Revisore" },
                    List("ORG_WEBCRM_COMP_AZND_LIST", "ID_COMMISSIONE = @ID AND ID_AZIENDA <> @ID_AZIENDA", "@ID", aCommission, "@ID_AZIENDA", alfa));
                // The persons list has an empty third column, which leaves the trailing space
                // after each name.
                Assert.Equal(new[] { "Bianchi Anna ", "Rossi Mario " },
                    List("ORG_WEBCRM_CONT_COMP_QRY1", null, "@ID_AZIENDA", alfa, "@USERNAME", "beltevan.crm"));
                var aLink = new SqlDataViewEngine("ORG_WEBCRM_CONT_COMP_QRY1", new SortedList { { "@ID_AZIENDA", alfa }, { "@USERNAME", "beltevan.crm" } }, null, null, null, null);
                aLink.Start((TELNEREXGetTextFilterHandler)null, null, null, null, null, null, null);
                int aCount;
                // Bianchi, whose record is owned by the user given in @USERNAME, gets true and
                // Rossi gets false, in the same row order as the persons list.
                Assert.Equal(new object[] { true, false }, aLink.GetDataPage(0, 50, false, out aCount).Rows.Cast<DataRow>().Select(r => r["Inserito dal CRM|2|0"]).ToArray());
            });
        }
    }
}
