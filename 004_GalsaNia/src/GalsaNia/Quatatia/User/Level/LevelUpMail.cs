/*
 * One entry of the mails list LevelUpCommand reports, serialized as mail_id and mail_type.
 */
using GalsaNia.Quatatia.Modules.Mailbox;

namespace GalsaNia.Quatatia.User.Level
{
	internal class LevelUpMail
	{
		
		public LevelUpMail ()
		{
		}
		[Newtonsoft.Json.JsonProperty("mail_id")]
		public string MailId { get; set; }

		[Newtonsoft.Json.JsonProperty("mail_type")]
		public MailType MailType { get; set; }

	}
}
