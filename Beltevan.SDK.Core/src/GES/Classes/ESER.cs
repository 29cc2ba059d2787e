/*
 * Holds the name and the start and end dates of a year record, and derives two things from them: a
 * summary text that is the name alone, and a set of standard EPER period rows linked to the
 * record. CreaPeriodiPredefiniti works in a fixed order. It refuses an unsaved record, then
 * refuses any range other than 1 January to 31 December of one year. It then reads the EPER rows
 * whose IDESER___UID points here, marks which standard ranges already exist, and calls Create once
 * for each range still missing. The record must therefore be created, with both dates set, before
 * that method is called. Both public methods catch exceptions and report them as a false return
 * with an ErrorMessage.
 */
namespace Beltevan.SDK.Core.Modules.GES.Classes
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    /// <summary>
    /// ESER is a fiscal year bound to table MDL_GES_ESER. Its periods are EPER rows linked back to
    /// it through IDESER___UID.
    /// </summary>
    [TableBinding("MDL_GES_ESER", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-GES-ESER")]
    public class ESER : BoundEntity
    {
        /// <summary>
        /// GetSummary reads only this field, and its text becomes the whole summary.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("YN1376KD")]
        public string NOME_TXG;

        /// <summary>
        /// The type allows null, but CreaPeriodiPredefiniti reads this field through .Value and
        /// requires it to be 1 January. The year of this date is the one used for every generated
        /// period.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
        [FieldRuleDate(0, 3155378112000000000, false, true)]
        [PartNumber("YN2376KD")]
        public DateTime? DATAINIZ_DTC;

        /// <summary>
        /// CreaPeriodiPredefiniti requires this to be 31 December of the same year as DATAINIZ_DTC.
        /// Its year is used only in that check, never to build a period.
        /// </summary>
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
        [FieldRuleDate(0, 3155378112000000000, false, true)]
        [PartNumber("YN3376KD")]
        public DateTime? DATAFINE_DTC;

        /// <summary>
        /// The summary is the year's name alone. A null name gives an empty string, because
        /// concatenating null with "" yields "".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Both out parameters are assigned on every path, as C# requires. Success gives the
            // text and a null error, and failure gives a null text and an error.
            try
            {
                theSummaryText = "";
                theSummaryText = theSummaryText + NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                // Any exception raised while building the text becomes an ErrorMessage here, so
                // callers see a false return instead of an exception.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Creates any missing standard periods for a year that runs exactly 1 January to 31
        /// December: twelve months, four quarters, three four-month terms, two halves and the whole
        /// year, 22 in all. Periods that already exist are matched by start and end date and are
        /// not duplicated, so running this again only fills gaps.
        /// </summary>
        public bool CreaPeriodiPredefiniti(out ErrorMessage theErrorMessage)
        {
            // One try spans the whole method, so the .Value reads, the row loop and every Create
            // share the single catch at the end, which returns false.
            try
            {
                // A year that has not been saved has no ID_RGD yet, so the new periods would have
                // no parent to point to.
                if (RequireCreate())
                {
                    // This check runs before any date is read, so an unsaved year with null dates
                    // gets this message rather than a null-value failure.
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare Periodi predefiniti se non si crea un Esercizio.");
                    return false;
                }

                // Both dates are read through .Value, so a saved year with a null start or end
                // date throws here. The outer catch then turns that into a false return with the
                // error message.
                int GiornoInitEser = DATAINIZ_DTC.Value.Day;
                int MeseInitEser =  DATAINIZ_DTC.Value.Month;
                // From here on AnnoInitEser is the only year used. It goes into the date strings
                // compared in the loop and into every new period's dates and name.
                int AnnoInitEser = DATAINIZ_DTC.Value.Year;
                int GiornoFineEser = DATAFINE_DTC.Value.Day;
                int MeseFineEser =  DATAFINE_DTC.Value.Month;
                int AnnoFineEser = DATAFINE_DTC.Value.Year;

                // Only a calendar year passes this check. For example, 1/1/2024 to 31/12/2024 is
                // accepted, while 1/4/2024 to 31/3/2025 or 1/1/2024 to 30/6/2024 is rejected.
                // Every period built below uses AnnoInitEser alone, so this check is what keeps
                // those periods inside the year.
                if ((AnnoInitEser != AnnoFineEser) || GiornoInitEser != 1 || MeseInitEser != 1 || GiornoFineEser != 31 || MeseFineEser != 12 )
                {
                    // This rejection comes before the Read, so nothing is loaded or created for a
                    // year that is not a calendar year.
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare Periodi predefiniti se l'Esercizio è diverso da un'intera annualità.");
                    return false;
                }

                // VEER is used only to run the Read. Its own fields stay unset and are not used
                // afterwards.
                EPER VEER = new EPER();
                DataTable Tab_EPER = new DataTable();

                // Loads every period already attached to this year, so the loop below can mark
                // which standard periods exist.
                if (!VEER.Read(new ParentReference(this, "IDESER___UID"), Tab_EPER, out theErrorMessage))
                {
                    // The error message from Read is returned unchanged, and nothing has been
                    // created at this point.
                    return false;
                }

                // There is one flag per standard period and all start false, so a year with no
                // stored periods gets every one of them created.
                Boolean CheckGen   = false;
                Boolean CheckFeb   = false;
                Boolean CheckMar   = false;
                Boolean CheckApr   = false;
                Boolean CheckMag   = false;
                Boolean CheckGiu   = false;
                Boolean CheckLug   = false;
                Boolean CheckAgo   = false;
                Boolean CheckSet   = false;
                Boolean CheckOtt   = false;
                Boolean CheckNov   = false;
                Boolean CheckDic   = false;
                Boolean CheckQ1    = false;
                Boolean CheckQ2    = false;
                Boolean CheckQ3    = false;
                Boolean CheckQ4    = false;
                Boolean CheckQD1   = false;
                Boolean CheckQD2   = false;
                Boolean CheckQD3   = false;
                Boolean CheckS1    = false;
                Boolean CheckS2    = false;
                Boolean CheckAnnua = false;
                
                // Each existing period sets at most one flag, and continue stops at the first
                // match. The whole-year test comes last, so a row from 1/1 to 31/12 reaches it
                // only after every shorter period has failed to match. Rows with any other range
                // set no flag and are left untouched.
                foreach (DataRow MiaRiga in Tab_EPER.Rows)
                {
                    // A fresh EPER for each row turns the DataRow into typed nullable dates for
                    // the comparisons below.
                    EPER vEPER = new EPER();
                    vEPER.LoadFromDataRow(MiaRiga);

                    // Lazy delays formatting until the first comparison. A stored period with a
                    // null start throws there, and because the loop finishes before any Create,
                    // the method then returns false without creating anything. For example, a
                    // stored start of 31/03/2024 15:30 becomes "31/03/2024 00:00:00".
                    Lazy<string> MiaDataInzPer = new Lazy<string>(() => vEPER.DATAINIZ_DTC.Value.Date.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                    // The end date is formatted only when a start test matches, which happens for
                    // any start on the first of a month in AnnoInitEser. A null end date on any
                    // other row is never read.
                    Lazy<string> MiaDataFinPer = new Lazy<string>(() => vEPER.DATAFINE_DTC.Value.Date.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));

                    // The dates are compared as text in the form "dd/MM/yyyy 00:00:00", built from
                    // the date part alone with the invariant culture, so neither the current
                    // culture nor a stored time of day affects the match.
                    if (MiaDataInzPer.Value.ToString() == "01/01/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/01/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            // The inner if has no else, so a row with a matching start but a
                            // different end does not stop here and goes on to the next start test.
                            CheckGen = true;
                            // Two stored rows with the same range simply set this flag twice.
                            // Neither row is removed and no third copy is created.
                            continue;
                        } 
                    // February matches whether it ends on the 28th or the 29th, so a period stored
                    // for either length counts as present whatever the year.
                    if (MiaDataInzPer.Value.ToString() == "01/02/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "28/02/"+AnnoInitEser.ToString()+" 00:00:00" || MiaDataFinPer.Value.ToString() == "29/02/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckFeb = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/03/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/03/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckMar = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/04/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/04/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckApr = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/05/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/05/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckMag = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/06/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/06/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckGiu = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/07/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/07/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckLug= true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/08/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/08/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckAgo = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/09/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/09/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckSet = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/10/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/10/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckOtt = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/11/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/11/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckNov = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/12/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/12/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckDic = true;
                            continue;
                        }
                    // The tests from here down reuse month start dates already tested above. For
                    // example, a 1/1 start that did not end on 31/1 falls through to the quarter,
                    // the four-month term, the half and the year in turn.
                    if (MiaDataInzPer.Value.ToString() == "01/01/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/03/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            // Q1 shares its start with January, the first four-month term, the
                            // first half and the whole year, so only the end date, 31/03 here,
                            // decides which flag is set.
                            CheckQ1 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/04/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/06/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            // A row from 1/4 to 30/6 sets this flag, while a row from 1/4 to 30/4
                            // has already set the April flag above.
                            CheckQ2 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/07/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/09/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckQ3 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/10/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/12/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckQ4 = true;
                            // Q4 ends on 31/12 like December, the third four-month term, the
                            // second half and the whole year, so its 1/10 start is what tells it
                            // apart.
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/01/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/04/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            // The three four-month terms, 1/1 to 30/4, 1/5 to 31/8 and 1/9 to
                            // 31/12, together cover the year without overlapping.
                            CheckQD1 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/05/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/08/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckQD2 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/09/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/12/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckQD3 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/01/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "30/06/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            // The two halves, 1/1 to 30/6 and 1/7 to 31/12, likewise split the
                            // year at the end of June.
                            CheckS1 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/07/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/12/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            CheckS2 = true;
                            continue;
                        }
                    if (MiaDataInzPer.Value.ToString() == "01/01/"+AnnoInitEser.ToString()+" 00:00:00")
                        if (MiaDataFinPer.Value.ToString() == "31/12/"+AnnoInitEser.ToString()+" 00:00:00")
                        {
                            // This is the last test in the loop body, so it needs no continue.
                            CheckAnnua = true;
                        } 
            
                }

                // Each missing period is created separately. The first failure throws, and the
                // outer catch returns false, but periods created before the failure stay in place
                // because no transaction is passed to Create. Running the method again creates
                // only the ones still missing.
                if (!CheckGen)
                {
                    // ID_RGD is null so that Create assigns a new identifier. IDESER_UID ties the
                    // period to this year, which is how the Read above finds it next time.
                    EPER ObjGen = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Gennaio " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 1, 1, 0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 1, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    // A result other than Success is raised as an exception so that the outer
                    // catch ends the method. The ErrorMessage the method returns is then built
                    // from that exception, not taken directly from Create.
                    if (ObjGen.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 // Creation follows a fixed order: the twelve months, then the quarters, the
                 // four-month terms, the halves and the whole year. A failure partway through
                 // therefore leaves all earlier groups in place.
                 if (!CheckFeb)
                {
                    // The last day comes from DateTime.DaysInMonth, so 2024 gets 29/02 and 2023
                    // gets 28/02.
                    EPER ObjFeb = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Febbraio " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 2, 1, 0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 2, DateTime.DaysInMonth(AnnoInitEser, 2), 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjFeb.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckMar)
                {
                    EPER ObjMar = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Marzo " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 3, 1, 0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 3, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjMar.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckApr)
                {
                    EPER ObjApr = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Aprile " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 4, 1, 0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 4, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjApr.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckMag)
                {
                    EPER ObjMag = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Maggio " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 5, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 5, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjMag.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckGiu)
                {
                    EPER ObjGiu = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Giugno " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 6, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 6, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjGiu.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckLug)
                {
                    EPER ObjLug = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Luglio " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 7, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 7, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjLug.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckAgo)
                {
                    EPER ObjAgo = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Agosto " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 8, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 8, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjAgo.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                 if (!CheckSet)
                {
                    EPER ObjSet = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Settembre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 9, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 9, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjSet.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckOtt)
                {
                    EPER ObjOtt = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Ottobre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 10, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 10, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjOtt.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckNov)
                {
                    EPER ObjNov = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Novembre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 11, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 11, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjNov.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                 if (!CheckDic)
                {
                    EPER ObjDic = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Dicembre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 12, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 12, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjDic.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                
                 // The quarter is created even when January, February and March all exist. The
                 // loop flags a quarter only from a row whose own range is 1/1 to 31/3.
                 if (!CheckQ1)
                {
                    EPER ObjQ1 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Primo Trimestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 1, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 3, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjQ1.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (!CheckQ2)
                {
                    EPER ObjQ2 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Secondo Trimestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 4, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 6, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjQ2.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (!CheckQ3)
                {
                    EPER ObjQ3 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Terzo Trimestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 7, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 9, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjQ3.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (!CheckQ4)
                {
                    EPER ObjQ4 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Quarto Trimestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 10, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 12, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjQ4.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The four-month terms follow the same rule as the quarters: existing months or
                // quarters inside them do not count as the term itself.
                if (!CheckQD1)
                {
                    EPER ObjQD1 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Primo Quadrimestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 1, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 4, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjQD1.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (!CheckQD2)
                {
                    EPER ObjQD2 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Secondo Quadrimestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 5, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 8, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjQD2.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (!CheckQD3)
                {
                    EPER ObjQD3 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Terzo Quadrimestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 9, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 12, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjQD3.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The halves are also created independently of any quarters or terms that already
                // cover the same months.
                if (!CheckS1)
                {
                    EPER ObjS1 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Primo Semestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 1, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 6, 30, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjS1.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (!CheckS2)
                {
                    EPER ObjS2 = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = "Secondo Semestre " + AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 7, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 12, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjS2.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The whole-year period is named by the year number alone, for example "2024",
                // unlike the month and part-year names.
                if (!CheckAnnua)
                {
                    // The whole-year row is the last one created, so it exists only if every
                    // earlier missing period was created without error.
                    EPER ObjA = new EPER
                    {
                        ID_RGD = null,
                        NOME_TXG = AnnoInitEser.ToString(),
                        DATAINIZ_DTC = new DateTime(AnnoInitEser, 1, 1,0, 0, 0),
                        DATAFINE_DTC = new DateTime(AnnoInitEser, 12, 31, 0, 0, 0),
                        IDESER_UID = this.ID_RGD
                    };

                    if (ObjA.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }  

                // Reached only when every missing period has been created or when none was
                // missing.
                return true;
            }
            catch (Exception e)
            {
                // This catch handles thrown Create failures, a .Value read on a null date and any
                // error from the row loop alike. Each one becomes a false return with this
                // message.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
