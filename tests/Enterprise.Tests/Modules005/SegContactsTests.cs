/*
 * Tests SEG contacts and web registrations on rows inserted straight through Db helpers. They
 * cover duplicate detection by tax code, the import of one Excel-style DataRow, an address row
 * updated from the contact's fields, unsubscription without groups, a registration whose last step
 * fails, and a holding link moved to other companies. Most calls run under AsAdmin. Each result is
 * then read back from the tables in a separate step, or, for the registration, through a fresh
 * connection with a short timeout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Modules005
{
    /// <summary>SEG contacts (CONT partials) and web registrations (REGP), on plain rows.</summary>
    [Collection("Database")]
    public class SegContactsTests
    {
        /// <summary>
        /// These two ids are used as IDNAZION_UID and IDTIND___UID of the address row in the
        /// address test.
        /// </summary>
        private const string ITALIA = "3F5C7652-D84D-43B1-8999-46CF131861E1", RESIDENZA = "41022A48-012A-4CE6-A083-D27A86FD0B25";

        [Fact]
        public void Company_WithATakenTaxCode_IsReportedAsDuplicate()
        {
            // The tax code is "CF" plus nine characters of a new id, so only this company holds it
            // when the duplicate check runs.
            Guid anOther = Entity("MDL_SEG_CONT", "COMPL", new { TIPO_____TXC = "A", AZNDNOME_DNM = "Gamma Srl", CODFISC__CFS = "CF" + NewId().Substring(0, 9) });
            string aTaxCode = Read<CONT>(anOther.ToString()).CODFISC_CFS;
            var aNew = new CONT { TIPO_TXC = "A", AZNDNOME_DNM = "Delta Spa", CODFISC_CFS = aTaxCode, CODCLIEN_TXG = "C-" + NewId().Substring(0, 6) };
            List<string> myIds;
            ErrorMessage anError;
            // VerificaDuplicati returns true when the check ran, and the duplicates come back in
            // myIds; both sides are upper-cased because the Guid text and the stored ids may
            // differ in case.
            Assert.True(aNew.VerificaDuplicati(out myIds, out anError));
            Assert.Contains(anOther.ToString().ToUpper(), myIds.ConvertAll(i => i.ToUpper()));
        }

        [Fact]
        public void ImportedCompany_KeepsItsClientCode()
        {
            // The table has three string columns, TIPO, DENOMINAZIONE and CODICE, which together
            // form the single row being imported.
            var aTable = new DataTable();
            foreach (string aColumn in new[] { "TIPO", "DENOMINAZIONE", "CODICE" }) aTable.Columns.Add(aColumn);
            string aName = "Epsilon " + NewId().Substring(0, 8), aCode = "K-" + NewId().Substring(0, 6);
            aTable.Rows.Add("A", aName, aCode);
            AsAdmin(() =>
            {
                string aSkipped;
                ErrorMessage anError;
                Assert.True(CONT.ImportaContattiDaFileExcel(null, aTable.Rows[0], false, out aSkipped, out anError), anError?.Message);
            });
            // The imported contact is found by its name, which is unique per run, and its
            // CODCLIEN_TXG must equal the CODICE column.
            Assert.Equal(aCode, Read("SELECT CODCLIEN_TXG FROM MDL_SEG_CONT WHERE AZNDNOME_DNM = @N", "@N", aName).Rows[0][0]);
        }

        [Fact]
        public void ItalianAddress_WithoutAProvince_KeepsItsTown()
        {
            // The contact has a country, town and street but no province.
            Guid aContact = Entity("MDL_SEG_CONT", "COMPL", new { TIPO_____TXC = "P", PERSCOGN_COG = "Neri", PERSNOME_NOM = "Lia", NAZIONE1_NZE = "Italia", CITTA1___CIT = "Milano", INDIR1___IND = "Via Roma 1" });
            // The existing address row belongs to the contact and holds a different street, so the
            // update has something to overwrite.
            Guid anAddress = Row("MDL_DDB_INDI", new { IDRECORD_UID = aContact, IDTIND___UID = new Guid(RESIDENZA), IDNAZION_UID = new Guid(ITALIA), VIAPIAZZ_IND = "Via Vecchia 2" });
            AsAdmin(() =>
            {
                CONT aCont = Read<CONT>(aContact.ToString());
                // The update runs on a transaction that is committed right after, so the read
                // outside AsAdmin sees it.
                SqlTransaction aTransaction = SqlServerDriver.GetTransaction();
                ErrorMessage anError;
                Assert.True(aCont.AggiornaIndirizzarioContatto(aTransaction, true, false, out anError), anError?.Message);
                SqlServerDriver.CommitTransaction(aTransaction);
            });
            DataRow aRow = Read("SELECT VIAPIAZZ_IND, COMUNE___CIT FROM MDL_DDB_INDI WHERE ID_______RGD = @I", "@I", anAddress).Rows[0];
            // Street and town both come from the contact: the street replaces "Via Vecchia 2" and
            // the town is kept although there is no province.
            Assert.Equal(new object[] { "Via Roma 1", "Milano" }, aRow.ItemArray);
        }

        [Fact]
        public void Unsubscription_WithoutGroups_Succeeds()
        {
            Guid aContact = Entity("MDL_SEG_CONT", "COMPL", new { TIPO_____TXC = "P", PERSCOGN_COG = "Blu", PERSNOME_NOM = "Ugo" });
            AsAdmin(() =>
            {
                ErrorMessage anError;
                // The contact belongs to no group, and every optional argument but the new id is
                // null.
                Assert.True(Read<CONT>(aContact.ToString()).ManageContactUnsubscription(NewId(), null, false, null, null, null, null, out anError), anError?.Message);
            });
        }

        [Fact]
        public void Registration_WhoseStepFails_ReleasesItsRow()
        {
            Guid aRegistration = Entity("MDL_SEG_REGP", "COMPL", new { PERSCOGN_COG = "Gialli", PERSNOME_NOM = "Eva", EMAIL1___EML = "eva@example.org" });
            AsAdmin(() =>
            {
                ErrorMessage anError;
                // a blacklist that does not exist: the last step reports failure
                Assert.False(Read<REGP>(aRegistration.ToString()).VerifyAndCreateContact(null, null, null, "web", NewId(), out anError));
            });
            // A new connection outside the test's session updates the registration row; with
            // CommandTimeout 5, a lock still held after the failed step makes this throw instead
            // of wait.
            using (var aConnection = new SqlConnection(Sql.SqlDatabase.ConnectionString))
            {
                aConnection.Open();
                var aCommand = new SqlCommand("UPDATE MDL_SEG_REGP SET PERSNOME_NOM = 'Eva' WHERE ID_______RGD = @I", aConnection) { CommandTimeout = 5 };
                aCommand.Parameters.AddWithValue("@I", aRegistration);
                // Exactly one row must be updated.
                Assert.Equal(1, aCommand.ExecuteNonQuery());
            }
        }

        // A holding link moved to another holding and another subsidiary: the companies it left, now in no link, lose their types.
        [Fact]
        public void HoldingLink_MovedToOtherCompanies_ClearsTheTypesOfTheCompaniesItLeft()
        {
            // Four companies with names unique per run; indexes 0 and 1 are the first holding and
            // subsidiary, and 2 and 3 are where the link moves.
            string[] myCompanies = new[] { "Alfa", "Beta", "Gamma", "Delta" }.Select(n => Entity("MDL_SEG_CONT", "COMPL", new { TIPO_____TXC = "A", AZNDNOME_DNM = n + " " + NewId().Substring(0, 6) }).ToString()).ToArray();
            AsAdmin(() =>
            {
                ErrorMessage anError;
                var aLink = new HOLD { IDAZHOLD_UID = myCompanies[0], IDAZPART_UID = myCompanies[1], CONTROL_SNG = true };
                Assert.True(BoundEntity.CreateResult.Success == aLink.Create(out anError), anError?.Message);
                // The link is read back before the change, so Update starts from the stored row.
                aLink = Read<HOLD>(aLink.ID_RGD);
                aLink.IDAZHOLD_UID = myCompanies[2];
                aLink.IDAZPART_UID = myCompanies[3];
                Assert.True(BoundEntity.UpdateResult.Success == aLink.Update(out anError), anError?.Message);
            });
            // After the move, the old holding's TIPOHOLD_TXC and the old subsidiary's TIPOPART_TXC
            // must both be null.
            Assert.Equal(new string[] { null, null }, new[] { Read<CONT>(myCompanies[0]).TIPOHOLD_TXC, Read<CONT>(myCompanies[1]).TIPOPART_TXC });
        }
    }
}
