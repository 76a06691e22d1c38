/*
 * List of level content that Generator copies per run and draws from. Shuffle permutes it in place
 * by swapping from the end.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.LevelGenerator
{
	public class LevelContentPool : List<ILevelContent>
	{
		public LevelContentPool ()
		{
		}

		public LevelContentPool (ICollection<ILevelContent> collection) : base (collection)
		{
		}

		public void Shuffle (Random random)
		{
			int n = this.Count;
			while (n > 1)
			{
				// n-- passes the old count, then later indexing uses the decremented value.
				int k = random.Next(n--);
				ILevelContent c = this[n];
				this[n] = this[k];
				this[k] = c;
			}
		}

		public string ContentToString ()
		{
			string s = "";
			foreach (var c in this)
			{
				s += c.Type + ", ";
			}
			return s;
		}
	}
}
