/*
 * Stores typed entries attached to an order phase (OFAS), linked through IDOFAS_UID, and keeps
 * that phase consistent with them. Validate ties the Peso SAL weight to the type code. The
 * before-create and before-update hooks load the parent phase and refuse the change when its
 * status is COMPL or ANNUL. The after-create, after-update and after-delete hooks call
 * AggiornaDatiFase on the phase. For a delete, the phase is read in OnBeforeDelete and kept in
 * ourFaseForDelete until OnAfterDelete uses it. Every hook turns an exception into an ErrorMessage
 * and a false result.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	[TableBinding("MDL_COM_OFAG", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-OFAG")]
	public class OFAG : BoundEntity
	{
		/// <summary>
		/// Key of the parent phase; every lifecycle hook below reads the OFAS record with this
		/// value, so it must identify an existing phase before a create, update or delete.
		/// </summary>
		[FieldBinding("IDOFAS___UID", null, false, false, "Id Fase dell'Ordine")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(OFAS))]
		[PartNumber("VN4396ED")]
		public string IDOFAS_UID ;

		/// <summary>
		/// Type code, normally one of the values offered by UIGetListaTipi; Validate checks
		/// PESOSAL_ALI against it.
		/// </summary>
		[FieldBinding("TIPO_____TXC", null, false, true, "Tipo")]
		[FieldRuleString(3, 3, null, true)]
		[PartNumber("VN5396ED")]
		public string TIPO_TXC;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true)]
		[PartNumber("VN6396ED")]
		public string TESTO_TXX;

		/// <summary>
		/// Starts at zero, which passes Validate for every listed type except SAL; a SAL entry must
		/// set a nonzero value.
		/// </summary>
		[FieldBinding("PESOSAL__ALI", null, true, true, "Peso SAL")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("VN8396ED")]
		public decimal PESOSAL_ALI = 0.000000M;

		[FieldBinding("EROGZMIN_ING", null, true, true, "Erogazione in minuti")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("VN7396ED")]
		public long EROGZMIN_ING;

		[FieldBinding("DATA_____DTC", "GETDATE()", true, true, "Data")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("XN4396ED")]
		public DateTime? DATA_DTC;


        /// <summary>
        /// Phase read in OnBeforeDelete and held until OnAfterDelete, which refreshes that phase
        /// and then resets this field to null.
        /// </summary>
        private OFAS ourFaseForDelete = null;

        /// <summary>
        /// Runs the type rule before the base validation, so a wrong weight is reported first; a
        /// type outside the five listed codes, including null, skips the rule entirely.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                switch (TIPO_TXC)
                {
                    case "AGG":
                    case "COL":
                    case "SOL":
                    case "WAR":
                        // For example, TIPO_TXC = "COL" with PESOSAL_ALI = 5 fails here, while the
                        // same type with 0 goes on to base.Validate.
                        if (PESOSAL_ALI != 0)
                        {
                            theErrorMessage = new ErrorMessage("Non è possibile inserire una percentuale di Peso SAL per un tipo diverso da 'Stato avanzamento lavori'", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        break;
                    case "SAL":
                        // SAL is the only type that must carry a weight: SAL with 0 fails, and SAL
                        // with 12.5 passes.
                        if (PESOSAL_ALI == 0)
                        {
                            theErrorMessage = new ErrorMessage("E' obbligatorio inserire una percentuale di Peso SAL per un tipo 'Stato avanzamento lavori'", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        break;
                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by base.Validate, becomes an error result
                // instead of propagating.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        /// <summary>
        /// Blocks creation when the parent phase is closed. The phase is loaded inside the same
        /// transaction, and its native status code is uppercased before comparison, so "compl"
        /// matches as well as "COMPL".
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                OFAS lFase = new OFAS() {ID_RGD = this.IDOFAS_UID};

                if (!lFase.Read(theSqlTransaction, out theErrorMessage))
                {
                    // Throwing hands the read failure to the catch below, which wraps the
                    // exception in a new ErrorMessage and returns false.
                    throw new ErrorMessageException(theErrorMessage);
                }

                string lStatus = lFase.GetNativeStatusCode();

                if (lStatus.ToUpper() == "COMPL")
                {
                    theErrorMessage = new ErrorMessage("Non è possibile creare l'Aggiornamento perché la Fase è stata Completata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (lStatus.ToUpper() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Non è possibile creare l'Aggiornamento perché la Fase è stata Annullata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }


                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        /// <summary>
        /// After the insert, the parent phase is reloaded and AggiornaDatiFase runs in the same
        /// transaction, so the phase can take the new entry into account; if that update fails, the
        /// whole hook fails.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                OFAS lFase = new OFAS() { ID_RGD = this.IDOFAS_UID };

                if (!lFase.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (!lFase.AggiornaDatiFase(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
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
        /// Applies the same status gate as OnBeforeCreate to edits: an existing entry cannot be
        /// changed once its phase has status COMPL or ANNUL.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                OFAS lFase = new OFAS() { ID_RGD = this.IDOFAS_UID };

                if (!lFase.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                string lStatus = lFase.GetNativeStatusCode();

                if (lStatus.ToUpper() == "COMPL")
                {
                    theErrorMessage = new ErrorMessage("Non è possibile modificare l'Aggiornamento perché la Fase è stata Completata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (lStatus.ToUpper() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Non è possibile modificare l'Aggiornamento perché la Fase è stata Annullata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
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
        /// Mirrors OnAfterCreate by re-reading the phase and calling AggiornaDatiFase after the
        /// change is written.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                OFAS lFase = new OFAS() { ID_RGD = this.IDOFAS_UID };

                if (!lFase.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (!lFase.AggiornaDatiFase(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        /// <summary>
        /// Phase status does not block deletion; this hook only looks up the phase. A failed read
        /// returns false before base.OnBeforeDelete runs. The base call sits outside the try, so
        /// exceptions it throws are not caught here.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                OFAS lFase = new OFAS();
                lFase.ID_RGD = this.IDOFAS_UID;

                if (!lFase.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                ourFaseForDelete = lFase;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
        }


        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The null check lets this hook pass when OnBeforeDelete stored no phase on this
                // instance.
                if (ourFaseForDelete != null)
                {
                    if (!ourFaseForDelete.AggiornaDatiFase(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Cleared so a later delete on the same instance does not reuse an earlier
                    // phase.
                    ourFaseForDelete = null;
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Supplies the choices for the type field: five fixed code and label pairs with no default
        /// value. The codes match the cases checked in Validate.
        /// </summary>
        public bool UIGetListaTipi(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theListaTipi, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;


                theListaTipi = new List<KeyValuePair<Object, string>>();

                theListaTipi.Add(new KeyValuePair<object, string>("AGG", "Aggiornamento"));
                theListaTipi.Add(new KeyValuePair<object, string>("SAL", "Stato avanzamento lavori"));
                theListaTipi.Add(new KeyValuePair<object, string>("COL", "Collaudo"));
                theListaTipi.Add(new KeyValuePair<object, string>("SOL", "Sollecito"));
                theListaTipi.Add(new KeyValuePair<object, string>("WAR", "Warning"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // On failure both out values are set to null, so callers receive no partial list.
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }

    }
}
