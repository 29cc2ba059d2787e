using System.Collections.Generic;
using System.Web.UI;
using System.Xml.Serialization;
using System.Web;
using Beltevan.SDK.Core.Platform.WEB;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform.WEB.UI;
using System.Web.Configuration;
using Beltevan.SDK.Core.Modules.TELNEREX.Classes;
using Beltevan.SDK.Core.Modules.TELNEREX.Classes.LICE;

namespace Beltevan.SDK.Core.Platform.Tracing
{
    /// <summary>
    /// Operation kinds recorded by tracing; Undefined is for calls that fit no other kind. Append
    /// only, so stored values keep their meaning.
    /// </summary>
    public enum OperationTypes
    {
        Create,
        Read,
        ReadChildren,
        Update,
        Delete,
        List,
        Query,
        Custom,
        ConCheck,
        Undefined,
        CheckOverlapping,
        CreateRaw,
        DeleteBulk,
        Exists,
        Garbage,
        GetNext,
        GetPrevious,
        UpdateRaw,
        BatchCreate,
        GetDate,
        ComputeSum,
        GetLookup,
    }
}
