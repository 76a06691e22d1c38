using UnityEngine;

namespace Alvario.Various
{
	/// <summary>
	/// Pair made from a string and a T object
	/// Quite useful for easier Inspector fill, instead of two arrays
	/// </summary>
	[System.Serializable]
	public class StringObjectPair<T>
	{
		/// <summary>
		/// Nothing here makes Key unique across an array of pairs.
		/// </summary>
		[SerializeField]
		public T Obj;

		[SerializeField]
		public string Key;
	}
}
