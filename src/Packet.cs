using System;

/// <summary>
/// One socket message: a Header and its body. Bodies are the packet structs as
/// CALRERO_Util.StructToBytes lays them out, or IPacketizer.ToPacketData for the structs that
/// SimpleBinaryReader reads. Encrypt scrambles the body in place with a keystream from the
/// header's seed; Decrypt undoes it.
/// </summary>
public class Packet
{
	public enum Tag
	{
		GeneratedLocal,
		TcpSnd,
		TcpRcv,
		UdpSnd,
		UdpRcv,
	}

	public Header header;
	private byte[] body;
	private Tag tag;

	private static int seedCounter = Environment.TickCount;

	public Packet()
	{
	}

	/// <summary>
	/// A UDP packet whose body is the sender's entity, laid out as csUDPLogin.
	/// </summary>
	public Packet(Protocol.ID pid, uint entity)
	{
		body = CALRERO.CALRERO_Util.StructToBytes(new csUDPLogin { Entity = entity });
		header = new Header { PID = (int)pid, Size = Header.SIZE + body.Length };
		tag = Tag.UdpSnd;
	}

	public byte[] RawBytes
	{
		get { return body; }
	}

	public static Packet FromProtocol<T>(Protocol.ID pid, T data, Tag tag = Tag.TcpSnd) where T : struct
	{
		IPacketizer packetizer = data as IPacketizer;
		byte[] bytes = packetizer != null ? packetizer.ToPacketData() : CALRERO.CALRERO_Util.StructToBytes(data);

		Packet packet = new Packet();
		packet.header = new Header { PID = (int)pid, Size = Header.SIZE + bytes.Length };
		packet.body = bytes;
		packet.tag = tag;
		return packet;
	}

	/// <summary>
	/// The body is copied from buffer at offset, up to the size the header gives.
	/// </summary>
	public static Packet FromBytes(Header header, byte[] buffer, int offset)
	{
		int length = Math.Max(0, Math.Min(header.GetPacketSize() - Header.SIZE, buffer.Length - offset));
		Packet packet = new Packet();
		packet.header = header;
		packet.body = new byte[length];
		Buffer.BlockCopy(buffer, offset, packet.body, 0, length);
		return packet;
	}

	public void SetTag(Tag tag)
	{
		this.tag = tag;
	}

	public byte[] ToBytes()
	{
		header.Size = Header.SIZE + body.Length;
		byte[] bytes = new byte[header.Size];
		header.WriteTo(bytes, 0);
		Buffer.BlockCopy(body, 0, bytes, Header.SIZE, body.Length);
		return bytes;
	}

	/// <summary>
	/// Does nothing to a body that is already encrypted.
	/// </summary>
	public void Encrypt()
	{
		if ((header.Flags & Header.FLAG_ENCRYPTED) != 0)
			return;

		header.Seed = (uint)System.Threading.Interlocked.Increment(ref seedCounter) ^ ((uint)header.PID * 2654435761u);
		Scramble(body, header.Seed);
		header.Flags |= Header.FLAG_ENCRYPTED;
	}

	public void Decrypt()
	{
		if ((header.Flags & Header.FLAG_ENCRYPTED) == 0)
			return;

		Scramble(body, header.Seed);
		header.Flags &= unchecked((ushort)~Header.FLAG_ENCRYPTED);
	}

	/// <summary>
	/// XOR with a linear congruential keystream; applying it twice with one seed restores the body.
	/// </summary>
	static void Scramble(byte[] data, uint seed)
	{
		uint state = seed;
		for (int i = 0; i < data.Length; ++i)
		{
			state = state * 1103515245u + 12345u;
			data[i] ^= (byte)(state >> 16);
		}
	}
}
