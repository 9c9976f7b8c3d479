namespace garsaTra.Common
{
	/// <summary>
	/// Summary description for TimeRecordOtherDataTypes.
	/// </summary>
	public enum TimeRecordOtherDataType
	{
		/// <summary>
		/// Start is 1 and Stop is 2; no member is 0.
		/// </summary>
		Start = 1,
		Stop,
		PayCodeComment = 3
	}
}
