/*
 * A friend record from the backend. State, InviteId, FriendLevel and CurrentXp all read through
 * the attached VORelation, so Relation must be set before any of them is used.
 * VOFriendStarLogEntry is a separate plain record of jobs done on a date.
 */
using System;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class VOFriend : IFriend
	{
		public MongoId _id { get; set; }

		public string Id
		{
			get { return _id.Value; }
		}

		public FriendState State
		{
			get { return Relation.GetCurrentState(Id); }
		}

		public string Note { get; set; }

		[JsonProperty("username")]
		public string Name { get; set; }

		[JsonProperty("avatar_id")]
		public string AvatarId { get; set; }

		public int Evolevel { get; set; }

		[JsonProperty("extension_count")]
		public int FriendExtensions { get; set; }

		[JsonProperty("child_count")]
		public int ChildCount { get; set; }

		[JsonProperty("teen_count")]
		public int TeenCount{ get; set; }

		[JsonProperty("adult_count")]
		public int AdultCount { get; set; }

		[JsonProperty("old_count")]
		public int OldCount { get; set; }

		public DateTime Created { get; set; }

		public VORelation Relation { get; set; }

		public string InviteId
		{
			get { return Relation.Id; }
		}

		public int FriendLevel
		{
			// The level is floor(sqrt(xp) / 10). With 2500 XP the square root is 50, giving level
			// 5, while 2499 XP stays at level 4.
			get { return Mathf.FloorToInt(Mathf.Sqrt(Relation.Xp) / 10); }
		}

		public int GetXpForLevel(int level)
		{
			// This is the inverse of FriendLevel: level 5 needs (5 * 10)^2 = 2500 XP, and level 0
			// needs none.
			return (int)Mathf.Pow(level * 10, 2);
		}

		public int CurrentXp
		{
			get { return Relation.Xp; }
		}

		[JsonProperty("employee_count")]
		public int EmployeeCount { get; set; }

		public int JobsSum
		{
			get { return EmployeeCount; }
		}
	}

	public class VOFriendStarLogEntry
	{
		public int jobs_done;
		public DateTime date;
		public bool jobs_done_player;
	}
}
