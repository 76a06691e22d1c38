/*
 * Command contract with Execute, a command name, and transfer data keyed by string.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Commands
{
	public interface ICommand
	{
		void Execute();
		string CommandName { get; }
		Dictionary<string, object> TransferData { get; }
	}
}
