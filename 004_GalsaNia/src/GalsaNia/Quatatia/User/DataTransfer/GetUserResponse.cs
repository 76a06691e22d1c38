/*
 * The user record as Json.NET deserializes it: profile, balance, settings, inventory, XP and
 * level, triggers, tasks, mails, followers, offers, loot and achievement data. Properties with
 * JsonProperty map to snake_case keys; the rest use their own names, which Json.NET matches
 * without regard to case. It serves as both IUserFriendsInfo and IUser, exposing Settings and
 * CombatData through explicit interface members that return the concrete typed properties.
 */
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Loot;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Payment.SpecialOffers;

namespace GalsaNia.Quatatia.User.DataTransfer
{
	public class GetUserResponse : IUserFriendsInfo, IUser
	{
		private string _username;
		
		private List<string> _knownTips;
		
		public GetUserResponse ()
		{
		}
		
		#region IUser implementation
		/// <summary>
		/// Returns the concrete Settings object typed as ISettings; JsonIgnore marks it so the
		/// serializer skips this view.
		/// </summary>
		[JsonIgnore]
		ISettings IUser.Settings {
			get {
				return Settings;
			}
		}

		/// <summary>
		/// Same pattern as Settings: hands out the data stored under the combat key, typed as
		/// IEquippableCombatantData.
		/// </summary>
		IEquippableCombatantData IUser.CombatData {
			get {
				return CombatData;
			}
		}
		#endregion
		
		#region IUserFriendsInfo impelmentation
		[JsonProperty("_id")]
		public MongoId Id { get; set; }
		
		public UserRole Role { get; set; }
		
		/// <summary>
		/// The server_time value is deserialized into a DateTime; its kind depends on the JSON text
		/// and serializer settings.
		/// </summary>
		[JsonProperty("server_time")]
		public System.DateTime ServerTime { get; set; }
		
		public string Username 
		{ 
			get
			{
				return _username;
			}	
			set
			{
				_username = value;
			}
		}
		#endregion
		
		#region IUser implementation
		public Balance Balance { get; set; }

		public Settings Settings { get; set; }
		
		public VOWarehouse Warehouse { get; set; }
		
		public VOInventory Inventory { get; set; }
		
		public Dictionary<string, float> Statistics { get; set; }
		
		[JsonProperty("tutorials_todo")]
		public List<string> TutorialsToDo { get; set; }
		
		/// <summary>
		/// A HashSet, so an id listed twice in unlocked_objects is held only once.
		/// </summary>
		[JsonProperty("unlocked_objects")]
		public HashSet<MongoId> UnlockedObjects { get; set; }
		
		[JsonProperty("finished_research")]
		public List<MongoId> FinishedResearch { get; set; }
		
		[JsonProperty("active_triggers")]
		public List<VOTrigger> ActiveTriggers { get; set; }

		/// <summary>
		/// The level provider reads the user's CurrentXp and CurrentLevel at initialization;
		/// CurrentLevel must equal some level template's number or no template is found.
		/// </summary>
		[JsonProperty("current_xp")]
		public long CurrentXp { get; set; }

		[JsonProperty("current_level")]
		public int CurrentLevel { get; set; }
		
		public Task[] Tasks { get; set; }
		
		[JsonProperty("friend_buff_active_time")]
		public EpochTime FriendBuffActiveTime { get; set; }
		
		[JsonProperty("max_friends")]
		public int MaxFriendSlots { get; set; }
		
		[JsonProperty("finished_intro")]
		public bool FinishedIntro { get; set; }
		
		/// <summary>
		/// Backed by a plain field with no extra logic, like Username; setting it replaces the
		/// whole list.
		/// </summary>
		[JsonProperty("known_tips")]
		public List<string> KnownTips 
		{ 
			get
			{
				return _knownTips;
			}
			
			set
			{
				_knownTips = value;
			}
		}
		
		[JsonProperty("combat")]
		public VOEquippableCombatantData CombatData { get; set; }

		[JsonProperty("known_patterns")]
		public List<string> KnownPatterns { get; set; }
		
		[JsonProperty("next_portal_opens")]
		public EpochTime NextPortalOpens { get; set; }
		
		[JsonProperty("portal_open")]
		public bool PortalOpen { get; set; }
		
		public List<VOMail> Mails { get; set; }
		
		public VOAdvisor Advisor { get; set; }

		public VOUserEnergy Energy { get; set; }

		public VOFollower[] Followers { get; set; }

		[JsonProperty("special_offers")]
		public List<VOSpecialOffer> SpecialOffers { get; set; }
		
		[JsonProperty("gamble_data")]
		public VOGambleData GambleData { get; set; }

		[JsonProperty("loot_tables")]
		public List<VOLootTable> LootTables { get; set; }

		[JsonProperty("achievement_progress")]
		public List<VOUserAchievementProgress> AchievementProgress { get; set; }

		[JsonProperty("payment_id")]
		public long PaymentId { get; set;}
		
		[JsonProperty("support_id")]
		public string SupportId { get; set;}
		
		#endregion
		
	}
}
