/*
 * Defines a filter record stored in table MDL_CMS_CFIL and owned by a CDMS document through
 * IDCONDOC_UID, with hooks that check and normalise it before it is inserted or updated. Both
 * hooks branch on TIPO_TXC. For CLASSEDOCDMS, FASCICOLODMS and STATODMS they read the parent CDMS
 * and all of its CFIL rows inside the caller's transaction and reject a second filter of the same
 * type. For TITOLODMS and VALOREDMS they only clear or check fields. Any exception inside a hook
 * becomes an ErrorMessage and a false result, and two UI helpers return the fixed choice lists for
 * the type and field-type columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Configuration.Provider;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    [TableBinding("MDL_CMS_CFIL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-CFIL")]
    public class CFIL : BoundEntity
    { 
        /// <summary>
        /// Parent key to the owning CDMS. OnBeforeCreate reads it directly to find the parent, and
        /// the ParentReference reads use this column to collect a document's sibling filters.
        /// </summary>
        [FieldBinding("IDCONDOC_UID", null, false, false, "Id Contenuto Documentale DMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CDMS))]
        [PartNumber("NN6366UD")]
        public string IDCONDOC_UID;

        /// <summary>
        /// Type code that both hooks compare against the literal codes listed by UIGetListaTipi.
        /// Any other value skips every type-specific rule and goes straight to base validation.
        /// </summary>
        [FieldBinding("TIPO_____TXC", null, true, true, "Tipo")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("MN7366UD")]
        public string TIPO_TXC;

        /// <summary>
        /// Forced to 0 for the CLASSEDOCDMS, FASCICOLODMS, STATODMS and VALOREDMS types before
        /// saving. Only TITOLODMS keeps the value the caller set.
        /// </summary>
        [FieldBinding("LIVELLO__ING", null, true, true, "Livello")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("NN3366UD")]
        public long LIVELLO_ING;

        [FieldBinding("CLASHTML_TXG", null, true, true, "Classe HTML")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("NN2366UD")]
        public string CLASHTML_TXG;

        /// <summary>
        /// Required, as a non-empty string, when TIPO_TXC is VALOREDMS. It is set to null for
        /// CLASSEDOCDMS, FASCICOLODMS, STATODMS and TITOLODMS.
        /// </summary>
        [FieldBinding("CODCAMPO_TXG", null, true, true, "Codice Campo")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("NN4366UD")]
        public string CODCAMPO_TXG;

        [FieldBinding("SELPRELE_SNG", null, true, true, "Selezione Primo Elemento")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("SN0376AD")]
        public bool SELPRELE_SNG;

        /// <summary>
        /// Set to null by the hooks for CLASSEDOCDMS, FASCICOLODMS, STATODMS and TITOLODMS, and
        /// left untouched for VALOREDMS.
        /// </summary>
        [FieldBinding("FORMATO__TXG", null, true, true, "Formato")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("NN5366UD")]
        public string FORMATO_TXG;
        
        [FieldBinding("SUFFHTML_TXX", null, true, true, "Suffisso HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("SN2376AD")]
        public string SUFFHTML_TXX;

        [FieldBinding("PREFHTML_TXX", null, true, true, "Prefisso HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("SN1376AD")]
        public string PREFHTML_TXX;

        [FieldBinding("IDHTML___TXG", null, true, true, "Id HTML")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("NN1366UD")]
        public string IDHTML_TXG;
        
        /// <summary>
        /// Holds one of the codes 1 to 9 offered by UIGetListaTipiCampo. The value 0, which is also
        /// the default for long, is rejected for VALOREDMS.
        /// </summary>
        [FieldBinding("TIPOCAMP_ING", null, true, true, "Tipo Campo")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("TN7366VD")]
        public long TIPOCAMP_ING;

        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("MN9366UD")]
        public long POSIZION_ING;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("MN8366UD")]
        public string NOME_TXG;

        [FieldBinding("ORDERASC_SNG", null, true, true, "Ordinamento")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("NN0366UD")]
        public bool ORDERASC_SNG;

        /// <summary>
        /// Runs before insert. It returns false with a message when the type rules fail, and
        /// otherwise returns the result of the base create check.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The parent id comes from this record's own key field, because the create path
                // does not go through OwnerEntity.
                string idDocDMS = this.IDCONDOC_UID;

                if (this.TIPO_TXC == "CLASSEDOCDMS")
                {
                    CDMS docDMS = new CDMS();
                    docDMS.ID_RGD = idDocDMS;
                    // A failed read is thrown rather than returned, so the catch below wraps it
                    // into a new ErrorMessage and the method returns false.
                    if (!docDMS.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    CFIL filtroCheck = new CFIL();
                    DataTable filtri = new DataTable();
                    // Fills filtri with every stored CFIL row whose IDCONDOC_UID equals the
                    // parent's key, read within the same transaction.
                    if (!filtroCheck.Read(new BoundEntity.ParentReference(docDMS, "IDCONDOC_UID"), filtri, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in filtri.Rows)
                    {
                        // One CFIL instance is reused, and each row overwrites its fields before
                        // the type comparison.
                        filtroCheck.LoadFromDataRow(row);
                        // On create, any stored row of the same type is a conflict. For example, a
                        // parent that already has a CLASSEDOCDMS filter makes a new CLASSEDOCDMS
                        // filter fail here, before base validation runs.
                        if (filtroCheck.TIPO_TXC == this.TIPO_TXC)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo CLASSE DOCUMENTALE in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }
                    // These types do not use field code, format or level. Because this runs before
                    // base.OnBeforeCreate, the cleared values are the ones that get stored.
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                    this.LIVELLO_ING = 0; 
                }
                else if (this.TIPO_TXC == "FASCICOLODMS")
                {
                    CDMS docDMS = new CDMS();
                    docDMS.ID_RGD = idDocDMS;
                    if (!docDMS.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    CFIL filtroCheck = new CFIL();
                    DataTable filtri = new DataTable();
                    if (!filtroCheck.Read(new BoundEntity.ParentReference(docDMS, "IDCONDOC_UID"), filtri, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in filtri.Rows)
                    {
                        filtroCheck.LoadFromDataRow(row);
                        if (filtroCheck.TIPO_TXC == this.TIPO_TXC)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo FASCICOLO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                    this.LIVELLO_ING = 0; 
                }
                else if (this.TIPO_TXC == "STATODMS")
                {
                    CDMS docDMS = new CDMS();
                    docDMS.ID_RGD = idDocDMS;
                    if (!docDMS.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    CFIL filtroCheck = new CFIL();
                    DataTable filtri = new DataTable();
                    if (!filtroCheck.Read(new BoundEntity.ParentReference(docDMS, "IDCONDOC_UID"), filtri, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in filtri.Rows)
                    {
                        filtroCheck.LoadFromDataRow(row);
                        if (filtroCheck.TIPO_TXC == this.TIPO_TXC)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo STATO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                    this.LIVELLO_ING = 0; 
                }
                else if (this.TIPO_TXC == "TITOLODMS")
                {
                    // Unlike the three types above, TITOLODMS keeps LIVELLO_ING and performs no
                    // duplicate check.
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                }
                else if (this.TIPO_TXC == "VALOREDMS")
                {
                    this.LIVELLO_ING = 0;
                    // Both null and the empty string count as missing, so either one stops the
                    // create.
                    if (this.CODCAMPO_TXG == null || this.CODCAMPO_TXG == "")
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo VALORE senza indicare un 'Codice Campo'");
                        return false;
                    }
                    // A VALORE filter needs an explicit field type, because 0 matches none of the
                    // codes 1 to 9.
                    if (this.TIPOCAMP_ING == 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo VALORE senza indicare un 'Tipo Campo'");
                        return false;
                    }
                }

                // This is reached only after the type-specific checks pass, so base validation
                // never sees a rejected record.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Also catches the ErrorMessageException thrown after a failed read, replacing the
                // out message with one built from the exception.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Applies the same type rules as OnBeforeCreate, with two differences: the parent id comes
        /// from OwnerEntity, and the duplicate check skips this record itself.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.TIPO_TXC == "CLASSEDOCDMS")
                {
                    // The cast to CDMS throws if OwnerEntity is another type, and reading ID_RGD
                    // throws if it is null. In both cases the catch below turns the exception into
                    // a false result.
                    string idDocDMS = ((Classes.CDMS)this.OwnerEntity).ID_RGD;

                    CDMS docDMS = new CDMS();
                    docDMS.ID_RGD = idDocDMS;
                    if (!docDMS.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    CFIL filtroCheck = new CFIL();
                    DataTable filtri = new DataTable();
                    if (!filtroCheck.Read(new BoundEntity.ParentReference(docDMS, "IDCONDOC_UID"), filtri, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in filtri.Rows)
                    {
                        filtroCheck.LoadFromDataRow(row);
                        // The ID_RGD comparison lets a record match itself. For example, record X
                        // of type STATODMS passes against stored rows [X: STATODMS], but fails if
                        // row Y of type STATODMS also exists.
                        if (filtroCheck.TIPO_TXC == this.TIPO_TXC && filtroCheck.ID_RGD != this.ID_RGD)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo CLASSE DOCUMENTALE in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                    this.LIVELLO_ING = 0;
                }

                if (this.TIPO_TXC == "FASCICOLODMS")
                {
                    string idDocDMS = ((Classes.CDMS)this.OwnerEntity).ID_RGD;

                    CDMS docDMS = new CDMS();
                    docDMS.ID_RGD = idDocDMS;
                    if (!docDMS.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    CFIL filtroCheck = new CFIL();
                    DataTable filtri = new DataTable();
                    if (!filtroCheck.Read(new BoundEntity.ParentReference(docDMS, "IDCONDOC_UID"), filtri, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in filtri.Rows)
                    {
                        filtroCheck.LoadFromDataRow(row);
                        if (filtroCheck.TIPO_TXC == this.TIPO_TXC && filtroCheck.ID_RGD != this.ID_RGD)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo FASCICOLO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                    this.LIVELLO_ING = 0;
                }

                // This if heads the chain that the TITOLODMS and VALOREDMS branches hang from. The
                // two blocks above are separate ifs, but TIPO_TXC is only compared here and never
                // changed, so at most one branch runs.
                if (this.TIPO_TXC == "STATODMS")
                {
                    string idDocDMS = ((Classes.CDMS)this.OwnerEntity).ID_RGD;

                    CDMS docDMS = new CDMS();
                    docDMS.ID_RGD = idDocDMS;
                    if (!docDMS.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    CFIL filtroCheck = new CFIL();
                    DataTable filtri = new DataTable();
                    if (!filtroCheck.Read(new BoundEntity.ParentReference(docDMS, "IDCONDOC_UID"), filtri, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow row in filtri.Rows)
                    {
                        filtroCheck.LoadFromDataRow(row);
                        if (filtroCheck.TIPO_TXC == this.TIPO_TXC && filtroCheck.ID_RGD != this.ID_RGD)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo STATO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                    this.LIVELLO_ING = 0;
                }
                else if (this.TIPO_TXC == "TITOLODMS")
                {
                    this.CODCAMPO_TXG = null;
                    this.FORMATO_TXG = null;
                }
                else if (this.TIPO_TXC == "VALOREDMS")
                {
                    // Enforces the same VALOREDMS requirements as on create: the level is reset,
                    // and both the field code and the field type must be set.
                    this.LIVELLO_ING = 0;
                    if (this.CODCAMPO_TXG == null || this.CODCAMPO_TXG == "")
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo VALORE senza indicare un 'Codice Campo'");
                        return false;
                    }
                    if (this.TIPOCAMP_ING == 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Filtro di tipo VALORE senza indicare un 'Tipo Campo'");
                        return false;
                    }
                }

                // Base update validation runs only after the type-specific checks pass.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        /// <summary>
        /// Supplies the choices for TIPO_TXC. The five keys are the exact codes the hooks compare
        /// against, and the strings are their display labels. No default value is proposed.
        /// </summary>
        public bool UIGetListaTipi(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaTipi, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipi = new List<KeyValuePair<Object, String>>();
                theListaTipi.Add(new KeyValuePair<Object, String>("CLASSEDOCDMS", "CLASSE DOCUMENTALE"));
                theListaTipi.Add(new KeyValuePair<Object, String>("TITOLODMS", "TITOLO"));
                theListaTipi.Add(new KeyValuePair<Object, String>("FASCICOLODMS", "FASCICOLO"));
                theListaTipi.Add(new KeyValuePair<Object, String>("STATODMS", "STATO"));
                theListaTipi.Add(new KeyValuePair<Object, String>("VALOREDMS", "VALORE"));
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// Supplies the choices for TIPOCAMP_ING. The keys are boxed as long (1L to 9L) to match
        /// the field's type, and no default is proposed, so the stored value starts at 0.
        /// </summary>
        public bool UIGetListaTipiCampo(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaTipiCampo, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipiCampo = new List<KeyValuePair<Object, String>>();
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(1L, "Testo 255"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(2L, "Si No"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(3L, "Intero"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(4L, "Valuta"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(5L, "Data"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(6L, "Testo Lungo"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(7L, "Link"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(8L, "Email"));
                theListaTipiCampo.Add(new KeyValuePair<Object, String>(9L, "File"));
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiCampo = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
