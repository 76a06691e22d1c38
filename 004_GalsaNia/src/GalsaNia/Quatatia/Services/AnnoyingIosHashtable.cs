/*
 * Hashtable subtype that Json.NET reads through AnnoyingIosHashtableConverter. Its
 * SerializationInfo constructor hands runtime deserialization to Hashtable.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace GalsaNia.Quatatia.Services
{
	[JsonConverter(typeof(AnnoyingIosHashtableConverter)), Serializable]
	public class AnnoyingIosHashtable : Hashtable
	{
		public AnnoyingIosHashtable()
		{
		}

		public AnnoyingIosHashtable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
