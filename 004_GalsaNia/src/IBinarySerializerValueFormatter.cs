using System;

/// <summary>
/// Reads and writes values of one type for the BinarySerializer, which picks it by FormattedType.
/// </summary>
public interface IBinarySerializerValueFormatter
{
    Type FormattedType { get; }
}
