using System;

namespace Newtonsoft.Json.Converters
{
  /// <summary>
  /// Specifies how DateTimes are converted to and from JSON.
  /// </summary>
  public enum JsonDateTimeSerializationMode
  {
    /// <summary>
    /// Instructs the serializer to convert <see cref="T:System.DateTime" />s to local strings,
    /// and convert <see cref="T:System.DateTimeOffset" />s to <see cref="T:System.DateTime" />s before converting to local strings.
    /// Serialized <see cref="T:System.DateTime" /> and <see cref="T:System.DateTime" />s are written in the local time zone.
    /// </summary>
    Local,
    /// <summary>
    /// Instructs the serializer to convert <see cref="T:System.DateTime" />s to UTC strings,
    /// and convert <see cref="T:System.DateTimeOffset" />s to <see cref="T:System.DateTime" />s before converting to UTC strings.
    /// Serialized <see cref="T:System.DateTime" /> and <see cref="T:System.DateTime" />s are written in the UTC (Z) time zone.
    /// </summary>
    Utc,
    /// <summary>
    /// Does not alter the offset of serialized <see cref="T:System.DateTime" />s or <see cref="T:System.DateTimeOffset" />s.
    /// Serialized <see cref="T:System.DateTime" />s are written in the Unspecified time zone
    /// and serialized <see cref="T:System.DateTimeOffset" />s are written with their current offset.
    /// </summary>
    Unspecified,
    /// <summary>
    /// Instructs the serializer to convert <see cref="T:System.DateTime" />s to ISO compliant strings,
    /// and convert <see cref="T:System.DateTimeOffset" />s to <see cref="T:System.DateTime" />s before converting to ISO compliant strings.
    /// Serialized <see cref="T:System.DateTime" /> and <see cref="T:System.DateTimeOffset" />s will be written preserving their Kind property.
    /// </summary>
    RoundtripKind,
  }
}
