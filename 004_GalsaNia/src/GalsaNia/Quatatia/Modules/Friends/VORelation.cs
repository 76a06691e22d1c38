/*
 * A friendship relation between two users, each with a VORelationInfo entry holding a state and
 * the date of their last job done. The methods take the caller's own entry to be the first one
 * whose user id differs from the given friend id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using UnityEngine;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class VORelationInfo
	{
		[JsonProperty("user_id")]
		public MongoId UserId { get; set; }
		public FriendState State { get; set; }

        [JsonProperty("job_done_date")]
        public EpochTime JobDoneDate { get; set; }
	}

	public class VORelation:IRelation
	{
		public MongoId _id { get; set; }

		public string Id
		{
			get { return _id.Value; }
		}

		public List<VORelationInfo> Friends { get; set; }
		public int Xp { get; set; }
		public EpochTime Created { get; set; }

		public FriendState GetCurrentState(MongoId friendId)
		{
			// First throws when no entry matches, so Friends must hold entries for both users.
			var me = Friends.First(e => e.UserId != friendId);
			var friend = Friends.First(e => e.UserId == friendId);

			// The checks run in order. Both accepted gives Accepted, and either deleted gives
			// Deleted. After that come pending invites, so me in Invite with friend Accepted gives
			// FriendInvited. Any other mix falls back to Deleted.
			if (me.State == FriendState.Accepted && friend.State == FriendState.Accepted)
				return FriendState.Accepted;
			if (me.State == FriendState.Deleted || friend.State == FriendState.Deleted)
				return FriendState.Deleted;
			// An entry in state Invite holds an invitation that its user has not answered yet.
			if (me.State == FriendState.Invite)
				return FriendState.FriendInvited;
			if (friend.State == FriendState.Invite)
				return FriendState.UserInvited;
			
            return FriendState.Deleted;
        }

        public bool HelpedFriend(MongoId friendId)
        {
            var me = Friends.First(e => e.UserId != friendId);

            // This is true only when a job date is set and DateUtils matches it to today.
            return me.JobDoneDate != null && DateUtils.DateEqualsToday(me.JobDoneDate.DateTime);
        }

        public bool FriendHelped(MongoId friendId)
        {
            var friend = Friends.First(e => e.UserId == friendId);

            return friend.JobDoneDate != null && DateUtils.DateEqualsToday(friend.JobDoneDate.DateTime);
        }
	}
}
