/// <summary>
/// Typed formatter. Read gets the value that Create made and returns the value read.
/// </summary>
public interface IBinarySerializerValueFormatter<T> : IBinarySerializerValueFormatter
{
    void Write(T source, IBinarySerializer target);

    T Create();

    T Read(IBinarySerializer source, T target);
}
