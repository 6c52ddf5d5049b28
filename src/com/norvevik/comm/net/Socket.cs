/*
 * Provides a TCP client and a TCP server whose network callbacks run on pool threads and report
 * everything as SocketEvent objects in a lock-protected linked list, which a consumer drains with
 * GetSocketEvent. BasePacker frames outgoing messages as a two-byte big-endian length, a two-byte
 * command and the payload. It buffers incoming bytes until whole frames can be cut out as received
 * events. A server routes the events of each accepted client into its own queue and tracks the
 * clients and their count as OnConnected and OnClosed events pass through.
 */
namespace com.norvevik.comm.net
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Collections.Generic;
    using LuaInterface;

    #region SocketEvent
    /// <summary>
    /// One queued notification. type holds a SocketEventType value as an int, cmd and data are
    /// filled for received frames, and Next and Prev link the event into a handler's queue.
    /// </summary>
    public class SocketEvent
    {
        public int type;
        public string msg;//异常消息
        public int cmd;//命令号
        public int sid;//creator id
        public int rid;//receiver id
        public byte[] data;


        public SocketEvent Next;
        public SocketEvent Prev;
        public SocketClient sender;//发送者，主要应用与服务端

        //返回词SocketEvent中data的信息
        public string getString(bool utf8 = false)
        {
            // Returns data as UTF-8 text or, by default, as two lowercase hex digits per byte, so
            // the bytes 0x0A 0xFF give 0aff; null data gives null.
            if (data == null)
            {
                return null;
            }

            if (utf8)
            {
                return System.Text.Encoding.UTF8.GetString(data);
            }
            else
            {
                string str = string.Empty;
                for (int i = 0; i < data.Length; ++i)
                {
                    str += string.Format("{0:x2}", data[i]);
                }
                return str;
            }
        }

        [NoToLuaAttribute]
        public static com.norvevik.comm.net.SocketEvent Create(com.norvevik.comm.net.SocketClient sender,
            SocketEventType type, string msg, byte[] data)
        {
            com.norvevik.comm.net.SocketEvent se = new com.norvevik.comm.net.SocketEvent();
            se.sender = sender;
            se.type = (int)type;
            se.msg = msg;
            se.data = data;
            return se;
        }
    }
    #endregion 

    #region pack

    /// <summary>
    /// Frames outgoing data and rebuilds incoming frames. Its receive side keeps per-stream state,
    /// so one instance must serve a single connection.
    /// </summary>
    public class BasePacker : iPackData, iUnpackData
    {
        public BasePacker()
        {
        }

        #region iPack
        /// <summary>
        /// Body length of the frame being assembled, counting the command and the payload; it is -1
        /// while the length header has not been read.
        /// </summary>
        private short _packLen = -1;//包体长度
        /// <summary>
        /// Writes a big-endian length of len + 2 (the command counts toward it), a big-endian
        /// two-byte command, then len bytes of data. A three-byte payload with command 5 gives
        /// length 0x0005, command 0x0005 and the three bytes, seven bytes in all.
        /// </summary>
        public virtual byte[] PackData(int cmd, int sid, int rid, byte[] data, int len)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BinaryWriter _writer = new BinaryWriter(outStream);
                short msglen = (short)(len + 2);
                _writer.Write(IPAddress.HostToNetworkOrder(msglen));
                _writer.Write(IPAddress.HostToNetworkOrder((short)cmd));
                _writer.Write(data, 0, len);
                _writer.Flush();
                return outStream.ToArray();
            }
        }
        #endregion 

        #region iUnpackData
        /// <summary>
        /// Holds received bytes not yet cut into frames; after each cut it is rewritten so that it
        /// starts with the next frame's header.
        /// </summary>
        private MemoryStream inputStream = new MemoryStream();
        BinaryReader reader;
        BinaryWriter writer;
        /// <summary>
        /// Appends len new bytes, then cuts out every complete frame and returns them as events. It
        /// returns null or an empty array when no frame is complete yet. An incomplete frame stays
        /// buffered, with its length kept in _packLen, until later calls supply the rest.
        /// </summary>
        public virtual SocketEvent[] UnackData(byte[] data, int len)
        {
            inputStream.Seek(0, SeekOrigin.End);
            if (writer == null)
            {
                writer = new BinaryWriter(inputStream);
            }
            writer.Write(data, 0, len);
            writer.Flush();
            inputStream.Seek(0, SeekOrigin.Begin);

            if (_packLen + 2/*包前已写入的2个字节*/ > inputStream.Length)
            {
                return null;
            }

            reader = new BinaryReader(inputStream);
            var list = new List<SocketEvent>();
            do
            {
                if (_packLen == -1)
                {
                    if (inputStream.Length < 2) break;//长度还没读全
                    inputStream.Seek(0, SeekOrigin.Begin);
                    // The length is read only at the start of the buffer, which works because each
                    // cut moves the leftover bytes to offset 0.
                    _packLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                }

                // With _packLen 5, the frame needs 7 buffered bytes; with fewer, the loop stops
                // and waits for more data.
                if (_packLen + 2 > inputStream.Length)
                {
                    break;
                }

                inputStream.Seek(2, SeekOrigin.Begin);
                short cmd = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                // _packLen counts the command's two bytes, so the payload is _packLen - 2 bytes
                // long.
                byte[] _data = reader.ReadBytes(_packLen - 2);
                SocketEvent se = new SocketEvent();
                se.cmd = cmd;
                se.data = new byte[_data.Length];
                Array.Copy(_data, se.data, _data.Length);
                list.Add(se);

                // Resets for the next header and moves any bytes after this frame to the front of
                // the buffer; with nothing left, the buffer is empty and the loop ends.
                _packLen = -1;
                int leftLen = (int)(inputStream.Length - inputStream.Position);
                byte[] left = null;
                if (leftLen > 0)
                {
                    left = reader.ReadBytes(leftLen);
                }
                inputStream.SetLength(0);
                if (left != null)
                {
                    inputStream.Write(left, 0, left.Length);
                }
                else
                {
                    break;
                }
            } while (true);
            return list.ToArray();
        }
        #endregion 
    }
    #endregion 

    /// <summary>
    /// Event queue filled by producers on network threads and drained by a consumer. AddSocketEvent
    /// appends at eventBottom, and GetSocketEvent takes the whole chain from eventTop.
    /// </summary>
    public class BaseSocketEventHandle : iSocketEventSeter, iSocketEventGeter
    {
        protected SocketEvent eventTop;
        protected SocketEvent eventBottom;
        protected object lockObj = new object();


        public BaseSocketEventHandle()
        {
        }

        /// <summary>
        /// Appends under lockObj. A passed event, such as a received frame, is reused with its
        /// sender, type and msg overwritten; otherwise a new event without data is made.
        /// </summary>
        public virtual void AddSocketEvent(SocketClient sc, SocketEventType type, string msg = null, SocketEvent se = null)
        {
            lock (lockObj)
            {
                if (se == null)
                {
                    se = SocketEvent.Create(sc,type,msg,null);
                }
                else
                {
                    se.sender = sc;
                    se.type = (int)type;
                    se.msg = msg;
                }

                if (eventBottom == null)
                {
                    eventBottom = se;
                }
                else
                {
                    eventBottom.Next = se;
                    se.Prev = eventBottom;
                    eventBottom = se;
                }
                // eventTop is set only for the first event after the queue was empty, so it stays
                // the oldest.
                if (eventTop == null)
                {
                    eventTop = se;
                }
            }
        }

        /// <summary>
        /// Detaches the whole queue at once and returns its oldest event, or null if the queue is
        /// empty; the caller walks the chain through Next. Events added afterwards start a new
        /// chain.
        /// </summary>
        public virtual SocketEvent GetSocketEvent()
        {
            SocketEvent se = null;
            lock (lockObj)
            {
                se = eventTop;
                eventBottom = null;
                eventTop = null;
            }
            return se;
        }
    }

    #region TcpSocket
    /// <summary>
    /// TCP connection that frames outgoing messages and reads incoming bytes in a callback loop. It
    /// reports connect, receive, disconnect and close as events to socketEventSeter, which is the
    /// client itself unless set otherwise.
    /// </summary>
    public class SocketClient : BaseSocketEventHandle
    {
        private const int MAX_READ = 8192;
        /// <summary>
        /// Receive buffer reused by every read; its bytes go to the unpacker before the next read
        /// overwrites them.
        /// </summary>
        byte[] buffer = new byte[MAX_READ];

        TcpClient tcp;
        private string host;
        private int port;

        iPackData pack;
        iUnpackData unpack;
        /// <summary>
        /// Guards outStream between Close disposing it and OnSend ending a write.
        /// </summary>
        private object lockWrite = new object();
        private System.IO.Stream outStream;
        private iSocketEventSeter socketEventSeter;

        /// <summary>
        /// Instances are made only through the Create methods.
        /// </summary>
        private SocketClient()
        {
            Init();
        }

        public bool IsConnected { get; private set; }
        /// <summary>
        /// True before any connection and after Close, because Close clears both tcp and
        /// IsConnected.
        /// </summary>
        public bool IsClosed { get { return IsConnected != true && tcp == null; } }

        #region static api
        public static SocketClient Create()
        {
            return new SocketClient();
        }

        /// <summary>
        /// Stores the endpoint for the parameterless Connect; no connection is made yet.
        /// </summary>
        public static SocketClient Create(string host, int port)
        {
            SocketClient sc = new SocketClient();
            sc.host = host;
            sc.port = port;
            return sc;
        }

        /// <summary>
        /// Wraps a connection accepted by a server. The client is marked connected, its events go
        /// to p, and its OnConnected event is queued before reading starts. Returns null if tc is
        /// null or no longer connected.
        /// </summary>
        [NoToLuaAttribute]
        public static SocketClient Create(TcpClient tc, iSocketEventSeter p)
        {
            SocketClient sc = null;
            if (tc != null && tc.Connected)
            {
                sc = new SocketClient();
                sc.tcp = tc;
                sc.SetEventHandler(p);
                sc.IsConnected = true;
                sc.socketEventSeter.AddSocketEvent(sc, SocketEventType.OnConnected);

                sc.outStream = tc.GetStream();
                tc.GetStream().BeginRead(sc.buffer, 0, MAX_READ, sc.OnRead, null);
            }
            return sc;
        }

        #endregion 

        #region private
        /// <summary>
        /// Default setup: one BasePacker serves both directions, and events queue on this client.
        /// </summary>
        private void Init()
        {
            BasePacker packer = new BasePacker();
            this.SetPacker(packer, packer);
            this.SetEventHandler(this);
            IsConnected = false;
        }
        #endregion 

        [NoToLuaAttribute]
        public void SetEventHandler(iSocketEventSeter p)
        {
            // A null handler falls back to this client's own queue.
            socketEventSeter = p != null ? p : this;
        }

        public void SetPacker(iPackData pack, iUnpackData unpack)
        {
            this.pack = pack;
            this.unpack = unpack;
        }


        /// <summary>
        /// Closes any current connection, resolves host and connects asynchronously, with the
        /// result arriving in OnConnected on another thread. The TcpClient's address family follows
        /// the first resolved address, so a host whose first address is IPv6 gets an IPv6 socket.
        /// </summary>
        public void Connect(string host, int port)
        {
            Close();

            IPAddress[] ips = Dns.GetHostAddresses(host);
            bool isIpV6 = false;
            if (ips != null && ips.Length > 0)
            {
                isIpV6 = ips[0].AddressFamily == AddressFamily.InterNetworkV6;
                UnityEngine.Debug.Log("GetHostAddresses is ipv6:" + isIpV6);
            }
 
            if (isIpV6 == false)
            {
                tcp = new TcpClient();
            }
            else
            {
                tcp = new TcpClient(AddressFamily.InterNetworkV6);
            }

            // These one-second limits apply to synchronous send and receive calls.
            tcp.ReceiveTimeout = 1000;
            tcp.SendTimeout = 1000;
            tcp.BeginConnect(ips, port, OnConnected, null);
        }

        public void Connect()
        {
            Connect(host, port);
        }

        /// <summary>
        /// On failure, only the error is logged and Close queues OnClosed; no OnConnected or
        /// OnDisconnected event is queued.
        /// </summary>
        private void OnConnected(IAsyncResult ret)
        {
            try
            {
                tcp.EndConnect(ret);
                IsConnected = true;
                socketEventSeter.AddSocketEvent(this, SocketEventType.OnConnected);

                // outStream is kept for Send and Close, and this first read starts the receive
                // loop.
                outStream = tcp.GetStream();
                tcp.GetStream().BeginRead(buffer, 0, MAX_READ, OnRead, null);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Connect error:" + e.Message);
                Close();
            }
        }

        /// <summary>
        /// Queues OnDisconnected with the reason, then Close queues OnClosed, so a lost connection
        /// yields both events in that order unless Close already ran.
        /// </summary>
        private void OnDisconnected(string msg)
        {
            UnityEngine.Debug.LogError("OnDisconnectd:" + msg);
            IsConnected = false;
            socketEventSeter.AddSocketEvent(this, SocketEventType.OnDisconnected, msg);
            Close();
        }

        /// <summary>
        /// Receive loop: each completed read goes to OnReceive, then a new read starts. A read
        /// returning no bytes means the peer closed; when tcp is null or no longer connected, the
        /// loop ends without an event.
        /// </summary>
        void OnRead(IAsyncResult ret)
        {
            try
            {
                int readLen = 0;
                if (tcp != null && tcp.Connected)
                {
                    lock (tcp.GetStream())
                    {
                        readLen = tcp.GetStream().EndRead(ret);
                    }
                    if (readLen < 1)
                    {
                        OnDisconnected("tcp read length < 1");
                        return;
                    }
                    OnReceive(buffer, readLen);

                    lock (tcp.GetStream())
                    {
                        // Clearing only the bytes just read keeps the buffer zeroed for the next
                        // read; the unpacker has already copied them.
                        System.Array.Clear(buffer, 0, readLen);
                        tcp.GetStream().BeginRead(buffer, 0, MAX_READ, OnRead, null);
                    }
                }
            }
            catch (Exception e)
            {
                OnDisconnected("tcp read exceptioned:" + e.Message);
            }
        }

        /// <summary>
        /// Each decoded frame is queued as an OnReceived event; unpacking errors are logged, and
        /// the connection stays open.
        /// </summary>
        private void OnReceive(byte[] data, int len)
        {
            try
            {
                var events = unpack.UnackData(data, len);
                if (events != null)
                {
                    foreach (var evt in events)
                    {
                        socketEventSeter.AddSocketEvent(this, SocketEventType.OnReceived, null, evt);
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("tpc unpack data error:" + e.Message);
            }
        }

        public void Close()
        {
            // The read thread closes too when the peer goes, so only one caller takes tcp.
            TcpClient closing = System.Threading.Interlocked.Exchange(ref tcp, null);
            if (closing != null)
            {
                // A connected socket has its stream disposed under lockWrite, so OnSend cannot end
                // a write at the same moment.
                if (closing.Connected)
                {
                    UnityEngine.Debug.Log("close socket ... ...");
                    lock (lockWrite)
                    {
                        outStream.Dispose();
                        closing.Close();
                    }
                }
                else
                {
                    closing.Close();
                }
                // The exchange above lets this run once per connection, so OnClosed is queued
                // once.
                IsConnected = false;
                OnClosed();
            }
        }

        private void OnClosed()
        {
            socketEventSeter.AddSocketEvent(this, SocketEventType.OnClosed);
		}

        /// <summary>
        /// Starts an asynchronous write of bytes that are already framed; when the client is not
        /// connected or data is null, nothing is sent and nothing is reported.
        /// </summary>
        public void Send(byte[] data)
        {
            if (tcp != null && tcp.Connected && data != null)
            {
                outStream.BeginWrite(data, 0, data.Length, OnSend, null);
            }
        }

        /// <summary>
        /// Packs a string as one frame. By default data is hex text with two digits per byte, so
        /// 0aff sends 0x0A 0xFF and an odd final digit is dropped; with utf8 set, it is encoded as
        /// UTF-8. Null or empty data sends nothing.
        /// </summary>
        public void Send(int cmd, int sid, int rid, string data, bool utf8 = false)
        {
            if (string.IsNullOrEmpty(data) == false)
            {
                byte[] bytes = null;
                if (utf8)
                {
                    bytes = System.Text.Encoding.UTF8.GetBytes(data);
                }
                else
                {
                    bytes = new byte[data.Length / 2];
                    for (int i = 0; i < bytes.Length; ++i)
                    {
                        bytes[i] = byte.Parse(data.Substring(i * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                }
                bytes = pack.PackData(cmd, sid, rid, bytes, bytes.Length);
                this.Send(bytes);
            }
        }

        /// <summary>
        /// A failed write is handled as a lost connection.
        /// </summary>
        private void OnSend(IAsyncResult ret)
        {
            try
            {
                lock (lockWrite)
                {
                    outStream.EndWrite(ret);
                }
            }
            catch (Exception e)
            {
                OnDisconnected("tcp send exceptioned:" + e.Message);
            }
        }

    }
    #endregion  TcpSocket

    #region SocketServer
    /// <summary>
    /// Listens for TCP clients and collects the events of every accepted connection in its own
    /// queue.
    /// </summary>
    public class SocketServer: BaseSocketEventHandle
    {

        TcpListener server;
        private List<SocketClient> mClients = new List<SocketClient>();

        public SocketServer()
        { 
        }

        public int ConnectedCount{ get; private set;}

        /// <summary>
        /// Stops any earlier listener first, then listens on the first address resolved for host,
        /// queues OnServerStarted and begins accepting. ConnectedCount restarts at zero.
        /// </summary>
        public void Listener(string host, int port)
        {
            if (server != null)
            {
                UnityEngine.Debug.LogWarning("SocketService is listenered !!!");
                try
                {
                    server.Stop();
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError("SocketService Stop:" + e.Message);
                }
            }

            ConnectedCount = 0;
            server = null;
            server = new TcpListener(Dns.GetHostAddresses(host)[0], port);
            server.Start();
            // base.AddSocketEvent queues the event directly, skipping the client bookkeeping in
            // the override.
            base.AddSocketEvent(null, SocketEventType.OnServerStarted);
            server.BeginAcceptTcpClient(OnAccepted, null);
        }


        /// <summary>
        /// Each accepted connection becomes a SocketClient that reports to this server, then the
        /// next accept starts. Any exception queues OnListenError and closes the server.
        /// </summary>
        private void OnAccepted(IAsyncResult ret)
        {
            try
            {
                TcpClient tc = server.EndAcceptTcpClient(ret);
                SocketClient.Create(tc,this);
                server.BeginAcceptTcpClient(OnAccepted, null);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("SocketService:" + e.Message);
                OnListenError();
            }
        }

        private void OnListenError()
        {
            base.AddSocketEvent(null, SocketEventType.OnListenError);
            Close();
        }

        /// <summary>
        /// Stops listening, then closes every tracked client and queues OnServerClosed; it does
        /// nothing if the server is not listening.
        /// </summary>
        public void Close()
        {
            if (server != null)
            {
                try
                {
                    server.Stop();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SocketService Stop2:" + e.Message);
                }
                server = null;
                OnClosed();
            }
        }

        /// <summary>
        /// Each client's Close reports OnClosed back through AddSocketEvent, which takes lockObj
        /// again on this thread; a C# lock allows that re-entry.
        /// </summary>
        private void OnClosed()
        {
            lock (lockObj)
            {
                try
                {
                    // Each client's Close takes it off the list, so a copy is walked.
                    foreach (SocketClient sc in mClients.ToArray())
                    {
                        sc.Close();
                    }
                    mClients.Clear();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning(e.Message);
                }
            }
            base.AddSocketEvent(null, SocketEventType.OnServerClosed);
        }
         
        [NoToLuaAttribute]
        public override void AddSocketEvent(SocketClient sc, SocketEventType type, string msg=null, SocketEvent se=null)
        {
            // Clients connect and close on different pool threads, so the list and count change
            // under the queue's lock.
            lock (lockObj)
            {
                // OnConnected adds the client and raises the count, and OnClosed removes it and
                // lowers the count, so two connects and one close leave ConnectedCount at 1. Other
                // types pass straight to the queue.
                if (type == SocketEventType.OnConnected)
                {
                    ++ConnectedCount;
                    try
                    {
                        mClients.Add(sc);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning(e.Message);
                    }
                }else if (type == SocketEventType.OnClosed)
                {
                    --ConnectedCount;
                    try
                    {
                        mClients.Remove(sc);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning(e.Message);
                    }
                }
            }

            // Every event, counted or not, still reaches the queue for the consumer.
            base.AddSocketEvent(sc, type, msg, se);
        }
    }
    #endregion 
}
