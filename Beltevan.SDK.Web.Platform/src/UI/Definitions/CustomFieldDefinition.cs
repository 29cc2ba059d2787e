/*
 * Holds a custom field's name, value, and editable and required flags, plus inherited status and
 * visibility.
 */
using System.Data.SqlClient;


namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class CustomFieldDefinition : FieldDefinitionBase
    {
        public bool Editable { get; set; }
        public bool Required { get; set; }

        public string FieldName { get; set; }
        public string Value { get; set; }
    }
}
