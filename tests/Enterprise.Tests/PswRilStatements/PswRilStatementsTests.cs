using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Modules.RIL.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using RILE = Beltevan.SDK.Core.Modules.RIL.Classes.RILE;
using GRUP = Beltevan.SDK.Core.Modules.RIL.Classes.GRUP;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.PswRilStatements
{
    /// <summary>The PSW (knowledge base, projects) and RIL (surveys) named statements through their callers, on the stand-in with
    /// 005's schema and a few rows seeded by each test (fresh ids, so runs on the same database do not meet).</summary>
    [Collection("Database")]
    public class PswRilStatementsTests
    {
        public PswRilStatementsTests()
        {
            // xUnit builds a new instance for every test, so the culture is pinned on the running
            // thread before each one.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void IncidentsArticlesFunctionsAndTests_TakeTheNextNumberAndPosition_AndANewVersionCopiesThePreviousVersionsFiles()
        {
            // project 0 on model 1; incident type 2; article state 3, type 4, profile 5; test plan 6; versions 0.9 (7), 1.0.0 (8), 2.0.0 (9)
            // with a file each (pointers 10..12 to DMS files 13..15)
            var i = Db.NewIds(16);
            // The model number takes the first 8 characters of the project id, so each run gets
            // its own. It is appended to the ids and bound as @16.
            string aModel = "PRJ-" + i[0].Substring(0, 8);
            Db.Run("INSERT INTO MDL_PDM_MODL (ID_______RGD, MODLNUMB_TXC) VALUES (@1, @16);" +
                "INSERT INTO MDL_PDM_PART (IDMODNUM_UID, MODLNMID_TXC, PARTNUMB_TXC) VALUES (@1, @16, 'A0000000');" +
                "INSERT INTO MDL_PSW_PROJ (ID_______RGD, IDMODNUM_UID, MODELNUM_TXC, NOME_____TXG) VALUES (@0, @1, @16, 'Alfa');" +
                "INSERT INTO MDL_PSW_TINC (ID_______RGD, NOME_____TXG) VALUES (@2, 'Anomalia');" +
                "INSERT INTO MDL_PSW_KSTA (ID_______RGD, CODICE___TXC) VALUES (@3, 'BOZZA');" +
                "INSERT INTO MDL_PSW_KTIP (ID_______RGD, CODICE___TXC) VALUES (@4, 'FAQ');" +
                "INSERT INTO MDL_PSW_PROF (ID_______RGD, NOME_____TXG) VALUES (@5, 'Utente');" +
                "INSERT INTO MDL_PSW_PNTS (ID_______RGD, NOME_____TXG) VALUES (@6, 'Piano')", i.Concat(new[] { aModel }).ToArray());
            string[] aTitles = { "Vecchio", "Setup", "Nuovo" };
            // Versions 0.9.0, 1.0.0 and 2.0.0 each get a DMS file and a pointer. Positional
            // arguments are @0 version, @1 project, @2 model id, @3 model number, @4 title, @5
            // major, @6 minor, @7 file, @8 pointer.
            for (int k = 0; k < 3; k++)
                Db.Run("INSERT INTO MDL_PSW_VERS (ID_______RGD, IDPROGET_UID, IDMODNUM_UID, MODELNUM_TXC, NOME_____TXG, MAJOR____ING, MINOR____ING, REVISION_ING) VALUES (@0, @1, @2, @3, @4, @5, @6, 0);" +
                    "INSERT INTO SYS_DMS_FILE (ID_______RGD, NOME_____TXG, DATA_____DTC) VALUES (@7, @4, GETDATE());" +
                    "INSERT INTO SYS_DMS_FPTR (ID_______RGD, IDFILE___UID, IDENTITY_UID, CMPONOME_TXC) VALUES (@8, @7, @0, 'FILEID___FLG');" +
                    "INSERT INTO MDL_PSW_FILE (IDVERS___UID, FILEID___FLG, TITOLO___TXG, ARCHITET_TXG) VALUES (@0, @8, @4, 'x64')",
                    i[7 + k], i[0], i[1], aModel, aTitles[k], new[] { 0, 1, 2 }[k], new[] { 9, 0, 0 }[k], i[13 + k], i[10 + k]);
            ErrorMessage anError;
            var aProject = new PROJ { ID_RGD = i[0] };
            // The project is read first because it becomes the owner of the new incidents and
            // version. The version's model number below is built from the project's.
            Assert.True(aProject.Read(out anError), anError?.Message);

            Db.InSession(i[0], true, () =>
            {
                // Creates the entity, asserts success with the result and message, and returns the
                // entity for chaining.
                Func<BoundEntity, BoundEntity> Created = e => { var r = e.Create(out anError); Assert.True(r == BoundEntity.CreateResult.Success, r + ": " + anError?.Message); return e; };
                // incidents: each the number after the last
                var anIncidents = new[] { 0, 1 }.Select(k => (INCI)Created(new INCI { OwnerEntity = aProject, IDTINC_UID = i[2], TITOLO_TXG = "Guasto " + k })).ToArray();
                Assert.Equal(i[0], anIncidents[0].IDPROGET_UID.ToUpper());
                Assert.Equal(anIncidents[0].NUMERO_ING + 1, anIncidents[1].NUMERO_ING);
                // an article numbered 0 takes the next number, and is found by it
                var anArticle = (KBAS)Created(new KBAS { IDPROGET_UID = i[0], IDKSTA_UID = i[3], IDKTIP_UID = i[4], IDPROF_UID = i[5], NOME_TXG = "Come fare" });
                Assert.True(anArticle.NUMERO_ING > 0);
                var aFound = new KBAS();
                Assert.True(aFound.ReadByNumber(anArticle.NUMERO_ING, out anError), anError?.Message);
                Assert.Equal(anArticle.ID_RGD.ToUpper(), aFound.ID_RGD.ToUpper());
                // functions: codes run on across projects, positions within the project, then within the parent
                var aFunctions = new[] { 0, 1 }.Select(k => (FUNZ)Created(new FUNZ { IDPROGET_UID = i[0], IDPROF_UID = i[5], NOME_TXG = "Funzione " + k })).ToArray();
                // The child is given no project. Reading it back by its code finds project i[0],
                // so it takes the project of its parent.
                var aChild = (FUNZ)Created(new FUNZ { IDFUNREF_UID = aFunctions[1].ID_RGD, IDPROF_UID = i[5], NOME_TXG = "Sotto" });
                Assert.Equal(new[] { aFunctions[0].CODICE_ING + 1, aFunctions[0].CODICE_ING + 2 }, new[] { aFunctions[1].CODICE_ING, aChild.CODICE_ING });
                // Positions count separately in each scope: 1 and 2 among the project's top
                // functions, and 1 again as the first child of its parent.
                Assert.Equal(new[] { 1L, 2L, 1L }, new[] { aFunctions[0].POSIZION_ING, aFunctions[1].POSIZION_ING, aChild.POSIZION_ING });
                var aFunction = new FUNZ();
                Assert.True(aFunction.ReadByNumber(aChild.CODICE_ING, out anError), anError?.Message);
                Assert.Equal(i[0], aFunction.IDPROGET_UID.ToUpper());
                // tests of a plan
                var aTests = new[] { 0, 1 }.Select(k => (TEST)Created(new TEST { IDPNTS_UID = i[6], CODICE_TXC = "T" + k, NOME_TXG = "Test", VALORMIN_ING = 0, VALORMAX_ING = 10, SOGLATTE_ING = 5, SOGLCRIT_ING = 8 })).ToArray();
                Assert.Equal(new[] { 1L, 2L }, aTests.Select(t => t.POSIZION_ING));

                // version 1.1.0 copies the files of 1.0.0, the highest below it, onto new pointers to the same stored file
                var aVersion = (VERS)Created(new VERS { OwnerEntity = aProject, IDPROGET_UID = i[0], MAJOR_ING = 1, MINOR_ING = 1 });
                Assert.Equal(aModel + "-1-1-0", aVersion.MODELNUM_TXC);
                var aCopies = Db.Read("SELECT F.TITOLO___TXG, P.IDFILE___UID, P.ID_______RGD FROM MDL_PSW_FILE F INNER JOIN SYS_DMS_FPTR P ON P.ID_______RGD = F.FILEID___FLG WHERE F.IDVERS___UID = @V", "@V", aVersion.ID_RGD);
                var aCopy = aCopies.Rows.Cast<DataRow>().Single();
                // The copy keeps the title and the stored file, i[14], but gets a new pointer
                // rather than 1.0.0's pointer i[11]. Guids are compared because the columns hold
                // uniqueidentifier values.
                Assert.Equal(new object[] { "Setup", new Guid(i[14]) }, new[] { aCopy[0], aCopy[1] });
                Assert.NotEqual(new Guid(i[11]), aCopy[2]);
            });
        }

        [Fact]
        public void AProject_ListsItsFunctionTreeArticlesVersionsNotesAndFiles()
        {
            // project 0 (another, 1); functions A 2 (position 2), B 3 (1), A's children A1 4 (1), A2 5 (2), A1's child 6; article types 7, 8
            // (9 in project 1); versions 1.0.0 10 (released, public), 1.1.0 11, 2.0.0 12 (released); correlation types 13 (Italian name), 14
            var i = Db.NewIds(15);
            // Rows are inserted out of order (A2 before A1, K2 before K1, N3 before N2), so every
            // ordering asserted below comes from position, number or version, not insertion. The
            // same GUIDs 7, 8 and 9 serve as ids in different tables. @14 is the article of
            // project 1.
            Db.Run("INSERT INTO MDL_PSW_PROJ (ID_______RGD, NOME_____TXG) VALUES (@0, 'Alfa');" +
                "INSERT INTO MDL_PSW_PROJ (ID_______RGD, NOME_____TXG) VALUES (@1, 'Beta');" +
                "INSERT INTO MDL_PSW_FUNZ (ID_______RGD, IDPROGET_UID, POSIZION_ING, NOME_____TXG) VALUES (@2, @0, 2, 'A');" +
                "INSERT INTO MDL_PSW_FUNZ (ID_______RGD, IDPROGET_UID, POSIZION_ING, NOME_____TXG) VALUES (@3, @0, 1, 'B');" +
                "INSERT INTO MDL_PSW_FUNZ (ID_______RGD, IDPROGET_UID, IDFUNREF_UID, POSIZION_ING, NOME_____TXG) VALUES (@5, @0, @2, 2, 'A2');" +
                "INSERT INTO MDL_PSW_FUNZ (ID_______RGD, IDPROGET_UID, IDFUNREF_UID, POSIZION_ING, NOME_____TXG) VALUES (@4, @0, @2, 1, 'A1');" +
                "INSERT INTO MDL_PSW_FUNZ (ID_______RGD, IDPROGET_UID, IDFUNREF_UID, POSIZION_ING, NOME_____TXG) VALUES (@6, @0, @4, 1, 'A1a');" +
                "INSERT INTO MDL_PSW_KTIP (ID_______RGD, CODICE___TXC) VALUES (@7, 'T1');" +
                "INSERT INTO MDL_PSW_KTIP (ID_______RGD, CODICE___TXC) VALUES (@8, 'T2');" +
                "INSERT INTO MDL_PSW_KTIP (ID_______RGD, CODICE___TXC) VALUES (@9, 'T3');" +
                "INSERT INTO MDL_PSW_KBAS (IDPROGET_UID, IDKTIP___UID, NUMERO___ING, NOME_____TXG) VALUES (@0, @8, 2, 'K2');" +
                "INSERT INTO MDL_PSW_KBAS (IDPROGET_UID, IDKTIP___UID, NUMERO___ING, NOME_____TXG) VALUES (@0, @7, 1, 'K1');" +
                "INSERT INTO MDL_PSW_KBAS (ID_______RGD, IDPROGET_UID, IDKTIP___UID, NUMERO___ING, NOME_____TXG) VALUES (@14, @1, @9, 3, 'K3');" +
                "INSERT INTO MDL_PSW_VERS (ID_______RGD, IDPROGET_UID, MAJOR____ING, MINOR____ING, REVISION_ING, DTRILASC_DTC, ISPUBLIC_SNG) VALUES (@10, @0, 1, 0, 0, GETDATE(), 1);" +
                "INSERT INTO MDL_PSW_VERS (ID_______RGD, IDPROGET_UID, MAJOR____ING, MINOR____ING, REVISION_ING) VALUES (@11, @0, 1, 1, 0);" +
                "INSERT INTO MDL_PSW_VERS (ID_______RGD, IDPROGET_UID, MAJOR____ING, MINOR____ING, REVISION_ING, DTRILASC_DTC) VALUES (@12, @0, 2, 0, 0, GETDATE());" +
                "INSERT INTO MDL_PSW_VERS (IDPROGET_UID, MAJOR____ING, MINOR____ING, REVISION_ING) VALUES (@1, 1, 0, 0);" +
                "INSERT INTO MDL_PSW_NRIL (IDVERS___UID, TITOLO___TXG) VALUES (@10, 'N1');" +
                "INSERT INTO MDL_PSW_NRIL (IDVERS___UID, TITOLO___TXG) VALUES (@12, 'N3');" +
                "INSERT INTO MDL_PSW_NRIL (IDVERS___UID, TITOLO___TXG) VALUES (@11, 'N2');" +
                "INSERT INTO SYS_DMS_FPTR (IDENTITY_UID, RUOLO____TXC, NOTE_____TXG) VALUES (@0, 'RISO', 'progetto');" +
                "INSERT INTO SYS_DMS_FPTR (IDENTITY_UID, CMPONOME_TXC, NOTE_____TXG) VALUES (@0, 'DOCFILID_FLG', 'campo');" +
                "INSERT INTO SYS_DMS_FPTR (IDENTITY_UID, RUOLO____TXC, NOTE_____TXG) VALUES (@2, 'RISO', 'funzione');" +
                "INSERT INTO SYS_DMS_FPTR (IDENTITY_UID, RUOLO____TXC, NOTE_____TXG) VALUES (@14, 'RISO', 'articolo');" +
                "INSERT INTO MDL_PSW_KCOR (ID_______RGD, CODICE___TXC) VALUES (@13, 'VEDI');" +
                "INSERT INTO MDL_PSW_KCOR (ID_______RGD, CODICE___TXC) VALUES (@7, 'SOST');" +
                "INSERT INTO MDL_CMS_CULT (ID_______RGD, CODICE___TXG) VALUES (@8, 'it-IT');" +
                "INSERT INTO MDL_CMS_CULT (ID_______RGD, CODICE___TXG) VALUES (@9, 'en-GB');" +
                "INSERT INTO MDL_PSW_CTXT (IDKCOR___UID, IDCMSCUL_UID, NOME_____TXG) VALUES (@13, @9, 'See also');" +
                "INSERT INTO MDL_PSW_CTXT (IDKCOR___UID, IDCMSCUL_UID, NOME_____TXG) VALUES (@13, @8, 'Vedi anche');" +
                "INSERT INTO MDL_PSW_CTXT (IDKCOR___UID, IDCMSCUL_UID, NOME_____TXG) VALUES (@7, @9, 'Replaces')", i);
            ErrorMessage anError;
            var aProject = new PROJ { ID_RGD = i[0] };
            var aFunction = new FUNZ { ID_RGD = i[2] };
            List<FUNZ> aFunctions;
            Assert.True(aProject.GetFunzioniPrincipali(out aFunctions, out anError), anError?.Message);
            // The top-level functions come back by position: B (1) before A (2).
            Assert.Equal(new[] { "B", "A" }, aFunctions.Select(f => f.NOME_TXG));
            Assert.True(aFunction.GetFunzioniPrincipali(out aFunctions, out anError), anError?.Message);
            Assert.Equal(new[] { "A1", "A2" }, aFunctions.Select(f => f.NOME_TXG));
            Assert.True(aFunction.GetFunzioniComplete(out aFunctions, out anError), anError?.Message);
            // The whole subtree is listed depth first with its level, so A1a follows its parent A1
            // before A2 does.
            Assert.Equal(new[] { "A1 1", "A1a 2", "A2 1" }, aFunctions.Select(f => f.NOME_TXG + " " + f.LIVELLO));

            List<KBAS> anArticles;
            Assert.True(aProject.GetKB(null, out anArticles, out anError), anError?.Message);
            // A null type lists all the project's articles by number. K3 belongs to project 1 and
            // is left out.
            Assert.Equal(new[] { "K1", "K2" }, anArticles.Select(k => k.NOME_TXG));
            Assert.True(aProject.GetKB(i[8], out anArticles, out anError), anError?.Message);
            Assert.Equal(new[] { "K2" }, anArticles.Select(k => k.NOME_TXG));
            List<KTIP> aTypes;
            Assert.True(aProject.GetTipiKBProgetto(out aTypes, out anError), anError?.Message);
            // Only the types used by the project's own articles are listed. T3 is used only in
            // project 1.
            Assert.Equal(new[] { "T1", "T2" }, aTypes.Select(t => t.CODICE_TXC));

            // release notes after 1.0.0 up to 2.0.0, and those of 1.1.0 alone; released versions; public projects
            List<NRIL> aNotes;
            // The range excludes its start and includes its end: 1.0.0 is left out and 2.0.0 is
            // kept. With a null end, only the start version's notes come back.
            Assert.True(aProject.GetNoteRilascio(new Version(1, 0, 0), new Version(2, 0, 0), out aNotes, out anError), anError?.Message);
            Assert.Equal(new[] { "N2", "N3" }, aNotes.Select(n => n.TITOLO_TXG));
            Assert.True(aProject.GetNoteRilascio(new Version(1, 1, 0), null, out aNotes, out anError), anError?.Message);
            Assert.Equal(new[] { "N2" }, aNotes.Select(n => n.TITOLO_TXG));
            List<VERS> aVersions;
            // Only versions with a release date count, so 1.1.0 is left out.
            Assert.True(aProject.GetVersioniRilasciate(null, null, out aVersions, out anError), anError?.Message);
            Assert.Equal(new[] { i[10], i[12] }, aVersions.Select(v => v.ID_RGD.ToUpper()));
            List<PROJ> aProjects;
            Assert.True(aProject.GetProgettiPubblici(out aProjects, out anError), anError?.Message);
            // Projects from other runs may appear, so only the two seeded here are kept. Project 1
            // has no public released version.
            Assert.Equal(new[] { i[0] }, aProjects.Select(p => p.ID_RGD.ToUpper()).Where(p => p == i[0] || p == i[1]));

            // resource files (by role) of the project, a function, an article
            List<Beltevan.SDK.Core.Modules.DMS.Classes.FPTR> aFiles;
            // Only pointers with role RISO are resources. The pointer that names a field
            // (CMPONOME) is not.
            Assert.True(aProject.GetFilesRisorse(out aFiles, out anError), anError?.Message);
            Assert.Equal(new[] { "progetto" }, aFiles.Select(f => f.NOTE_TXG));
            Assert.True(aFunction.GetFilesRisorse(out aFiles, out anError), anError?.Message);
            Assert.Equal(new[] { "funzione" }, aFiles.Select(f => f.NOTE_TXG));
            Assert.True(new KBAS { ID_RGD = i[14] }.GetFilesRisorse(out aFiles, out anError), anError?.Message);
            Assert.Equal(new[] { "articolo" }, aFiles.Select(f => f.NOTE_TXG));

            // correlation types: the Italian name, else the code
            List<KeyValuePair<object, string>> aCorrelations = null;
            object aDefault;
            Db.InSession(i[0], true, () => Assert.True(new KBKB { IDKBAS_UID = i[14] }.UIGetListaTipiCorrelazione(null, null, out aCorrelations, out aDefault, out anError), anError?.Message));
            // Type 13 has an it-IT name and gets it. Type 7 has only an en-GB name and falls back
            // to its code. The list is filtered to these two because other types may exist.
            Assert.Equal(new[] { "SOST", "Vedi anche" }, aCorrelations.Where(c => c.Key.ToString().ToUpper() == i[7] || c.Key.ToString().ToUpper() == i[13]).Select(c => c.Value));
        }

        [Fact]
        public void AProjectTitle_AFunctionTitle_AndAnArticleText_CanBeEditedInTheirOwnCulture()
        {
            // project 0, its function 1, article 2; culture 3; project title 4, function title 5, article text 6
            var i = Db.NewIds(7);
            Db.Run("INSERT INTO MDL_PSW_PROJ (ID_______RGD, NOME_____TXG) VALUES (@0, 'Alfa');" +
                "INSERT INTO MDL_PSW_FUNZ (ID_______RGD, IDPROGET_UID, NOME_____TXG) VALUES (@1, @0, 'Funzione');" +
                "INSERT INTO MDL_PSW_KBAS (ID_______RGD, IDPROGET_UID, NOME_____TXG) VALUES (@2, @0, 'Come fare');" +
                "INSERT INTO MDL_PSW_PTXT (ID_______RGD, IDPROJ___UID, IDCULTUR_UID, NOME_____TXG) VALUES (@4, @0, @3, 'Titolo');" +
                "INSERT INTO MDL_PSW_FTXT (ID_______RGD, IDFUNZ___UID, IDCULTUR_UID, NOME_____TXG) VALUES (@5, @1, @3, 'Titolo');" +
                "INSERT INTO MDL_PSW_KTXT (ID_______RGD, IDKBAS___UID, IDCULT___UID, TITOLO___TXG, TESTO____TXX) VALUES (@6, @2, @3, 'Titolo', 'Testo')", i);
            Db.MasterRecord(i[4], "MDL_PSW_PTXT");
            Db.MasterRecord(i[5], "MDL_PSW_FTXT");
            Db.MasterRecord(i[6], "MDL_PSW_KTXT");
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                var aTitle = Db.Read<PTXT>(i[4]);
                aTitle.NOME_TXG = "Nuovo";
                Assert.True(aTitle.Update(out anError) == BoundEntity.UpdateResult.Success, anError?.Message);
                var aFunctionTitle = Db.Read<FTXT>(i[5]);
                aFunctionTitle.NOME_TXG = "Nuovo";
                Assert.True(aFunctionTitle.Update(out anError) == BoundEntity.UpdateResult.Success, anError?.Message);
                var aText = Db.Read<KTXT>(i[6]);
                aText.TITOLO_TXG = "Nuovo";
                Assert.True(aText.Update(out anError) == BoundEntity.UpdateResult.Success, anError?.Message);
            });
            // The values are read back from the tables, so the updates are shown to be written and
            // not only held in the objects.
            Assert.Equal(new object[] { "Nuovo", "Nuovo", "Nuovo" }, new[] { Db.Read("SELECT NOME_____TXG FROM MDL_PSW_PTXT WHERE ID_______RGD = @I", "@I", i[4]).Rows[0][0],
                Db.Read("SELECT NOME_____TXG FROM MDL_PSW_FTXT WHERE ID_______RGD = @I", "@I", i[5]).Rows[0][0],
                Db.Read("SELECT TITOLO___TXG FROM MDL_PSW_KTXT WHERE ID_______RGD = @I", "@I", i[6]).Rows[0][0] });
        }

        [Fact]
        public void ASurveyResponse_IsValidated_AndItsQuestionnaireFindsResponsesFieldsValuesAndAttachments()
        {
            // questionnaire 0 (account 1); sections 2 (position 2), 3 (1); group 4 of section 2 with fields F1 5 (text, mandatory), Totale 6,
            // its sub-items Sub1 7 and Sub2 8 (whole numbers); responses 9 (closed, by account 1), 10, 11
            var i = Db.NewIds(12);
            // The code takes the first 8 characters of the questionnaire id, so it is unique per
            // run. It is appended to the ids and bound as @12.
            string aCode = "Q-" + i[0].Substring(0, 8);
            Db.Run("INSERT INTO MDL_RIL_QUES (ID_______RGD, CODICE___TXG, NOME_____TXG) VALUES (@0, @12, 'Questionario');" +
                "INSERT INTO MDL_RIL_SEZN (ID_______RGD, IDQUEST__UID, POSIZION_ING, TITOLO___TXG) VALUES (@2, @0, 2, 'Dati');" +
                "INSERT INTO MDL_RIL_SEZN (ID_______RGD, IDQUEST__UID, POSIZION_ING, TITOLO___TXG) VALUES (@3, @0, 1, 'Intro');" +
                "INSERT INTO MDL_RIL_GRUP (ID_______RGD, IDSEZION_UID, TIPOCAMP_TXC, POSIZION_ING, TITOLO___TXG) VALUES (@4, @2, 'G', 1, 'Gruppo');" +
                "INSERT INTO MDL_RIL_SPDS (ID_______RGD, IDGRUPPO_UID, POSIZION_ING, TIPO_____ING, NOME_____TXG, OBBLIGAT_SNG) VALUES (@5, @4, 1, 1, 'F1', 1);" +
                "INSERT INTO MDL_RIL_SPDS (ID_______RGD, IDGRUPPO_UID, POSIZION_ING, TIPO_____ING, NOME_____TXG, CODICE___TXC) VALUES (@6, @4, 2, 2, 'Totale', 'T');" +
                "INSERT INTO MDL_RIL_SPDS (ID_______RGD, IDGRUPPO_UID, POSIZION_ING, TIPO_____ING, NOME_____TXG, CODICE___TXC, IDSPDSRF_UID) VALUES (@7, @4, 3, 2, 'Sub1', 'S1', @6);" +
                "INSERT INTO MDL_RIL_SPDS (ID_______RGD, IDGRUPPO_UID, POSIZION_ING, TIPO_____ING, NOME_____TXG, CODICE___TXC, IDSPDSRF_UID) VALUES (@8, @4, 4, 2, 'Sub2', 'S2', @6);" +
                "INSERT INTO MDL_RIL_RILE (ID_______RGD, IDQUEST__UID, IDACCCMS_UID, DATACHIU_DTC) VALUES (@9, @0, @1, GETDATE());" +
                "INSERT INTO MDL_RIL_RILE (ID_______RGD, IDQUEST__UID) VALUES (@10, @0);" +
                "INSERT INTO MDL_RIL_RILE (ID_______RGD, IDQUEST__UID) VALUES (@11, @0);" +
                "INSERT INTO MDL_RIL_SPEC (IDRILEV__UID, IDSPDS___UID, VALINTER_ING) VALUES (@9, @6, 10);" +
                "INSERT INTO MDL_RIL_SPEC (IDRILEV__UID, IDSPDS___UID, VALINTER_ING) VALUES (@9, @7, 12);" +
                "INSERT INTO MDL_RIL_SPEC (IDRILEV__UID, IDSPDS___UID, VALINTER_ING) VALUES (@9, @8, 5);" +
                "INSERT INTO SYS_DMS_FPTR (IDENTITY_UID, RUOLO____TXC, NOTE_____TXG) VALUES (@0, 'ALLE', 'istruzioni')", i.Concat(new[] { aCode }).ToArray());
            ErrorMessage anError;
            var aQuestionnaire = new QUES { ID_RGD = i[0] };
            var aResponse = new RILE { ID_RGD = i[9] };
            Assert.True(aResponse.Read(out anError), anError?.Message);

            // the mandatory text is missing and a sub-item exceeds its total
            string aValidation = null;
            Db.InSession(i[1], true, () => Assert.True(aQuestionnaire.LogicalValidation(i[9], out aValidation, out anError), anError?.Message));
            // F1 is mandatory and has no value. Sub1 (12) exceeds its total Totale (10), while
            // Sub2 (5) does not and goes unreported.
            Assert.Contains("non è stato inserito un valore nel campo \"F1\"", aValidation);
            Assert.Contains("il valore \"S1 - Sub1\" non può essere maggiore del valore \"T - Totale\"", aValidation);
            Assert.DoesNotContain("Sub2", aValidation);
            List<SEZN> aSections;
            Assert.True(aResponse.GetMappaSQL(out aSections, out anError), anError?.Message);
            // Sections come back by position: Intro (1) before Dati (2).
            Assert.Equal(new[] { "Intro", "Dati" }, aSections.Select(z => z.TITOLO_TXG));

            // look-ups by code and account, a page of responses (newest first) and the closed/open counts
            string anId;
            Assert.True(aQuestionnaire.FindByCode(aCode, out anId, out anError), anError?.Message);
            Assert.Equal(i[0], anId.ToUpper());
            Assert.True(aResponse.FindByAccount(i[0], i[1], out anId, out anError), anError?.Message);
            Assert.Equal(i[9], anId.ToUpper());
            int aClosed, anOpen;
            List<RILE> aResponses;
            // The page holds only response 10 of the two open ones, while the counts cover all
            // three responses: 1 closed, 2 open.
            Assert.True(aQuestionnaire.FindRilevazioni(true, 2, 1, out aClosed, out anOpen, out aResponses, out anError), anError?.Message);
            Assert.Equal(new[] { i[10] }, aResponses.Select(r => r.ID_RGD.ToUpper()));
            Assert.Equal(new[] { 1, 2 }, new[] { aClosed, anOpen });

            // the section's fields and the response's values in it; the same-type fields a sub-item may name as its total; attachments
            List<SPDS> aFields;
            Assert.True(new SEZN { ID_RGD = i[2] }.GetListaSpecifiche(out aFields, out anError), anError?.Message);
            Assert.Equal(new[] { "F1", "Totale", "Sub1", "Sub2" }, aFields.Select(f => f.NOME_TXG));
            List<SPEC> aValues;
            Assert.True(aResponse.GetListaValoriSezione(i[2], out aValues, out anError), anError?.Message);
            // The values come in field order: Totale 10, Sub1 12, Sub2 5. F1 has no value row.
            Assert.Equal(new[] { 10L, 12L, 5L }, aValues.Select(v => v.VALINTER_ING));
            List<KeyValuePair<object, string>> aTotals = null;
            object aDefault;
            // For Sub1, the candidates are the type-2 fields other than itself. F1 (type 1) and
            // Sub1 are left out.
            Db.InSession(i[1], true, () => Assert.True(aFields[2].UIGetListaCampiDiCui(null, new System.Collections.SortedList { { "TIPO_____ING", 2L } }, out aTotals, out aDefault, out anError), anError?.Message));
            Assert.Equal(new[] { "Totale", "Sub2" }, aTotals.Select(t => t.Value));
            List<Beltevan.SDK.Core.Modules.DMS.Classes.FPTR> anAttachments;
            Assert.True(aQuestionnaire.GetListaAllegati(out anAttachments, out anError), anError?.Message);
            Assert.Equal(new[] { "istruzioni" }, anAttachments.Select(a => a.NOTE_TXG));
            // the typed values the Excel export puts in the response's columns (the report it fills is not shipped)
            var aTyped = Db.Read("RIL_REPORTVALORISPECIFICHEQUESTIONARIOTYPED", "@ID_QUESTIONARIO", i[0]);
            // Rows are sorted by text because their order is not part of the check. The decimal is
            // formatted with "0.##", so a zero prints as "0" whatever its scale.
            Assert.Equal(new[] { "Sub1 2 12 0 False", "Sub2 2 5 0 False", "Totale 2 10 0 False" }, aTyped.Rows.Cast<DataRow>()
                .Select(r => r["SPECIFICA_DESCRITTIVA_NOME"] + " " + r["SPECIFICA_DESCRITTIVA_TIPO"] + " " + r["VALORE_TIPO2"] + " " + Convert.ToDecimal(r["VALORE_TIPO3"]).ToString("0.##") + " " + r["VALORE_TIPO5"]).OrderBy(t => t));
        }

        [Fact]
        public void AResponseContactCoveredByASubscriptionInForce_GetsNoNewOne()
        {
            // notice 0 (category 1, priority 1) of questionnaire 2; contact 3 subscribed to notice 4 (same category, priority 2);
            // contact 5 subscribed to notice 6 (priority 0) and, terminated, to notice 0; response 7 of contact 3
            var i = Db.NewIds(8);
            // Contact 3 holds a subscription of the same category at priority 2, which is at least
            // notice 0's priority of 1. Contact 5 has only priority 0 and a subscription to notice
            // 0 that ended yesterday.
            Db.Run("INSERT INTO MDL_PRI_INFO (ID_______RGD, IDICAT___UID, PRIORITA_ING, NOME_____TXG) VALUES (@0, @1, 1, 'Informativa');" +
                "INSERT INTO MDL_PRI_INFO (ID_______RGD, IDICAT___UID, PRIORITA_ING, NOME_____TXG) VALUES (@4, @1, 2, 'Estesa');" +
                "INSERT INTO MDL_PRI_INFO (ID_______RGD, IDICAT___UID, PRIORITA_ING, NOME_____TXG) VALUES (@6, @1, 0, 'Ridotta');" +
                "INSERT INTO MDL_SEG_CONT (ID_______RGD) VALUES (@3);" +
                "INSERT INTO MDL_SEG_CONT (ID_______RGD) VALUES (@5);" +
                "INSERT INTO MDL_PRI_SOTT (IDCONTAT_UID, IDINFO___UID, DATASOTT_DTC) VALUES (@3, @4, GETDATE());" +
                "INSERT INTO MDL_PRI_SOTT (IDCONTAT_UID, IDINFO___UID, DATASOTT_DTC) VALUES (@5, @6, GETDATE());" +
                "INSERT INTO MDL_PRI_SOTT (IDCONTAT_UID, IDINFO___UID, DATASOTT_DTC, DATATERM_DTC) VALUES (@5, @0, GETDATE(), DATEADD(day, -1, GETDATE()));" +
                "INSERT INTO MDL_RIL_QUES (ID_______RGD, IDINFORC_UID) VALUES (@2, @0);" +
                "INSERT INTO MDL_RIL_RILE (ID_______RGD, IDQUEST__UID, IDCONT___UID) VALUES (@7, @2, @3)", i);
            ErrorMessage anError;
            var aResponse = new RILE { ID_RGD = i[7] };
            Assert.True(aResponse.Read(out anError), anError?.Message);
            Db.InSession(i[3], true, () => Assert.True(aResponse.VerificaPrivacyReferenteCompilazioneSenzaInvio(null, i[0], out anError), anError?.Message));
            // The verification added no subscription: contact 3 still has exactly one.
            Assert.Equal(1, Db.Read("SELECT ID_______RGD FROM MDL_PRI_SOTT WHERE IDCONTAT_UID = @C", "@C", i[3]).Rows.Count);
            // neither a lower priority nor a terminated subscription covers the notice
            Assert.Empty(Db.Read("RIL_GETSOTTOSCRIZIONIVALIDE", "@ID_INFORMATIVA", i[0], "@ID_CATEGORIA_INFORMATIVA", i[1], "@PRIORITA_INFORMATIVA", 1L, "@ID_CONTATTO", i[5]).Rows.Cast<DataRow>());
        }

        [Fact]
        public void ATableGroup_InsertsRowsAndDeletesColumns_AndItsCellsAreNamedByTheirHeaders()
        {
            // group 0: a 3 x 3 table, row 1 the column headers, column 1 the row headers
            var i = Db.NewIds(1);
            Db.Run("INSERT INTO MDL_RIL_GRUP (ID_______RGD, TIPOCAMP_TXC, NUMRIGHE_ING, NUMCOLON_ING, TITOLO___TXG) VALUES (@0, 'T', 3, 3, 'Tabella')", i[0]);
            // Indexed [y - 1, x - 1]. Row 1 holds the column headers and column 1 the row headers.
            // Cell (1,1) is empty.
            string[,] aHeaders = { { null, "Anno 2023", "Anno 2024" }, { "Ricavi", null, null }, { "Costi", null, null } };
            ErrorMessage anError;
            Db.InSession(i[0], true, () =>
            {
                for (int y = 1; y <= 3; y++)
                    for (int x = 1; x <= 3; x++)
                        Assert.Equal(BoundEntity.CreateResult.Success, new CELL { IDGRUPPO_UID = i[0], XORDINAL_ING = x, YORDINAL_ING = y, INVARIAN_TXG = aHeaders[y - 1, x - 1],
                            INTESTAZ_SNG = aHeaders[y - 1, x - 1] != null, TIPODATO_ING = 1 }.Create(out anError));
            });
            Func<long, long, string> Summary = (x, y) =>
            {
                var aCell = new CELL();
                aCell.LoadFromDataRow(Db.Read("SELECT * FROM MDL_RIL_CELL WHERE IDGRUPPO_UID = @G AND XORDINAL_ING = @X AND YORDINAL_ING = @Y", "@G", i[0], "@X", x, "@Y", y).Rows[0]);
                string aText;
                Assert.True(aCell.GetSummary(null, out aText, out anError), anError?.Message);
                return aText;
            };
            // A data cell is named "column header > row header", e.g. (3,2) is "Anno 2024 >
            // Ricavi". A header cell is named by its own text.
            Assert.Equal(new[] { "Anno 2024 > Ricavi", "Anno 2023", "Costi" }, new[] { Summary(3, 2), Summary(2, 1), Summary(1, 3) });

            var aGroup = new GRUP { ID_RGD = i[0] };
            Assert.True(aGroup.Read(out anError), anError?.Message);
            int aCount = 0;
            Db.InSession(i[0], true, () =>
            {
                Assert.True(aGroup.AggiungiRighe(1, 2, out aCount, out anError), anError?.Message);
                Assert.Equal(1, aCount);
                // The group object was read with 3 rows. It is brought to 4, the count after the
                // insert, before the column delete.
                aGroup.NUMRIGHE_ING = 4;
                Assert.True(aGroup.EliminaColonne(1, 2, out aCount, out anError), anError?.Message);
                Assert.Equal(1, aCount);
            });
            // a new empty row 2, the old rows 2 and 3 moved down; column 2 gone and column 3 moved left
            var aCells = Db.Read("SELECT YORDINAL_ING, XORDINAL_ING, INVARIAN_TXG FROM MDL_RIL_CELL WHERE IDGRUPPO_UID = @G ORDER BY YORDINAL_ING, XORDINAL_ING", "@G", i[0]);
            // Null texts print as empty. Row 2 is the new empty row, rows 2-3 moved to 3-4, column
            // 2 is gone, and column 3 is now column 2.
            Assert.Equal(new[] { "1 1 ", "1 2 Anno 2024", "2 1 ", "2 2 ", "3 1 Ricavi", "3 2 ", "4 1 Costi", "4 2 " },
                aCells.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2]));
            // The moved cell takes the headers of its new place: column "Anno 2024", row "Costi".
            Assert.Equal("Anno 2024 > Costi", Summary(2, 4));
        }

        [Fact]
        public void AReportCompilation_RecordsTheVerifiedConditionsAndIndicators_AndShowsTheSectionsTheyAllow()
        {
            // questionnaire 0 with field A 1 (yes/no) and B 2 (whole number) in group 3 of section 4; response 5 (A yes, B 7); report 6 with
            // conditions 7 (A is yes) and 8 (B between 10 and 20) and indicator 9 (B)
            var i = Db.NewIds(10);
            // A is yes, so condition 7 holds. B is 7, outside 10-20, so condition 8 does not.
            Db.Run("INSERT INTO MDL_RIL_QUES (ID_______RGD, NOME_____TXG) VALUES (@0, 'Questionario');" +
                "INSERT INTO MDL_RIL_SEZN (ID_______RGD, IDQUEST__UID, POSIZION_ING) VALUES (@4, @0, 1);" +
                "INSERT INTO MDL_RIL_GRUP (ID_______RGD, IDSEZION_UID, POSIZION_ING) VALUES (@3, @4, 1);" +
                "INSERT INTO MDL_RIL_SPDS (ID_______RGD, IDGRUPPO_UID, POSIZION_ING, TIPO_____ING, NOME_____TXG, CODICE___TXC) VALUES (@1, @3, 1, 5, 'A', 'A');" +
                "INSERT INTO MDL_RIL_SPDS (ID_______RGD, IDGRUPPO_UID, POSIZION_ING, TIPO_____ING, NOME_____TXG, CODICE___TXC) VALUES (@2, @3, 2, 2, 'B', 'B');" +
                "INSERT INTO MDL_RIL_RILE (ID_______RGD, IDQUEST__UID) VALUES (@5, @0);" +
                "INSERT INTO MDL_RIL_SPEC (IDRILEV__UID, IDSPDS___UID, VALSINO__SNG, NOTAPPLI_SNG, NOTAVAIL_SNG) VALUES (@5, @1, 1, 0, 0);" +
                "INSERT INTO MDL_RIL_SPEC (IDRILEV__UID, IDSPDS___UID, VALINTER_ING, NOTAPPLI_SNG, NOTAVAIL_SNG) VALUES (@5, @2, 7, 0, 0);" +
                "INSERT INTO MDL_RIL_REPO (ID_______RGD, IDQUES___UID, TITOLO___TXG) VALUES (@6, @0, 'Esito');" +
                "INSERT INTO MDL_RIL_RCON (ID_______RGD, IDREPO___UID, IDSPDS___UID, TIPO_____TXC, NOME_____TXG, VALVALUT_SNG, VALBOOL__SNG) VALUES (@7, @6, @1, 'DIRETTA', 'A sì', 1, 1);" +
                "INSERT INTO MDL_RIL_RCON (ID_______RGD, IDREPO___UID, IDSPDS___UID, TIPO_____TXC, NOME_____TXG, VALVALUT_SNG, VALMINNM_NMC, VALMAXNM_NMC) VALUES (@8, @6, @2, 'DIRETTA', 'B alto', 1, 10, 20);" +
                "INSERT INTO MDL_RIL_RIND (ID_______RGD, IDREPO___UID, IDSPDS___UID, TIPO_____TXC, NOME_____TXG) VALUES (@9, @6, @2, 'DIRETTO', 'Valore B')", i);
            ErrorMessage anError;
            var aResponse = new RILE { ID_RGD = i[5] };
            Assert.True(aResponse.Read(out anError), anError?.Message);
            Db.InSession(i[0], true, () =>
            {
                // the report's layout, each piece at the next position: section 1 shown if A is yes, section 2 if B is high
                Func<BoundEntity, BoundEntity> Created = e => { var r = e.Create(out anError); Assert.True(r == BoundEntity.CreateResult.Success, r + ": " + anError?.Message); return e; };
                var aSections = new[] { "Sezione 1", "Sezione 2" }.Select(t => (RSEZ)Created(new RSEZ { IDREPO_UID = i[6], TITOLO_TXG = t })).ToArray();
                Assert.Equal(new[] { 1L, 2L }, aSections.Select(z => z.POSIZION_ING));
                Created(new RCSZ { IDRSEZ_UID = aSections[0].ID_RGD, IDRCON_UID = i[7] });
                Created(new RCSZ { IDRSEZ_UID = aSections[1].ID_RGD, IDRCON_UID = i[8] });
                var aChapter = (RCAP)Created(new RCAP { IDRSEZ_UID = aSections[0].ID_RGD, TITOLO_TXG = "Capitolo" });
                var aSegments = new[] { Created(new RSEG { IDRCAP_UID = aChapter.ID_RGD, TIPO_TXC = "TESTOHTML", TXTHTML_TXX = "<p>B vale </p>" }),
                    Created(new RSEG { IDRCAP_UID = aChapter.ID_RGD, TIPO_TXC = "INDICATORE", IDRIND_UID = i[9], UNITAMIS_TXC = "pz" }) }.Cast<RSEG>();
                // The chapter is first in its section, and the segments are 1 and 2 within the
                // chapter.
                Assert.Equal(new[] { 1L, 1L, 2L }, new[] { aChapter.POSIZION_ING }.Concat(aSegments.Select(g => g.POSIZION_ING)));

                // compiled twice: the second run empties and rewrites the same compilation
                for (int k = 0; k < 2; k++)
                    Assert.True(aResponse.CompilaReport(i[6], out anError), anError?.Message);
            });
            var aCompilations = Db.Read("SELECT ID_______RGD, TXTHTML__TXX FROM MDL_RIL_RREP WHERE IDRILE___UID = @R", "@R", i[5]);
            string anHtml = (string)aCompilations.Rows.Cast<DataRow>().Single()["TXTHTML__TXX"];
            // Only section 1 is shown, because only condition 7 holds. The indicator segment
            // becomes B's value followed by its unit, "7 pz". Headings are joined with
            // Environment.NewLine.
            Assert.Equal("<h2>Sezione 1</h2>" + Environment.NewLine + "<h3>Capitolo</h3>" + Environment.NewLine + "<p>B vale </p>7 pz", anHtml);
            var aVerified = Db.Read("SELECT IDRCON___UID FROM MDL_RIL_RRCO WHERE IDRREP___UID = @C", "@C", aCompilations.Rows[0][0]);
            // Only verified conditions are recorded, so 8 is absent.
            Assert.Equal(new object[] { new Guid(i[7]) }, aVerified.Rows.Cast<DataRow>().Select(r => r[0]));
            // a second compilation of the same report for the response is refused
            Db.InSession(i[0], true, () => Assert.NotEqual(BoundEntity.CreateResult.Success, new RREP { IDRILE_UID = i[5], IDREPO_UID = i[6] }.Create(out anError)));
            Assert.Contains("Non può esistere più di uno stesso Report", anError.Message);
        }

        [Fact]
        public void EveryNameTheModulesSend_HasItsText_AndEveryTextRuns()
        {
            // the names that PSW and RIL callers send (005-008; these modules show no data lists), against the texts embedded in Beltevan.SDK.Core
            var myResources = new HashSet<string>(typeof(SESS).Assembly.GetManifestResourceNames());
            // Group 2 is the literal statement name in each ReadCustomTable* or
            // ExecuteCustomStatement call in the sources. The count pins 60 distinct names.
            var myNames = new SortedSet<string>(Db.SourceMatches(new Regex("(ReadCustomTable\\w*|ExecuteCustomStatement)\\(\\s*@?\"((PSW|RIL)_\\w+)\"")).Select(m => m.Groups[2].Value));
            Assert.Equal(60, myNames.Count);
            // A name maps to its resource by module and remainder: "RIL_FINDQUESTIONARIO" becomes
            // "Beltevan.SDK.Core.Modules.RIL.Queries.FINDQUESTIONARIO.sql".
            Assert.Empty(myNames.Where(n => !myResources.Contains("Beltevan.SDK.Core.Modules." + n.Substring(0, 3) + ".Queries." + n.Substring(4) + ".sql")));

            // each text runs with the parameters its callers bind (ids, numbers and the paging values)
            var myValues = new Dictionary<string, object> { ["@FIRST"] = 1, ["@PAGE"] = 10, ["@ORDERDESC"] = true, ["@CODICE"] = 1L, ["@NUMERO"] = 1L,
                ["@X_CELLA"] = 1L, ["@Y_CELLA"] = 1L, ["@NUMERO_RIGA"] = 1, ["@NUMERO_COLONNA"] = 1, ["@PRIORITA_INFORMATIVA"] = 1L,
                ["@STARTVERSION"] = 100000000, ["@ENDVERSION"] = 200000000, ["@TYPEID"] = null, ["RIL_FINDQUESTIONARIO@CODICE"] = "Q1" };
            foreach (string aName in myNames)
            {
                string aText = Db.Text("Beltevan.SDK.Core.Modules." + aName.Substring(0, 3) + ".Queries." + aName.Substring(4) + ".sql");
                // Names are upper-cased before de-duplication so they match the upper-case keys.
                // They are flattened into name, value pairs for Db.Read.
                var myParameters = Regex.Matches(aText, "@\\w+").Cast<Match>().Select(m => m.Value.ToUpper()).Distinct()
                    .SelectMany(p => new[] { p, myValues.ContainsKey(aName + p) ? myValues[aName + p] : myValues.ContainsKey(p) ? myValues[p] : Guid.NewGuid().ToString() }).ToArray();
                Db.Read(aName, myParameters);
            }
        }
    }
}
