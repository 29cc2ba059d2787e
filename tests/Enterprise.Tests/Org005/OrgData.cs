using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Org005
{
    /// <summary>Seed rows for the ORG/LET/AGE/HIS tests.</summary>
    internal static class OrgData
    {
        /// <summary>A person contact (and its professional relationship with a company, when given).</summary>
        public static string Person(string theSurname, string theName, string theCompany = null)
        {
            string anId = Insert("MDL_SEG_CONT", "TIPO_____TXC", "P", "PERSCOGN_COG", theSurname, "PERSNOME_NOM", theName);
            if (theCompany != null) Insert("MDL_SEG_RAPP", "IDPRIVAT_UID", anId, "IDAZIEND_UID", theCompany);
            return anId;
        }

        public static string Relationship(string thePerson, string theCompany) =>
            Read("SELECT ID_______RGD FROM MDL_SEG_RAPP WHERE IDPRIVAT_UID = @P AND IDAZIEND_UID = @A", "@P", thePerson, "@A", theCompany).Rows[0][0].ToString();
    }
}
