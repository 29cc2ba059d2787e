/*
 * Maps table MDL_AGE_APLS to an entity under APPU that owns APTR rows linked back through their
 * IDAPLS___UID column. GetSummary shows NOME_TXG, OnBeforeDelete removes the APTR children first,
 * and GetTariffe returns them sorted. GetPreventivo reads the parent APPU for its DATAINIZ_DTC
 * start date and loads every APTR child. It keeps those whose participant range and date window
 * fit the request, and succeeds only when exactly one is left, returning its PREZZO_IMP.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
	#region REGION: MSTMDL-PRJ-ERP-AGE-APLS

	using System;
	using System.Data.SqlClient;
	using Platform;
	using Platform.Data;
    using System.Collections.Generic;

    [TableBinding("MDL_AGE_APLS")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-APLS")]
    public class APLS : BoundEntity
    {

        [FieldBinding("IDAPPUNT_UID", null, false, false, "Id Appuntamento")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(APPU))]

		[PartNumber("QN6376ED")]
		public string IDAPPUNT_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]

		[PartNumber("RN1376ED")]
		public string NOME_TXG;

        [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [FieldRuleString("TXG", false, null)]

		[PartNumber("QN7376ED")]
		public string CODICE_TXG;

        [FieldBinding("IDONAZND_SNG", null, true, true, "Idoneo per Azienda")]
        [FieldRuleBoolean("SNG", false)]

		[PartNumber("QN9376ED")]
		public bool IDONAZND_SNG;

        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0d)]

		[PartNumber("RN2376ED")]
		public long POSIZION_ING;

        [FieldBinding("IDONPRIV_SNG", null, true, true, "Idoneo per Privato")]
        [FieldRuleBoolean("SNG", false)]

		[PartNumber("RN0376ED")]
		public bool IDONPRIV_SNG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false, null)]

		[PartNumber("QN8376ED")]
		public string DESCRIZ_TXX;


        /// <summary>
        /// The summary is just NOME_TXG, which may be null; the transaction argument is not used.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try {
                theSummaryText = this.NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try {
                APTR at = new APTR();
                // The children are deleted by parent reference on the same transaction, so the
                // APTR rows go before the row they point at. If that delete fails, false is
                // returned and the base hook does not run.
                if (!at.Delete(theSqlTransaction, new ParentReference(this, "IDAPLS___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new(ex);
                return false;
            }
        }

        /// <summary>
        /// Reads all APTR children without a transaction, then builds a fresh APTR for each row, so
        /// the list holds distinct objects; on failure the list is null.
        /// </summary>
        public bool GetTariffe(out List<APTR> theAPTRList, out ErrorMessage theErrorMessage)
        {
            try { 
                    APTR at = new APTR();
                    System.Data.DataTable dt = new System.Data.DataTable();
                    if (!at.Read(new ParentReference(this, "IDAPLS___UID"), dt, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                theAPTRList = new List<APTR>();
                // The empty filter keeps every row. Rows are sorted by QTAINIZ__ING ascending,
                // then by GIORNI___ING descending.
                foreach (var item in dt.Select("", "QTAINIZ__ING, GIORNI___ING DESC"))
                {
                    at = new APTR();
                    at.LoadFromDataRow(item);
                    theAPTRList.Add(at);
                }
                return true;
            }
			catch (System.Exception ex)

			{
                theErrorMessage = new(ex);
                theAPTRList = null;
                return false;
			}
		}
        /// <summary>
        /// Finds the single tariff for participant number theNumeroPartecipante at theDate. With a
        /// transaction, both reads join it; with null, they run on their own.
        /// </summary>
        public bool GetPreventivo(SqlTransaction theSqlTransaction, int theNumeroPartecipante, DateTime theDate, out decimal thePrezzo, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                //Recupero la data di inizio dall'appuntamento 
                //
                APPU ap = new();
                ap.ID_RGD = this.IDAPPUNT_UID;
                if (theSqlTransaction is not null)
                {
                    if(!ap.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    if (!ap.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                APTR at = new APTR();
                System.Data.DataTable dt = new();
                if (theSqlTransaction is not null)
                {
                    if (!at.Read(new ParentReference(this, "IDAPLS___UID"), dt, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    if (!at.Read(new ParentReference(this, "IDAPLS___UID"), dt, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                List<APTR> theListaApplicabili = new();
                // The event start date anchors every date window below; when it is null, day-based
                // tariffs are skipped instead of matched.
                System.DateTime? theDataInizioEvento = ap.DATAINIZ_DTC;

				foreach (System.Data.DataRow dr in dt.Rows)
				{
					at = new APTR();
					at.LoadFromDataRow(dr);

					// Each row falls into one of four kinds, depending on which of GIORNI, DURATA,
					// QTAINIZ and QTAFINE are set. This kind has no days, only a quantity range.
					// Participant 3 matches QTAINIZ 1 and QTAFINE 5, because both bounds are
					// inclusive.
					if (at.GIORNI_ING == 0 && at.DURATA_ING == 0 && at.QTAINIZ_ING > 0 && at.QTAFINE_ING > 0)
                    {
                        if (theNumeroPartecipante >= at.QTAINIZ_ING && theNumeroPartecipante <= at.QTAFINE_ING)
                        {
                            //E' una Tariffa che vige per il n.esimo partecipante
                            theListaApplicabili.Add(at);
                        }
                    }
                    else
                    {
                        if ((at.GIORNI_ING > 0 || at.DURATA_ING > 0))
                        {
                            // Day-based rows need both quantities zero, for any participant, or
                            // both positive, for a range. A row with only one of them set matches
                            // neither branch and is ignored.
                            if (at.QTAINIZ_ING == 0 && at.QTAFINE_ING == 0)
                            {
								//E' una Tariffa che vige entro gg, per tutte le iscrizioni
								if (theDataInizioEvento == null)
								{
									//
									//Senza data di riferimento le data che seguono non hanno significato quindi escluso questa Tariffa
									//
									continue;
								}
								// The window ends GIORNI days before the event start, at 23:59:59
								// of that day, and begins DURATA days earlier at midnight. With
								// GIORNI 10 and DURATA 5, it runs from the start of day D-15 to
								// the end of day D-10, where D is the event day. A DURATA of 0
								// counts as 3650 days, so the window is in practice open at the
								// start.
								System.DateTime theDataApplicabileFino = theDataInizioEvento.Value.AddDays(-at.GIORNI_ING);
                                //
                                //Viene esclusa anche la giornata di origine delle giornate di validita, quindi senza data di riferimento o oltre, la regola non vige
                                //
                                theDataApplicabileFino = theDataApplicabileFino.Date + new TimeSpan(23, 59, 59);

                                System.DateTime theDataApplicabileDallo= theDataApplicabileFino.AddDays(-(at.DURATA_ING == 0 ? 3650 : at.DURATA_ING));
                                theDataApplicabileDallo = theDataApplicabileDallo.Date;
                                if(theDate <= theDataApplicabileFino && theDate>=theDataApplicabileDallo)
                                {
                                    theListaApplicabili.Add(at);
                                }
                            }
                            else
                            {
                                if (at.QTAINIZ_ING > 0 && at.QTAFINE_ING > 0)
                                {
                                    //E' una Tariffa che vige entro gg, da/per partecipanti
									if (theDataInizioEvento == null)
									{
										//
										//Senza data di riferimento le data che seguono non hanno significato quindi escluso questa Tariffa
										//
										continue;
									}
                                    
									System.DateTime theDataApplicabileFino = theDataInizioEvento.Value.AddDays(-at.GIORNI_ING);
                                    theDataApplicabileFino = theDataApplicabileFino.Date + new TimeSpan(23, 59, 59);

									System.DateTime theDataApplicabileDallo = theDataApplicabileFino.AddDays(-(at.DURATA_ING == 0 ? 3650 : at.DURATA_ING));
									theDataApplicabileDallo = theDataApplicabileDallo.Date;
                                    // This uses the same window as above, but both the date test
                                    // and the inclusive participant range must pass.
                                    if (theDate <= theDataApplicabileFino && theDate >= theDataApplicabileDallo)
                                    {
                                        if(theNumeroPartecipante >= at.QTAINIZ_ING && theNumeroPartecipante <= at.QTAFINE_ING)
                                        {
											//E' una Tariffa che vige entro gg per il n.esimo partecipante
											theListaApplicabili.Add(at);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A row with all four values zero is the catch-all tariff. It is
                            // counted alongside any other match, so a catch-all plus a fitting
                            // specific tariff gives two matches and fails. Rows with negative
                            // values match no branch at all.
                            if((at.GIORNI_ING == 0 && at.DURATA_ING == 0 && at.QTAINIZ_ING == 0 && at.QTAFINE_ING == 0))
                            {
                                theListaApplicabili.Add(at);
                            }
                        }
                    }
                }
                // Exactly one match is required. No match or several matches both return false
                // with a message naming the participant, and the price is set to 0.
                if (theListaApplicabili.Count > 1)
                {
                    theErrorMessage = new("Per il partecipante n. " + theNumeroPartecipante.ToString() + " è stata trovata più di una Tariffa applicabile.");
                    thePrezzo = 0;
                    return false;
                }
				if (theListaApplicabili.Count == 0)
				{
					theErrorMessage = new("Per il partecipante n. " + theNumeroPartecipante.ToString() + " non è stata trovata nessuna Tariffa applicabile.");
					thePrezzo = 0;
					return false;
				}
				thePrezzo = theListaApplicabili[0].PREZZO_IMP;
				return true;
			}
            catch (System.Exception ex)
            {
                theErrorMessage = new(ex);
                thePrezzo = 0;
                return false;
            }
        }
	}

	#endregion REGION: MSTMDL-PRJ-ERP-AGE-APLS
}
