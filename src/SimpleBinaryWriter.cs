/*
 * Append-only byte buffer for building binary messages. Every write calls GrowBuffer first, which
 * enlarges the backing array by half until the pending bytes fit, then copies the value's bytes at
 * count and advances it. Values are laid out in machine byte order, so SimpleBinaryReader reads
 * them back the same way.
 */
using System;
using System.Text;

public class SimpleBinaryWriter
{
	public SimpleBinaryWriter(): this(32)
	{
	}

	public SimpleBinaryWriter(int capacity)
	{
		this.data = new byte[capacity];
	}

	/// <summary>
	/// Shrinks the backing array to exactly the written bytes, so GetBuffer then returns only data.
	/// </summary>
	public SimpleBinaryWriter TrimExcess()
	{
		this.SetBlockSize(this.count);
		return this;
	}

	/// <summary>
	/// Returns the whole backing array, including unused capacity past the written count, unless
	/// TrimExcess ran first.
	/// </summary>
	public byte[] GetBuffer()
	{
		return this.data;
	}

	private void SetBlockSize(int newSize)
	{
		if (this.data.Length != newSize)
		{
			byte[] dst = new byte[newSize];
			Buffer.BlockCopy(this.data, 0, dst, 0, Math.Min(this.count, newSize));
			this.data = dst;
		}
	}

	private void GrowBuffer(int neededSize)
	{
		int requiredSize = this.count + neededSize;
		if (this.data.Length < requiredSize)
		{
			int newSize = this.data.Length;
			while (newSize < requiredSize)
			{
				// Growth is by half, at least 1; e.g. capacity 32 needing 40 bytes becomes 48, and
				// capacity 0 steps through 1, 2, 3, 4, 6.
				newSize += Math.Max(newSize / 2, 1);
			}
			this.SetBlockSize(newSize);
		}
	}

	#region Write Methods

	public void WriteBytes(byte[] bytes)
	{
		this.GrowBuffer(bytes.Length);
		Buffer.BlockCopy(bytes, 0, this.data, this.count, bytes.Length);
		this.count += bytes.Length;
	}

	private void WriteArray(Array arr)
	{
		// Copies the array's raw memory, matching the per-element BitConverter layout of the
		// single-value writes.
		int byteLength = Buffer.ByteLength(arr);
		this.GrowBuffer(byteLength);
		Buffer.BlockCopy(arr, 0, this.data, this.count, byteLength);
		this.count += byteLength;
	}

	public void WriteByte(byte b)
	{
		this.GrowBuffer(1);
		this.data[this.count++] = b;
	}

	public void WriteSByte(sbyte b)
	{
		this.GrowBuffer(1);
		this.data[this.count++] = (byte)b;
	}

	public void WriteInt16(short s)
	{
		this.WriteBytes(BitConverter.GetBytes(s));
	}

	public void WriteInt16(short[] s)
	{
		this.WriteArray(s);
	}

	public void WriteUInt16(ushort u)
	{
		this.WriteBytes(BitConverter.GetBytes(u));
	}

	public void WriteUInt16(ushort[] u)
	{
		this.WriteArray(u);
	}

	public void WriteInt32(int n)
	{
		this.WriteBytes(BitConverter.GetBytes(n));
	}

	public void WriteInt32(int[] n)
	{
		this.WriteArray(n);
	}

	public void WriteUInt32(uint u)
	{
		this.WriteBytes(BitConverter.GetBytes(u));
	}

	public void WriteUInt32(uint[] u)
	{
		this.WriteArray(u);
	}

	public void WriteInt64(long ll)
	{
		this.WriteBytes(BitConverter.GetBytes(ll));
	}

	public void WriteInt64(long[] ll)
	{
		this.WriteArray(ll);
	}

	public void WriteUInt64(ulong u)
	{
		this.WriteBytes(BitConverter.GetBytes(u));
	}

	public void WriteUInt64(ulong[] u)
	{
		this.WriteArray(u);
	}

	public void WriteSingle(float f)
	{
		this.WriteBytes(BitConverter.GetBytes(f));
	}
	public void WriteSingle(float[] f)
	{
		this.WriteArray(f);
	}

	public void WriteDouble(double g)
	{
		this.WriteBytes(BitConverter.GetBytes(g));
	}

	public void WriteDouble(double[] g)
	{
		this.WriteArray(g);
	}

	public void WriteString(string s, int bytesSize, Encoding encoding)
	{
		byte[] bytes = encoding.GetBytes(s);
		// At most bytesSize-1 bytes are copied, and the rest of the field stays zero because bytes
		// past count are never written; e.g. ABC in an 8-byte UTF-8 field writes 3 bytes and 5
		// zeros.
		int copyLength = Math.Min(bytes.Length, bytesSize - 1);
		this.GrowBuffer(bytesSize);
		Buffer.BlockCopy(bytes, 0, this.data, this.count, copyLength);
		this.count += bytesSize;
	}

	public void WriteStringAnsi(string s, int bytesSize)
	{
		this.WriteString(s, bytesSize, Encoding.Default);
	}

	public void WriteStringUnicode(string s, int bytesSize)
	{
		this.WriteString(s, bytesSize, Encoding.Unicode);
	}

	public void WriteStringUTF8(string s, int bytesSize)
	{
		this.WriteString(s, bytesSize, Encoding.UTF8);
	}

	public void Write_IDTYPE(long id)
	{
		this.WriteInt64(id);
	}

	public void Write_IDTYPE(long[] ids)
	{
		this.WriteInt64(ids);
	}

	#endregion

	private byte[] data;
	private int count;
}
