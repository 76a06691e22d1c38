// Stands in for the game's JSON-RPC server: the "friends" and "ignore" services, kept in friends.json (relations between accounts, each user's ignore list).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A relation holds both users' sides: the invited side stays in state Invite until it
    /// accepts (Accepted) or declines (Deleted); the inviting side is Accepted from the start.
    /// </summary>
    public partial class StandInServer
    {
        // The client's FriendState and ValidateInviteState names.
        private const string Invite = "Invite", Accepted = "Accepted", Deleted = "Deleted";

        private JArray Relations
        {
            get { return (JArray)Data["friends"]["relations"]; }
        }

        private void AddFriendMethods()
        {
            _methods["friends/getFriends"] = a => Friends((int)a[0], (int)a[1]);
            _methods["friends/createInvite"] = a => CreateInvite((string)a[0]);
            _methods["friends/acceptInvite"] = a => AnswerInvite((string)a[0], Accepted);
            _methods["friends/deleteInvite"] = a => (bool)AnswerInvite((string)a[0], Deleted)["success"];
            _methods["friends/jobDone"] = a => JobDone((string)a[0], (int)a[1]);
            _methods["friends/getFriendNews"] = a => FriendNews();
            _methods["friends/getFriendSuggestions"] = a => new JArray(Accounts.Children<JObject>()
                .Where(each => (string)each["user_id"] != MyId && RelationWith((string)each["user_id"]) == null)
                .Select(each => new JObject { ["username"] = each["username"], ["level"] = each["profile"]["current_level"], ["settings"] = new JObject { ["avatar_id"] = each["profile"]["settings"]["avatar_id"] } }));
            _methods["friends/sendMessage"] = a => SendMessage((string)a[0], (string)a[1]);
            _methods["friends/getMessages"] = a => Messages((string)a[0]);
            _methods["friends/updateNote"] = a => UpdateNote((string)a[0], (string)a[1]);
            _methods["ignore/getIgnores"] = a => Ignores((int)a[0], (int)a[1]);
            _methods["ignore/createIgnoreByUsername"] = a => IgnoreUser((string)a[0]);
            _methods["ignore/removeIgnore"] = a => RemoveIgnore((string)a[0]);
        }

        /// <summary>A new account copied from another one gets that one's friendships and ignores as well.</summary>
        private void CopyFriends(string fromUserId, string toUserId)
        {
            foreach (JObject relation in Relations.Children<JObject>().Where(each => Side(each, fromUserId) != null).ToList())
            {
                var copy = (JObject)relation.DeepClone();
                copy["_id"] = NewId();
                Side(copy, fromUserId)["user_id"] = toUserId;
                Relations.Add(copy);
            }
            IgnoresOf(toUserId).Merge(IgnoresOf(fromUserId).DeepClone());
        }

        private string MyId
        {
            get { return (string)LoggedIn()["user_id"]; }
        }

        private JArray MyIgnores
        {
            get { return IgnoresOf(MyId); }
        }

        private JArray IgnoresOf(string userId)
        {
            var ignores = (JObject)Data["friends"]["ignores"];
            if (ignores[userId] == null)
            {
                ignores[userId] = new JArray();
            }
            return (JArray)ignores[userId];
        }

        private JObject Account(string userId)
        {
            return Accounts.Children<JObject>().FirstOrDefault(each => (string)each["user_id"] == userId);
        }

        private JObject AccountNamed(string username)
        {
            return Accounts.Children<JObject>().FirstOrDefault(each => string.Equals((string)each["username"], username, StringComparison.OrdinalIgnoreCase));
        }

        private static JObject Side(JObject relation, string userId)
        {
            return relation["friends"].Children<JObject>().FirstOrDefault(each => (string)each["user_id"] == userId);
        }

        private JObject RelationWith(string userId)
        {
            return Relations.Children<JObject>().FirstOrDefault(each => Side(each, MyId) != null && Side(each, userId) != null);
        }

        /// <summary>Another user as the friend list shows them: their profile's name, avatar and level.</summary>
        private JObject UserView(string userId)
        {
            JObject account = Account(userId);
            JToken profile = account["profile"];
            return new JObject
            {
                ["_id"] = userId,
                ["username"] = account["username"],
                ["avatar_id"] = profile["settings"]["avatar_id"],
                ["evolevel"] = profile["current_level"],
                ["extension_count"] = 0, ["child_count"] = 0, ["teen_count"] = 0, ["adult_count"] = 0, ["old_count"] = 0,
                ["employee_count"] = profile["employee_count"] ?? 0,
            };
        }

        /// <summary>Every relation of the logged-in user that neither side ended, one page of them.</summary>
        private JObject Friends(int count, int offset)
        {
            string me = MyId;
            var relations = Relations.Children<JObject>()
                .Where(each => Side(each, me) != null && each["friends"].All(side => (string)side["state"] != Deleted))
                .ToList();
            var page = new JArray();
            foreach (JObject relation in relations.Skip(offset).Take(count))
            {
                string friendId = (string)relation["friends"].First(side => (string)side["user_id"] != me)["user_id"];
                JObject friend = UserView(friendId);
                friend["created"] = relation["created"];
                friend["note"] = Side(relation, me)["note"];
                friend["relation"] = relation.DeepClone();
                page.Add(friend);
            }
            return new JObject { ["offset"] = offset, ["total"] = relations.Count, ["friend_jobs"] = 0, ["data"] = page };
        }

        private int FriendCount(string userId)
        {
            return Relations.Children<JObject>().Count(each => Side(each, userId) != null && each["friends"].All(side => (string)side["state"] == Accepted));
        }

        /// <summary>An invite by user name: refused for unknown names, users who ignore the inviter and full lists.</summary>
        private JObject CreateInvite(string name)
        {
            JObject invited = AccountNamed(name);
            var result = new JObject { ["success"] = false, ["is_email"] = false, ["username"] = name };
            if (invited == null || (string)invited["user_id"] == MyId)
            {
                result["state"] = "Unknown";
                return result;
            }
            string invitedId = (string)invited["user_id"];
            result["username"] = invited["username"];
            JObject relation = RelationWith(invitedId);
            if (relation != null && relation["friends"].All(side => (string)side["state"] == Accepted))
            {
                result["state"] = Accepted;
            }
            else if (relation != null && relation["friends"].All(side => (string)side["state"] != Deleted))
            {
                result["state"] = Invite;
            }
            else if (IgnoresOf(invitedId).Any(each => (string)each["_id"] == MyId))
            {
                result["state"] = "Blocked";
            }
            else if (FriendCount(MyId) >= (int)LoggedIn()["profile"]["max_friends"])
            {
                result["state"] = "Amount";
            }
            else
            {
                if (relation != null)
                {
                    Relations.Remove(relation);
                }
                Relations.Add(new JObject
                {
                    ["_id"] = NewId(),
                    ["friends"] = new JArray(
                        new JObject { ["user_id"] = MyId, ["state"] = Accepted },
                        new JObject { ["user_id"] = invitedId, ["state"] = Invite }),
                    ["xp"] = 0,
                    ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                });
                result["success"] = true;
                result["state"] = "New";
            }
            return result;
        }

        /// <summary>
        /// Accepting needs an invite of the logged-in user that is still open and a free slot;
        /// deleting ends the relation on the user's side, whatever its state.
        /// </summary>
        private JObject AnswerInvite(string inviteId, string state)
        {
            JObject relation = Relations.Children<JObject>().FirstOrDefault(each => (string)each["_id"] == inviteId);
            JObject mine = relation != null ? Side(relation, MyId) : null;
            if (mine == null || relation["friends"].Any(side => (string)side["state"] == Deleted)
                || (state == Accepted && (string)mine["state"] != Invite))
            {
                return new JObject { ["success"] = false, ["reason"] = Deleted };
            }
            if (state == Accepted && FriendCount(MyId) >= (int)LoggedIn()["profile"]["max_friends"])
            {
                return new JObject { ["success"] = false, ["reason"] = "Amount" };
            }
            mine["state"] = state;
            return new JObject { ["success"] = true };
        }

        /// <summary>The jobs done in a friend's park: each grants a friend point and a point of the relation's xp; the friend sends the helper a gift.</summary>
        private JObject JobDone(string inviteId, int jobs)
        {
            JObject relation = Relations.Children<JObject>().First(each => (string)each["_id"] == inviteId && Side(each, MyId) != null);
            relation["xp"] = (int)relation["xp"] + jobs;
            Side(relation, MyId)["job_done_date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Side(relation, MyId)["collected"] = (int)(Side(relation, MyId)["collected"] ?? 0) + jobs;
            JObject friend = relation["friends"].Children<JObject>().First(side => (string)side["user_id"] != MyId);
            friend["received"] = (int)(friend["received"] ?? 0) + jobs;
            ListOf(LoggedIn(), "gifts").Add(Account((string)friend["user_id"])["username"]);
            return new JObject { ["granted_points"] = jobs, ["invite_id"] = inviteId };
        }

        /// <summary>The friend points not yet fetched, the open invites to the user and the friends who wrote since the user last read.</summary>
        private JObject FriendNews()
        {
            string me = MyId;
            var relations = Relations.Children<JObject>().Where(each => Side(each, me) != null && each["friends"].All(side => (string)side["state"] != Deleted)).ToList();
            return new JObject
            {
                ["points"] = new JArray(relations.Select(each => new JObject { ["invite_id"] = each["_id"], ["received"] = Side(each, me)["received"] ?? 0, ["collected"] = Side(each, me)["collected"] ?? 0 })),
                ["current_invites"] = relations.Count(each => (string)Side(each, me)["state"] == Invite),
                ["friends_with_messages"] = new JArray(relations.Where(each => ListOf(each, "messages").Any(message => (string)message["sender"] != me
                        && (long)message["created"] >= (long)(Side(each, me)["messages_read"] ?? 0)))
                    .Select(each => each["friends"].First(side => (string)side["user_id"] != me)["user_id"])),
            };
        }

        /// <summary>The friend points a fetch takes from the relation (received: from the friend's jobs, collected: from the user's own).</summary>
        private JToken FetchPoints(string inviteId, string kind, int amount)
        {
            JObject relation = Relations.Children<JObject>().FirstOrDefault(each => (string)each["_id"] == inviteId);
            JObject mine = relation != null ? Side(relation, MyId) : null;
            if (mine != null)
            {
                mine[kind] = Math.Max(0, (int)(mine[kind] ?? 0) - amount);
            }
            return null;
        }

        /// <summary>The client's FriendMessageResult: 1 sent, 7 the same text as the user's last message.</summary>
        private int SendMessage(string inviteId, string text)
        {
            JObject relation = Relations.Children<JObject>().First(each => (string)each["_id"] == inviteId && Side(each, MyId) != null);
            JToken last = ListOf(relation, "messages").LastOrDefault(each => (string)each["sender"] == MyId);
            if (last != null && (string)last["message"] == text)
            {
                return 7;
            }
            ListOf(relation, "messages").Add(new JObject { ["sender"] = MyId, ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["message"] = text });
            return 1;
        }

        private JArray Messages(string inviteId)
        {
            JObject relation = Relations.Children<JObject>().First(each => (string)each["_id"] == inviteId && Side(each, MyId) != null);
            Side(relation, MyId)["messages_read"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return ListOf(relation, "messages");
        }

        /// <summary>The user's note on a friend (by the friend's user id), shown in the friend list.</summary>
        private JObject UpdateNote(string friendId, string note)
        {
            Side(RelationWith(friendId), MyId)["note"] = note;
            return new JObject { ["note"] = note };
        }

        private JObject Ignores(int count, int offset)
        {
            JArray ignores = MyIgnores;
            return new JObject { ["offset"] = offset, ["total"] = ignores.Count, ["data"] = new JArray(ignores.Skip(offset).Take(count).Select(each => each.DeepClone())) };
        }

        private JObject IgnoreUser(string username)
        {
            JObject account = AccountNamed(username);
            if (account == null || (string)account["user_id"] == MyId)
            {
                return new JObject { ["success"] = false, ["reason"] = "Unknown user: " + username };
            }
            if (MyIgnores.Any(each => (string)each["_id"] == (string)account["user_id"]))
            {
                return new JObject { ["success"] = false, ["reason"] = "Already ignored: " + username };
            }
            JObject ignored = UserView((string)account["user_id"]);
            ignored["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            MyIgnores.Add(ignored);
            return new JObject { ["success"] = true };
        }

        private bool RemoveIgnore(string userId)
        {
            JToken ignored = MyIgnores.FirstOrDefault(each => (string)each["_id"] == userId);
            if (ignored == null)
            {
                return false;
            }
            ignored.Remove();
            return true;
        }
    }
}
