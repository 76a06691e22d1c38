/*
 * Command named "introFinished" that records how the intro ended. AddTransferData sends the gender
 * as its lowercased enum name (Gender.Male gives "male") together with the player name as entered.
 * ExecuteCommand marks the user's intro as finished, sets the username and stores the gender on
 * VOPlayer.TempGender.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Intro;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Dialogues;

namespace GalsaNia.Quatatia.Modules.Intro
{
	public class IntroFinishedCommand : AbstractCommand
	{
		private string _selectedPlayerName;
		private Gender _selectedGender;
		private IUserManager _userManager;

		public IntroFinishedCommand(IUserManager userManager, Gender selectedGender, string selectedPlayerName)
		{
			_userManager = userManager;
			_selectedGender = selectedGender;
			_selectedPlayerName = selectedPlayerName;
		}

		public override string CommandName
		{
			get { return "introFinished"; }
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("gender", _selectedGender.ToString().ToLower());
			data.Add("player_name", _selectedPlayerName);
		}

		protected override void ExecuteCommand()
		{
			_userManager.User.FinishedIntro = true;
			_userManager.User.Username = _selectedPlayerName;
			VOPlayer.TempGender = _selectedGender;
		}
	}
}
