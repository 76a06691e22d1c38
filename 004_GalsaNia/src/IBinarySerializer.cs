using System;
using System.Collections.Generic;

/// <summary>
/// A stream of values in binary form. Numbers, bools and strings are written directly; any other
/// type goes through the IBinarySerializerValueFormatter registered for it.
/// </summary>
public interface IBinarySerializer : IDisposable
{
    void Write<T>(T value);

    T Read<T>();

    /// <summary>
    /// The count, then the values; null is written as a count of -1 and read back as null.
    /// </summary>
    void WriteEnumerable<T>(IEnumerable<T> values);

    IEnumerable<T> ReadEnumerable<T>();

    /// <summary>
    /// The values without a count, for sequences whose length the reader knows.
    /// </summary>
    void WriteConstEnumerable<T>(IEnumerable<T> values);

    IEnumerable<T> ReadConstEnumerable<T>(int count);
}
