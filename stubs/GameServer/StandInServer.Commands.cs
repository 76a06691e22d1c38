// Stands in for the game's JSON-RPC server: the batch commands (commands/executeBatch); those with a handler here are computed and kept in the logged-in account, the others taken with success and commands.json's answer, changing nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A command with logic of its own is answered by it; any other gets the data commands.json
    /// holds for its name, and a paid one (it carries price_payed) a successful payment.
    /// </summary>
    public partial class StandInServer
    {
        private readonly Dictionary<string, Func<JObject, JToken>> _commands = new Dictionary<string, Func<JObject, JToken>>();

        private JObject MyProfile
        {
            get { return (JObject)LoggedIn()["profile"]; }
        }

        private void AddCommands()
        {
            _commands["updateParkSimulation"] = c => UpdateParkSimulation();
            _commands["saveSettings"] = c => Keep(MyProfile, "settings", c["settings"]);
            _commands["changeUserName"] = c => ChangeUserName((string)c["new_name"]);
            _commands["introFinished"] = c => IntroFinished((string)c["gender"], (string)c["player_name"]);
            _commands["removeTrigger"] = c => RemoveFrom((JArray)MyProfile["active_triggers"], "_id", (string)c["trigger_id"]);
            _commands["setTriggerExecuted"] = c => TriggerExecuted((string)c["trigger_id"]);
            _commands["setTipRead"] = c => AddTo((JArray)MyProfile["known_tips"], c["id"]);
            _commands["dialogueRead"] = c => AddTo(ListOf(LoggedIn(), "read_dialogues"), c["dialogue_id"]);
            _commands["dialogueFinished"] = c => AddTo(ListOf(LoggedIn(), "read_dialogues"), c["dialogue_id"]);
            _commands["getNotifications"] = c => new JArray(ListOf(LoggedIn(), "notifications").Where(each => each["fetched"] == null));
            _commands["setNotificationFetched"] = c => Keep((JObject)ListOf(LoggedIn(), "notifications").FirstOrDefault(each => (string)each["_id"] == (string)c["notification_id"]), "fetched", true);
            _commands["catchFish"] = CatchFish;
            _commands["chooseCrate"] = ChooseCrate;
            _commands["closePortal"] = c => ClosePortal();
            _commands["accelerateOpenPortal"] = c => Paid(Keep(MyProfile, "next_portal_opens", DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
            _commands["buySpecialOffer"] = c => new JObject { ["payment_response"] = Paid(RemoveFrom((JArray)MyProfile["special_offers"], "_id", (string)c["id"])), ["new_offers"] = new JArray() };
            _commands["specialOfferExpired"] = c => new JObject { ["new_offers"] = new JArray() };
            _commands["expandWarehouse"] = c => Paid(ExpandWarehouse());
            _commands["refillEnergy"] = c => Paid(Keep((JObject)MyProfile["energy"], "current_energy", MyProfile["energy"]["max_energy"]));
            _commands["exchangeDiamonds"] = c => Paid(ExchangeDiamonds((int)c["diamond_amount"]));
            _commands["fetchReceivedPoints"] = c => FetchPoints((string)c["invite_id"], "received", (int)c["amount"]);
            _commands["fetchCollectedPoints"] = c => FetchPoints((string)c["invite_id"], "collected", (int)c["amount"]);
            _commands["debugFunction"] = c => Cheat((string)c["subcommand"], c["subdata"] as JObject ?? new JObject());
        }

        /// <summary>Each command succeeds, in the order sent.</summary>
        private JObject ExecuteBatch(JArray commands, JToken batchId)
        {
            Park((string)LoggedIn()["user_id"]);
            var results = new JArray();
            foreach (JObject command in commands)
            {
                string name = (string)(command["command_name"] ?? command["action"]);
                Func<JObject, JToken> answer;
                JToken data = _commands.TryGetValue(name, out answer) ? answer(command) : Data["commands"][name];
                // Recorded once kept, so that a reader who sees it sees its change too.
                ExecutedCommands.Enqueue(command);
                if (data == null && command["price_payed"] != null)
                {
                    data = Paid(null);
                }
                results.Add(new JObject { ["action"] = name, ["success"] = true, ["data"] = data != null ? data.DeepClone() : null });
            }
            return new JObject { ["batch"] = results, ["batch_id"] = batchId };
        }

        /// <summary>The logged-in user's park moves to the current time; the answer is commands.json's (pending payments) with the gifts friends sent since the last one.</summary>
        private JToken UpdateParkSimulation()
        {
            JToken park = Park((string)LoggedIn()["user_id"]);
            park["last_sim_update"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            park["last_sim_tick"] = 0;
            JToken answer = Data["commands"]["updateParkSimulation"].DeepClone();
            answer["gifts_info"] = new JArray(ListOf(LoggedIn(), "gifts"));
            ListOf(LoggedIn(), "gifts").Clear();
            return answer;
        }

        /// <summary>A payment the server accepts (PaymentResponse).</summary>
        private static JObject Paid(object done)
        {
            return new JObject { ["result"] = "Success" };
        }

        private static JToken Keep(JObject owner, string field, JToken value)
        {
            if (owner != null)
            {
                owner[field] = value.DeepClone();
            }
            return null;
        }

        private static JArray ListOf(JObject owner, string field)
        {
            if (owner[field] == null)
            {
                owner[field] = new JArray();
            }
            return (JArray)owner[field];
        }

        private static JToken AddTo(JArray list, JToken value)
        {
            if (!list.Any(each => JToken.DeepEquals(each, value)))
            {
                list.Add(value.DeepClone());
            }
            return null;
        }

        private static JToken RemoveFrom(JArray list, string key, string id)
        {
            list.Where(each => (string)each[key] == id).ToList().ForEach(each => each.Remove());
            return null;
        }

        /// <summary>An executed trigger leaves the active ones, unless it repeats.</summary>
        private JToken TriggerExecuted(string id)
        {
            MyProfile["active_triggers"].Where(each => (string)each["_id"] == id && !(bool)(each["repeating"] ?? false)).ToList().ForEach(each => each.Remove());
            return null;
        }

        private JToken IntroFinished(string gender, string name)
        {
            MyProfile["finished_intro"] = true;
            LoggedIn()["player_name"] = name;
            Park((string)_account["user_id"])["player"]["gender"] = gender == "female" ? "Female" : "Male";
            return null;
        }

        /// <summary>A caught fish leaves the spot, in the player's park or the daily park; the answer is what the spot still holds.</summary>
        private JToken CatchFish(JObject command)
        {
            JToken spot = Park((string)LoggedIn()["user_id"])["fishing_spots"].Concat(Data["commands"]["getDailyPark"]["park"]["fishing_spots"])
                .FirstOrDefault(each => (string)each["_id"] == (string)command["fishing_spot_id"]);
            var catchables = spot != null ? (JArray)spot["catchables"] : new JArray();
            JToken fish = catchables.FirstOrDefault(each => (string)each["product_id"] == (string)command["product_id"]);
            if ((bool)command["catched_fish"] && fish != null)
            {
                fish["amount"] = (int)fish["amount"] - 1;
                AddProduct((string)fish["product_id"], 1);
            }
            return new JObject { ["catchables"] = catchables };
        }

        /// <summary>The round's price_payed is taken in diamonds while the premium round is on offer (as the client's GambleManager picks it: a premium balance of 1 to 100, or one that its locked price fits, and the premium cooldown over), else in coins; the chest pays the next level's reward in coins and a small sunstone part; the next round opens in an hour.</summary>
        private JToken ChooseCrate(JObject command)
        {
            var gamble = (JObject)MyProfile["gamble_data"];
            int premium = (int)MyProfile["balance"]["balance_premium"], locked = (int)gamble["current_premium_price"];
            bool premiumRound = (premium > 0 && premium < 101 || locked > 0 && locked <= premium) && ((long?)gamble["next_premium_gamble"] ?? 0) <= DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string paidFrom = premiumRound ? "balance_premium" : "balance_default";
            MyProfile["balance"][paidFrom] = (int)MyProfile["balance"][paidFrom] - (int)command["price_payed"];
            JToken next = Data["templates"]["user/getLevels"].FirstOrDefault(each => (int)each["level"] == (int)MyProfile["current_level"] + 1);
            int coins = next != null ? (int)next["granted_default"] : 0;
            MyProfile["balance"]["balance_default"] = (int)MyProfile["balance"]["balance_default"] + coins;
            AddProduct("product_sunstone_parts_small", 1);
            gamble["next_gamble"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
            JObject paid = Paid(null);
            paid["rewards"] = new JObject
            {
                ["price"] = new JObject { ["type"] = "Balance", ["price"] = coins, ["currency"] = "Default" },
                ["product"] = new JObject { ["_id"] = NewId(), ["product_id"] = "product_sunstone_parts_small", ["amount"] = 1 },
            };
            paid["gamble_data"] = gamble.DeepClone();
            return paid;
        }

        /// <summary>Closing the portal ends the day's map: it opens again after the portal's cooldown.</summary>
        private JToken ClosePortal()
        {
            MyProfile["portal_open"] = false;
            MyProfile["next_portal_opens"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (int)Data["templates"]["util/getGameConstantsTable"]["portal_cooldown_duration"];
            return new JObject { ["xp_data"] = new JObject { ["progress"] = 0, ["xp"] = 0, ["bonus_xp"] = 0 }, ["restored_items"] = new JArray() };
        }

        /// <summary>One more warehouse slot.</summary>
        private JToken ExpandWarehouse()
        {
            JToken warehouse = MyProfile["warehouse"];
            warehouse["space_bought"] = (int)warehouse["space_bought"] + 1;
            warehouse["max_space"] = (int)warehouse["max_space"] + 1;
            ((JArray)warehouse["slots"]).Add(new JObject { ["_id"] = NewId(), ["categories"] = new JArray(), ["item"] = null });
            return null;
        }

        /// <summary>Diamonds become coins at the game constants' default_to_premium_factor.</summary>
        private JToken ExchangeDiamonds(int diamonds)
        {
            JToken balance = MyProfile["balance"];
            balance["balance_premium"] = (int)balance["balance_premium"] - diamonds;
            balance["balance_default"] = (int)balance["balance_default"] + (int)(diamonds * (float)Data["templates"]["util/getGameConstantsTable"]["default_to_premium_factor"]);
            return null;
        }

        /// <summary>Products go to the stack of their kind in the inventory, else to its first free slot.</summary>
        private void AddProduct(string productId, int amount)
        {
            var slots = MyProfile["inventory"]["slots"].Children<JObject>().ToList();
            JObject slot = slots.FirstOrDefault(each => each["item"] != null && each["item"].Type == JTokenType.Object && (string)each["item"]["product_id"] == productId)
                ?? slots.FirstOrDefault(each => each["item"] == null || each["item"].Type == JTokenType.Null);
            if (slot == null)
            {
                return;
            }
            if (slot["item"].Type == JTokenType.Object)
            {
                slot["item"]["count"] = (int)slot["item"]["count"] + amount;
            }
            else
            {
                slot["item"] = new JObject { ["product_id"] = productId, ["count"] = amount };
            }
        }

        /// <summary>The debug panel's cheats change the logged-in account.</summary>
        private JToken Cheat(string cheat, JObject data)
        {
            JToken balance = MyProfile["balance"];
            switch (cheat)
            {
                case "grantMoney":
                    string field = (string)data["currency"] == "premium" ? "balance_premium" : "balance_default";
                    balance[field] = (int)balance[field] + (int)data["amount"];
                    return null;
                case "grantXPForFree":
                    MyProfile["current_xp"] = (long)MyProfile["current_xp"] + (long)data["xp"];
                    return null;
                case "injectProduct":
                    AddProduct((string)data["product_id"], (int)data["amount"]);
                    return null;
                case "createTask":
                    return new JArray(Data["templates"]["tasks/getTaskData"]["templates"].Where(each => (string)each["_id"] == (string)data["task_id"])
                        .Select(each => new JObject { ["_id"] = NewId(), ["task_id"] = each["_id"], ["state"] = "Active", ["progress"] = new JArray() }));
                case "requestSpecialOffers":
                    return new JObject { ["offers"] = MyProfile["special_offers"] };
                default:
                    return null;
            }
        }
    }
}
