/*
 * Implements IJsonConverter on top of Json.NET, applying one fixed set of custom converters to
 * every serialise, deserialise and populate call. The set is built once in the constructor and
 * includes BoolConverter, so booleans stored as 1 or "1" read as true.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;



using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.LevelGeneration;

public class JsonDotNetConverter : IJsonConverter
{
	private List<JsonConverter> _customConverters;

	public JsonDotNetConverter ()
	{
		_customConverters = new List<JsonConverter>();
		_customConverters.Add(new BoolConverter());
		_customConverters.Add(new CompletionTimeConverter());
		_customConverters.Add(new DateTimeFromUnixConverter());
		
		_customConverters.Add(new GalsaNia.Quatatia.Park.BuildingTypeConverter());
        _customConverters.Add(new GalsaNia.Quatatia.Payment.BalanceConverter());
        _customConverters.Add(new GalsaNia.Quatatia.Modules.Mongo.MongoIdConverter());
        _customConverters.Add(new GalsaNia.Quatatia.Modules.Items.Equipment.Tools.ActivityTypeConverter());
		_customConverters.Add(new GalsaNia.Quatatia.Modules.Upgrades.UpgradeTypeConverter());
		_customConverters.Add(new GalsaNia.Quatatia.Modules.Shop.ShopPriceConverter());
		_customConverters.Add(new GalsaNia.Quatatia.Modules.Mailbox.MailTypeConverter());

		_customConverters.Add(new GalsaNia.Quatatia.Modules.LevelGeneration.TileConverter());
		_customConverters.Add(new GalsaNia.Quatatia.Modules.LevelGeneration.ConnectorConverter());
	}

	public T DeserializeObject<T> (string text)
	{
		// The converter list is copied into a new array on every call.
		return JsonConvert.DeserializeObject<T>(text, _customConverters.ToArray());
	}

	public string SerializeObject(object value)
	{
		// Formatting.None gives compact output with no indentation.
		return SerializeObject(value, Formatting.None);
	}

	public string SerializeObject(object value, Newtonsoft.Json.Formatting formatting)
	{
		return JsonConvert.SerializeObject(value, formatting, _customConverters.ToArray());
	}

	public void PopulateObject (object data, string value, bool replaceValues = false)
	{
		// data is the object being filled and value is the JSON text. Replace builds new nested
		// objects and collections instead of appending to existing ones; Auto reuses what is
		// already there.
		JsonConvert.PopulateObject(value, data, new JsonSerializerSettings {
			Converters = _customConverters,
			ObjectCreationHandling = replaceValues ? ObjectCreationHandling.Replace : ObjectCreationHandling.Auto
		});
	}
}
