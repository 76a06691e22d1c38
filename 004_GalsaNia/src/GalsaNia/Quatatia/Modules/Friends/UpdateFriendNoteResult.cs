/*
 * The result of updating a friend's note, with a numeric id and the new note.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
	public class UpdateFriendNoteResult
    {
        public int id;
        public string note;
    }
}
