/*
 * Maps one MDL_AGE_CALE row, with its contact-group and mail-model references, sender address and
 * notification address lists, and renders a PDF planner of the appointments tied to this row's ID.
 * GeneratePlannerPdf runs the REPORTPLANNER query for a date range. It then fills colour and
 * quarter-hour slot columns on each returned row before handing the table to the AGE_PLANNER
 * report. The report stream is fetched, loaded into a viewer with title, subtitle and data source,
 * and rendered to PDF, in that order because each step consumes the previous result. Any failed
 * step throws, and the single catch turns it into a false return.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;

using Microsoft.Reporting.WinForms;

using Taldaro.SDK.Core;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.AGE.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;


namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
    [TableBinding("MDL_AGE_CALE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-CALE")]
    public class CALE : BoundEntity
    {

#region Attributi

        [FieldBinding("IDGRUP___UID", null, true, true, "Id Gruppo dei Contatti per i Compilatori")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(GRUP))]
        [PartNumber("LN7376HD")]
        public string IDGRUP_UID;

        [FieldBinding("IDGRUPPR_UID", null, true, true, "Id Gruppo dei Contatti per i Partecipanti")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(GRUP))]
        [PartNumber("XN4376HD")]
        public string IDGRUPPR_UID;

        [FieldBinding("IDGRUPRA_UID", null, true, true, "Id Gruppo dei Contatti per i Referenti Amministrazione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(GRUP))]
        [PartNumber("XN5376HD")]
        public string IDGRUPRA_UID;

        [FieldBinding("IDMODLCO_UID", null, true, true, "Id Modello Invio Verifica Compilatori")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Modules.EML.Classes.MODL))]
        [PartNumber("UN6376KD")]
        public string IDMODLCO_UID;

        [FieldBinding("IDMODLPA_UID", null, true, true, "Id Modello Invio Verifica Partecipanti")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Modules.EML.Classes.MODL))]
        [PartNumber("UN7376KD")]
        public string IDMODLPA_UID;

        [FieldBinding("IDMODLCV_UID", null, true, true, "Id Modello Invio Voucher Compilatori")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Modules.EML.Classes.MODL))]
        [PartNumber("UN8376KD")]
        public string IDMODLCV_UID;

        [FieldBinding("IDMODLPV_UID", null, true, true, "Id Modello Invio Voucher Partecipanti")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Modules.EML.Classes.MODL))]
        [PartNumber("UN9376KD")]
        public string IDMODLPV_UID;

        [FieldBinding("EMAILMIT_EML", null, true, true, "Email mittente per notifiche avvisi")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("DN3366ZD")]
        public string EMAILMIT_EML;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("XN9366UD")]
        public string NOME_TXG;

        [FieldBinding("NOTIFMOD_TXG", null, true, true, "Indirizzi mail ai quali notificare verifica iscrizione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("GN8376MD")]
        public string NOTIFMOD_TXG;

        [FieldBinding("NOTIFVOU_TXG", null, true, true, "Indirizzi mail ai quali notificare verifica partecipante")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("GN9376MD")]
        public string NOTIFVOU_TXG;
#endregion
#region Metodi

        /// <summary>
        /// Returns true with thePdfData filled and theErrorMessage null. On failure it returns
        /// false with thePdfData null and theErrorMessage built from the caught exception. The
        /// planner is filtered by this instance's ID_RGD.
        /// </summary>
        public bool GeneratePlannerPdf(DateTime theStartDate, DateTime theEndDate, bool theOnlyConfirmed, out byte[] thePdfData, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aPlanner = new DataTable();
                // A failed query's message is rethrown rather than returned, so the caller
                // receives it wrapped in a new ErrorMessage built from the exception.
                if (!SqlServerDriver.ReadCustomTable(new REPORTPLANNER
                {
                    INPUT_IDCALEND_UID = { Value = ID_RGD },
                    INPUT_STARTDATE = { Value = theStartDate },
                    INPUT_ENDDATE = { Value = theEndDate },
                    INPUT_ONLYCONFIRMED = { Value = theOnlyConfirmed },
                }, out aPlanner, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The computed columns are made writable before the loop so the assignments below
                // do not raise ReadOnlyException if the query delivered them read-only.
                aPlanner.Columns["ForeColor"].ReadOnly = false;
                aPlanner.Columns["BackgroundColor"].ReadOnly = false;

                aPlanner.Columns["FirstQuarter"].ReadOnly = false;
                aPlanner.Columns["LastQuarter"].ReadOnly = false;
                foreach (DataRow aRow in aPlanner.Rows)
                {
                    // A colour is written only when all three component columns are non-null;
                    // otherwise ForeColor keeps the query's value. Components are unboxed as long,
                    // so any other stored type, or a value outside 0 to 255 in FromArgb, throws
                    // and fails the whole PDF.
                    if (aRow["CLCRBLUE_ING"] != DBNull.Value &&
                        aRow["CLCRROSS_ING"] != DBNull.Value &&
                        aRow["CLCRVERD_ING"] != DBNull.Value)
                    {
                        // The ROSS, VERD and BLUE columns go to the red, green and blue arguments
                        // of Color.FromArgb, and GetWebColor converts the result; the same rule
                        // holds for the CLSF background columns below.
                        aRow["ForeColor"] = Taldaro.SDK.Core.Utility.GetWebColor(Color.FromArgb((int)((long)aRow["CLCRROSS_ING"]), (int)((long)aRow["CLCRVERD_ING"]), (int)((long)aRow["CLCRBLUE_ING"])));
                    }
                    if (aRow["CLSFBLUE_ING"] != DBNull.Value &&
                        aRow["CLSFROSS_ING"] != DBNull.Value &&
                        aRow["CLSFVERD_ING"] != DBNull.Value)
                    {
                        aRow["BackgroundColor"] = Taldaro.SDK.Core.Utility.GetWebColor(Color.FromArgb((int)((long)aRow["CLSFROSS_ING"]), (int)((long)aRow["CLSFVERD_ING"]), (int)((long)aRow["CLSFBLUE_ING"])));
                    }

                    // Both columns are cast directly, so a null start or end throws and the method
                    // returns false.
                    DateTime aPRPA_DATAINIZ_DTC = (DateTime)aRow["StartDateTime"];
                    DateTime aPRPA_DATAFINE_DTC = (DateTime)aRow["EndDateTime"];
                    // Slots count 15-minute steps from 480 minutes after midnight, with the first
                    // slot numbered 1: a 09:30 start gives (570 - 480) / 15 + 1 = 7. The division
                    // is on a double, so times off a quarter boundary yield fractions, and starts
                    // before 480 minutes yield zero or negative slots.
                    aRow["FirstQuarter"] = (((aPRPA_DATAINIZ_DTC.Subtract(new DateTime(aPRPA_DATAINIZ_DTC.Year, aPRPA_DATAINIZ_DTC.Month, aPRPA_DATAINIZ_DTC.Day, 0, 0, 0))).TotalMinutes - 480.0) / 15) + 1;
                    // Without the +1 this is the number of the last slot covered: a 10:00 end
                    // gives (600 - 480) / 15 = 8, so a 09:30 to 10:00 appointment spans slots 7 to
                    // 8.
                    aRow["LastQuarter"] = (((aPRPA_DATAFINE_DTC.Subtract(new DateTime(aPRPA_DATAFINE_DTC.Year, aPRPA_DATAFINE_DTC.Month, aPRPA_DATAFINE_DTC.Day, 0, 0, 0))).TotalMinutes - 480.0) / 15);
                }

                List<ReportParameter> aParameters = new List<ReportParameter>();
                aParameters.Add(new ReportParameter("TITOLO", NOME_TXG));
                // Only the calendar dates are compared, so a range inside one day, whatever its
                // times, gets the single-date subtitle.
                if (theStartDate.Year == theEndDate.Year &&
                    theStartDate.Month == theEndDate.Month &&
                    theStartDate.Day == theEndDate.Day)
                {
                    aParameters.Add(new ReportParameter("SOTTOTITOLO", "Appuntamenti del " + theStartDate.ToString("dd/MM/yyyy")));
                }
                else
                {
                    aParameters.Add(new ReportParameter("SOTTOTITOLO", "Appuntamenti dal " + theStartDate.ToString("dd/MM/yyyy") + " al " + theEndDate.ToString("dd/MM/yyyy")));
                }


                List<ReportDataSource> aSourceList = new List<ReportDataSource>();
                // This name must match the dataset name declared in the AGE_PLANNER report
                // definition for the viewer to bind the table.
                aSourceList.Add(new ReportDataSource("MDL_AGE_PLANNER_Appointments", aPlanner));

                System.IO.Stream aReportContentStream = null;
                if (!ReportsManager.GetReportStream("AGE_PLANNER", out aReportContentStream, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                Microsoft.Reporting.WinForms.ReportViewer aReportViewer = null;
                if (!ReportsManager.PrepareReportViewer(aReportContentStream, aParameters, aSourceList, ref aReportViewer, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, aReportViewer, out thePdfData, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                thePdfData = null;
                return false;
            }
        }
#endregion
    }
}
