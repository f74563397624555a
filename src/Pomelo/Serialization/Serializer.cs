using System.IO;

namespace Pomelo.Serialization
{
	/// <summary>
	/// Writes plain binary values one after the other. A byte buffer does not grow: writing past
	/// its end throws.
	/// </summary>
	public class Serializer
	{
		BinaryWriter writer;

		public Serializer(byte[] buffer) : this(new MemoryStream(buffer))
		{
		}

		public Serializer(Stream stream)
		{
			writer = new BinaryWriter(stream);
		}

		public void AddBool(bool value) { writer.Write(value); }
		public void AddByte(byte value) { writer.Write(value); }
		public void AddInt(int value) { writer.Write(value); }
		public void AddLong(long value) { writer.Write(value); }
		public void AddDouble(double value) { writer.Write(value); }
		public void AddString(string value) { writer.Write(value); }
	}
}
