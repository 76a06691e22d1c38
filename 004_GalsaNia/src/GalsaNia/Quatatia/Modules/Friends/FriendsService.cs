using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Friends.Backend;
using GalsaNia.Quatatia.Modules.Friends.ManagerHelper;
using GalsaNia.Quatatia.WebServices;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// Remote calls under the "friends" endpoint. Every request method throws, so none of these
	/// calls can be issued through this class.
	/// </summary>
	public class FriendsService : BaseService
	{
        /// <summary>
        /// None of these call objects is assigned in the constructor, so each stays null unless
        /// BaseService fills it.
        /// </summary>
        public readonly UpJsonCall<GetFriendNewsResponse> getFriendNews;
        public readonly UpJsonCall<GetFriendsResult> getFriends;
        public readonly UpJsonCall<List<VOFriendSuggestion>> getFriendSuggestions;
        public readonly UpJsonCall<ValidateInviteResult> createInvite;
        public readonly UpJsonCall<AcceptInviteResult> acceptInvite;
        public readonly UpJsonCall<bool> deleteInvite;
        public readonly UpJsonCall<FriendMessageResult> sendMessage;
        public readonly UpJsonCall<List<VOMessage>> getMessages;
        public readonly UpJsonCall<JobDoneResult> jobDone;
        public readonly UpJsonCall<UpdateNoteResult> updateNote;
        
		/// <summary>
		/// "friends" is the service name passed to the remote layer.
		/// </summary>
		public FriendsService(IRemoteServices remoting) : base(remoting, "friends") 
		{ }

        public void GetFriendNews()
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
		}

        public void GetFriends(int count, int offset)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void GetFriendSuggestions()
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void CreateInvite(string name)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void AcceptInvite(string inviteId)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void DeleteInvite(string inviteId)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void SendMessage(string inviteId, string content)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void GetMessages(string inviteId)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void JobDone(string inviteId, int jobDoneCount)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }

        public void UpdateNote(string friendId, string note)
        {
            throw new System.NotImplementedException("Use commands instead of service calls");
        }
	}

}
