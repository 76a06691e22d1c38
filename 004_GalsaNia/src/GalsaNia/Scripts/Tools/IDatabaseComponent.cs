/*
 * Component contract that returns its IDBInfo and exposes its GameObject.
 */
using UnityEngine;

namespace GalsaNia.Scripts.Tools
{
	public interface IDatabaseComponent
	{
		IDBInfo GetDBInfo();
		
		GameObject GameObject { get; }
	}
}
