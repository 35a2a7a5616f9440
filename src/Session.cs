/*
 * Wraps one TCP connection and an optional UDP channel behind a polled event queue. Every outcome
 * (connect, timeout, send, receive, close, error) is posted as a Chunk into mChunkQ, and the
 * caller drains it with GetChunk. TcpConnect resolves the host and starts a connect delegate
 * together with a timeout delegate that waits on the connect's wait handle. When the connect
 * succeeds, a blocking reader and a writer start. TcpSend and the background ping both put
 * serialized packets into mWriteQ and signal mWriteWait for the writer, and any reader or writer
 * failure goes through TcpRequestShutdown so both loops end.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;

// TcpConnect(Ip, Port) : to connect a server via TCP/IP.
// Always check TcpConnected until it is true or false.
// TcpSend(Packet) : to send a packet to a server.
// GetChunk() : to get the output of operation.

public class Session
{
    /// <summary>
    /// One event for the caller. On success, data holds a Packet for TcpSent, TcpReceived and
    /// UdpReceived. On close and most errors it holds a text message, and exception is set whenever
    /// something failed.
    /// </summary>
    public class Chunk
    {
        public ChunkType type;
		public object data;
		public Exception exception;
    };

    /// <summary>
    /// Thrown by FillBufferUntil when Receive returns zero bytes, so the reader can tell an orderly
    /// close by the peer apart from socket errors.
    /// </summary>
    sealed class ConnectionClosedException : Exception
    {
        public ConnectionClosedException() : base() { }
    };

	/// <summary>
	/// Keeps the packet next to its bytes, which are serialized once at enqueue time, so the writer
	/// can report the packet in its TcpSent chunk.
	/// </summary>
	class SerializedPacket {
		public Packet packet;
		public byte[] bytes;
	};

    public enum ChunkType
	{
		TcpConnected,
        TcpClosed,
        TcpSent,
        TcpReceived,
        UdpReceived,
		TcpConnectTimeOut
	};

    delegate void AsyncConnect(IPAddress addr, int port);
	delegate void AsyncTimeout(System.Threading.WaitHandle whandle, int timeoutMilliseconds);
    delegate void AsyncProc();

    /// <summary>
    /// Written by the reader, writer, connect, timeout and UDP callbacks and read by the caller, so
    /// every Enqueue and Dequeue is done under lock(mChunkQ).
    /// </summary>
    Queue<Chunk> mChunkQ = new Queue<Chunk>();
	/// <summary>
	/// Its lock also guards mPingPacket and mPingAutoStopTick.
	/// </summary>
	Queue<SerializedPacket> mWriteQ = new Queue<SerializedPacket>();
	/// <summary>
	/// Auto-reset, so each Set wakes the writer once; the writer then drains the whole queue, so
	/// several sends between wakes are all written.
	/// </summary>
	EventWaitHandle mWriteWait = new AutoResetEvent(false);
    /// <summary>
    /// Set by StopBackgroundPing to end the ping loop before its next 5 s wait elapses.
    /// </summary>
    EventWaitHandle mPingWait = new AutoResetEvent(false);

    // Constants
    public const int PING_INTERVAL = 2;
    public const int PING_BACKGROUND_INTERVAL = 5;
    /// <summary>
    /// Seconds after the latest StartBackgroundPing call at which the ping loop stops by itself.
    /// </summary>
    const int PING_AUTOSTOP_TIME = 180;
    /// <summary>
    /// Also the largest packet the reader accepts, because a whole packet must fit in its buffer.
    /// </summary>
    const int READ_BUFFER_SIZE = 8192;

    // TCP/IP Delegates
    AsyncConnect mAsyncConnect;
    AsyncTimeout mAsyncTimeout;
    AsyncProc    mAsyncSend;
    AsyncProc    mAsyncReceive;

    // TCP/IP
    Socket mTcpSocket;
    /// <summary>
    /// Polled by the read, write and ping loops; set by TcpRequestShutdown and cleared only in
    /// TcpConnect.
    /// </summary>
    bool mTcpShutdown;

    // Asyncs
    IAsyncResult mAsyncConnectResult;
    IAsyncResult mAsyncSendResult;
    IAsyncResult mAsyncReceiveResult;


	System.Net.Sockets.UdpClient udpSocket;
	IPEndPoint udpDestination;
	int udpSendFailCount;
	public bool bUDPHeartBeat = false;

    public Session()
    {
        mAsyncConnect = new AsyncConnect(TcpConnectThread);
        mAsyncTimeout = new AsyncTimeout(TcpCheckTimeoutThread);
        mAsyncSend = new AsyncProc(TcpWriteThread);
        mAsyncReceive = new AsyncProc(TcpReadThread);
        mAsyncPing = new AsyncProc(TcpPingThread);
    }
	
    [System.Diagnostics.Conditional("DIAG_TCP")]
    static void dlog(string s)
    {
    }

    [System.Diagnostics.Conditional("DIAG_TCP")]
    static void dlog(string s, byte[] ba, int offset, int length)
    {
    }

    [System.Diagnostics.Conditional("DIAG_TCP")]
    static void dlog(string s, byte[] ba)
    {
    }

    void AddChunk(ChunkType type, object data, Exception exception)
    {
        lock (mChunkQ)
		{
            mChunkQ.Enqueue(new Chunk { type = type, data = data, exception = exception });
		}
    }

    // Add a pseudo chunk in queue -> Chunk appear like actual value
    public void AddPseudoChunk(ChunkType type, object data, Exception exception)
    {
        AddChunk(type, data, exception);
    }

    public Chunk GetChunk()
    {
        // Null means no event is pending, so the caller keeps polling.
        if (mChunkQ.Count == 0)
            return null;

        lock (mChunkQ)
        {
            return mChunkQ.Dequeue();
        }
    }

    public bool TcpConnected
    {
        // Socket.Connected reflects the last completed operation, so this can stay true until a
        // send or receive actually fails.
        get { return mTcpSocket != null && mTcpSocket.Connected; }
    }

    /// <summary>
    /// Runs asynchronously through mAsyncConnect. The reader and writer start only if the socket
    /// ended up connected.
    /// </summary>
    void TcpConnectThread(IPAddress addr, int port)
    {
        Exception ex;
        try 
        {
            // The connect blocks this thread, bounded by the timeout thread, which closes the
            // socket. The read and write threads then block on Receive and Send, bounded by the
            // socket timeouts.
            mTcpSocket.Connect(new IPAddress[] { addr }, port);
            ex = null;
        }
        catch (Exception e)
        {
            mTcpSocket.Close();
            ex = e;
        }
        
        if (mTcpSocket.Connected)
        {
            mTcpSocket.Blocking = true;
            // Drops any leftover signal so the new writer blocks until TcpSend or the pinger sets
            // it.
            mWriteWait.Reset();
            mAsyncSendResult = mAsyncSend.BeginInvoke(EndAsyncProc, mAsyncSend);
            mAsyncReceiveResult = mAsyncReceive.BeginInvoke(EndAsyncProc, mAsyncReceive);
        }

        // Posted on both outcomes, with ex null on success; callers must check the chunk's
        // exception before treating the connection as open.
        AddChunk(ChunkType.TcpConnected, null, ex);
    }

    /// <summary>
    /// The handle becomes signalled when TcpConnectThread returns. If nothing happens within the
    /// limit (5000 ms by default), closing the socket makes the blocked Connect fail.
    /// </summary>
    void TcpCheckTimeoutThread(System.Threading.WaitHandle whandle, int timeoutMilliseconds)
    {
        if (whandle.WaitOne(timeoutMilliseconds) == false)
        {
            mTcpSocket.Close();
            AddChunk(ChunkType.TcpConnectTimeOut, null, null);
        }
    }

    static IPAddress SelectSuitableIPAddress(IPAddress[] addrs)
    {
        IPAddress addr = null;
        if (addr == null)
        {
            for (int i = 0; i < addrs.Length; ++i)
            {
                if (addrs[i].AddressFamily == AddressFamily.InterNetworkV6)
                {
                    addr = addrs[i]; break;
                }
            }
        }
        if (addr == null)
        {
            for (int i = 0; i < addrs.Length; ++i)
            {
                if (addrs[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    addr = addrs[i]; break;
                }
            }
        }

        return addr;
    }

    public void TcpConnect(string ip, int port, int timeoutMilliseconds = 5000)
    {
        // Any previous connection is shut down and its threads given up to a second each before a
        // new socket replaces it.
        TcpCleanupSocket();

        IPAddress addr;
        try
        {
            // Dns.GetHostAddresses also accepts literal addresses. A failed lookup, or a null
            // address making addr.AddressFamily throw, ends here as a failed TcpConnected chunk.
            addr = SelectSuitableIPAddress(Dns.GetHostAddresses(ip));
            mTcpSocket = new Socket(addr.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        }
        catch (Exception e)
        {
            AddChunk(ChunkType.TcpConnected, null, e);
            return;
        }
		// Both values are in milliseconds. A read idle for 20 s fails with TimedOut, which the
		// reader reports as TcpClosed.
		mTcpSocket.SendTimeout = 8000;
		mTcpSocket.ReceiveTimeout = 20000;
        mTcpSocket.NoDelay = true;
        mTcpShutdown = false;
        // Must precede the timeout call, which needs this result's wait handle.
        mAsyncConnectResult = mAsyncConnect.BeginInvoke(addr, port, EndAsyncConnect, mAsyncConnect);
        mAsyncTimeout.BeginInvoke(mAsyncConnectResult.AsyncWaitHandle, timeoutMilliseconds, EndAsyncTimeout, mAsyncTimeout);
    }

    public bool IsValidIP(string ip)
    {
        if (Regex.IsMatch(ip, @"^[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}$"))
        {
            string[] splitValues = ip.Split('.');
            // The pattern is anchored, so only four parts of one to three digits get here, and
            // each part is range-checked.
            if (splitValues.Length == 4)
                if (int.Parse(splitValues[0]) < 256 && int.Parse(splitValues[1]) < 256
                    & int.Parse(splitValues[2]) < 256 & int.Parse(splitValues[3]) < 256)
                    return true;
                else
                    return false;
            else
                return false;
        }
        else
            return false;
    }
    
    /// <summary>
    /// Loops because Receive can return fewer bytes than requested; each read is capped at
    /// sizeToReach - pos. For example, pos 3 and target 10 asks for up to 7 bytes.
    /// </summary>
    static void FillBufferUntil(Socket socket, ref int pos, byte [] buffer, int sizeToReach)
    {
        while (pos < sizeToReach)
        {
            int receiveSize = socket.Receive(buffer, pos, sizeToReach - pos, SocketFlags.None);
            pos += receiveSize;
            if (receiveSize == 0)
                throw new ConnectionClosedException();
        }
    }
        
    void TcpReadThread()
    {
        try
        {
            byte[] buffer = new byte[READ_BUFFER_SIZE];
            int pos = 0;
            while (mTcpShutdown == false)
            {
                // Header first, so its declared size is known before the body is read.
                FillBufferUntil(mTcpSocket, ref pos, buffer, Header.SIZE);

                Header header = new Header(buffer, 0);
                // A wrong identity means the stream is out of step, so it ends up in the general
                // catch and the connection is dropped.
                if (header.Identity != Protocol.AF_NETWORKPACKET_IDENTITY)
                {
					throw new System.IO.IOException("Invalid packet (Identity=" + header.Identity + ")");
				}
                // The declared size includes the header. Anything smaller would leave a negative
                // body length, and anything larger than 8192 cannot fit the buffer.
                if (header.GetPacketSize() < Header.SIZE || header.GetPacketSize() > buffer.Length)
                {
                    throw new System.IO.IOException("Invalid packet (Size=" + header.GetPacketSize() + ")");
                }
                FillBufferUntil(mTcpSocket, ref pos, buffer, header.GetPacketSize());

                Packet packet = Packet.FromBytes(header, buffer, Header.SIZE);
				packet.SetTag(Packet.Tag.TcpRcv);
                packet.Decrypt();

                AddChunk(ChunkType.TcpReceived, packet, null);

                pos -= header.GetPacketSize();
                if(pos>0)
                    Buffer.BlockCopy(buffer, header.GetPacketSize(), buffer, 0, pos);
            }
        }
        catch (ConnectionClosedException)
        {
            AddChunk(ChunkType.TcpClosed, "CONNECTION CLOSED BY PEER", null);
        }
        catch(SocketException exc)
        {
            // Resets and timeouts become TcpClosed; other socket errors arrive as TcpReceived with
            // a string in data, so data is a Packet only when exception is null.
            if (exc.SocketErrorCode == SocketError.ConnectionReset || exc.SocketErrorCode == SocketError.TimedOut)
                AddChunk(ChunkType.TcpClosed, "CONNECTION RESET: " + exc.SocketErrorCode, exc);
            else
                AddChunk(ChunkType.TcpReceived, "READ ERROR: " + exc.SocketErrorCode, exc);
        }
        catch (Exception e)
        {
            AddChunk(ChunkType.TcpReceived, "GENERAL ERROR", e);
        }

		// Every exit of the reader shuts the connection down, so the writer ends too.
		TcpRequestShutdown();
    }

    /// <summary>
    /// Exits when woken after mTcpShutdown is set. A Send that returns fewer bytes than the packet
    /// posts no chunk.
    /// </summary>
    void TcpWriteThread()
    {
        try
        {
            while (mWriteWait.WaitOne() && mTcpShutdown == false)
			{
                while (mWriteQ.Count > 0)
				{
					SerializedPacket s;
					lock (mWriteQ)
					{
						s = mWriteQ.Dequeue();
					}

                    int writeSize = mTcpSocket.Send(s.bytes, SocketFlags.None);
                    if (writeSize == s.bytes.Length)
                        AddChunk(ChunkType.TcpSent, s.packet, null);
				}
			}
        }
        catch (Exception e)
        {
            // Send errors, including the 8 s send timeout, arrive as TcpSent with a string in
            // data.
            AddChunk(ChunkType.TcpSent, "GENERAL ERROR", e);
        }

		TcpRequestShutdown();
    }

    void EndAsyncConnect(IAsyncResult ar)
    {
        (ar.AsyncState as AsyncConnect).EndInvoke(ar);
        // Marks the connect as finished once EndInvoke has observed the delegate's completion.
        mAsyncConnectResult = null;
    }
    
    void EndAsyncTimeout(IAsyncResult ar)
    {
        (ar.AsyncState as AsyncTimeout).EndInvoke(ar);
    }

    void EndAsyncProc(IAsyncResult ar)
    {
        (ar.AsyncState as AsyncProc).EndInvoke(ar);
    }

    /// <summary>
    /// Called from the reader, the writer and TcpCleanupSocket, so repeated calls must be harmless;
    /// Shutdown errors on an already closed socket are ignored. Clearing drops unsent packets, and
    /// Set wakes the writer so it sees the flag and exits.
    /// </summary>
    void TcpRequestShutdown()
    {
        mTcpShutdown = true;
        try { mTcpSocket.Shutdown(SocketShutdown.Both); } catch {}
		lock (mWriteQ)
		{
			mWriteQ.Clear();
		}
        mWriteWait.Set();
    }

    /// <summary>
    /// Waits up to one second per thread, then forgets both results whether or not the threads
    /// finished.
    /// </summary>
    void TcpJoinThreads()
    {
        if (mAsyncReceiveResult != null) mAsyncReceiveResult.AsyncWaitHandle.WaitOne(1000);
        if (mAsyncSendResult != null) mAsyncSendResult.AsyncWaitHandle.WaitOne(1000);

		mAsyncReceiveResult = mAsyncSendResult = null;
    }

    void TcpCleanupSocket()
    {
        if (mTcpSocket == null)
            return;

        TcpRequestShutdown();
        TcpJoinThreads();
		mTcpSocket.Close();
        mTcpSocket = null;
    }

    /// <summary>
    /// Packets sent while disconnected are dropped without any chunk. With skipEncrypt, the
    /// packet's current state is serialized as is.
    /// </summary>
    public void TcpSend(Packet packet, bool skipEncrypt = false)
    {
        if (TcpConnected == false)
            return;

        if (!skipEncrypt)
            packet.Encrypt();

		SerializedPacket s = new SerializedPacket { packet = packet, bytes = packet.ToBytes() };
		lock (mWriteQ)
		{
			mWriteQ.Enqueue(s);
		}
		mWriteWait.Set();
    }

	public void TcpClose() {
		TcpCleanupSocket();
	}

	/// <summary>
	/// Connecting the UdpClient fixes the destination so sends need no address; a failure here
	/// posts no chunk.
	/// </summary>
	public void UdpConnect(string ip, int port)
	{
		try 
		{
			udpSocket = new System.Net.Sockets.UdpClient();

			IPAddress addr = SelectSuitableIPAddress(Dns.GetHostAddresses(ip));

			udpDestination = new System.Net.IPEndPoint(addr, port);
			udpSocket.Connect(udpDestination);
			udpSocket.BeginReceive(new System.AsyncCallback(sessionReadUDP), null);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// A receive callback running after this sees udpSocket null and returns without posting.
	/// </summary>
	public void UdpClose()
	{
		if(bUDPHeartBeat)
			bUDPHeartBeat = false;

		if (udpSocket != null)
		{
			udpSocket.Close();
			udpSocket = null;
			udpDestination = null;
		}

	}
	
	// Udp를 이용한 전송
	public void UdpSend(Packet packet)
	{
		// Fire-and-forget: the outcome only updates udpSendFailCount in UDPSendResult.
		if (udpSocket == null)
		{
			return;
		}
		
		packet.Encrypt();
		
		try
		{
			byte[] buff = packet.ToBytes();

			udpSocket.BeginSend(buff, buff.Length, new System.AsyncCallback(UDPSendResult), packet);
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// Counts consecutive failed sends; one success resets it to zero.
	/// </summary>
	private void UDPSendResult(IAsyncResult ar)
	{
		bool failed = false;
		try
		{
			udpSocket.EndSend(ar);
		}
		catch(Exception)
		{
			udpSendFailCount++;
			failed = true;
		}
		if ( !failed )
		{
			udpSendFailCount = 0;
		}
	}

	/// <summary>
	/// Each datagram is parsed as exactly one packet starting at offset 0. The next BeginReceive is
	/// issued only after a packet is posted, so an exception ends the chain after a UdpReceived
	/// chunk with null data.
	/// </summary>
	private	void sessionReadUDP(System.IAsyncResult ar)
	{
		if(udpSocket == null) {
			return;
		}
		
		try
		{
			System.Net.IPEndPoint ep = null;
            byte[] readBuffer = udpSocket.EndReceive(ar, ref ep);
            if (readBuffer.Length == 0)
                return;

            Header header = new Header(readBuffer, 0);
            Packet packet = Packet.FromBytes(header, readBuffer, Header.SIZE);
            packet.SetTag(Packet.Tag.UdpRcv);
            packet.Decrypt();

            AddChunk(ChunkType.UdpReceived, packet, null);
            udpSocket.BeginReceive(new System.AsyncCallback(sessionReadUDP), null);
		}
		catch(Exception e)
		{
            AddChunk(ChunkType.UdpReceived, null, e);
		}
	}

	private AsyncProc mAsyncPing;
	private IAsyncResult mAsyncPingResult;
	int mPingAutoStopTick;

	SerializedPacket mPingPacket;

	/// <summary>
	/// Serializes the ping once and reuses those bytes. Calling it again while the loop runs
	/// replaces the packet and moves the auto-stop 180 s ahead without starting a second thread.
	/// </summary>
	public void StartBackgroundPing(uint entity)
	{
		Packet packet = Packet.FromProtocol(Protocol.ID.CS_PING, new csPing { Entity = entity }, Packet.Tag.GeneratedLocal);
        packet.Encrypt();

        SerializedPacket s = new SerializedPacket { packet = packet, bytes = packet.ToBytes() };
        lock (mWriteQ)
        {
            mPingPacket = s; // a slightly hacky way to resend ping packet, because packet serialization mangles its state.
            mPingAutoStopTick = Environment.TickCount + PING_AUTOSTOP_TIME * 1000;
        }

		// Clears an unconsumed stop signal so it does not end the new loop at its first wait.
		mPingWait.Reset();
		if(!IsRunningBackgroundPing)
			mAsyncPingResult = mAsyncPing.BeginInvoke(EndAsyncProc, mAsyncPing);
	}

	public void StopBackgroundPing()
	{
		if (IsRunningBackgroundPing)
		{
			mPingWait.Set();
		    mAsyncPingResult.AsyncWaitHandle.WaitOne(1000);
		}

        mAsyncPingResult = null;
    }

	public bool IsRunningBackgroundPing
	{
		get { return mAsyncPingResult != null && !mAsyncPingResult.IsCompleted; }
    }
        
	/// <summary>
	/// The first ping is queued only after one 5 s wait. A loop started at tick T stops once the
	/// tick passes T + 180000, roughly 36 pings later, unless stopped or disconnected first.
	/// </summary>
	void TcpPingThread()
	{
        try
        {
            while (true)
            {
                if (!TcpConnected || mTcpShutdown)
                    break;
                if (mPingAutoStopTick < Environment.TickCount)
                    break;
                if (mPingWait.WaitOne(PING_BACKGROUND_INTERVAL * 1000))	// wait until 5 seconds elapse, or mPingWait is set.
                    break;
				lock (mWriteQ)
				{
					// The same SerializedPacket object is queued each time, so every TcpSent chunk
					// for a ping refers to one packet.
					mWriteQ.Enqueue(mPingPacket);
				}
                mWriteWait.Set();
            }
        }
        catch (Exception)
        {
        }
	}
}
