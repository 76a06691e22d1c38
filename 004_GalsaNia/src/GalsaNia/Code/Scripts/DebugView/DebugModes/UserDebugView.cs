/*
 * Panel that prints the current user's name, id, level and experience as one multi-line label.
 * Both services are fetched from the service locator on every property access, so each GUI pass
 * reads the latest values.
 */
using System.Text;
using GalsaNia.Code.Scripts.DebugView;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Level;
using UnityEngine;
using GalsaNia.Core.Service;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class UserDebugView : AbstractDebugMode
	{
		public UserDebugView()
		{
			
		}

		private IUserManager _user
		{
			get
			{
				return ServiceLocator.Instance.GetService<IUserManager>();
			}
		}

		private IUserLevelProvider _levelProvider
		{
			get
			{
				return ServiceLocator.Instance.GetService<IUserLevelProvider>();
			}
		}
		
		
		public override string Description
		{
			get { return "See all infos about the current user"; }
		}

		public override string Name
		{
			get { return "UserInfo"; }
		}

		public override int Priority
		{
			get { return 10;}
		}

		public override void PrintStaticContent()
		{
			
		}

		public override void PrintScrollViewContent()
		{
			// Each field ends with a newline, which gives one line per value within a single
			// label.
			StringBuilder sb = new StringBuilder();
			sb.Append("Username: ");
			sb.Append(_user.User.Username);
			sb.Append("\n");
			
			sb.Append("User-ID: ");
			sb.Append((string)_user.User.Id);
			sb.Append("\n");
			
			sb.Append("Level: ");
			sb.Append(_levelProvider.Level.Level);
			sb.Append("\n");
			
			sb.Append("Current xp: ");
			sb.Append(_levelProvider.Level.Xp);
			sb.Append("\n");
			
			
			GUILayout.Label(sb.ToString(), DebugView.LABEL_STYLE);
		}
	}
}
