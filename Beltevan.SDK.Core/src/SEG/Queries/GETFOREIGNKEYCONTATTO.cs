/*
 * Supplies a query type with no inputs: it derives from SqlQueryBase and overrides only QueryText,
 * which returns a constant encoded string.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETFOREIGNKEYCONTATTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le foreign key della tabella MDL_SEG_CONT in base allo standard SQL")]
    public class GETFOREIGNKEYCONTATTO : SqlQueryBase
    {
        
        /// <summary>
        /// No SqlParameter fields are declared here, so the text has to run without placeholders;
        /// adding one would need a matching field, as in the parameterised query types alongside.
        /// </summary>
        public override string QueryText
        {
            get
            {
                // Kept encoded rather than as plain SQL, so it cannot be checked or changed by
                // eye; the value never varies between calls.
                return "U0VMRUNUIA0KICAgIGZrLmNvbnN0cmFpbnRfY29sdW1uX2lkIGFzIEZLX1BhcnRObywgDQogICAgdC5uYW1lICAgICAgICAgICAgICAgICAgYXMgVGFibGVXaXRoRm9yZWlnbktleSwgDQogICAgYy5uYW1lICAgICAgICAgICAgICAgICAgYXMgRm9yZWlnbktleUNvbHVtbiANCkZST00gDQogICAgc3lzLmZvcmVpZ25fa2V5X2NvbHVtbnMgYXMgZmsNCklOTkVSIEpPSU4NCiAgICBzeXMudGFibGVzIGFzIHQgb24gZmsucGFyZW50X29iamVjdF9pZCA9IHQub2JqZWN0X2lkDQpJTk5FUiBKT0lODQogICAgc3lzLmNvbHVtbnMgYXMgYyBvbiBmay5wYXJlbnRfb2JqZWN0X2lkID0gYy5vYmplY3RfaWQgYW5kIGZrLnBhcmVudF9jb2x1bW5faWQgPSBjLmNvbHVtbl9pZA0KV0hFUkUgDQogICAgZmsucmVmZXJlbmNlZF9vYmplY3RfaWQgPSAoU0VMRUNUIG9iamVjdF9pZCANCiAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBGUk9NIHN5cy50YWJsZXMgDQogICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgV0hFUkUgbmFtZSA9ICdNRExfU0VHX0NPTlQnKQ0KT1JERVIgQlkNCiAgICBUYWJsZVdpdGhGb3JlaWduS2V5LCBGS19QYXJ0Tm8=";
            }
        }
    }
}
