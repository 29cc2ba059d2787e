/*
 * Links a MODU (IDMODULO_UID) to a MERC (IDMERCAT_UID) and holds the terms, name, description and
 * summary text for that pair. Its one method builds the market choices shown in the UI. It reads
 * the parent MODU to learn its plan, calls LIC_LISTMERCATIMODULOAGG with the module and plan ids,
 * and turns each returned row into an id and label pair. If the market already stored on the row
 * is not in that result, it is read and appended so the current value can still be shown.
 * MODU.OnBeforeDelete deletes rows of this type by IDMODULO_UID.
 */
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
    [TableBinding("MDL_LIC_MOME", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-LIC-MOME")]    // Modello dinamico MODULO MERCATO

    public class MOME : BoundEntity
    {
        // - - - - - - - - - - - - - - - - - - - - - - - -
        //	COLONNE
        // - - - - - - - - - - - - - - - - - - - - - - - -

        [FieldBinding("IDMODULO_UID", null, false, false, "Id Modulo")]
        [ParentBinding(typeof(MODU))]
        [PartNumber("DN9366YD")]
        [FieldRuleString("UID", true, null)]
        public string IDMODULO_UID;

        /// <summary>
        /// This is the value the UI list below is built to fill. When set, it is always kept among
        /// the offered choices.
        /// </summary>
        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato")]
        [ParentBinding(typeof(MERC))]
        [PartNumber("EN2366YD")]
        [FieldRuleString("UID", true, null)]
        public string IDMERCAT_UID;

        [FieldBinding("TERMS____TXX", null, true, true, "Termini")]
        [PartNumber("EN1366CD")]
        [FieldRuleString("TXX", false, null)]
        public string TERMS_TXX;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("DN9366CD")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [PartNumber("DN8366CD")]
        [FieldRuleString("TXX", false, null)]
        public string DESCRIZ_TXX;

        [FieldBinding("SINTESI__TXC", null, true, true, "Sintesi")]
        [PartNumber("EN0366CD")]
        [FieldRuleString(0, 999, null, false, null)]
        public string SINTESI_TXC;

        // - - - - - - - - - - - - - - - - - - - - - - - -
        //	INTERFACCIA UTENTE
        // - - - - - - - - - - - - - - - - - - - - - - - -

        public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // theCustomData and theParentKeys are not read here. theDefaultValue is always
            // returned null.
            try
            {
                // Init
                theErrorMessage = null;
                theDefaultValue = null;
                // The list starts empty, so with no module set the method returns true and offers
                // no markets.
                theListaMercati = new List<KeyValuePair<object, string>>();

                // Lettura delle info del modulo
                MODU theModulo = null;
                if (IDMODULO_UID != null)
                {
                    theModulo = new MODU();

                    theModulo.ID_RGD = IDMODULO_UID;

                    if (!theModulo.Read(out theErrorMessage))
                    {
                        // If the parent module cannot be read, the whole list fails rather than
                        // returning an empty one.
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (theModulo != null)
                {
                    //lettura lista mercati dello piano associato al modulo
                    DataTable theListaMercatiDB = new DataTable();

                    List<SqlParameter> theParameters = new List<SqlParameter>();
                    theParameters.Add(new SqlParameter("@ID_MODULO", theModulo.ID_RGD));
                    // The plan id comes from the module just read, not from this row.
                    theParameters.Add(new SqlParameter("@ID_PIANO_LICENZA", theModulo.IDPIALIC_UID));

                    // Lettura VISTA
                    if (!SqlServerDriver.ReadCustomTable("LIC_LISTMERCATIMODULOAGG", theParameters, out theListaMercatiDB, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    bool TrovatiMercati = false;
                    foreach (DataRow theRow in theListaMercatiDB.Rows)
                    {
                        MERC theMerc = new MERC();

                        theMerc.LoadFromDataRow(theRow);

                        // Each entry uses the market id as key and "code - name" as label, for
                        // example code "C1" and name "Alpha" give "C1 - Alpha".
                        theListaMercati.Add(new KeyValuePair<object, string>(theMerc.ID_RGD, theMerc.CODICE_TXC + " - " + theMerc.NOME_TXG));

                        // Ids are compared after ToLower, so two ids that differ only in letter
                        // case count as the same market.
                        if (IDMERCAT_UID != null && IDMERCAT_UID.ToLower() == theMerc.ID_RGD.ToLower())
                        {
                            TrovatiMercati = true;
                        }
                    }

                    // Appends the stored market when the procedure did not return it, so an
                    // existing choice is not lost from the list.
                    if (IDMERCAT_UID != null && !TrovatiMercati)
                    {
                        MERC theMerc = new MERC();

                        theMerc.ID_RGD = IDMERCAT_UID;

                        // Unlike the dependency list in MOMO, a failed read of the stored market
                        // makes the whole call fail.
                        if (!theMerc.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        theListaMercati.Add(new KeyValuePair<object, string>(theMerc.ID_RGD, theMerc.CODICE_TXC + " - " + theMerc.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                // Return
                theListaMercati = null;
                // Outputs are cleared on failure, so callers get a null list rather than a partly
                // built one.
                theDefaultValue = null;
                return false;
            }
        }
    }
}
