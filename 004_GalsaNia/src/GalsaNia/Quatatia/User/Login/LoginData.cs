/*
 * Holds one selectable login. The constructor sets only name, password and vendor flag, so id and
 * identifier stay null until assigned.
 */
namespace GalsaNia.Quatatia.User.Login
{
	public class LoginData
	{
		public string name;

		public string id;

		public string password;

		public bool vendorLogin;

		public string identifier;

		public LoginData( string name, string password, bool vendorLogin = false )
		{
			this.name = name;
			this.password = password;
			this.vendorLogin = vendorLogin;
		}
	}
}
