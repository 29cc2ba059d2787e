/*
 * Defines an entity bound to table MDL_ORG_MCVZ. Each row sits under a parent COMM record and
 * carries a sequence number, the STRAORD_SNG flag, notice days, an hours gap, and up to two
 * percentage thresholds with their operator codes. Validate enforces two rules: days may be set
 * only on number 1 and hours only on later numbers, and each threshold must be set together with
 * its operator. On creation, OnBeforeCreate takes the number from GetLastNumber, a database read
 * keyed on the parent id and the flag, and rechecks the days/hours rule. VerificaCampi tells a
 * caller which of the two fields applies, and every method catches exceptions and returns false
 * with an ErrorMessage.
 */
#region DEPENDENCIES

using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.ORG.Classes;

#endregion

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [TableBinding("MDL_ORG_MCVZ", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-MCVZ")]
    public class MCVZ : BoundEntity
    {
        /// <summary>
        /// Parent key: it is sent to the numbering query in GetLastNumber and copied into a COMM
        /// instance in VerificaCampi to read the parent.
        /// </summary>
        [
        FieldBinding("IDCOMM___UID", null, false, false, "Id Commissione"),
        FieldRuleString("UID", true, null),
        ParentBinding(typeof(COMM)),
        PartNumber("PN8386ZD")
        ]
        public string IDCOMM_UID;

        /// <summary>
        /// Overwritten in OnBeforeCreate with the value returned by GetLastNumber; the value 1
        /// selects the first-number rules in Validate, OnBeforeCreate and VerificaCampi.
        /// </summary>
        [
        FieldBinding("NUMERO___ING", null, false, false, "Numero"),
        FieldRuleNumeric("ING", 0.0),
        PartNumber("PN9386ZD")
        ]
        public Int64 NUMERO_ING;

        /// <summary>
        /// Sent to the numbering query together with the parent id, and compared against the
        /// caller's flag in VerificaCampi to find earlier rows of the same kind.
        /// </summary>
        [
        FieldBinding("STRAORD__SNG", null, false, true, "Straordinaria"),
        FieldRuleBoolean("SNG", false),
        PartNumber("QN0386ZD")
        ]
        public bool STRAORD_SNG;

        /// <summary>
        /// Allowed to be nonzero only when NUMERO_ING is 1.
        /// </summary>
        [
        FieldBinding("GGPREAVV_ING", null, true, true, "Giorni di Preavviso"),
        FieldRuleNumeric("ING", 0.0),
        PartNumber("QN1386ZD")
        ]
        public Int64 GGPREAVV_ING;

        /// <summary>
        /// Must stay 0 when NUMERO_ING is 1; any value is allowed on later numbers.
        /// </summary>
        [
        FieldBinding("OREDACPR_ING", null, true, true, "Ore di distanza dalla Convocazione precedente"),
        FieldRuleNumeric("ING", 0.0),
        PartNumber("QN2386ZD")
        ]
        public Int64 OREDACPR_ING;

        /// <summary>
        /// Zero means no threshold is given. Decimal equality ignores scale, so 0m and 0.000000m
        /// both count as unset.
        /// </summary>
        [
        FieldBinding("SGLVOTI__ALI", null, true, true, "Soglia percentuale dei Voti"),
        FieldRuleNumeric("ALI", 0.0),
        PartNumber("QN3386ZD")
        ]
        public decimal SGLVOTI_ALI = 0.000000m;

        /// <summary>
        /// Required when both percentages are nonzero, and must be null when only one is given.
        /// </summary>
        [
        FieldBinding("SGLANDOR_TXC", null, true, true, "Soglie alternative o obbligatorie"),
        FieldRuleString(1, 1, null, false, null),
        PartNumber("QN6386ZD")
        ]
        public string SGLANDOR_TXC;

        [
        FieldBinding("SGLAVDR__ALI", null, true, true, "Soglia percentuale degli Aventi Diritto"),
        FieldRuleNumeric("ALI", 0.0),
        PartNumber("QN7386ZD")
        ]
        public decimal SGLAVDR_ALI = 0.000000m;

        /// <summary>
        /// Must be non-null exactly when SGLAVDR_ALI is nonzero, except that the both-zero case is
        /// rejected before this is looked at.
        /// </summary>
        [
        FieldBinding("SGLAVDAM_TXC", null, true, true, "Soglia degli Aventi Diritto Almeno o Maggiore"),
        FieldRuleString(1, 1, null, false, null),
        PartNumber("QN8386ZD")
        ]
        public string SGLAVDAM_TXC;

        /// <summary>
        /// Must be non-null exactly when SGLVOTI_ALI is nonzero.
        /// </summary>
        [
        FieldBinding("SGLVOTAM_TXC", null, true, true, "Soglia dei Voti Almeno o Maggiore"),
        FieldRuleString(1, 1, null, false, null),
        PartNumber("QN9386ZD")
        ]
        public string SGLVOTAM_TXC;

        /// <summary>
        /// Checks the number-dependent field rule and the threshold rules first, and calls
        /// base.Validate only if all of them pass. Only null counts as an unset operator. Example:
        /// SGLVOTI_ALI 50 with SGLVOTAM_TXC "M", SGLAVDR_ALI 0 and both other codes null passes.
        /// Raising SGLAVDR_ALI to 30 then fails until both SGLAVDAM_TXC and SGLANDOR_TXC are set.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.NUMERO_ING == 1)
                {
                    if (this.OREDACPR_ING != 0)
                    {
                        // La Prima Convocazione non è distanziata
                        theErrorMessage = new ErrorMessage("Per la Prima Convocazione non è possibile stabilire un numero di ore di distanza.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    if (this.GGPREAVV_ING != 0)
                    {
                        // Le successive Convocazioni non sono preavvisate
                        theErrorMessage = new ErrorMessage("Solo per la Prima Convocazione è possibile stabilire un numero di giorni di preavviso.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // With a vote threshold set, its operator is mandatory, and the second threshold
                // decides whether the between-thresholds operator is required or forbidden.
                if (this.SGLVOTI_ALI != 0.000000m)
                {
                    // E' stato definito l'operatore?
                    if (this.SGLVOTAM_TXC == null)
                    {
                        theErrorMessage = new ErrorMessage("Se si esprime una Soglia % di Voti è obbligatorio definire anche il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    // Both thresholds are set here, so both remaining operators are required.
                    if (this.SGLAVDR_ALI != 0.000000m)
                    {
                        // E' stato definito l'operatore?
                        if (this.SGLAVDAM_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime una Soglia % di Aventi Diritto è obbligatorio definire anche il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }

                        // E' stato definito l'operatore tra le soglie?
                        if (this.SGLANDOR_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprimono entrambe le Soglie è obbligatorio definire il relativo Operatore tra le stesse.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                    else
                    {
                        // E' stato definito l'operatore?
                        if (this.SGLAVDAM_TXC != null)
                        {
                            // Only the vote threshold is set, so neither the second operator nor
                            // the between-thresholds operator may be present.
                            theErrorMessage = new ErrorMessage("Se non si esprime una Soglia % di Aventi Diritto non è possibile definire il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }

                        // E' stato definito l'operatore tra le soglie?
                        if (this.SGLANDOR_TXC != null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime solo una Soglia non è possibile definire il relativo Operatore tra le stesse.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                else
                {
                    // E' stato definito l'operatore?
                    if (this.SGLVOTAM_TXC != null)
                    {
                        // No vote threshold is set, so its operator must be absent and the
                        // entitled threshold alone must be complete.
                        theErrorMessage = new ErrorMessage("In assenza di una Soglia % di Voti non è possibile definire il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    if (this.SGLAVDR_ALI != 0.000000m)
                    {
                        // E' stato definito l'operatore?
                        if (this.SGLAVDAM_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime una Soglia % di Aventi Diritto è obbligatorio definire anche il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }

                        // E' stato definito l'operatore tra le soglie?
                        if (this.SGLANDOR_TXC != null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime solo una Soglia non è possibile definire il relativo Operatore tra le stesse.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                    else
                    {
                        // Both percentages are zero, which is rejected regardless of the operator
                        // fields.
                        theErrorMessage = new ErrorMessage("E' obbligatorio esprimere almeno una Soglia ed il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // The base class checks run only after every rule above has passed.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                // Any exception, including one thrown by base.Validate, becomes a false result
                // with the exception wrapped in the message.
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Assigns NUMERO_ING from the database before the row is created, then applies the
        /// days/hours rule to that freshly assigned number. It returns true without running the
        /// threshold checks.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Impostazioni automatiche
                Int64 theLastNumber = 0;
                // A failed read is rethrown so that the shared catch below reports it and returns
                // false.
                if (!this.GetLastNumber(theSqlTransaction, out theLastNumber, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The returned value is used unchanged as this row's number, so whatever the query
                // returns decides whether the first-number rules apply.
                NUMERO_ING = theLastNumber;

                // Verifica Campi
                if (this.NUMERO_ING == 1)
                {
                    // The rule is repeated here because NUMERO_ING has only just been set. For
                    // example, a row created with OREDACPR_ING 5 is rejected if the query yields
                    // 1.
                    if (this.OREDACPR_ING != 0)
                    {
                        // La Prima Convocazione non è distanziata
                        theErrorMessage = new ErrorMessage("Per la Prima Convocazione non è possibile stabilire un numero di ore di distanza.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    if (this.GGPREAVV_ING != 0)
                    {
                        // Le successive Convocazioni non sono preavvisate
                        theErrorMessage = new ErrorMessage("Solo per la Prima Convocazione è possibile stabilire un numero di giorni di preavviso.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Builds a fixed two-entry list of one-character codes with their labels for a UI picker,
        /// and leaves the default value null.
        /// </summary>
        public bool UIGetListaOperatoriSoglia(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaOperatoriSoglia, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaOperatoriSoglia = new List<KeyValuePair<Object, String>>();
                theListaOperatoriSoglia.Add(new KeyValuePair<Object, String>("A", "Almeno"));
                theListaOperatoriSoglia.Add(new KeyValuePair<Object, String>("M", "Maggiore"));

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaOperatoriSoglia = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the same kind of fixed list as UIGetListaOperatoriSoglia, but for the
        /// between-thresholds choice. Code "A" appears in both lists with different labels.
        /// </summary>
        public bool UIGetListaOperatoriTraSoglie(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaOperatoriTraSoglie, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaOperatoriTraSoglie = new List<KeyValuePair<Object, String>>();
                theListaOperatoriTraSoglie.Add(new KeyValuePair<Object, String>("A", "Entrambe le Soglie"));
                theListaOperatoriTraSoglie.Add(new KeyValuePair<Object, String>("O", "Soglie alternative"));

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaOperatoriTraSoglie = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Runs the named custom read with the parent id and STRAORD_SNG as parameters, and takes
        /// the first cell of the first row as the number.
        /// </summary>
        private bool GetLastNumber(SqlTransaction theSqlTransaction, out Int64 theLastNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = null;

                List<SqlParameter> theParametersPlus = new List<SqlParameter>();
                theParametersPlus.Add(new SqlParameter("@ID_COMMISSIONE", this.IDCOMM_UID));
                theParametersPlus.Add(new SqlParameter("@STRAORDINARIA", this.STRAORD_SNG));

                // A false result from the driver is turned into an exception so that one catch
                // path sets theLastNumber to 0.
                if (!SqlServerDriver.ReadCustomTable("ORG_GETULTIMONUMEROMCVZ", theParametersPlus, theSqlTransaction, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // This requires at least one row whose first column unboxes to Int64. An empty
                // result, a DBNull or a different numeric type throws, and the method returns
                // false with theLastNumber 0.
                theLastNumber = (Int64)theDataTable.Rows[0][0];

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theLastNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// On success, exactly one of theCampoGiorni and theCampoOre is true; on failure both are
        /// false. An existing row decides by its own number. A new row decides by whether the
        /// parent already has a row with the same STRAORD_SNG as theStraordinaria.
        /// </summary>
        public bool VerificaCampi(Boolean theStraordinaria, out Boolean theCampoGiorni, out Boolean theCampoOre, out ErrorMessage theErrorMessage)
        {
            try
            {
                theCampoGiorni = false;
                theCampoOre = false;

                // The parent is read so that it can serve as the ParentReference for loading its
                // sibling rows; a failed read aborts the method.
                COMM theCOMM = new COMM();
                theCOMM.ID_RGD = this.IDCOMM_UID;
                if (!theCOMM.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // When RequireCreate returns false, the stored NUMERO_ING decides: 1 selects the
                // days field, anything else the hours field.
                if (!this.RequireCreate())
                {
                    // Caso di Modifica

                    if (this.NUMERO_ING == 1)
                    {
                        theCampoGiorni = true;
                    }
                    else
                    {
                        theCampoOre = true;
                    }
                }
                else
                {
                    // Caso di Creazione 

                    MCVZ theTemp = new MCVZ();
                    DataTable theAllUses = new DataTable();
                    // Loads every row whose IDCOMM___UID points at the parent into theAllUses.
                    if (!theTemp.Read(new BoundEntity.ParentReference(theCOMM, "IDCOMM___UID"), theAllUses, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Stays true only if no sibling has the same flag value. Example: with one
                    // sibling flagged false, a call with true finds no match and selects days,
                    // while a call with false matches and selects hours.
                    Boolean theSoloPrimaConvocazione = true;
                    foreach (DataRow theRow in theAllUses.Rows) // Il select non ordina per cui si va a tappeto nelle convocazioni
                    {
                        theTemp = new MCVZ();
                        theTemp.LoadFromDataRow(theRow);

                        // Both branches together amount to checking theTemp.STRAORD_SNG ==
                        // theStraordinaria; the first match is enough, so the loop stops there.
                        if (theStraordinaria && theTemp.STRAORD_SNG)
                        {
                            theSoloPrimaConvocazione = false;
                            break;
                        }
                        else if (!theStraordinaria && !theTemp.STRAORD_SNG)
                        {
                            theSoloPrimaConvocazione = false;
                            break;
                        }
                    }

                    if (theSoloPrimaConvocazione)
                    {
                        theCampoGiorni = true;
                    }
                    else
                    {
                        theCampoOre = true;
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                // Both flags are reset so that a failed call never suggests either field.
                theErrorMessage = new ErrorMessage(theException);
                theCampoGiorni = false;
                theCampoOre = false;
                return false;
            }
        }
    }
}
