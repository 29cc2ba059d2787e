/*
 * Outcome categories a DIMSE request can end with, from never issued to canceled.
 */
namespace D360V4.Service.ApplicationEntity.DIMSE
{
	public enum DIMSERequestResultTypes
	{
		UnableToIssueRequest,
		TimeoutExpired,
		Success,
		Warning,
		UnexpectedStatus,
		Failed,
		Canceled,
	}

}
