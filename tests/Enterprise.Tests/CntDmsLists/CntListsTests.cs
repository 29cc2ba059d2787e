/*
 * Inserts a small purchase-invoice graph in the constructor. It holds a supplier of a company, an
 * invoice and a credit note with lines, instalments, VAT and payment rows, and an order with lines
 * and payment terms, plus cost items, cost centres and a fiscal period. The tests then read lists
 * and look-ups of the CNT, ACQ, GES and WKF controllers through a WebSite and compare ids and
 * formatted cells. xUnit builds a new instance for each test, so every test gets new field values
 * and a newly inserted copy of the rows. Some tests add rows of their own with Exec first.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;
using static Enterprise.Tests.Support.WebSite;

namespace Enterprise.Tests.CntDmsLists
{
    /// <summary>The CNT/ACQ/GES data lists of the incoming invoice screens, their look-ups and the purchasing home, as the
    /// 008 controllers ask them of the portal (TELNEREXGetDatalistPage), on the stand-in with a few seeded rows.</summary>
    [Collection("Database")]
    public class CntListsTests
    {
        private readonly string F = Id(), NC = Id(), FO = Id(), CO = Id(), R1 = Id(), RN = Id(), T = Id(), G = Id(), M = Id(), N1 = Id(), N2 = Id(),
            V = Id(), OD = Id(), RR = Id(), OP = Id(), E = Id(), U = Id(), FI = Id(), P = Id();

        public CntListsTests()
        {
            // The expected texts use Italian formats, which this culture gives: 1000 as
            // "1.000,00", and dates day first.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            // One batch seeds all rows. Credit-note line RN is tied to invoice line R1 through
            // MDL_CNT_FPST. Instalment T of 122 has 22 still to pay, 122 minus a payment of 100.
            // Payment row G links F to order OD and term OP and carries a workflow record of U.
            // Cost item M uses centre N1 only, leaving N2 free.
            Exec("INSERT INTO MDL_SEG_CONT (ID_______RGD, TIPO_____TXC, AZNDNOME_DNM) VALUES (@CO, 'A', 'Carta Srl');" +
                "INSERT INTO MDL_CNT_FORN (ID_______RGD, IDCONTAT_UID, FORNCDIN_ING, ATTIVO___SNG) VALUES (@FO, @CO, 7, 1);" +
                "INSERT INTO MDL_CNT_FPAS (ID_______RGD, FORNID___UID, NUMERO___TXG, DATA_____DTC, TIPODOCM_TXC, IMPTOTAL_IMP, DOCFILID_FLG) VALUES (@F, @FO, 'FP-1', '2024-03-01', 'TD01', 122, @P);" +
                "INSERT INTO MDL_CNT_FPAS (ID_______RGD, FORNID___UID, NUMERO___TXG, DATA_____DTC, TIPODOCM_TXC) VALUES (@NC, @FO, 'NC-1', '2024-04-01', 'TD04');" +
                "INSERT INTO SYS_DMS_FILE (ID_______RGD, NOME_____TXG, DIMENS___ING, DATA_____DTC) VALUES (@FI, 'fattura.pdf', 2048, '2024-03-02');" +
                "INSERT INTO SYS_DMS_FPTR (ID_______RGD, IDFILE___UID, IDENTITY_UID, CMPONOME_TXC) VALUES (@P, @FI, @F, 'DOCFILID_FLG');" +
                "INSERT INTO MDL_CNT_FPRG (ID_______RGD, FPASID___UID, NUMERO___ING, ARTDESCR_TXG, IMPONTOT_IMP, RIFORDIN_TXG, DATAINRF_DTC, DATAFNRF_DTC) VALUES (@R1, @F, 1, 'Carta A4', 100, 'ODA-7', '2024-01-01', '2024-01-31');" +
                "INSERT INTO MDL_CNT_FPRG (ID_______RGD, FPASID___UID, NUMERO___ING, ARTDESCR_TXG) VALUES (@RN, @NC, 1, 'Reso carta');" +
                "INSERT INTO MDL_CNT_FPST (ID_______RGD, IDFPRG___UID, IDFPRGRF_UID, IMPONIB__IMP) VALUES (NEWID(), @R1, @RN, 10);" +
                "INSERT INTO MDL_CNT_FPRT (ID_______RGD, FPASID___UID, DATA_____DTC, IMPORTO__IMP, IMDAPAGA_IMP) VALUES (@T, @F, '2024-04-01', 122, 22);" +
                "INSERT INTO MDL_CNT_INCA (ID_______RGD, IDRATAFP_UID, IMPORTO__IMP) VALUES (NEWID(), @T, 100);" +
                "INSERT INTO MDL_CNT_FPDR (ID_______RGD, IDFPAS___UID, IVA______ALI, IMPONIB__IMP, IMPOSTA__IMP) VALUES (NEWID(), @F, 22, 100, 22);" +
                "INSERT INTO MDL_CNT_CVOC (ID_______RGD, CODICE___TXC, NOME_____TXG, ATTIVO___SNG) VALUES (@V, 'V1', 'Cancelleria', 1);" +
                "INSERT INTO MDL_GES_CNCO (ID_______RGD, CODICE___TXC, NOME_____TXG, ATTIVO___SNG) VALUES (@N1, 'CC-1', 'Ufficio', 1), (@N2, 'CC-2', 'Magazzino', 1);" +
                "INSERT INTO MDL_CNT_FPIM (ID_______RGD, FPRGID___UID, CVOCID___UID, IMPONIBI_IMP) VALUES (@M, @R1, @V, 100);" +
                "INSERT INTO MDL_CNT_FPIC (ID_______RGD, IDFPIM___UID, IDCNCO___UID, IMPORTO__IMP) VALUES (NEWID(), @M, @N1, 100);" +
                "INSERT INTO MDL_ACQ_ORDN (ID_______RGD, IDFORN___UID, NUMINPDA_TXC, DATAEMIS_DTC) VALUES (@OD, @FO, 'ODA-7', '2023-12-01');" +
                "INSERT INTO MDL_ACQ_ORRG (ID_______RGD, IDORDN___UID, CODICE___TXC, DESCRIZ__TXX) VALUES (@RR, @OD, 'A4', 'Risme');" +
                "INSERT INTO MDL_ACQ_OPAG (ID_______RGD, IDORDN___UID, SALDESCR_TXG, IMPORTO__IMP) VALUES (@OP, @OD, 'Saldo', 100);" +
                "INSERT INTO MDL_CNT_FPIO (ID_______RGD, IDFPRG___UID, IDORRGAC_UID, IMPORTO__IMP) VALUES (NEWID(), @R1, @RR, 50);" +
                "INSERT INTO MDL_CNT_FPPG (ID_______RGD, IDFPAS___UID, IDORDN___UID, IDOPAG___UID, IMPORTO__IMP) VALUES (@G, @F, @OD, @OP, 100);" +
                "INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG) VALUES (@U, 'rossi', 'Mario Rossi');" +
                "INSERT INTO SYS_WKF_SREC (ID_______RGD, IDRECO___UID, OWNER____OWN, IDUSEINC_UID, REGDATA__DTR) VALUES (NEWID(), @G, @U, @U, '2024-04-02');" +
                "INSERT INTO MDL_GES_EPER (ID_______RGD, NOME_____TXG) VALUES (@E, '2024');" +
                "INSERT INTO MDL_CNT_FPCC (ID_______RGD, IDRECO___UID, IDEPER___UID, IDCNCO___UID, IDCVOC___UID, IMPORTO__IMP) VALUES (NEWID(), @G, @E, @N1, @V, 100)",
                "@F", F, "@NC", NC, "@FO", FO, "@CO", CO, "@R1", R1, "@RN", RN, "@T", T, "@G", G, "@M", M, "@N1", N1, "@N2", N2, "@V", V,
                "@OD", OD, "@RR", RR, "@OP", OP, "@E", E, "@U", U, "@FI", FI, "@P", P);
        }

        [Fact]
        public void FatturaPassiva_ListeDellaSchedaEDelleSueRighe()
        {
            using (var aSite = new WebSite())
            {
                // Column 3 joins the description, the reference period and the order reference of
                // R1 with <br/>.
                var aLine = Assert.Single(aSite.Page<CNT_FPASController>("datalist_fprg", F));
                Assert.Equal(R1, aLine[0].ToString());
                Assert.Equal("Carta A4<br/>Periodo da 01/01/2024 a 31/01/2024<br/>Rif. Ordine: ODA-7", aLine[3]);
                var anInstalment = Assert.Single(aSite.Page<CNT_FPASController>("datalist_fprt", F));
                // The instalment reads id, date, an empty third cell, amount "122,00" and the 22
                // still to pay.
                Assert.Equal(new object[] { T, "01/04/2024", "", "122,00", "22,00" }, anInstalment.Take(5).Select(c => c.ToString()));
                // The seeded rate and tax are both 22, so this check cannot tell which one column
                // 1 shows.
                Assert.Equal("22,00", Assert.Single(aSite.Page<CNT_FPASController>("datalist_fpdr", F))[1]);
                // The file comes through pointer P, which ties FI to F under DOCFILID_FLG; column
                // 2 is its name.
                Assert.Equal("fattura.pdf", Assert.Single(aSite.Page<CNT_FPASController>("datalist_fptr", F))[2]);
                var aPayment = Assert.Single(aSite.Page<CNT_FPASController>("datalist_fppg", F));
                // Both labels are filled from the one SYS_WKF_SREC row, whose OWNER____OWN and
                // IDUSEINC_UID are both U. The same name therefore appears twice, and the check
                // cannot tell which field feeds which label.
                Assert.Equal("Saldo<br/><span>Lavorato da: <strong>Mario Rossi</strong><br/><span>Assegnato a: <strong>Mario Rossi</strong>", aPayment[6]);

                Assert.Equal("Cancelleria", Assert.Single(aSite.Page<CNT_FPRGController>("datalist_fpim", R1))[2]);
                Assert.Equal("ODA-7", Assert.Single(aSite.Page<CNT_FPRGController>("datalist_fpio", R1))[1]);
                // The one MDL_CNT_FPST row is read from both sides: from R1 it shows the credit
                // note's number, and from RN the invoice's.
                Assert.Equal("NC-1", Assert.Single(aSite.Page<CNT_FPRGController>("datalist_fpst", R1))[1]);
                Assert.Equal("FP-1", Assert.Single(aSite.Page<CNT_FPRGController>("datalist_fpst", RN))[1]);
                Assert.Equal("CC-1", Assert.Single(aSite.Page<CNT_FPIMController>("datalist_fpic", M))[1]);
                // Read for G, the IDRECO___UID of the MDL_CNT_FPCC row, whose amount of 100 is
                // column 6.
                Assert.Equal("100,00", Assert.Single(aSite.Page<CNT_FPPGController>("datalist_fpcc", G))[6]);
                // The single payment of 100 recorded against instalment T.
                Assert.Equal("100,00", Assert.Single(aSite.Page<CNT_FPRTController>("datalist_inca", T))[2]);
            }
        }

        [Fact]
        public void FatturaPassiva_RicercheDeiCampiCollegati()
        {
            using (var aSite = new WebSite())
            {
                // Compares ids as strings, like the fields; being local, it hides any Ids brought
                // in by the using static directives.
                string[] Ids(System.Collections.Generic.List<System.Collections.Generic.List<object>> thePage) => thePage.Select(r => r[0].ToString()).ToArray();
                // Read with OD, the invoice look-up returns NC before F.
                Assert.Equal(new[] { NC, F }, Ids(aSite.LinkPage<CNT_FPPGController>("IDFPAS___UID", OD)));
                Assert.Equal(new[] { OD }, Ids(aSite.LinkPage<CNT_FPPGController>("IDORDN___UID", OD)));
                // Without a parent id the order look-up returns nothing.
                Assert.Empty(aSite.LinkPage<CNT_FPPGController>("IDORDN___UID"));
                // The payment-term look-up is not read through LinkPage. Its definition comes from
                // the controller's non-public TELNEREXOnRetrieveLinkFieldDefinition, called by
                // reflection, and its list is then run with @IDORDN___UID bound directly.
                var aPaymentLink = (LinkFieldDefinition)typeof(CNT_FPPGController).GetMethod("TELNEREXOnRetrieveLinkFieldDefinition", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(aSite.Controller<CNT_FPPGController>(new NameValueCollection()), new object[] { "IDOPAG___UID", null, null, null });
                var aPayments = EnginePage(aPaymentLink.TELNEREXDatalistDefinition, new SortedList { ["@IDORDN___UID"] = OD });
                Assert.Equal(OP, Assert.Single(aPayments.Rows.Cast<DataRow>()).ItemArray[0].ToString());
                // Bound to OD it returns only OP; bound to an empty string it returns no rows.
                Assert.Empty(EnginePage(aPaymentLink.TELNEREXDatalistDefinition, new SortedList { ["@IDORDN___UID"] = "" }).Rows);
                // For M the centre look-up offers N2 but not N1, which M's MDL_CNT_FPIC row
                // already uses; without a parent id it is empty.
                var myCentres = Ids(aSite.LinkPage<CNT_FPICController>("IDCNCO___UID", M));
                Assert.Contains(N2, myCentres);
                Assert.DoesNotContain(N1, myCentres);
                Assert.Empty(aSite.LinkPage<CNT_FPICController>("IDCNCO___UID"));
                Assert.Equal(new[] { RR }, Ids(aSite.LinkPage<CNT_FPIOController>("IDORRGAC_UID", R1)));
                // IDFPRG___UID offers the invoice line R1 but not the credit-note line RN, which
                // IDFPRGRF_UID offers.
                Assert.Contains(R1, Ids(aSite.LinkPage<CNT_FPSTController>("IDFPRG___UID")));
                Assert.DoesNotContain(RN, Ids(aSite.LinkPage<CNT_FPSTController>("IDFPRG___UID")));
                Assert.Contains(RN, Ids(aSite.LinkPage<CNT_FPSTController>("IDFPRGRF_UID")));
                Assert.Contains(E, Ids(aSite.LinkPage<CNT_FPCCController>("IDEPER___UID")));
                Assert.Contains(N1, Ids(aSite.LinkPage<CNT_FPCCController>("IDCNCO___UID")));
                Assert.Contains(V, Ids(aSite.LinkPage<CNT_FPIMController>("CVOCID___UID")));
                // Other suppliers may be listed, so the row is picked by FO; column 1 is the
                // company name from MDL_SEG_CONT.
                var aSupplier = aSite.LinkPage<CNT_FPASController>("FORNID___UID").Single(r => r[0].ToString() == FO);
                Assert.Equal("Carta Srl", aSupplier[1]);
            }
        }

        [Fact]
        public void Fornitore_ContrattiEAllegati()
        {
            using (var aSite = new WebSite())
            {
                string aContract = Id(), aFile = Id(), aPointer = Id();
                // The contract and a file tied to FO by a pointer without CMPONOME_TXC are added
                // on top of the constructor's rows.
                Exec("INSERT INTO MDL_ACQ_CNTR (ID_______RGD, IDFORN___UID, NOME_____TXG, DATAINIZ_DTC, IMPORTO__IMP) VALUES (@C, @FO, 'Fornitura carta', '2024-01-01', 1000);" +
                    "INSERT INTO SYS_DMS_FILE (ID_______RGD, NOME_____TXG, DIMENS___ING) VALUES (@FI, 'Listino.PDF', 3145728);" +
                    "INSERT INTO SYS_DMS_FPTR (ID_______RGD, IDFILE___UID, IDENTITY_UID) VALUES (@P, @FI, @FO)", "@C", aContract, "@FO", FO, "@FI", aFile, "@P", aPointer);
                var aRow = Assert.Single(aSite.Page<CNT_FORNController>("cnt_forn_datalist1", FO));
                // Contract row: id, blanks, name, start date and an IMPORTO__IMP of 1000 read as
                // "1.000,00".
                Assert.Equal(new object[] { aContract, "", "Fornitura carta", "", "01/01/2024", "", "1.000,00" }, aRow.Take(7).Select(c => c.ToString()));
                aRow = Assert.Single(aSite.Page<CNT_FORNController>("datalist_fptr_alfo", FO));
                // A DIMENS___ING of 3145728, 3 × 1024 × 1024, reads "3 MB"; column 1 holds an icon
                // tag.
                Assert.Equal(new object[] { aPointer, "Listino.PDF", "3 MB" }, new[] { aRow[0].ToString(), aRow[2], aRow[3] });
                Assert.StartsWith("<i class=\"telnerex-icon telnerex-icon-", aRow[1].ToString());
            }
        }

        [Fact]
        public void AreaClientiFornitori_FattureAttivePassiveEAttivita()
        {
            using (var aSite = new WebSite())
            {
                string aCustomer = Id(), aSupplier = Id(), anInvoice = Id(), anOther = Id(), aDebit = Id(), aPassive = Id(), anActivity = Id(), aPointer = Id(), aFile = Id();
                // Customer and supplier both use aSite.CompanyId as IDCONTAT_UID. Invoice A has
                // 100 due with 40 paid, B has 50 due with 50 paid, and D is a TD05 document.
                Exec("INSERT INTO MDL_CNT_CUST (ID_______RGD, IDCONTAT_UID) VALUES (@CU, @AZ);" +
                    "INSERT INTO MDL_CNT_FORN (ID_______RGD, IDCONTAT_UID) VALUES (@SU, @AZ);" +
                    "INSERT INTO SYS_DMS_FILE (ID_______RGD, NOME_____TXG) VALUES (@FI, 'FA-5.pdf');" +
                    "INSERT INTO SYS_DMS_FPTR (ID_______RGD, IDFILE___UID, IDENTITY_UID) VALUES (@P, @FI, @A);" +
                    "INSERT INTO MDL_CNT_FATT (ID_______RGD, CLIENTID_UID, TIPODOCM_TXC, NUMERO___ING, DATA_____DTC, IMPTOTAL_IMP, DOCFILID_FLG) VALUES " +
                    "(@A, @CU, 'TD01', 5, '2024-05-01', 100, @P), (@B, @CU, 'TD01', 4, '2024-04-01', 50, NULL), (@D, @CU, 'TD05', 6, '2024-05-02', 10, NULL);" +
                    "INSERT INTO MDL_CNT_FART (ID_______RGD, FATTIVID_UID, DATA_____DTC, IMPORTO__IMP) VALUES (@R, @A, DATEADD(day, 10, GETDATE()), 100), (NEWID(), @B, DATEADD(day, 10, GETDATE()), 50);" +
                    "INSERT INTO MDL_CNT_INCA (ID_______RGD, IDRATAFA_UID, IMPORTO__IMP) VALUES (NEWID(), @R, 40);" +
                    "INSERT INTO MDL_CNT_INCA (ID_______RGD, IDRATAFA_UID, IMPORTO__IMP) SELECT NEWID(), ID_______RGD, 50 FROM MDL_CNT_FART WHERE FATTIVID_UID = @B;" +
                    "INSERT INTO MDL_CNT_FPAS (ID_______RGD, FORNID___UID, TIPODOCM_TXC, NUMERO___TXG, DATA_____DTC) VALUES (@PA, @SU, 'TD01', 'F-9', '2024-02-01');" +
                    "INSERT INTO MDL_CNT_FPRT (ID_______RGD, FPASID___UID, DATA_____DTC, IMPORTO__IMP, IMDAPAGA_IMP) VALUES (NEWID(), @PA, '2024-03-01', 10, 10);" +
                    "INSERT INTO MDL_CNT_ATEC (ID_______RGD, DIVISION_TXC, GRUPPO___TXC, TITOLO___TXG) VALUES (@AT, '62', '01', 'Produzione di software');" +
                    "INSERT INTO MDL_CNT_FOAT (ID_______RGD, IDFORN___UID, IDATEC___UID) VALUES (NEWID(), @SU, @AT)",
                    "@CU", aCustomer, "@SU", aSupplier, "@AZ", aSite.CompanyId, "@A", anInvoice, "@B", anOther, "@D", aDebit, "@R", Id(), "@PA", aPassive,
                    "@AT", anActivity, "@P", aPointer, "@FI", aFile);
                var myInvoices = aSite.Page<CNTController>("FATTT_datalist");
                // FATTT returns A and B but not the TD05 document D.
                Assert.Equal(new[] { anInvoice, anOther }, myInvoices.Select(r => r[0].ToString()));
                // Cells 1 to 6 of A: number 5, date, "Fattura" for TD01, two blanks and the total
                // "100,00".
                Assert.Equal(new object[] { "5", "01/05/2024", "Fattura", "", "", "100,00" }, myInvoices[0].Skip(1).Take(6));
                Assert.Contains("FA-5.pdf</a>", myInvoices[0][8].ToString());
                // Only A, with 60 of its 100 still open, is in FATTS; B's 50 is paid in full.
                Assert.Equal(new[] { anInvoice }, aSite.Page<CNTController>("FATTS_datalist").Select(r => r[0].ToString()));
                // The supplier's one passive invoice appears in both lists; its instalment of 10
                // has IMDAPAGA_IMP 10.
                Assert.Equal(new[] { aPassive }, aSite.Page<CNTController>("FPAST_datalist").Select(r => r[0].ToString()));
                Assert.Equal(new[] { aPassive }, aSite.Page<CNTController>("FPASS_datalist").Select(r => r[0].ToString()));
                // The code joins DIVISION_TXC and GRUPPO___TXC with a dot, "62" and "01" giving
                // "62.01".
                Assert.Equal(new object[] { "62.01", "Produzione di software" }, Assert.Single(aSite.Page<CNTController>("FOATA_datalist")).Skip(1).Take(2));
                // With no document profile yet, both lists are empty.
                Assert.Empty(aSite.Page<CNTController>("FODOA_datalist"));
                Assert.Empty(aSite.Page<CNTController>("FORQA_datalist"));
                // With document profiles the two lists are SQL built in 008: one profile asking for one document type, one question.
                string aProfile = Id(), aType = Id(), aQuestion = Id();
                Exec("INSERT INTO MDL_CNT_TPDO (ID_______RGD, NOME_____TXG) VALUES (@TD, 'DURC');" +
                    "INSERT INTO MDL_CNT_PRTP (ID_______RGD, IDPRDO___UID, IDTPDO___UID, OBBLIGAT_SNG) VALUES (NEWID(), @PD, @TD, 1);" +
                    "INSERT INTO MDL_CNT_FODO (ID_______RGD, IDFORN___UID, IDTPDO___UID, DATADOC__DTC) VALUES (NEWID(), @SU, @TD, '2024-06-30');" +
                    "INSERT INTO MDL_CNT_QCAP (ID_______RGD, POSIZION_ING, TITOLO___TXG) VALUES (@CP, 1, 'Qualità');" +
                    "INSERT INTO MDL_CNT_QCQS (ID_______RGD, IDQCAP___UID, POSIZION_ING, DOMANDA__TXX, TIPO_____ING) VALUES (@QS, @CP, 1, 'Fatturato', 4);" +
                    "INSERT INTO MDL_CNT_PRQS (ID_______RGD, IDPRDO___UID, IDQCQS___UID) VALUES (NEWID(), @PD, @QS);" +
                    "INSERT INTO MDL_CNT_FORQ (ID_______RGD, IDFORN___UID, IDQCQS___UID, VALDECIM_NMC, NONAPPL__SNG) VALUES (NEWID(), @SU, @QS, 1234567.5, 0)",
                    "@TD", aType, "@PD", aProfile, "@SU", aSupplier, "@CP", Id(), "@QS", aQuestion);
                // Profiles go in as a SortedList keyed by id; aProfile asks for one mandatory type
                // and one question.
                var myProfiles = new SortedList { [aProfile] = "Fornitori" };
                var anArea = aSite.Controller<CNTController>(new NameValueCollection());
                // Calls the named non-public query builder by reflection with the supplier and the
                // profiles. It returns SQL that EnginePage runs as the view of a
                // DatalistDefinition.
                string Built(string theMethod) => (string)typeof(CNTController).GetMethod(theMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(anArea, new object[] { aSupplier, myProfiles });
                // The first row reads true, matching OBBLIGAT_SNG 1 of the profile's type, then
                // the type name and the document date.
                Assert.Equal(new object[] { true, "DURC", "30/06/2024" }, EnginePage(new DatalistDefinition { MSTDBViewName = Built("GetQueryDocumenti") }, null).Rows[0].ItemArray.Skip(1).Take(3));
                // The decimal answer 1234567.5 reads "1.234.567,50".
                Assert.Equal(new object[] { "Qualità", "Fatturato", "1.234.567,50" }, EnginePage(new DatalistDefinition { MSTDBViewName = Built("GetQueryQuesiti") }, null).Rows[0].ItemArray.Skip(1).Take(3));
            }
        }

        [Fact]
        public void HomeAcquisti_ProcedimentiESuoiDocumenti()
        {
            using (var aSite = new WebSite())
            {
                string aProcedure = Id(), aThread = Id(), aRequest = Id(), aStatus = Id();
                // The procedure is owned by aSite.UserId through SYS_SEC_RECO. Request RD is in
                // state ST through a SYS_WKF_SREC of U, and joins the procedure through thread TH
                // and the SYS_WKF_PRMT row.
                Exec("INSERT INTO SYS_WKF_PRCD (ID_______RGD, NUMERO___ING, OGGETTO__TXG) VALUES (@PR, 3, 'Acquisto carta');" +
                    "INSERT INTO SYS_SEC_RECO (ID_______RGD, OWNER____OWN, SCHDNOME_TXG) VALUES (@PR, @ME, 'SYS_WKF_PRCD');" +
                    "INSERT INTO SYS_WKF_STTO (ID_______RGD, CODICE___TXC, NOME_____TXG) VALUES (@ST, 'RINVI', 'Rinviata');" +
                    "INSERT INTO MDL_ACQ_RDAC (ID_______RGD, NUMINPDA_TXC) VALUES (@RD, 'RDA-3');" +
                    "INSERT INTO SYS_SEC_RECO (ID_______RGD, SCHDNOME_TXG, SCHDMODN_TXG, IDSTTOUL_UID, REGDATA__DTR) VALUES (@RD, 'MDL_ACQ_RDAC', 'MSTMDL-PRJ-ERP-ACQ-RDAC', @ST, '2024-04-01');" +
                    "INSERT INTO SYS_WKF_SREC (ID_______RGD, IDRECO___UID, IDSTTO___UID, OWNER____OWN, REGDATA__DTR) VALUES (@SR, @RD, @ST, @U, '2024-04-02 10:30');" +
                    "INSERT INTO SYS_WKF_THRD (ID_______RGD, IDSRECUL_UID, NOME_____TXG) VALUES (@TH, @SR, 'Carta');" +
                    "INSERT INTO SYS_WKF_PRMT (ID_______RGD, IDPRCD___UID, IDTHRD___UID) VALUES (NEWID(), @PR, @TH)",
                    "@PR", aProcedure, "@ME", aSite.UserId, "@ST", aStatus, "@RD", aRequest, "@SR", Id(), "@U", U, "@TH", aThread);
                string[] myTypes = { "chkRdA", "chkOdA", "chkFat", "chkPag" };
                // Listed with all four type checks and chkInteresse, but not with chkOdA and
                // chkFat alone; its only document is an MDL_ACQ_RDAC row.
                Assert.Contains(aProcedure, aSite.Page<WKFController>("datalist1", theChecks: myTypes.Concat(new[] { "chkInteresse" }).ToArray()).Select(r => r[0].ToString()));
                Assert.DoesNotContain(aProcedure, aSite.Page<WKFController>("datalist1", theChecks: new[] { "chkOdA", "chkFat" }).Select(r => r[0].ToString()));
                var aDocument = Assert.Single(aSite.Page<WKFController>("datalist2", aProcedure));
                Assert.Equal(aRequest, aDocument[0].ToString());
                Assert.EndsWith("<br/>RDA-3", aDocument[1].ToString());
                // Column 3 ends with the state name, then the SREC owner's full name and the
                // registration time.
                Assert.EndsWith("<strong class=\"float-left\">Rinviata</strong><br/><span class=\"mt-1\">Mario Rossi 02/04/2024 10:30</span>", aDocument[3].ToString());
            }
        }
    }
}
