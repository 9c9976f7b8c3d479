/*
 * Declares what entities share beyond IGuid: a status value, comments, an ID number and read-only
 * display titles.
 */
namespace garsaTra.CF.Data
{
	public interface BasicEntity : IGuid
	{
		int Status { get; set; }
		string Comments { get; set; }
		string IdNumber { get; set; }
		string Title { get; }
		string Subtitle { get; }
		string TitleSingle { get; }
		string ListTitle { get; }
		string ListSubtitle { get; }
	}
}
