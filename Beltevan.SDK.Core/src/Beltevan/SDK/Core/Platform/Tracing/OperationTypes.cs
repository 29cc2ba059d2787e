/*
 * Lists operation kinds: the twelve in Operations plus ReadChildren, List, Query, Custom,
 * ConCheck, Undefined, BatchCreate, GetDate, ComputeSum and GetLookup. Create is the zero default
 * value, not Undefined.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Xml.Serialization;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using System.Web.Configuration;

namespace Beltevan.SDK.Core.Platform.Tracing
{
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
