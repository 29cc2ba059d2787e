/*
 * Pairs an IDIMSEStatus with a DIMSERequestResultTypes value; both are fixed in the constructor
 * and exposed only through read-only properties.
 */
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Core.Data;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
	public class DIMSERequestResult
	{
		private IDIMSEStatus ourStatus;
		private DIMSERequestResultTypes ourResultType;

		public IDIMSEStatus Status
		{
			get { return ourStatus; }
		}

		public DIMSERequestResultTypes ResultType
		{
			get { return ourResultType; }
		}

		public DIMSERequestResult(IDIMSEStatus theStatus, DIMSERequestResultTypes theResultType)
		{
			ourStatus = theStatus;
			ourResultType = theResultType;
		}

	}
}
