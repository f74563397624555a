/*
 * Contract for objects that write and read themselves as keyed values.
 */
namespace Pomelo.Serialization
{
	public interface IKeyBasedSerializable
	{
		void Serialize(KeyBasedSerializer serializer);
		void Deserialize(KeyBasedDeserializer deserializer);
	}
}
