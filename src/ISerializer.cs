/// <summary>
/// Converts reference-type objects to and from strings, deep-copies them and exposes an Ext string.
/// </summary>
public interface ISerializer<T> where T : class
{
    T DeserializeFromString(string objectData);

    string SerializeToString(T objectToSerialize);
    T DeepCopy(T objectToCopy);

    string Ext { get; }
}
