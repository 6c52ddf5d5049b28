using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.norvevik.comm.net;
using Xunit;

namespace Norvevik.Tests
{
    public class SocketTests
    {
        // Polls a queue once a frame as the game does, walking the batch it hands back.
        static void Drain(iSocketEventGeter queue, List<SocketEvent> into)
        {
            for (SocketEvent se = queue.GetSocketEvent(); se != null; se = se.Next) into.Add(se);
        }

        static void WaitFor(iSocketEventGeter queue, List<SocketEvent> into, SocketEventType type, int count = 1)
        {
            TestEnv.RunUntil(() => { Drain(queue, into); return into.Count(e => e.type == (int)type) >= count; }, 4000);
        }

        static SocketClient Connect(SocketServer server, List<SocketEvent> serverEvents, List<SocketEvent> clientEvents, string host = "127.0.0.1")
        {
            TestEnv.Reset();
            int port = TestEnv.FreePort();
            server.Listener("127.0.0.1", port);
            SocketClient client = SocketClient.Create(host, port);
            client.Connect();
            WaitFor(client, clientEvents, SocketEventType.OnConnected);
            WaitFor(server, serverEvents, SocketEventType.OnConnected);
            Assert.Equal((int)SocketEventType.OnServerStarted, serverEvents[0].type);
            Assert.True(client.IsConnected);
            return client;
        }

        [Fact]
        public void ClientAndServerExchangeUtf8AndHexBothWays()
        {
            var server = new SocketServer();
            var serverEvents = new List<SocketEvent>();
            var clientEvents = new List<SocketEvent>();
            SocketClient client = Connect(server, serverEvents, clientEvents, "localhost"); // by host name, resolved as a device does
            try
            {
                client.Send(7, 1, 2, "héllo 你好", true);
                client.Send(8, 1, 2, "00FF10");
                WaitFor(server, serverEvents, SocketEventType.OnReceived, 2);
                var got = serverEvents.Where(e => e.type == (int)SocketEventType.OnReceived).ToList();
                Assert.Equal(new[] { 7, 8 }, got.Select(e => e.cmd));
                Assert.Equal("héllo 你好", got[0].getString(true));
                Assert.Equal("00ff10", got[1].getString());

                SocketClient peer = got[0].sender; // the server side of this connection
                Assert.Same(peer, serverEvents.First(e => e.type == (int)SocketEventType.OnConnected).sender);
                peer.Send(9, 0, 0, "回复", true);
                peer.Send(10, 0, 0, "abcdef");
                WaitFor(client, clientEvents, SocketEventType.OnReceived, 2);
                got = clientEvents.Where(e => e.type == (int)SocketEventType.OnReceived).ToList();
                Assert.Equal(new[] { 9, 10 }, got.Select(e => e.cmd));
                Assert.Equal("回复", got[0].getString(true));
                Assert.Equal(new byte[] { 0xab, 0xcd, 0xef }, got[1].data);
            }
            finally { client.Close(); server.Close(); }
        }

        [Fact]
        public void ServerCountsAndReportsClientClosing()
        {
            var server = new SocketServer();
            var serverEvents = new List<SocketEvent>();
            var clientEvents = new List<SocketEvent>();
            SocketClient client = Connect(server, serverEvents, clientEvents);
            Assert.Equal(1, server.ConnectedCount);
            SocketClient peer = serverEvents.Last().sender;

            client.Close();
            Assert.True(client.IsClosed);
            WaitFor(client, clientEvents, SocketEventType.OnClosed);
            WaitFor(server, serverEvents, SocketEventType.OnClosed);
            var closing = serverEvents.Skip(2).ToList();
            Assert.Equal(new[] { (int)SocketEventType.OnDisconnected, (int)SocketEventType.OnClosed }, closing.Select(e => e.type));
            Assert.All(closing, e => Assert.Same(peer, e.sender));
            Assert.Equal(0, server.ConnectedCount);
            Assert.True(peer.IsClosed);

            server.Close();
            WaitFor(server, serverEvents, SocketEventType.OnServerClosed);
        }

        [Fact]
        public void PackerJoinsSplitReadsAndSplitsBatchedOnes()
        {
            var packer = new BasePacker();
            byte[] a = packer.PackData(1, 0, 0, Encoding.ASCII.GetBytes("ab"), 2);
            byte[] b = packer.PackData(0x0102, 0, 0, Encoding.ASCII.GetBytes("xyz"), 3);
            byte[] c = packer.PackData(3, 0, 0, new byte[] { 9 }, 1);
            Assert.Equal(new byte[] { 0, 4, 0, 1, (byte)'a', (byte)'b' }, a); // length (cmd + data), cmd, data: big-endian

            var unpacker = new BasePacker();
            // one packet over three reads, split inside the length and inside the data
            Assert.Empty(unpacker.UnackData(a, 1) ?? new SocketEvent[0]);
            Assert.Empty(unpacker.UnackData(a.Skip(1).ToArray(), 3) ?? new SocketEvent[0]);
            SocketEvent[] got = unpacker.UnackData(a.Skip(4).ToArray(), 2);
            Assert.Equal(1, Assert.Single(got).cmd);
            Assert.Equal("ab", got[0].getString(true));

            // two packets and the first byte of a third in one read, the rest in the next
            byte[] batch = b.Concat(a).Concat(c.Take(1)).ToArray();
            got = unpacker.UnackData(batch, batch.Length);
            Assert.Equal(new[] { 0x0102, 1 }, got.Select(e => e.cmd));
            Assert.Equal(new[] { "xyz", "ab" }, got.Select(e => e.getString(true)));
            got = unpacker.UnackData(c.Skip(1).ToArray(), c.Length - 1);
            Assert.Equal(3, Assert.Single(got).cmd);
            Assert.Equal("09", got[0].getString());
        }
    }
}
