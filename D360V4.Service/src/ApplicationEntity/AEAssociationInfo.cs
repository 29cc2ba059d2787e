/*
 * Holds a read-only record of one association: its id, its local and remote AETs and its status.
 * The internal constructor sets them once, and they can only be read through getters.
 */
using System;

using D360V4.Core.Data;

namespace D360V4.Service.ApplicationEntity
{
    /// <summary>
    /// Details about an Association
    /// </summary>
    public class AEAssociationInfo
    {
        private int _Id = 0;
        public int Id
        {
            get { return this._Id; }
        }

        private String _LocalAET = "";
        public String LocalAET
        {
            get { return this._LocalAET; }
        }

        private String _RemoteAET = "";
        public String RemoteAET
        {
            get { return this._RemoteAET; }
        }

        /// <summary>
        /// Inactive is the status until the constructor replaces it.
        /// </summary>
        private AEAssociation.AssociationStatuses _Status = D360V4.Service.ApplicationEntity.AEAssociation.AssociationStatuses.Inactive;
        public AEAssociation.AssociationStatuses Status
        {
            get { return this._Status; }
        }

        /// <summary>
        /// Only code in this assembly can create an instance. Values are stored exactly as given,
        /// so passing null AETs replaces the empty-string defaults with null.
        /// </summary>
        internal AEAssociationInfo(int theId, string theLocalAET, string theRemoteAET, AEAssociation.AssociationStatuses theStatus)
        {
            this._Id = theId;
            this._LocalAET = theLocalAET;
            this._RemoteAET = theRemoteAET;
            this._Status = theStatus;
        }
    }
}
