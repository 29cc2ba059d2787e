namespace D360V4.Core
{
    /// <summary>
    /// Module names the DICOM libraries pass to Logger.LogEvent, so a log line tells which layer
    /// or service wrote it.
    /// </summary>
    public static class LogModules
    {
        /// <summary>Data model: datasets, elements and value representations.</summary>
        public const string DATA = "DATA";
        /// <summary>Media storage: files, DICOMDIR, dataset reading.</summary>
        public const string MEDIA_STORAGE = "MEDIA_STORAGE";

        /// <summary>TCP/IP service and its associations.</summary>
        public const string SERVICE_TCPIP = "SERVICE_TCPIP";
        public const string SERVICE_TCPIP_APPPOOL = "SERVICE_TCPIP_APPPOOL";
        public const string ASSOC_TCPIP = "ASSOC_TCPIP";

        /// <summary>Upper layer service and its associations.</summary>
        public const string SERVICE_UL = "SERVICE_UL";
        public const string SERVICE_UL_APPPOOL = "SERVICE_UL_APPPOOL";
        public const string ASSOC_UL = "ASSOC_UL";
        public const string ASSOC_UL_ARTIM = "ASSOC_UL_ARTIM";
        public const string ASSOC_UL_ASSSERVICE = "ASSOC_UL_ASSSERVICE";
        public const string ASSOC_UL_DTSERVICE = "ASSOC_UL_DTSERVICE";
        public const string ASSOC_UL_PDUEXCH = "ASSOC_UL_PDUEXCH";
        public const string ASSOC_UL_STMACHINE = "ASSOC_UL_STMACHINE";

        /// <summary>Application entity service and its associations.</summary>
        public const string SERVICE_AE = "SERVICE_AE";
        public const string SERVICE_AE_APPPOOL = "SERVICE_AE_APPPOOL";
        public const string ASSOC_AE = "ASSOC_AE";
        public const string ASSOC_AE_ASSNEGOTIATOR = "ASSOC_AE_ASSNEGOTIATOR";
        public const string ASSOC_AE_DIMSEEXCH = "ASSOC_AE_DIMSEEXCH";

        /// <summary>DIMSE services.</summary>
        public const string DIMSE_SERVICE_BASE = "DIMSE_SERVICE_BASE";
        public const string C_ECHO = "C_ECHO";
        public const string C_STORE = "C_STORE";
        public const string C_FIND = "C_FIND";
        public const string C_MOVE = "C_MOVE";
        public const string C_GET = "C_GET";
        public const string N_ACTION = "N_ACTION";
        public const string N_CREATE = "N_CREATE";
        public const string N_EVENT_REPORT = "N_EVENT_REPORT";
        public const string N_GET = "N_GET";
        public const string N_SET = "N_SET";
    }
}
