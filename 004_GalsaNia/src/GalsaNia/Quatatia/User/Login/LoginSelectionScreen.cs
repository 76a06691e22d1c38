/*
 * Immediate-mode GUI list for choosing one of the Logins entries. Draw uses GUILayout, so it must
 * be called from OnGUI. It lays out three filter text boxes at the top, then a scrolling area
 * where each entry that passes Filter becomes a button, and clicking one invokes OnLogin with that
 * LoginData. The filter strings and scroll position live in fields, so they persist between GUI
 * passes.
 */
using System;
using UnityEngine;

namespace GalsaNia.Quatatia.User.Login
{
    public class LoginSelectionScreen
    {
        public Action<LoginData> OnLogin;

        public LoginData[] Logins { get; set; }

        private string _idFilter = string.Empty;
        private string _nameFilter = string.Empty;
        private string _uuidFilter = string.Empty;

        private Vector2 scrollPosition = Vector2.zero;

        public void Draw()
        {
            int rowHeight = Screen.height / 20;

            // The filter strip has 100-pixel side margins and is 40 pixels tall, and the list area
            // below starts at y 50.
            GUILayout.BeginArea(new Rect(100, 10, Screen.width - 200, 40));

            GUILayout.BeginHorizontal();
            GUILayout.Label( "Id:" );
			_idFilter = GUILayout.TextField( _idFilter );
			GUILayout.Label( "Name:" );
			_nameFilter = GUILayout.TextField( _nameFilter );
			GUILayout.Label( "Unique Id:" );
			_uuidFilter = GUILayout.TextField( _uuidFilter );
			GUILayout.EndHorizontal();

			GUILayout.EndArea();


            GUILayout.BeginArea( new Rect( 100, 50, Screen.width - 200, Screen.height - 100 ) );
            scrollPosition = GUILayout.BeginScrollView( scrollPosition );

            foreach ( var entry in Logins )
            {
				if ( Filter( entry ))
                    DrawSelection( entry );
            }

            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

		/// <summary>
		/// Each non-empty filter box narrows the list: the matching field must be non-null,
		/// non-empty and contain the box text as a case-sensitive substring. Example: id filter
		/// "12" shows id "A123" but hides an entry whose id is null, and empty boxes filter
		/// nothing.
		/// </summary>
		private bool Filter( LoginData data )
		{
			var showElement = true;

			if(_idFilter != string.Empty)
			{
				if ( data.id == null || data.id == string.Empty )
					return false;

				showElement &= data.id.Contains( _idFilter );
			}
			
			if(_nameFilter != string.Empty)
			{
				if ( data.name == null || data.name == string.Empty )
					return false;

				showElement &= data.name.Contains( _nameFilter );
			}

			if(_uuidFilter != string.Empty)
			{
				if ( data.identifier == null || data.identifier == string.Empty )
					return false;

				showElement &= data.identifier.Contains( _uuidFilter );
			}

			return showElement;
		}

        /// <summary>
        /// Buttons are a twentieth of the screen height tall and 50 pixels narrower than the list
        /// area.
        /// </summary>
        private void DrawSelection( LoginData data )
		{
			var rowHeight = Screen.height / 20;
            var width     = Screen.width - 250;

            if (GUILayout.Button(GetButtonText(data), GUILayout.Height(rowHeight), GUILayout.Width(width)))
				OnLogin( data );
		}

		/// <summary>
		/// Adds the slash only when both parts exist. Name "Ann" with id "7" gives "Ann/7", a null
		/// name gives "7", and both null give an empty label.
		/// </summary>
		private string GetButtonText( LoginData data )
		{
			string buttonText = string.Empty;

			if(data.name != null)
				buttonText += data.name;

			if(data.id != null)
			{
				if( buttonText != string.Empty )
					buttonText += "/";

				buttonText += data.id;
			}

			return buttonText;
		}
    }
}
