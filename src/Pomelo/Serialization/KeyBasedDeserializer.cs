/*
 * Parses one whole keyed object from the stream in the constructor into a map from key to boxed
 * value, then answers typed reads from that map without touching the stream again. A list is kept
 * as an array of nested maps. ReadArray wraps each nested map in its own deserializer and hands it
 * to a new element's Deserialize, and ReadList reuses ReadArray.
 */
using System.Collections.Generic;
using System.IO;
using Tag = Pomelo.Serialization.KeyBasedSerializer.Tag;

namespace Pomelo.Serialization
{
	/// <summary>
	/// Reads an object written by KeyBasedSerializer, nested ones included, at construction. A key
	/// that was not written gives the default value (null for arrays and lists).
	/// </summary>
	public class KeyBasedDeserializer
	{
		/// <summary>
		/// A key written twice keeps the last value read, because each value is stored by
		/// assignment.
		/// </summary>
		Dictionary<string, object> values;

		public KeyBasedDeserializer(Stream stream) : this(ReadObject(new BinaryReader(stream)))
		{
		}

		KeyBasedDeserializer(Dictionary<string, object> values)
		{
			this.values = values;
		}

		static Dictionary<string, object> ReadObject(BinaryReader reader)
		{
			// Every object, nested ones included, must begin with an Object tag, and its loop runs
			// until an End tag.
			if ((Tag)reader.ReadByte() != Tag.Object)
				throw new InvalidDataException("Object expected");

			var values = new Dictionary<string, object>();
			for (Tag tag = (Tag)reader.ReadByte(); tag != Tag.End; tag = (Tag)reader.ReadByte())
			{
				// Every tag except End is followed by its key, even Null, which carries no value.
				string key = reader.ReadString();
				switch (tag)
				{
					case Tag.Null: values[key] = null; break;
					case Tag.Bool: values[key] = reader.ReadBoolean(); break;
					case Tag.Byte: values[key] = reader.ReadByte(); break;
					case Tag.Int: values[key] = reader.ReadInt32(); break;
					case Tag.Long: values[key] = reader.ReadInt64(); break;
					case Tag.Double: values[key] = reader.ReadDouble(); break;
					case Tag.String: values[key] = reader.ReadString(); break;
					case Tag.List:
						// The element count comes before the elements, and a negative count makes
						// this allocation throw.
						var items = new Dictionary<string, object>[reader.ReadInt32()];
						for (int i = 0; i < items.Length; i++)
							items[i] = ReadObject(reader);
						values[key] = items;
						break;
					default:
						throw new InvalidDataException("Unknown tag " + tag);
				}
			}
			return values;
		}

		T Read<T>(string key, T defaultValue)
		{
			object value;
			// The unboxing cast must match the stored type exactly: an Int read with ReadLong
			// throws InvalidCastException, and a key stored as Null, read as a bool or number,
			// throws NullReferenceException.
			return values.TryGetValue(key, out value) ? (T)value : defaultValue;
		}

		public bool ReadBool(string key, bool defaultValue = false) { return Read(key, defaultValue); }
		public byte ReadByte(string key, byte defaultValue = 0) { return Read(key, defaultValue); }
		public int ReadInt(string key, int defaultValue = 0) { return Read(key, defaultValue); }
		public long ReadLong(string key, long defaultValue = 0) { return Read(key, defaultValue); }
		public double ReadDouble(string key, double defaultValue = 0) { return Read(key, defaultValue); }
		public string ReadString(string key, string defaultValue = null) { return Read(key, defaultValue); }

		public T[] ReadArray<T>(string key) where T : IKeyBasedSerializable, new()
		{
			var items = Read<Dictionary<string, object>[]>(key, null);
			if (items == null)
				return null;

			var result = new T[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				result[i] = new T();
				result[i].Deserialize(new KeyBasedDeserializer(items[i]));
			}
			return result;
		}

		public List<T> ReadList<T>(string key) where T : IKeyBasedSerializable, new()
		{
			var items = ReadArray<T>(key);
			// Null when the key is missing or was written as Null.
			return items == null ? null : new List<T>(items);
		}
	}
}
