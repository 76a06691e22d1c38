/*
 * Mail record serialized to JSON with a Mongo id. A new mail gets a fresh id, the current time, a
 * sender defaulting to "system" and an empty attachment list. Subject, content, icon and sender
 * name come from keys built from the type string and the sender.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Mailbox {
	public class VOMail : IMail {

		public VOMail(MailType type, String sender = "system") {
			Type = type;
			Id = MongoId.CreateNew();
			Date = EpochTime.NOW();
			Sender = sender;
			AttachedProducts = new List<VOProductEntry>();
		}

		[JsonProperty("_id")]
		public MongoId Id { get; set; }
		public MailType Type { get; set; }
		public EpochTime Date { get; set; }
		public String Sender { get; set; }

		[JsonProperty("attached_products")]
		public List<VOProductEntry> AttachedProducts { get; set; }

		public String Subject {
			get { return Loca.Get("mail_" + Type.TypeString + "_subject");}
		}

		public String Content {
			get { return Loca.Get("mail_" + Type.TypeString + "_content");}
		}

		public String Icon {
			get {
				return Type == MailType.REDEEMED_TASK ? "icon_"+Sender : "mail";
			}
		}

		public String SenderName {
			get {
				// Redeemed-task senders containing "char" use the villager name key; all others
				// use the sender key.
				if ( Type == MailType.REDEEMED_TASK && Sender.Contains( "char" ) ) {
					return Loca.Get( "villager_" + Sender + "_name" );
				}
				return Loca.Get( "sender_" + Sender + "_name" );
			}
		}

		public void AddAttachment( VOProductEntry attachment )
		{

			var redundant = false;
			foreach (var a in AttachedProducts) {
				// Merges into the first entry with the same product id. Example: X:3 plus X:2
				// gives X:5 with no new entry; the passed object is stored only when nothing
				// matches.
				if (a.ProductId == attachment.ProductId) {
					a.Amount += attachment.Amount;
					redundant = true;
					break;
				}
			}

			if (!redundant) {
				AttachedProducts.Add(attachment);
			}
		}
	}
}
