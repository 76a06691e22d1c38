/*
 * Lets Json.NET read a boolean written as true/false, as a whole number or as a string. Only 1 or
 * "1" counts as true, and every other value, null included, reads as false; writing always emits a
 * plain JSON boolean.
 */
using Newtonsoft.Json;
using System;



public class BoolConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue((bool)value);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.Value is bool)
        {
            return reader.Value;
        }
        if (reader.Value is Int64)
        {
            return ((Int64)reader.Value == 1);
        }
        else if (reader.Value is Int32)
        {
            return ((Int32)reader.Value == 1);
        }
        else if(reader.Value is Int16)
        {
            return ((Int16)reader.Value == 1);
        }
        else if (reader.Value is string)
        {
            return reader.Value.ToString() == "1";
        }

        // Floating-point numbers such as 1.0 also land here and read as false.
        return false;
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(bool);
    }
}
