/*
 * Messages of the intro flow: IntroManager publishes StartIntroMessage when the user has not
 * finished the intro. It reacts to IntroFinishedMessage by running IntroFinishedCommand with the
 * chosen gender and name.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Player;

namespace GalsaNia.Quatatia.Modules.Intro
{
    public class IntroFinishedMessage : MessageBase
    {

        public IntroFinishedMessage(object sender, Gender gender, string playerName) : base(sender)
        {
            SelectedGender = gender;
            PlayerName = playerName;
        }


        public string PlayerName { get;private set; }
        public Gender SelectedGender { get; private set; }
    }
    
    public class StartIntroMessage : MessageBase
    {
        public StartIntroMessage(object sender) : base(sender)
        {
        }
    }

}
