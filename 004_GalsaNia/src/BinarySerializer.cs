/*
 * Write<T> and Read<T> choose a path by the static type T, not the runtime type: the primitive
 * tables go straight to BinaryWriter and BinaryReader, strings use BinaryWriter's own string
 * format, and every other type goes to the formatter registered for exactly T, which calls back
 * into this serializer for its members. Collections are an int count followed by their elements,
 * with -1 standing for null. The stream records no types, so data must be read back with the same
 * T and in the same order of calls it was written with.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// IBinarySerializer over a stream, in little-endian binary with length-prefixed UTF-8 strings.
/// Strings and objects of a class type are preceded by a bool telling whether they are not null.
/// The formatters for other types are registered once, for all serializers.
/// </summary>
public class BinarySerializer : IBinarySerializer
{
    private static readonly Dictionary<Type, IBinarySerializerValueFormatter> _formatters = new Dictionary<Type, IBinarySerializerValueFormatter>();

    /// <summary>
    /// Keyed by exact type, so an enum, an int? or a value passed as object misses these tables and
    /// needs a registered formatter.
    /// </summary>
    private static readonly Dictionary<Type, Action<BinaryWriter, object>> _primitiveWriters = new Dictionary<Type, Action<BinaryWriter, object>>
    {
        { typeof(bool), (w, v) => w.Write((bool)v) },
        { typeof(byte), (w, v) => w.Write((byte)v) },
        { typeof(sbyte), (w, v) => w.Write((sbyte)v) },
        { typeof(short), (w, v) => w.Write((short)v) },
        { typeof(ushort), (w, v) => w.Write((ushort)v) },
        { typeof(int), (w, v) => w.Write((int)v) },
        { typeof(uint), (w, v) => w.Write((uint)v) },
        { typeof(long), (w, v) => w.Write((long)v) },
        { typeof(ulong), (w, v) => w.Write((ulong)v) },
        { typeof(float), (w, v) => w.Write((float)v) },
        { typeof(double), (w, v) => w.Write((double)v) },
    };

    private static readonly Dictionary<Type, Func<BinaryReader, object>> _primitiveReaders = new Dictionary<Type, Func<BinaryReader, object>>
    {
        { typeof(bool), r => r.ReadBoolean() },
        { typeof(byte), r => r.ReadByte() },
        { typeof(sbyte), r => r.ReadSByte() },
        { typeof(short), r => r.ReadInt16() },
        { typeof(ushort), r => r.ReadUInt16() },
        { typeof(int), r => r.ReadInt32() },
        { typeof(uint), r => r.ReadUInt32() },
        { typeof(long), r => r.ReadInt64() },
        { typeof(ulong), r => r.ReadUInt64() },
        { typeof(float), r => r.ReadSingle() },
        { typeof(double), r => r.ReadDouble() },
    };

    private readonly Stream _stream;
    private readonly BinaryReader _reader;
    private readonly BinaryWriter _writer;

    /// <summary>
    /// Reads from the stream if it can be read and writes to it if it can be written. The
    /// serializer owns the stream and closes it when disposed.
    /// </summary>
    public BinarySerializer(Stream stream)
    {
        _stream = stream;
        if (stream.CanRead)
        {
            // leaveOpen is true, so the reader and writer never close the stream; Dispose closes
            // it directly.
            _reader = new BinaryReader(stream, Encoding.UTF8, true);
        }
        if (stream.CanWrite)
        {
            _writer = new BinaryWriter(stream, Encoding.UTF8, true);
        }
    }

    public static void RegisterFormatter(IBinarySerializerValueFormatter formatter)
    {
        // The dictionary is static, so a formatter registered here serves every serializer, and
        // registering the same type again replaces the earlier one.
        _formatters[formatter.FormattedType] = formatter;
    }

    /// <summary>
    /// A serializer that reads the data.
    /// </summary>
    public static IBinarySerializer CreateSerializer(byte[] data)
    {
        // This MemoryStream cannot be written, so the serializer gets only a reader.
        return new BinarySerializer(new MemoryStream(data, false));
    }

    public void Write<T>(T value)
    {
        object boxed = value;
        Type type = typeof(T);
        Action<BinaryWriter, object> write;
        if (_primitiveWriters.TryGetValue(type, out write))
        {
            write(_writer, boxed);
            return;
        }
        // Only reference types get the presence flag; structs are always written in full.
        if (!type.IsValueType)
        {
            _writer.Write(boxed != null);
            if (boxed == null)
            {
                return;
            }
        }
        if (type == typeof(string))
        {
            _writer.Write((string)boxed);
        }
        else
        {
            // The formatter gets this serializer, so nested members land in the same stream in
            // sequence.
            GetFormatter<T>().Write(value, this);
        }
    }

    public T Read<T>()
    {
        Type type = typeof(T);
        Func<BinaryReader, object> read;
        if (_primitiveReaders.TryGetValue(type, out read))
        {
            return (T)read(_reader);
        }
        if (!type.IsValueType && !_reader.ReadBoolean())
        {
            return default(T);
        }
        if (type == typeof(string))
        {
            return (T)(object)_reader.ReadString();
        }
        var formatter = GetFormatter<T>();
        // Create makes a new empty instance, and Read fills it from the stream and returns it.
        return formatter.Read(this, formatter.Create());
    }

    public void WriteEnumerable<T>(IEnumerable<T> values)
    {
        if (values == null)
        {
            _writer.Write(-1);
            return;
        }
        // A collection already knows its Count; any other sequence is copied into a list first, so
        // the count written matches the elements that follow.
        var list = values as ICollection<T> ?? values.ToList();
        _writer.Write(list.Count);
        WriteConstEnumerable(list);
    }

    public IEnumerable<T> ReadEnumerable<T>()
    {
        int count = _reader.ReadInt32();
        // For example, -1 gives null, while 0 gives an empty list and reads no elements.
        return count < 0 ? null : ReadConstEnumerable<T>(count);
    }

    /// <summary>
    /// No count is written here, so the reader must know it and pass it to ReadConstEnumerable.
    /// </summary>
    public void WriteConstEnumerable<T>(IEnumerable<T> values)
    {
        foreach (var value in values)
        {
            Write(value);
        }
    }

    /// <summary>
    /// Reads all count values at once, so the stream has passed them when this returns.
    /// </summary>
    public IEnumerable<T> ReadConstEnumerable<T>(int count)
    {
        var result = new List<T>(count);
        for (var i = 0; i < count; i++)
        {
            result.Add(Read<T>());
        }
        return result;
    }

    public void Dispose()
    {
        if (_writer != null)
        {
            // Flushing first makes buffered bytes reach the stream before it is closed.
            _writer.Flush();
        }
        _stream.Dispose();
    }

    private static IBinarySerializerValueFormatter<T> GetFormatter<T>()
    {
        IBinarySerializerValueFormatter formatter;
        if (!_formatters.TryGetValue(typeof(T), out formatter))
        {
            // Fails for any type without a formatter, including object when T is object.
            throw new InvalidOperationException("No binary formatter registered for " + typeof(T));
        }
        return (IBinarySerializerValueFormatter<T>)formatter;
    }
}
