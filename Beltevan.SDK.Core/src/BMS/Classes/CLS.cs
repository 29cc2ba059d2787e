namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Table name of RSER (service available in a room) and the column its child entities point at it with.
    /// </summary>
    public static class CLS_RSER
    {
        /// <summary>
        /// Table bound to RSER.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_RSER";

        /// <summary>
        /// Column of the child entities holding the id of their RSER parent.
        /// </summary>
        public const string IDRSER___UID = "IDRSER___UID";
    }

    /// <summary>
    /// Table name of RSRE (constraint between equipment and service of a room).
    /// </summary>
    public static class CLS_RSRE
    {
        /// <summary>
        /// Table bound to RSRE.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_RSRE";
    }

    /// <summary>
    /// Table name of RSRV (reservation) and the column its child entities point at it with.
    /// </summary>
    public static class CLS_RSRV
    {
        /// <summary>
        /// Table bound to RSRV.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_RSRV";

        /// <summary>
        /// Column of the child entities holding the id of their RSRV parent.
        /// </summary>
        public const string IDRSRV___UID = "IDRSRV___UID";
    }

    /// <summary>
    /// Table name of RSTR (resource type of a room service).
    /// </summary>
    public static class CLS_RSTR
    {
        /// <summary>
        /// Table bound to RSTR.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_RSTR";
    }

    /// <summary>
    /// Table name of SEDE (site) and the column its child entities point at it with.
    /// </summary>
    public static class CLS_SEDE
    {
        /// <summary>
        /// Table bound to SEDE.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_SEDE";

        /// <summary>
        /// Column of the child entities holding the id of their SEDE parent.
        /// </summary>
        public const string IDSEDE___UID = "IDSEDE___UID";
    }

    /// <summary>
    /// Table name of TEQP (equipment type) and the column its child entities point at it with.
    /// </summary>
    public static class CLS_TEQP
    {
        /// <summary>
        /// Table bound to TEQP.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_TEQP";

        /// <summary>
        /// Column of the child entities holding the id of their TEQP parent.
        /// </summary>
        public const string IDTEQP___UID = "IDTEQP___UID";
    }

    /// <summary>
    /// Table name of TRCN (contact of a resource type).
    /// </summary>
    public static class CLS_TRCN
    {
        /// <summary>
        /// Table bound to TRCN.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_TRCN";
    }

    /// <summary>
    /// Table name of TRIS (resource type) and the column its child entities point at it with.
    /// </summary>
    public static class CLS_TRIS
    {
        /// <summary>
        /// Table bound to TRIS.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_TRIS";

        /// <summary>
        /// Column of the child entities holding the id of their TRIS parent.
        /// </summary>
        public const string IDTRIS___UID = "IDTRIS___UID";
    }

    /// <summary>
    /// Table name of TSER (service type) and the column its child entities point at it with.
    /// </summary>
    public static class CLS_TSER
    {
        /// <summary>
        /// Table bound to TSER.
        /// </summary>
        public const string TABLE_NAME = "MDL_BMS_TSER";

        /// <summary>
        /// Column of the child entities holding the id of their TSER parent.
        /// </summary>
        public const string IDTSER___UID = "IDTSER___UID";
    }
}
