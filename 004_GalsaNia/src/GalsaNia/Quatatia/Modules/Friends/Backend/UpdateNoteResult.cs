/*
 * A backend result that pairs a numeric id with its updated note.
 */
namespace GalsaNia.Quatatia.Modules.Friends.Backend
{
	public class UpdateNoteResult
	{
		public int Id { get; set; }
		public string Note { get; set; }
	}
}
