/*
 * Holds subscription tokens so they can be disposed together, removed by message type, or queried
 * by type; Dispose runs explicitly or from the finalizer.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Helper
{
	/// <summary>
	/// Maintenaince of message subscription tokens to handle disposing scenarios.
	/// </summary>
	public class MessageSubscriptionHelper
	{
		private List<MessageSubscriptionToken> _tokens;
		
		public MessageSubscriptionHelper()
		{
			_tokens = new List<MessageSubscriptionToken>();
		}

		~MessageSubscriptionHelper()
		{
			Dispose();
		}

		/// <summary>
		/// Clearing after disposal means a second call, such as the finalizer after an explicit
		/// Dispose, finds nothing to dispose.
		/// </summary>
		public void Dispose()
		{
			if (_tokens != null)
			{
				foreach (var token in _tokens)
				{
					token.Dispose();
				}
				
				_tokens.Clear();
			}
		}
		
		public void RegisterMessage(MessageSubscriptionToken token)
		{
			_tokens.Add(token);
		}
		
		public void Unsubscribe<T>() where T : class
		{
			// When several tokens share the type, the loop keeps the last match, so only that one
			// is removed and disposed.
			MessageSubscriptionToken foundToken = null;
			
			foreach (var message in _tokens)
			{
				if (message.MessageType == typeof(T))
				{
					foundToken = message;	
				}
			}
			
			if (foundToken != null)
			{
				_tokens.Remove(foundToken);
				foundToken.Dispose();
			}
		}
		
		public bool IsRegistered<T>() where T : class
		{
			foreach (var message in _tokens)
			{
				if (message.MessageType == typeof(T))
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
