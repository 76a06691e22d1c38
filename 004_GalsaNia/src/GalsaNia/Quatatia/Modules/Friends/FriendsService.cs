/*
 * Wraps the backend's "friends" endpoint. Each public method builds a web message, fills it with
 * its arguments through the matching call object and queues it. The call objects are public so
 * managers can attach OnComplete and OnError handlers; FriendsManager uses getFriendNews,
 * getFriends and updateNote. No method returns the result, so handlers must be attached before a
 * reply comes in for it to be seen.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Friends.Backend;
using GalsaNia.Quatatia.Modules.Friends.ManagerHelper;
using GalsaNia.Quatatia.WebServices;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// Remote calls under the "friends" endpoint. Each method queues one message and returns before
	/// the reply arrives; replies reach the listeners of the matching call object.
	/// </summary>
	public class FriendsService : BaseService
	{
        /// <summary>
        /// Each field's type argument is the shape its reply is parsed into, e.g. deleteInvite
        /// replies with a plain bool.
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
        
		public FriendsService(IRemoteServices remoting) : base(remoting, "friends") 
		{
            // The second argument is the remote method name sent to the backend.
            getFriendNews = new UpJsonCall<GetFriendNewsResponse>(this, "getFriendNews");
            getFriends = new UpJsonCall<GetFriendsResult>(this, "getFriends");
            getFriendSuggestions = new UpJsonCall<List<VOFriendSuggestion>>(this, "getFriendSuggestions");
            createInvite = new UpJsonCall<ValidateInviteResult>(this, "createInvite");
            acceptInvite = new UpJsonCall<AcceptInviteResult>(this, "acceptInvite");
            deleteInvite = new UpJsonCall<bool>(this, "deleteInvite");
            sendMessage = new UpJsonCall<FriendMessageResult>(this, "sendMessage");
            getMessages = new UpJsonCall<List<VOMessage>>(this, "getMessages");
            jobDone = new UpJsonCall<JobDoneResult>(this, "jobDone");
            updateNote = new UpJsonCall<UpdateNoteResult>(this, "updateNote");
		}

        public void GetFriendNews()
        {
            WebMessage msg = RemoteServices.CreateMessage();
            getFriendNews.PrepareMessage(msg);

            RemoteServices.QueueMessage(getFriendNews, msg);
        }

        /// <summary>
        /// The arguments go into the message in the order count, then offset. FriendsManager asks
        /// for MaxFriendSlots entries from offset 0.
        /// </summary>
        public void GetFriends(int count, int offset)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            getFriends.PrepareMessage(msg, count, offset);

            RemoteServices.QueueMessage(getFriends, msg);
        }

        public void GetFriendSuggestions()
        {
            WebMessage msg = RemoteServices.CreateMessage();
            getFriendSuggestions.PrepareMessage(msg);

            RemoteServices.QueueMessage(getFriendSuggestions, msg);
        }

        /// <summary>
        /// An invite is created from a name, while accepting and deleting take the invite id.
        /// </summary>
        public void CreateInvite(string name)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            createInvite.PrepareMessage(msg, name);

            RemoteServices.QueueMessage(createInvite, msg);
        }

        public void AcceptInvite(string inviteId)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            acceptInvite.PrepareMessage(msg, inviteId);

            RemoteServices.QueueMessage(acceptInvite, msg);
        }

        public void DeleteInvite(string inviteId)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            deleteInvite.PrepareMessage(msg, inviteId);

            RemoteServices.QueueMessage(deleteInvite, msg);
        }

        /// <summary>
        /// Sending messages, fetching them and reporting jobs are all keyed by an invite id.
        /// </summary>
        public void SendMessage(string inviteId, string content)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            sendMessage.PrepareMessage(msg, inviteId, content);

            RemoteServices.QueueMessage(sendMessage, msg);
        }

        public void GetMessages(string inviteId)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            getMessages.PrepareMessage(msg, inviteId);

            RemoteServices.QueueMessage(getMessages, msg);
        }

        /// <summary>
        /// jobDoneCount is sent as given, after the invite id.
        /// </summary>
        public void JobDone(string inviteId, int jobDoneCount)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            jobDone.PrepareMessage(msg, inviteId, jobDoneCount);

            RemoteServices.QueueMessage(jobDone, msg);
        }

        /// <summary>
        /// Unlike the invite calls, this one takes the friend's id. FriendsManager forwards its
        /// UpdateNote here unchanged.
        /// </summary>
        public void UpdateNote(string friendId, string note)
        {
            WebMessage msg = RemoteServices.CreateMessage();
            updateNote.PrepareMessage(msg, friendId, note);

            RemoteServices.QueueMessage(updateNote, msg);
        }
	}

}
