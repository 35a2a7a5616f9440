/*
 * Sequential reader over a byte array with a forward-only cursor and an end limit. Fixed-size
 * reads decode through BitConverter in the machine's byte order and advance the cursor by the
 * type's size, and array overloads repeat the single read count times. Strings are read as
 * fixed-width fields cut at the first NUL. It pairs with SimpleBinaryWriter, which lays values out
 * the same way.
 */
using System;
using System.Text;

public class SimpleBinaryReader
{
	public SimpleBinaryReader(byte[] data): this(data, 0, data.Length)
	{
	}

	public SimpleBinaryReader(byte[] data, int index, int count)
	{
		this.data = data;
		this.index = index;
		// The end limit is clamped to the array; e.g. a 10-byte array with index 4 and count 10
		// gives pastEnd 10.
		this.pastEnd = ((index + count <= data.Length) ? (index + count) : data.Length);
	}

	/// <summary>
	/// An absolute offset in the array, so a reader started at index 4 reports 4 before any read.
	/// </summary>
	public long Position
	{
		get
		{
			return index;
		}
	}

	public byte[] GetBuffer()
	{
		return this.data;
	}

	public int RestSize
	{
		get
		{
			// Never negative, even if the cursor has passed the limit.
			return Math.Max(0, this.pastEnd - this.index);
		}
	}

	#region Read Methods

	public byte[] ReadBytes(int count)
	{
		// Returns fewer bytes at the limit; e.g. index 8, pastEnd 10 and count 5 yield 2 bytes,
		// leaving the cursor at 10.
		int num = (this.index + count <= this.pastEnd) ? count : (this.pastEnd - this.index);
		byte[] array = new byte[num];
		if (num > 0)
		{
			Buffer.BlockCopy(this.data, this.index, array, 0, num);
			this.index += num;
		}
		return array;
	}

	public byte ReadByte()
	{
		return this.data[this.index++];
	}

	public sbyte ReadSByte()
	{
		return (sbyte)this.data[this.index++];
	}

	public short ReadInt16()
	{
		short result = BitConverter.ToInt16(this.data, this.index);
		this.index += 2;
		return result;
	}

	public short[] ReadInt16(int count)
	{
		short[] array = new short[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadInt16();
		}
		return array;
	}

	public ushort ReadUInt16()
	{
		ushort result = BitConverter.ToUInt16(this.data, this.index);
		this.index += 2;
		return result;
	}

	public ushort[] ReadUInt16(int count)
	{
		ushort[] array = new ushort[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadUInt16();
		}
		return array;
	}

	public int ReadInt32()
	{
		int result = BitConverter.ToInt32(this.data, this.index);
		this.index += 4;
		return result;
	}

	public int[] ReadInt32(int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadInt32();
		}
		return array;
	}

	public uint ReadUInt32()
	{
		uint result = BitConverter.ToUInt32(this.data, this.index);
		this.index += 4;
		return result;
	}

	public uint[] ReadUInt32(int count)
	{
		uint[] array = new uint[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadUInt32();
		}
		return array;
	}

	public long ReadInt64()
	{
		long result = BitConverter.ToInt64(this.data, this.index);
		this.index += 8;
		return result;
	}

	public long[] ReadInt64(int count)
	{
		long[] array = new long[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadInt64();
		}
		return array;
	}

	public ulong ReadUInt64()
	{
		ulong result = BitConverter.ToUInt64(this.data, this.index);
		this.index += 8;
		return result;
	}

	public ulong[] ReadUInt64(int count)
	{
		ulong[] array = new ulong[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadUInt64();
		}
		return array;
	}

	public float ReadSingle()
	{
		float result = BitConverter.ToSingle(this.data, this.index);
		this.index += 4;
		return result;
	}
	public float[] ReadSingle(int count)
	{
		float[] array = new float[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadSingle();
		}
		return array;
	}

	public double ReadDouble()
	{
		double result = BitConverter.ToDouble(this.data, this.index);
		this.index += 8;
		return result;
	}

	public double[] ReadDouble(int count)
	{
		double[] array = new double[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadDouble();
		}
		return array;
	}

	public string ReadString(int bytesSize, Encoding encoding)
	{
		// Always consumes the full field width, then drops everything from the first NUL; e.g. an
		// 8-byte field holding AB and zeros returns AB with the cursor 8 bytes on.
		string @string = encoding.GetString(this.data, this.index, bytesSize);
		this.index += bytesSize;
		int num = @string.IndexOf('\0');
		return (num >= 0) ? @string.Substring(0, num) : @string;
	}

	public string ReadStringAnsi(int bytesSize)
	{
		// Encoding.Default depends on the runtime's system code page.
		return this.ReadString(bytesSize, Encoding.Default);
	}

	public string ReadStringUnicode(int bytesSize)
	{
		return this.ReadString(bytesSize, Encoding.Unicode);
	}

	public string ReadStringUTF8(int bytesSize)
	{
		return this.ReadString(bytesSize, Encoding.UTF8);
	}

	/// <summary>
	/// IDs are 64-bit signed values, read like ReadInt64.
	/// </summary>
	public long Read_IDTYPE()
	{
		return this.ReadInt64();
	}

	public long[] Read_IDTYPE(int count)
	{
		return this.ReadInt64(count);
	}

	#endregion

	/// <summary>
	/// index is the next byte to read; pastEnd is one past the last readable byte.
	/// </summary>
	private byte[] data;
	private int index;
	private int pastEnd;
}
