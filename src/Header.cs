using System;

/// <summary>
/// The 16-byte head of every socket packet, TCP and UDP alike, in machine byte order:
/// Identity (ushort, Protocol.AF_NETWORKPACKET_IDENTITY), Flags (ushort, bit 0 = body encrypted),
/// PID (int, Protocol.ID), Size (int, the whole packet with this header), Seed (uint, the body
/// cipher's seed).
/// </summary>
public class Header
{
	public const int SIZE = 16;
	public const ushort FLAG_ENCRYPTED = 1;

	public ushort Identity = Protocol.AF_NETWORKPACKET_IDENTITY;
	public ushort Flags;
	public int PID;
	public int Size = SIZE;
	public uint Seed;

	public Header()
	{
	}

	public Header(byte[] buffer, int offset)
	{
		Identity = BitConverter.ToUInt16(buffer, offset);
		Flags = BitConverter.ToUInt16(buffer, offset + 2);
		PID = BitConverter.ToInt32(buffer, offset + 4);
		Size = BitConverter.ToInt32(buffer, offset + 8);
		Seed = BitConverter.ToUInt32(buffer, offset + 12);
	}

	public int GetPacketSize()
	{
		return Size;
	}

	public void WriteTo(byte[] buffer, int offset)
	{
		Buffer.BlockCopy(BitConverter.GetBytes(Identity), 0, buffer, offset, 2);
		Buffer.BlockCopy(BitConverter.GetBytes(Flags), 0, buffer, offset + 2, 2);
		Buffer.BlockCopy(BitConverter.GetBytes(PID), 0, buffer, offset + 4, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(Size), 0, buffer, offset + 8, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(Seed), 0, buffer, offset + 12, 4);
	}
}
