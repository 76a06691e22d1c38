/*
 * Service that holds the game constants as a table of names to numbers. Initialization loads
 * nothing. The table comes from the template request built in GetRequest, each response replaces
 * the whole dictionary, and de-initialization clears it. Until a response arrives, GetNumber
 * throws and HasNumber returns false.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Templates;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Services
{
	public class GameConstants : InitializableService, ITemplateRequester, IGameConstants
	{
		private Dictionary<string, float> _gameConstants;

		public override int PriorityNum
		{
			get
			{
				return 0;
			}
		}

		public GameConstants(IMessageBus bus) : base(bus)
		{
		}

		public float GetNumber(string key)
		{
			// A missing table and a missing key give the same exception, which names the key.
			if (this._gameConstants == null || !this._gameConstants.ContainsKey(key))
			{
				throw new Exception(string.Format("Game Constant '{0}' not found", key));
			}
			return this._gameConstants[key];
		}

		public bool HasNumber(string key)
		{
			return this._gameConstants != null && this._gameConstants.ContainsKey(key);
		}

		protected override void InitializeSelf()
		{
			base.IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf()
		{
			this._gameConstants = null;
			base.IsInitializedSelf = false;
		}

		public ITemplateRequest GetRequest()
		{
			return new TemplateRequest<Dictionary<string, float>>(new SetTemplate<Dictionary<string, float>>(this.OnGetGameConstantsResponse), "util", "getGameConstantsTable", DBCache.Table.GameConstants);
		}

		/// <summary>
		/// The loadedFromCache flag is not used, so a cached table and a freshly loaded one are
		/// handled the same way.
		/// </summary>
		private void OnGetGameConstantsResponse(Dictionary<string, float> result, bool loadedFromCache)
		{
			this._gameConstants = result;
		}
	}
}
