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
		NegativeAdvancedAutoLunch = 6,
		// Names the policies use; 7 to 9 are taken by 012 TimeRecordTypes
		Normal = TimeRecord,
		InOut = 10,
		Lunch = 11,
		OK_noTimeChange = 12,
		OvertimeRoundingAdd = 13,
		OvertimeRoundingTake = 14,
		Punch = 15
	}
}
