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
		// Names the policies use. The overtime rounding records are 8 (added) and 7 (taken), as
		// TimeRecordBuilder writes them; 9 to 11 are its callout and shift variance records.
		Normal = TimeRecord,
		InOut = TimeRecord,
		Lunch = PositiveAdvancedAutoLunch,
		OK_noTimeChange = 12,
		OvertimeRoundingAdd = 8,
		OvertimeRoundingTake = 7,
		Punch = 15
	}
}
