namespace garsaTra.Common
{
	public enum TimeRecordType
	{
		/// <summary>
		/// Every value is explicit, so members can be reordered without changing their numbers.
		/// </summary>
		TimeRecord = 1,
		AutoLunch = 2,
		NegativeAutoLunch = 3,
		TimeStamp = 4,
		PositiveAdvancedAutoLunch = 5,
		NegativeAdvancedAutoLunch = 6
	}
}
