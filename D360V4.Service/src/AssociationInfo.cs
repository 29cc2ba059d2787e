using D360V4.Service.ApplicationEntity;
using D360V4.Service.TCPIP;

namespace D360V4.Service
{
	/// <summary>
	/// Provides information about DICOM association between AEs
	/// </summary>
	public class AssociationInfo
	{
		#region Private fields
		/// <summary>
		/// Set once in the constructor and never reassigned, so the AE-level and TCP/IP views
		/// always describe the same association.
		/// </summary>
		private D360V4.Service.ApplicationEntity.AEAssociationInfo ourAEInfo;
		private D360V4.Service.TCPIP.TCPIPAssociationInfo ourTCPIPInfo;
		#endregion

		#region Public properties
		/// <summary>
		/// Provides information about DICOM association between Application Entities
		/// </summary>
		public D360V4.Service.ApplicationEntity.AEAssociationInfo AEInfo { get { return ourAEInfo; } }

		/// <summary>
		/// Provides information about TCP/IP connection of DICOM association
		/// </summary>
		public D360V4.Service.TCPIP.TCPIPAssociationInfo TCPIPInfo { get { return ourTCPIPInfo; } }
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs an object of this type
		/// </summary>
		/// <param name="theAEAssociationInfo">Provides information about DICOM association between Application Entities</param>
		/// <param name="theTCPIPAssociationInfo">Provides information about TCP/IP connection of DICOM association</param>
		internal AssociationInfo(D360V4.Service.ApplicationEntity.AEAssociationInfo theAEAssociationInfo, D360V4.Service.TCPIP.TCPIPAssociationInfo theTCPIPAssociationInfo)
		{
			// Both parts are stored as given with no null check, so either property can return
			// null if the caller passed null.
			ourAEInfo = theAEAssociationInfo;
			ourTCPIPInfo = theTCPIPAssociationInfo;
		}
		#endregion
	}
}
