/*
 * ISerializer built on Json.NET. Objects round-trip through indented JSON text, and DeepCopy
 * serializes and then deserializes to build a separate object graph. Ext reports .json.
 */
using Newtonsoft.Json;

public class JsonSerializer<T> : ISerializer<T> where T : class
{
	public T DeserializeFromString(string objectData)
	{
		return JsonConvert.DeserializeObject<T>(objectData);
	}

	public string SerializeToString(T objectToSerialize)
	{
		return JsonConvert.SerializeObject(objectToSerialize, Formatting.Indented);
	}

    public string Ext {get {return ".json";}}

    public T DeepCopy(T objectToCopy)
	{
        return DeserializeFromString(SerializeToString(objectToCopy));
	}
}
