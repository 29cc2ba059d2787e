/*
 * Models a test session row bound to table MDL_PSW_SSTS and uses BoundEntity lifecycle hooks to
 * keep its dependent RILE rows in step with it. Before insertion the session takes its number from
 * the query PSW_GETLASTSESSIONNUMBER and may inherit the environment of its PNTS. After insertion,
 * CreaRilevazioni walks the PNTS tests, their APPL rules and the objects of the session's VERS and
 * PROJ, and creates one RILE per matching subject with a running position. Before deletion the
 * child RILE rows returned by the lookup are deleted first. Updates are refused once the session
 * has been closed for more than a day, unless ourPubblicazione is set.
 */
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    /// <summary>
    /// The entity maps to table MDL_PSW_SSTS. Each public field below is bound to a column whose
    /// name, as given in FieldBinding, pads the prefix with underscores (IDUSER___UID for
    /// IDUSER_UID). Those padded names are the ones that ParentReference lookups use, such as
    /// IDSSTS___UID on RILE and IDPNTS___UID on TEST.
    /// </summary>
    [TableBinding("MDL_PSW_SSTS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-SSTS")]
    public class SSTS: BoundEntity
    {
        [FieldBinding("IDUSER___UID", null, true, true, "Id Operatore"),
         FieldRuleString("UID", true),
         ParentBinding(typeof(USER)),
         PartNumber("QN6376JD")
        ]
        public string IDUSER_UID;

        [FieldBinding("IDDOCUM__UID", null, true, true, "Id Documento"),
         FieldRuleString("UID", false),
         ParentBinding(typeof(DMS.Classes.FPTR)),
         PartNumber("QN7376JD")
        ]
        public string IDDOCUM_UID;

        /// <summary>
        /// Version the session is run against. CreaRilevazioni reads this VERS first and derives
        /// from it the PROJ, the FILE and NRIL lists, and the major/minor pair used to filter KBAS
        /// rows. It therefore has to resolve to a readable VERS when the session is created, or
        /// creation fails after the insert hook.
        /// </summary>
        [FieldBinding("IDVERS___UID", null, false, false, "Id Versione"),
         FieldRuleString("UID", true),
         ParentBinding(typeof(VERS)),
         PartNumber("QN8376JD")]
        public string IDVERS_UID;

        /// <summary>
        /// Test plan whose TEST rows, in POSIZION_ING order, drive CreaRilevazioni. OnBeforeCreate
        /// also reads it to copy its AMBIENTE_TXX. A value that does not resolve makes the PNTS
        /// Read fail, and the creation stops with that error.
        /// </summary>
        [FieldBinding("IDPNTS___UID", null, false, true, "Id Piano di Test"),
         FieldRuleString("UID", true),
         ParentBinding(typeof(PNTS)),
         PartNumber("QN9376JD")]
        public string IDPNTS_UID;

        /// <summary>
        /// Closing date. When it is set, OnBeforeUpdate compares it with the database server clock
        /// and blocks updates once more than 86400 seconds have passed, unless ourPubblicazione is
        /// true.
        /// </summary>
        [FieldBinding("DATACHSS_DTC", null, true, false, "Data Chiusura Sessione di Test"),
         FieldRuleDate(0L, 3155378112000000000L, true, false, 0L),
         PartNumber("QN2376JD")]
        public DateTime? DATACHSS_DTC;

        [FieldBinding("DATAEXEC_DTC", null, true, true, "Data di Esecuzione"),
         FieldRuleDate(0L, 3155378112000000000L, false, false, 0L),
         PartNumber("QN3376JD")]
        public DateTime? DATAEXEC_DTC;

        /// <summary>
        /// Session number. OnBeforeCreate overwrites whatever the caller set here with the value
        /// returned by PSW_GETLASTSESSIONNUMBER.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero"),
         FieldRuleNumeric("ING", 0),
         PartNumber("QN4376JD")]
        public long NUMERO_ING;

        [FieldBinding("PROGRAMM_SNG", null, false, false, "Sessione Programmata"),
         FieldRuleBoolean("SNG", false),
         PartNumber("QN5376JD")
        ]
        public bool PROGRAMM_SNG;

        /// <summary>
        /// Environment. If the caller leaves it null, OnBeforeCreate fills it from the PNTS; a
        /// value supplied by the caller is kept as is.
        /// </summary>
        [FieldBinding("AMBIENTE_TXX", null, true, true, "Ambiente"),
         FieldRuleString("TXX", false),
         PartNumber("VN6376KD")
        ]
        public string AMBIENTE_TXX;

        [FieldBinding("ESITO____TXX", null, true, true, "Esito"),
         FieldRuleString("TXX", false),
         PartNumber("VN7376KD")
        ]
        public string ESITO_TXX;

        /// <summary>
        /// Plain field with no FieldBinding. Setting it to true before an update lets
        /// OnBeforeUpdate skip the closed-session age check. It starts false on each new instance.
        /// </summary>
        public bool ourPubblicazione = false;

        /// <summary>
        /// Runs before the insert, so values set here become part of the stored row. It first
        /// assigns the number, then reads the PNTS only to inherit its environment. A failure in
        /// either step returns false with the error from that call, and any exception is turned
        /// into an ErrorMessage.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                long NewSessionNumber = 0;
                // GetLastSessionNumber catches its own exceptions and returns false, so this
                // branch passes its ErrorMessage straight out without reaching the PNTS read.
                if(!GetLastSessionNumber(theSqlTransaction, out NewSessionNumber, out theErrorMessage))
                {
                    return false;
                }
                this.NUMERO_ING = NewSessionNumber;
                // The PNTS is identified only by setting ID_RGD before Read. The transactional
                // overload is used, so the lookup runs in the same transaction as the insert.
                PNTS PianoTest = new PNTS();
                PianoTest.ID_RGD = this.IDPNTS_UID;
                if (!PianoTest.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }
                // Copying only when this.AMBIENTE_TXX is null keeps an explicit value. When both
                // values are null nothing changes, and the row is stored without an environment.
                if (PianoTest.AMBIENTE_TXX != null && AMBIENTE_TXX == null)
                {
                    this.AMBIENTE_TXX = PianoTest.AMBIENTE_TXX;
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after the row has been created, so the RILE rows built by CreaRilevazioni can store
        /// this.ID_RGD as IDSSTS_UID. The children are created before base.OnAfterCreate is called.
        /// If any child fails, the method returns false with that error and the base hook is not
        /// reached.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!CreaRilevazioni(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }
                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the dependent RILE rows before the session itself, in the same transaction, so
        /// no RILE remains linked through IDSSTS___UID to a deleted session. The first failed read
        /// or delete ends the loop and returns false, and later rows are not touched.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RILE Rilevazione = new RILE();
                DataTable Rilevazioni = new DataTable();
                // Reads all RILE rows whose IDSSTS___UID equals this session's id into a
                // DataTable. An empty table skips the loop, and deletion goes straight to the base
                // hook.
                if (!Rilevazione.Read(new BoundEntity.ParentReference(this, "IDSSTS___UID"), Rilevazioni, theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }
                foreach (DataRow dr in Rilevazioni.Rows)
                {
                    Rilevazione = new RILE();
                    // Each row is loaded into a fresh RILE and then read again by its id within
                    // the transaction, so Delete is called on an entity that Read has just filled.
                    Rilevazione.LoadFromDataRow(dr);
                    if (!Rilevazione.Read(theSqlTransaction, out theErrorMessage))
                    {
                        return false;
                    }
                    // The child rows are deleted with a null causal, regardless of the theCausal
                    // passed in for the session.
                    if (!Rilevazione.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        return false;
                    }
                }
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Guards updates of a closed session using the database server's clock rather than the
        /// local one. The throw on a failed date read is caught by the catch below, which wraps the
        /// exception in a new ErrorMessage and returns false.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // serverNow starts as null. GetServerDate supplies it on success, and the
                // subtraction below relies on it having a value.
                DateTime? serverNow = new DateTime?();
                if (!SqlServerDriver.GetServerDate(out serverNow, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Example: a session closed at 10:00:00 and updated the next day at 10:00:00 gives
                // exactly 86400 seconds, which is still allowed. One second later gives 86401, and
                // the update is refused. A closing date later than the server time gives a
                // negative span and does not block. When ourPubblicazione is true, the check is
                // skipped entirely.
                if (DATACHSS_DTC.HasValue && !ourPubblicazione)
                {
                    if ((serverNow.Value - DATACHSS_DTC.Value).TotalSeconds > 86400)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiornare la Sessione perché è stata chiusa in data: " + DATACHSS_DTC);
                        return false;
                    }
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Obtains the number for a new session from the custom query PSW_GETLASTSESSIONNUMBER, run
        /// with no parameters in the caller's transaction, and returns the first column of the
        /// first row. The cast is an unboxing cast, so the cell must hold a long. An empty result,
        /// a DBNull or a value of another numeric type throws, and the catch then returns false
        /// with the number set to 0.
        /// </summary>
        private bool GetLastSessionNumber(SqlTransaction theSqlTransaction, out long theLastSessionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable SessionNumber = null;
                if (!SqlServerDriver.ReadCustomTable("PSW_GETLASTSESSIONNUMBER", new List<SqlParameter>(), theSqlTransaction, out SessionNumber, out theErrorMessage))
                {
                    theLastSessionNumber = 0;
                    return false;
                }
                theLastSessionNumber = (long)SessionNumber.Rows[0][0];
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastSessionNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Builds the RILE rows of a new session. It loads the VERS, its PROJ and the PNTS, then
        /// reads once the lists hanging off them: TEST rows of the PNTS, FILE and NRIL rows of the
        /// VERS, and KBAS rows of the PROJ. For each TEST it decides what to create from its APPL
        /// rows. Every failure is thrown as ErrorMessageException and caught at the end, so the
        /// method returns false at the first problem; rows already created remain part of the
        /// caller's transaction.
        /// </summary>
        private bool CreaRilevazioni(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                VERS Versione = new VERS();
                Versione.ID_RGD = IDVERS_UID;
                if(!Versione.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                PROJ Progetto = new PROJ();
                // PROJ is reached only through the version's IDPROGET_UID, so the KBAS list
                // follows the project of the version, not any field of the session.
                Progetto.ID_RGD = Versione.IDPROGET_UID;
                if(!Progetto.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                PNTS Piano = new PNTS();
                Piano.ID_RGD = IDPNTS_UID;
                if(!Piano.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // These four lists are read once, before the loop, and reused for every TEST and
                // APPL row, so every rule of the same kind sees the same set of subjects.
                TEST Test = new TEST();
                DataTable Tests = new DataTable();
                if (!Test.Read(new BoundEntity.ParentReference(Piano, "IDPNTS___UID"), Tests, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                FILE Documento = new FILE();
                DataTable Documenti = new DataTable();
                if (!Documento.Read(new BoundEntity.ParentReference(Versione, "IDVERS___UID"), Documenti, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                NRIL SQRealizzativo = new NRIL();
                DataTable SqRealizzativi = new DataTable();
                if (!SQRealizzativo.Read(new BoundEntity.ParentReference(Versione, "IDVERS___UID"), SqRealizzativi, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                KBAS KnowledgeBase = new KBAS();
                DataTable KnowledgeBases = new DataTable();
                if (!KnowledgeBase.Read(new BoundEntity.ParentReference(Progetto, "IDPROGET_UID"), KnowledgeBases, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // MajorV and MinorV feed pV in the KBAS branch, a single number used to compare
                // versions: the major as text followed by the minor left-padded to 10 digits.
                // Example: major 2, minor 15 gives "2" + "0000000015" = 20000000015, and major 3,
                // minor 0 gives 30000000000. A higher major therefore ranks higher, while minors
                // of up to 10 digits keep their order.
                long MajorV = Versione.MAJOR_ING;
                long MinorV = Versione.MINOR_ING;
                // Posizione is shared by all tests and all kinds and is incremented just before
                // each RILE is built. Positions therefore run 1, 2, 3 across the whole session,
                // with no gaps and no reset between tests.
                int Posizione = 0;
                // Select with an empty filter returns every TEST row, sorted ascending by
                // POSIZION_ING, which fixes the order in which positions are handed out.
                foreach(DataRow dr in Tests.Select("", "POSIZION_ING"))
                {
                    Test = new TEST();
                    Test.LoadFromDataRow(dr);
                    APPL Applicabilita = new APPL();
                    DataTable Applicabilitas = new DataTable();
                    if (!Applicabilita.Read(new BoundEntity.ParentReference(Test, "IDTEST___UID"), Applicabilitas, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // A test with at least one APPL row produces RILE rows only through those
                    // rules. A test with none falls to the else branch and gets one generic row.
                    if (Applicabilitas.Rows.Count > 0)
                    {
                        foreach(DataRow drAppl in Applicabilitas.Rows)
                        {
                            Applicabilita = new APPL();
                            Applicabilita.LoadFromDataRow(drAppl);
                            // Enum.Parse with this overload is case-sensitive and throws on a
                            // TIPO_TXC that matches no member, and that exception ends the whole
                            // method with false.
                            APPL.TipoApplicabilita tipo = (APPL.TipoApplicabilita)Enum.Parse(typeof(APPL.TipoApplicabilita), Applicabilita.TIPO_TXC);
                            switch (tipo)
                            {
                                // FILE rule: one RILE per FILE row of the version, with the
                                // document title as subject name and its id as subject id. With
                                // three files and two FILE rules on the same test, six rows are
                                // created.
                                case APPL.TipoApplicabilita.FILE:
                                    foreach (DataRow drDoc in Documenti.Rows)
                                    {
                                        Documento = new FILE();
                                        Documento.LoadFromDataRow(drDoc);
                                        Posizione++;
                                        // Every RILE starts unexecuted, with value 0, no date and
                                        // no notes. It copies the test's name, reference value,
                                        // instructions, thresholds and min/max into its own
                                        // columns alongside the links to the TEST and to this
                                        // session.
                                        RILE Rilevazione = new RILE()
                                        {
                                            ID_RGD = null,
                                            POSIZION_ING = Posizione,
                                            TIPO_TXC = APPL.TipoApplicabilita.FILE.ToString(),
                                            DATARILE_DTC = null,
                                            ESEGUITO_SNG = false,
                                            VALORE_ING = 0,
                                            NOTE_TXC = null,
                                            SOGGNOME_TXG = Documento.TITOLO_TXG,
                                            SOGGID_UID = Documento.ID_RGD,
                                            TESTNOME_TXG = Test.NOME_TXG,
                                            TESTVALR_TXG = Test.VALRIFER_TXG,
                                            TESTISTR_TXX = Test.ISTRUZOP_TXX,
                                            SOGLATTE_ING = Test.SOGLATTE_ING,
                                            SOGLCRIT_ING = Test.SOGLCRIT_ING,
                                            VALORMIN_ING = Test.VALORMIN_ING,
                                            VALORMAX_ING = Test.VALORMAX_ING,
                                            IDTEST_UID = Test.ID_RGD,
                                            IDSSTS_UID = this.ID_RGD
                                        };
                                        // Create must return Success. Any other CreateResult
                                        // counts as failure and carries the ErrorMessage from
                                        // Create into the exception.
                                        if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                    }
                                    break;
                                // NRIL rule: the same pattern over the NRIL rows of the version,
                                // using their title and id as subject.
                                case APPL.TipoApplicabilita.NRIL:
                                    foreach (DataRow drSQ in SqRealizzativi.Rows)
                                    {
                                        SQRealizzativo = new NRIL();
                                        SQRealizzativo.LoadFromDataRow(drSQ);
                                        Posizione++;
                                        RILE Rilevazione = new RILE()
                                        {
                                            ID_RGD = null,
                                            POSIZION_ING = Posizione,
                                            TIPO_TXC = APPL.TipoApplicabilita.NRIL.ToString(),
                                            DATARILE_DTC = null,
                                            ESEGUITO_SNG = false,
                                            VALORE_ING = 0,
                                            NOTE_TXC = null,
                                            SOGGNOME_TXG = SQRealizzativo.TITOLO_TXG,
                                            SOGGID_UID = SQRealizzativo.ID_RGD,
                                            TESTNOME_TXG = Test.NOME_TXG,
                                            TESTVALR_TXG = Test.VALRIFER_TXG,
                                            TESTISTR_TXX = Test.ISTRUZOP_TXX,
                                            SOGLATTE_ING = Test.SOGLATTE_ING,
                                            SOGLCRIT_ING = Test.SOGLCRIT_ING,
                                            VALORMIN_ING = Test.VALORMIN_ING,
                                            VALORMAX_ING = Test.VALORMAX_ING,
                                            IDTEST_UID = Test.ID_RGD,
                                            IDSSTS_UID = this.ID_RGD
                                        };
                                        if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                    }
                                    break;
                                // KBAS rule: each KBAS row of the project is kept or skipped by
                                // comparing pV with version keys built the same way. It is kept
                                // only when the session version is not below the version at
                                // IDVERSEN_UID, is below the version at IDVERSUS_UID, and differs
                                // from every version listed in its KBVE rows. A null IDVERSEN_UID
                                // or IDVERSUS_UID removes that bound.
                                case APPL.TipoApplicabilita.KBAS:
                                    foreach (DataRow drKB in KnowledgeBases.Rows)
                                    {
                                        KnowledgeBase = new KBAS();
                                        KnowledgeBase.LoadFromDataRow(drKB);
                                        bool Indicizza = true;
                                        Int64 pV = Convert.ToInt64(MajorV.ToString() + MinorV.ToString().PadLeft(10, '0'));
                                        if(KnowledgeBase.IDVERSEN_UID != null)
                                        {
                                            // Each non-null bound needs a VERS read, and an id
                                            // that cannot be read throws and aborts the whole
                                            // creation.
                                            VERS versEN = new VERS();
                                            versEN.ID_RGD = KnowledgeBase.IDVERSEN_UID;
                                            if (!versEN.Read(theSqlTransaction, out theErrorMessage))
                                            {
                                                throw new ErrorMessageException(theErrorMessage);
                                            }
                                            long versioneENMajor = versEN.MAJOR_ING;
                                            long versioneENMinor = versEN.MINOR_ING;
                                            long vEN = Convert.ToInt64(versioneENMajor.ToString() + versioneENMinor.ToString().PadLeft(10, '0'));
                                            // Example: a session on 2.15 (20000000015) against an
                                            // IDVERSEN_UID version of 2.20 (20000000020) gives pV
                                            // < vEN, so this KBAS row is skipped.
                                            if (pV < vEN)
                                            {
                                                Indicizza = false;
                                            }

                                        }
                                        if(KnowledgeBase.IDVERSUS_UID != null)
                                        {
                                            VERS versUS = new VERS();
                                            versUS.ID_RGD = KnowledgeBase.IDVERSUS_UID;
                                            if (!versUS.Read(theSqlTransaction, out theErrorMessage))
                                            {
                                                throw new ErrorMessageException(theErrorMessage);
                                            }
                                            long versioneUSMajor = versUS.MAJOR_ING;
                                            long versioneUSMinor = versUS.MINOR_ING;
                                            long vUS = Convert.ToInt64(versioneUSMajor.ToString() + versioneUSMinor.ToString().PadLeft(10, '0'));
                                            // The upper bound is exclusive: a session on exactly
                                            // the IDVERSUS_UID version is already excluded.
                                            if (pV >= vUS)
                                            {
                                                Indicizza = false;
                                            }
                                        }
                                        // The KBVE rows act as an exclusion list. A KBVE row whose
                                        // VERS key equals pV clears Indicizza and ends only this
                                        // inner loop with break; the outer loop over KBAS rows
                                        // continues.
                                        KBVE KBVersione = new KBVE();
                                        DataTable KBVersioni = new DataTable();
                                        if (!KBVersione.Read(new BoundEntity.ParentReference(KnowledgeBase, "IDKBAS___UID"), KBVersioni, theSqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                        foreach (DataRow drKBV in KBVersioni.Rows)
                                        {
                                            KBVersione = new KBVE();
                                            KBVersione.LoadFromDataRow(drKBV);
                                            // Every KBVE row needs its own VERS read to build the
                                            // key, so an unreadable version id there also aborts
                                            // creation.
                                            VERS kbVers = new VERS();
                                            kbVers.ID_RGD = KBVersione.IDVERS_UID;
                                            if (!kbVers.Read(theSqlTransaction, out theErrorMessage))
                                            {
                                                throw new ErrorMessageException(theErrorMessage);
                                            }
                                            long kbVmajor = kbVers.MAJOR_ING;
                                            long kbVminor = kbVers.MINOR_ING;
                                            long kBV = Convert.ToInt64(kbVmajor.ToString() + kbVminor.ToString().PadLeft(10, '0'));
                                            if (pV == kBV)
                                            {
                                                Indicizza = false;
                                                break;
                                            }
                                        }
                                        // Only KBAS rows that are kept consume a position, so
                                        // skipped ones leave no gap in the numbering.
                                        if (Indicizza)
                                        {
                                            Posizione++;
                                            RILE Rilevazione = new RILE()
                                            {
                                                ID_RGD = null,
                                                POSIZION_ING = Posizione,
                                                TIPO_TXC = APPL.TipoApplicabilita.KBAS.ToString(),
                                                DATARILE_DTC = null,
                                                ESEGUITO_SNG = false,
                                                VALORE_ING = 0,
                                                NOTE_TXC = null,
                                                SOGGNOME_TXG = KnowledgeBase.NOME_TXG,
                                                SOGGID_UID = KnowledgeBase.ID_RGD,
                                                TESTNOME_TXG = Test.NOME_TXG,
                                                TESTVALR_TXG = Test.VALRIFER_TXG,
                                                TESTISTR_TXX = Test.ISTRUZOP_TXX,
                                                SOGLATTE_ING = Test.SOGLATTE_ING,
                                                SOGLCRIT_ING = Test.SOGLCRIT_ING,
                                                VALORMIN_ING = Test.VALORMIN_ING,
                                                VALORMAX_ING = Test.VALORMAX_ING,
                                                IDTEST_UID = Test.ID_RGD,
                                                IDSSTS_UID = this.ID_RGD
                                            };
                                            if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                            {
                                                throw new ErrorMessageException(theErrorMessage);
                                            }
                                        }
                                    }
                                    break;
                                // Four function kinds share one path. For each NRIL of the
                                // version, its NRFU rows are read and each NRFU's FUNZ is loaded.
                                // A RILE is created only when the NRFU's TIPO_TXC text equals the
                                // kind of the current APPL rule. With an APPL rule of kind FUNM,
                                // an NRFU marked FUNN is read but produces nothing.
                                case APPL.TipoApplicabilita.FUNN:
                                case APPL.TipoApplicabilita.FUNM:
                                case APPL.TipoApplicabilita.FUNE:
                                case APPL.TipoApplicabilita.FUNP:
                                    foreach (DataRow drSQ in SqRealizzativi.Rows)
                                    {
                                        SQRealizzativo = new NRIL();
                                        SQRealizzativo.LoadFromDataRow(drSQ);
                                        NRFU NRF = new NRFU();
                                        DataTable NRFs = new DataTable();
                                        // NRFU rows are looked up per NRIL inside the APPL loop,
                                        // so they are read again for every function-kind rule of
                                        // every test.
                                        if (!NRF.Read(new BoundEntity.ParentReference(SQRealizzativo, "IDNRIL___UID"), NRFs, theSqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                        foreach (DataRow drNRF in NRFs.Rows)
                                        {
                                            NRF = new NRFU();
                                            NRF.LoadFromDataRow(drNRF);
                                            FUNZ Funzionalita = new FUNZ();
                                            Funzionalita.ID_RGD = NRF.IDFUNZ_UID;
                                            // FUNZ is read for every NRFU row before the kind
                                            // comparison, so an unreadable FUNZ aborts creation
                                            // even when that NRFU would not have matched.
                                            if (!Funzionalita.Read(theSqlTransaction, out theErrorMessage))
                                            {
                                                throw new ErrorMessageException(theErrorMessage);
                                            }
                                            // Each branch re-parses Applicabilita.TIPO_TXC, which
                                            // yields the same value as tipo. The condition thus
                                            // reduces to NRF.TIPO_TXC being the name of the case
                                            // being handled, and at most one branch can match. The
                                            // subject name appends the kind's description from
                                            // APPL.InfoTipoApplicabilita in parentheses after the
                                            // function name.
                                            if (NRF.TIPO_TXC == APPL.TipoApplicabilita.FUNN.ToString() && (APPL.TipoApplicabilita)Enum.Parse(typeof(APPL.TipoApplicabilita), Applicabilita.TIPO_TXC) == APPL.TipoApplicabilita.FUNN)
                                            {
                                                Posizione++;
                                                RILE Rilevazione = new RILE()
                                                {
                                                    ID_RGD = null,
                                                    POSIZION_ING = Posizione,
                                                    TIPO_TXC = APPL.TipoApplicabilita.FUNN.ToString(),
                                                    DATARILE_DTC = null,
                                                    ESEGUITO_SNG = false,
                                                    VALORE_ING = 0,
                                                    NOTE_TXC = null,
                                                    SOGGNOME_TXG = Funzionalita.NOME_TXG + " (" + APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNN) + ")",
                                                    SOGGID_UID = Funzionalita.ID_RGD,
                                                    TESTNOME_TXG = Test.NOME_TXG,
                                                    TESTVALR_TXG = Test.VALRIFER_TXG,
                                                    TESTISTR_TXX = Test.ISTRUZOP_TXX,
                                                    SOGLATTE_ING = Test.SOGLATTE_ING,
                                                    SOGLCRIT_ING = Test.SOGLCRIT_ING,
                                                    VALORMIN_ING = Test.VALORMIN_ING,
                                                    VALORMAX_ING = Test.VALORMAX_ING,
                                                    IDTEST_UID = Test.ID_RGD,
                                                    IDSSTS_UID = this.ID_RGD
                                                };
                                                if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                {
                                                    throw new ErrorMessageException(theErrorMessage);
                                                }
                                            }
                                            else if (NRF.TIPO_TXC == APPL.TipoApplicabilita.FUNM.ToString() && (APPL.TipoApplicabilita)Enum.Parse(typeof(APPL.TipoApplicabilita), Applicabilita.TIPO_TXC) == APPL.TipoApplicabilita.FUNM)
                                            {
                                                Posizione++;
                                                RILE Rilevazione = new RILE()
                                                {
                                                    ID_RGD = null,
                                                    POSIZION_ING = Posizione,
                                                    TIPO_TXC = APPL.TipoApplicabilita.FUNM.ToString(),
                                                    DATARILE_DTC = null,
                                                    ESEGUITO_SNG = false,
                                                    VALORE_ING = 0,
                                                    NOTE_TXC = null,
                                                    SOGGNOME_TXG = Funzionalita.NOME_TXG + " (" + APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNM) + ")",
                                                    SOGGID_UID = Funzionalita.ID_RGD,
                                                    TESTNOME_TXG = Test.NOME_TXG,
                                                    TESTVALR_TXG = Test.VALRIFER_TXG,
                                                    TESTISTR_TXX = Test.ISTRUZOP_TXX,
                                                    SOGLATTE_ING = Test.SOGLATTE_ING,
                                                    SOGLCRIT_ING = Test.SOGLCRIT_ING,
                                                    VALORMIN_ING = Test.VALORMIN_ING,
                                                    VALORMAX_ING = Test.VALORMAX_ING,
                                                    IDTEST_UID = Test.ID_RGD,
                                                    IDSSTS_UID = this.ID_RGD
                                                };
                                                if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                {
                                                    throw new ErrorMessageException(theErrorMessage);
                                                }
                                            }
                                            else if (NRF.TIPO_TXC == APPL.TipoApplicabilita.FUNE.ToString() && (APPL.TipoApplicabilita)Enum.Parse(typeof(APPL.TipoApplicabilita), Applicabilita.TIPO_TXC) == APPL.TipoApplicabilita.FUNE)
                                            {
                                                Posizione++;
                                                RILE Rilevazione = new RILE()
                                                {
                                                    ID_RGD = null,
                                                    POSIZION_ING = Posizione,
                                                    TIPO_TXC = APPL.TipoApplicabilita.FUNE.ToString(),
                                                    DATARILE_DTC = null,
                                                    ESEGUITO_SNG = false,
                                                    VALORE_ING = 0,
                                                    NOTE_TXC = null,
                                                    SOGGNOME_TXG = Funzionalita.NOME_TXG + " (" + APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNE) + ")",
                                                    SOGGID_UID = Funzionalita.ID_RGD,
                                                    TESTNOME_TXG = Test.NOME_TXG,
                                                    TESTVALR_TXG = Test.VALRIFER_TXG,
                                                    TESTISTR_TXX = Test.ISTRUZOP_TXX,
                                                    SOGLATTE_ING = Test.SOGLATTE_ING,
                                                    SOGLCRIT_ING = Test.SOGLCRIT_ING,
                                                    VALORMIN_ING = Test.VALORMIN_ING,
                                                    VALORMAX_ING = Test.VALORMAX_ING,
                                                    IDTEST_UID = Test.ID_RGD,
                                                    IDSSTS_UID = this.ID_RGD
                                                };
                                                if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                {
                                                    throw new ErrorMessageException(theErrorMessage);
                                                }
                                            }
                                            else if (NRF.TIPO_TXC == APPL.TipoApplicabilita.FUNP.ToString() && (APPL.TipoApplicabilita)Enum.Parse(typeof(APPL.TipoApplicabilita), Applicabilita.TIPO_TXC) == APPL.TipoApplicabilita.FUNP)
                                            {
                                                Posizione++;
                                                RILE Rilevazione = new RILE()
                                                {
                                                    ID_RGD = null,
                                                    POSIZION_ING = Posizione,
                                                    TIPO_TXC = APPL.TipoApplicabilita.FUNP.ToString(),
                                                    DATARILE_DTC = null,
                                                    ESEGUITO_SNG = false,
                                                    VALORE_ING = 0,
                                                    NOTE_TXC = null,
                                                    SOGGNOME_TXG = Funzionalita.NOME_TXG + " (" + APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNP) + ")",
                                                    SOGGID_UID = Funzionalita.ID_RGD,
                                                    TESTNOME_TXG = Test.NOME_TXG,
                                                    TESTVALR_TXG = Test.VALRIFER_TXG,
                                                    TESTISTR_TXX = Test.ISTRUZOP_TXX,
                                                    SOGLATTE_ING = Test.SOGLATTE_ING,
                                                    SOGLCRIT_ING = Test.SOGLCRIT_ING,
                                                    VALORMIN_ING = Test.VALORMIN_ING,
                                                    VALORMAX_ING = Test.VALORMAX_ING,
                                                    IDTEST_UID = Test.ID_RGD,
                                                    IDSSTS_UID = this.ID_RGD
                                                };
                                                if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                {
                                                    throw new ErrorMessageException(theErrorMessage);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Any other enum member creates nothing for that rule. The test
                                // still gets no generic row, because it has APPL rows and the
                                // continue below bypasses the else branch.
                                default:break;
                            }
                        }
                        continue;
                    }
                    else
                    {
                        // Generic row for a test without rules. The subject name is the fixed text
                        // Versione, and both TIPO_TXC and SOGGID_UID are null, so the row links
                        // only to the test and the session.
                        Posizione++;
                        RILE Rilevazione = new RILE()
                        {
                            ID_RGD = null,
                            DATARILE_DTC = null,
                            POSIZION_ING = Posizione,
                            TIPO_TXC = null,
                            ESEGUITO_SNG = false,
                            VALORE_ING = 0,
                            NOTE_TXC = null,
                            SOGGNOME_TXG = "Versione",
                            SOGGID_UID = null,
                            TESTNOME_TXG = Test.NOME_TXG,
                            TESTVALR_TXG = Test.VALRIFER_TXG,
                            TESTISTR_TXX = Test.ISTRUZOP_TXX,
                            SOGLATTE_ING = Test.SOGLATTE_ING,
                            SOGLCRIT_ING = Test.SOGLCRIT_ING,
                            VALORMIN_ING = Test.VALORMIN_ING,
                            VALORMAX_ING = Test.VALORMAX_ING,
                            IDTEST_UID = Test.ID_RGD,
                            IDSSTS_UID = this.ID_RGD
                        };
                        if (Rilevazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the RILE rows linked to this session through IDSSTS___UID. Unlike the hooks
        /// above, it uses the Read overload that takes no SqlTransaction. On failure the out table
        /// is set to null rather than left empty, and false is returned with the error.
        /// </summary>
        public bool GetDataTableRilevazioni(out DataTable theDataTableRilevazioni, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTableRilevazioni = new DataTable();
                RILE rilevazioni = new RILE();
                if (!rilevazioni.Read(new BoundEntity.ParentReference(this, "IDSSTS___UID"), theDataTableRilevazioni, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTableRilevazioni = null;
                return false;
            }
        }
    }
}
