using System.Collections.Generic;

namespace Pomelo.Serialization
{
	/// <summary>
	/// Writes an object as keyed values between Start and Finish: each value is a tag byte, the key
	/// and the value. Elements of arrays and lists are objects of their own. Null strings and lists
	/// are written as Null.
	/// </summary>
	public class KeyBasedSerializer
	{
		internal enum Tag : byte { End, Object, Null, Bool, Byte, Int, Long, Double, String, List }

		Serializer serializer;

		public KeyBasedSerializer(Serializer serializer)
		{
			this.serializer = serializer;
		}

		public void Start() { serializer.AddByte((byte)Tag.Object); }
		public void Finish() { serializer.AddByte((byte)Tag.End); }

		void AddKey(string key, Tag tag)
		{
			serializer.AddByte((byte)tag);
			serializer.AddString(key);
		}

		public void AddBool(string key, bool value) { AddKey(key, Tag.Bool); serializer.AddBool(value); }
		public void AddByte(string key, byte value) { AddKey(key, Tag.Byte); serializer.AddByte(value); }
		public void AddInt(string key, int value) { AddKey(key, Tag.Int); serializer.AddInt(value); }
		public void AddLong(string key, long value) { AddKey(key, Tag.Long); serializer.AddLong(value); }
		public void AddDouble(string key, double value) { AddKey(key, Tag.Double); serializer.AddDouble(value); }

		public void AddString(string key, string value)
		{
			if (value == null)
			{
				AddKey(key, Tag.Null);
				return;
			}
			AddKey(key, Tag.String);
			serializer.AddString(value);
		}

		public void AddArray<T>(string key, T[] values) where T : IKeyBasedSerializable
		{
			AddList(key, values);
		}

		public void AddList<T>(string key, IList<T> values) where T : IKeyBasedSerializable
		{
			if (values == null)
			{
				AddKey(key, Tag.Null);
				return;
			}
			AddKey(key, Tag.List);
			serializer.AddInt(values.Count);
			foreach (T value in values)
			{
				Start();
				value.Serialize(this);
				Finish();
			}
		}
	}
}
