/*
 * Deep-copies a list by round-tripping it through DataContractSerializer in memory. Shared
 * references and cycles survive, the item limit is lifted, and T must be serializable by that
 * serializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

public class Tools
{
	public static List<T> DeepClone<T>(List<T> list)
	{
		List<T> result = null;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			DataContractSerializer serializer = new DataContractSerializer(typeof(List<T>), new DataContractSerializerSettings { MaxItemsInObjectGraph = int.MaxValue, PreserveObjectReferences = true });
			serializer.WriteObject(memoryStream, list);
			memoryStream.Position = 0L;
			result = (List<T>)serializer.ReadObject(memoryStream);
		}
		return result;
	}
}
