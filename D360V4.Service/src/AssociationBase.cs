using System;
using Taldaro.Logger.Core;
using D360V4.Core;

namespace D360V4.Service
{
	/// <summary>
	/// Represents a base class all DICOM associations have in common.
	/// </summary>
	public abstract class AssociationBase
	{
		#region Private fields
		AssociationRoles ourRole;
		String ourLogModule;
        Object ourData;
        DateTime ourCreationDate;
        Int32? ourAssociationId;
		#endregion

		#region Public properties
        public DateTime CreationDate { get { return ourCreationDate; } }
		/// <summary>
		/// The DICOM role of this association.
		/// </summary>
		public AssociationRoles Role { get { return ourRole; } }

		/// <summary>
		/// The user information data attached to this association
		/// </summary>
		public Object Data { get { return ourData; } set { ourData = value; } }

		public Int32 AssociationId 
		{ 
			get 
			{ 
				// An id of 0 is valid here once set; only a never-set id throws.
				if (!ourAssociationId.HasValue)
					throw new System.InvalidOperationException("The association has not been initialized yet.");
				return ourAssociationId.Value;
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Used to indicate that the passed identifier the AssociationId property must return
		/// </summary>
		/// <param name="theId">Identifier</param>
		internal void SetAssociationId(Int32 theId)
		{
			ourAssociationId = theId;
			Logger.LogEvent(LogLevels.Informational, "{696BE331-1CFA-4a5f-9899-2E4931A7F6C5}", LogCodes.METHOD_DESCRIPTION,
				ourLogModule, "New " + ourRole.ToString() + " association has been initialized with ID " + theId.ToString(),
				new String[] {"theAssociationId=" + theId.ToString()});
		}

		/// <summary>
		/// Called when the association terminates in order to stop session suspect timer
		/// </summary>
		internal void Terminate()
		{
			// Subclasses stop their own work in OnTerminate before the log entry is written.
			OnTerminate();
			Logger.LogEvent(LogLevels.Informational, "{028DFDC7-C77A-49d2-AD98-3DD232E421FD}", LogCodes.METHOD_DESCRIPTION,
				ourLogModule, ourRole.ToString() + " association with ID " + ourAssociationId.ToString() + " has been terminated",
				new String[] {"theAssociationId=" + ourAssociationId.ToString()});
		}

		/// <summary>
		/// Constructor of the class.
		/// </summary>
		/// <param name="theRole">DICOM role of the new association</param>
		/// <param name="theLogModule">The module this object belongs to</param>
		internal AssociationBase(AssociationRoles theRole, String theLogModule)
		{
			ourRole = theRole;
			ourLogModule = theLogModule;
            // Local time, taken when the object is built rather than when it joins the pool.
            ourCreationDate = DateTime.Now;
		}
		#endregion

		#region Private methods
		abstract internal void OnTerminate();
		#endregion
	}
}
