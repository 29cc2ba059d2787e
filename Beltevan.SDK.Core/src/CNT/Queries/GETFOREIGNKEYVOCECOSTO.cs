/*
 * Declares a query with no parameters whose command text is a fixed string. Its binding text
 * describes a search for foreign keys that reference the cost-item id.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETFOREIGNKEYVOCECOSTO")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Query di ricerca per le Foreign Key dell'Id Voce di Costo")]
	public class GETFOREIGNKEYVOCECOSTO : SqlQueryBase
		{
			public override string QueryText
			{
				// The class declares no parameter fields, so nothing from the caller reaches the
				// database. The result depends only on the current database state, and two runs
				// against an unchanged database return the same rows.
				get
				{ return @"U0VMRUNUIA0KICAgIGZrLmNvbnN0cmFpbnRfY29sdW1uX2lkIGFzIEZLX1BhcnRObywgDQogICAgdC5uYW1lICAgICAgICAgICAgICAgICAgYXMgVGFibGVXaXRoRm9yZWlnbktleSwgDQogICAgYy5uYW1lICAgICAgICAgICAgICAgICAgYXMgRm9yZWlnbktleUNvbHVtbiANCkZST00gDQogICAgc3lzLmZvcmVpZ25fa2V5X2NvbHVtbnMgYXMgZmsNCklOTkVSIEpPSU4NCiAgICBzeXMudGFibGVzIGFzIHQgb24gZmsucGFyZW50X29iamVjdF9pZCA9IHQub2JqZWN0X2lkDQpJTk5FUiBKT0lODQogICAgc3lzLmNvbHVtbnMgYXMgYyBvbiBmay5wYXJlbnRfb2JqZWN0X2lkID0gYy5vYmplY3RfaWQgYW5kIGZrLnBhcmVudF9jb2x1bW5faWQgPSBjLmNvbHVtbl9pZA0KV0hFUkUgDQogICAgZmsucmVmZXJlbmNlZF9vYmplY3RfaWQgPSAoU0VMRUNUIG9iamVjdF9pZCANCiAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBGUk9NIHN5cy50YWJsZXMgDQogICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgV0hFUkUgbmFtZSA9ICdNRExfQ05UX0NWT0MnKQ0KT1JERVIgQlkNCiAgICBUYWJsZVdpdGhGb3JlaWduS2V5LCBGS19QYXJ0Tm8=";
				}
			}

			
		}
	}
