using System;

namespace D360V4.Service.ApplicationEntity.Implementation
{
    /// <summary>
    /// Generic Resource that could be result of "Query/Retrieve (QR) Service" (C-FIND, C-GET, C-MOVE)
    /// Each Element of the Query/Retrieve Service must be represented by one instance of this class.
    /// </summary>
    public class AEResource
    {
        #region PrivateMemberFields

        private String _SOPInstanceUID;
        private String _SOPClassUID;
        private String _TransferSyntaxUID;
        private String _DatasetId;

        #endregion

        #region Properties

        public String SOPInstanceUID
        {
            get { return this._SOPInstanceUID; }
        }

        public String SOPClassUID
        {
            get { return this._SOPClassUID; }
        }

        public String TransferSyntaxUID
        {
            get { return this._TransferSyntaxUID; }
        }

        public String DatasetId
        {
            get { return this._DatasetId; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The parameter order (class, syntax, instance, dataset id) differs from the field order.
        /// Swapped arguments still compile, because all four are strings.
        /// </summary>
        public AEResource(String theSOPClassUID, String theTransferSyntaxUID, String theSOPInstanceUID, String theDatasetId)
        {
            this._SOPClassUID = theSOPClassUID;
            this._TransferSyntaxUID = theTransferSyntaxUID;
            this._SOPInstanceUID = theSOPInstanceUID;
            this._DatasetId = theDatasetId;
        }

        #endregion
    }
}
