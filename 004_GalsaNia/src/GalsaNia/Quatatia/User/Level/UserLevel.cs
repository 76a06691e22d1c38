/*
 * Live level state: the current and next level templates plus accumulated XP. SetCurrentLevel
 * looks up the template one level higher; when none exists, the next template is null and
 * MaxLevelReached turns true.
 */
namespace GalsaNia.Quatatia.User.Level
{
	public class UserLevel : ILevel
	{
		private IUserLevelProvider _levelProvider;
		
		private VOLevelTemplate _currentLevel;
		
		private VOLevelTemplate _nextLevel;
		
		private bool _maxLevelReached;
		
		private long _xp;
		
		public UserLevel (VOLevelTemplate level, long xp, IUserLevelProvider levelProvider)
		{
			this._levelProvider = levelProvider;
			// The provider must be assigned first because SetCurrentLevel uses it; a null level
			// throws there.
			this.SetCurrentLevel(level);
			this.Xp = xp;
		}
		
		
		#region ILevel implementation
		
		public long Xp {
			get {
				return _xp;
			}
			set {
				_xp = value;
			}
		}
		
		public int Level {
			get { 
				return this._currentLevel.Level;
			}
		}
		
		public long CurrentLevelXp {
			get{
				return this._currentLevel.NeededXp;
			}
		}
		
		public long NextLevelXp {
			get {
				// Throws at max level, where _nextLevel is null; check MaxLevelReached before
				// reading it.
				return this._nextLevel.NeededXp;
			}
		}

		public VOLevelTemplate CurrentLevelTemplate {
			get {
				return this._currentLevel;
			}
		}

		public bool MaxLevelReached
		{
			get{ return _maxLevelReached;}
		}
		
		
		public void SetCurrentLevel(VOLevelTemplate level) {
			this._currentLevel = level;
			
			this._nextLevel = this._levelProvider.GetLevelTemplateByLevel( this._currentLevel.Level + 1);
			
			if(this._nextLevel == null) {
				this._maxLevelReached = true;
			} else {
				this._maxLevelReached = false;
			}
		}	

		#endregion
		
		
	}
}
