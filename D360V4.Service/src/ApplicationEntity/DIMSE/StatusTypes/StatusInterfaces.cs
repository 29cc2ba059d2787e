namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	/// <summary>
	/// Marks a status that a C-ECHO response may carry.
	/// </summary>
	public interface ICEchoStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a C-STORE response may carry.
	/// </summary>
	public interface ICStoreStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a C-FIND response may carry.
	/// </summary>
	public interface ICFindStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a C-MOVE response may carry.
	/// </summary>
	public interface ICMoveStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a C-GET response may carry.
	/// </summary>
	public interface ICGetStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a N-GET response may carry.
	/// </summary>
	public interface INGetStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a N-SET response may carry.
	/// </summary>
	public interface INSetStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a N-ACTION response may carry.
	/// </summary>
	public interface INActionStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a N-CREATE response may carry.
	/// </summary>
	public interface INCreateStatus : IDIMSEStatus
	{
	}

	/// <summary>
	/// Marks a status that a N-EVENT-REPORT response may carry.
	/// </summary>
	public interface INEventReportStatus : IDIMSEStatus
	{
	}
}
