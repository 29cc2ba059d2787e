/*
 * Records that the module IDMODULO_UID depends on the module IDMODDIP_UID. MODU.OnBeforeDelete
 * refuses a delete while such dependencies exist, found through LIC_GETMODULOINMODULO. The UI
 * method reads the owning MODU to learn its plan, then asks LIC_LISTMODULIDIP for candidate
 * modules of that plan and lists each by id and name. The currently stored dependency is appended
 * if the procedure did not return it. If that module cannot be read, it is listed with its raw id
 * as the label instead of failing.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
    [TableBinding("MDL_LIC_MOMO", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-LIC-MOMO")]    // Modello dinamico MODULO DIPENDENZA MODULO

    public class MOMO : BoundEntity
    {
        // - - - - - - - - - - - - - - - - - - - - - - - -
        //	COLONNE
        // - - - - - - - - - - - - - - - - - - - - - - - -

        [FieldBinding("IDMODULO_UID", null, false, false, "Id Modulo")]
        [ParentBinding(typeof(MODU))]
        [PartNumber("FN2366YD")]
        [FieldRuleString("UID", true, null)]
        public string IDMODULO_UID;

        /// <summary>
        /// Unlike IDMODULO_UID, this field carries no ParentBinding. The referenced module is
        /// looked up only through the UI list below.
        /// </summary>
        [FieldBinding("IDMODDIP_UID", null, false, true, "Id Modulo da cui dipende")]
        [PartNumber("FN3366YD")]
        [FieldRuleString("UID", true, null)]
        public string IDMODDIP_UID;

        // - - - - - - - - - - - - - - - - - - - - - - - -
        //	INTERFACCIA UTENTE
        // - - - - - - - - - - - - - - - - - - - - - - - -

        public bool UIGetListaModuliDaCuiDipende(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaModuliDaCuiDipende, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // theCustomData and theParentKeys are not used. theDefaultValue is always null.
            try
            {
                // Init
                theErrorMessage = null;
                theDefaultValue = null;
                // Starts empty, so a row without IDMODULO_UID gets true and an empty list.
                theListaModuliDaCuiDipende = new List<KeyValuePair<object, string>>();

                // Lettura delle info del modulo
                MODU theModulo = null;
                if (IDMODULO_UID != null)
                {
                    theModulo = new MODU();

                    theModulo.ID_RGD = IDMODULO_UID;

                    if (!theModulo.Read(out theErrorMessage))
                    {
                        // A module that cannot be read makes the whole call fail.
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (theModulo != null)
                {
                    //lettura lista moduli del piano da cui il modulo può dipendere
                    DataTable theListaModuliDipendentiDB = new DataTable();

                    List<SqlParameter> theParameters = new List<SqlParameter>();

                    theParameters.Add(new SqlParameter("@ID_PIANO_LICENZA", theModulo.IDPIALIC_UID));
                    // Both the plan id and the module id are passed so the procedure can pick
                    // candidates for this module.
                    theParameters.Add(new SqlParameter("@ID_MODULO", theModulo.ID_RGD));

                    // Lettura VISTA
                    if (!SqlServerDriver.ReadCustomTable("LIC_LISTMODULIDIP", theParameters, out theListaModuliDipendentiDB, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    bool TrovatiModuliDip = false;
                    foreach (DataRow theRow in theListaModuliDipendentiDB.Rows)
                    {
                        MODU theMermod = new MODU();

                        theMermod.LoadFromDataRow(theRow);

                        // Labels show only the module name, with the module id as key.
                        theListaModuliDaCuiDipende.Add(new KeyValuePair<object, string>(theMermod.ID_RGD, theMermod.NOME_TXG));

                        // Ids are compared case-insensitively through ToLower.
                        if (IDMODDIP_UID != null && IDMODDIP_UID.ToLower() == theMermod.ID_RGD.ToLower())
                        {
                            TrovatiModuliDip = true;
                        }
                    }

                    // Keeps the stored dependency selectable even when the procedure did not
                    // return it.
                    if (IDMODDIP_UID != null && !TrovatiModuliDip)
                    {
                        MODU theMermod = new MODU();

                        theMermod.ID_RGD = IDMODDIP_UID;

                        if (!theMermod.Read(out theErrorMessage))                          
                        {
                            // When the stored module cannot be read, its id is used as both key
                            // and label, and the method still returns true.
                            theListaModuliDaCuiDipende.Add(new KeyValuePair<object, string>(IDMODDIP_UID, IDMODDIP_UID));
                        }
                        else
                        {
                            theListaModuliDaCuiDipende.Add(new KeyValuePair<object, string>(theMermod.ID_RGD, theMermod.NOME_TXG));
                        }
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                // Return
                theListaModuliDaCuiDipende = null;
                // On any exception both outputs are cleared and false is returned.
                theDefaultValue = null;
                return false;
            }
        }
    }
}
