/*
 * Checks UniRPCPMessage's packet handling. Every argument type written by index comes back intact,
 * and the encryption mask lands at byte 14 of the packet. A packet split across TCP reads is put
 * back together, and one cut short by the peer closing throws UniRPCPacketException. Arguments
 * must be written in index order and read back with the type they were written as.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using U2.Data.Client.Unirpc;
using Xunit;

namespace BackEnd.Tests.U2
{
    public class UniRPCPMessageTests
    {
        [Theory]
        [InlineData((byte)0)]
        [InlineData((byte)1)]
        public void EveryArgumentTypeSurvivesSendAndReceive(byte encryptionMask)
        {
            var sent = new UniRPCPMessage();
            sent.WriteInteger(0, 37);
            sent.WriteDouble(1, 3.75);
            sent.WriteCharArray(2, "LIST VOC".ToCharArray());
            sent.WriteString(3, "A\u00feB");
            sent.WriteArrayInteger(4, new[] { 1, -2, 300000 });
            sent.WriteDoubleArray(5, new[] { -0.5, 1e10 });
            sent.WriteByteArray(6, new byte[] { 0xFF });
            sent.WriteInteger(7, -1);

            var stream = new MemoryStream();
            sent.Send(new BinaryWriter(stream), encryptionMask);
            Assert.Equal(encryptionMask, stream.ToArray()[14]);
            // The stream is rewound so Receive reads the packet just written.
            stream.Position = 0;
            var received = new UniRPCPMessage();
            received.Receive(new BinaryReader(stream));

            Assert.Equal(8, received.ArgumentCount);
            Assert.Equal(37, received.ReadInteger(0));
            Assert.Equal(3.75, received.ReadDouble(1));
            Assert.Equal("LIST VOC", new string(received.ReadCharArray(2)));
            Assert.Equal(new byte[] { 0x41, 0xFE, 0x42 }, received.ReadByteArray(3));
            Assert.Equal(new[] { 1, -2, 300000 }, received.ReadIntegerArray(4));
            Assert.Equal(new[] { -0.5, 1e10 }, received.ReadDoubleArray(5));
            Assert.Equal(new byte[] { 0xFF }, received.ReadByteArray(6));
            Assert.Equal(-1, received.ReadInteger(7));
        }

        [Fact]
        public void APacketArrivingInPiecesIsReadWhole()
        {
            var sent = new UniRPCPMessage();
            sent.WriteInteger(0, 37);
            sent.WriteString(1, "LIST VOC");
            byte[] packet = PacketOf(sent);

            var received = new UniRPCPMessage();
            ReceiveOverTcp(received, server =>
            {
                // The first 20 bytes go out, then the rest after a pause, so Receive must keep
                // reading until the whole packet has arrived.
                server.Write(packet, 0, 20);
                Thread.Sleep(200);
                server.Write(packet, 20, packet.Length - 20);
            });

            Assert.Equal(2, received.ArgumentCount);
            Assert.Equal(37, received.ReadInteger(0));
            Assert.Equal("LIST VOC"u8.ToArray(), received.ReadByteArray(1));
        }

        [Fact]
        public void APacketCutShortByTheServerClosingIsRefused()
        {
            var sent = new UniRPCPMessage();
            sent.WriteString(0, "LIST VOC");
            byte[] packet = PacketOf(sent);

            Assert.Throws<UniRPCPacketException>(() =>
                ReceiveOverTcp(new UniRPCPMessage(), server => server.Write(packet, 0, packet.Length - 4)));
        }

        /// <summary>
        /// Sends with mask 0 into memory to get the packet's bytes, which the TCP tests then write
        /// by hand.
        /// </summary>
        static byte[] PacketOf(UniRPCPMessage message)
        {
            var stream = new MemoryStream();
            message.Send(new BinaryWriter(stream), 0);
            return stream.ToArray();
        }

        /// <summary>
        /// Connects a loopback client to a listener on a port the system picks, then serves bytes
        /// from a second thread while this thread receives, so a blocking Receive waits on the
        /// writer. Shutting the send side after serve gives the client end of stream, and Join and
        /// Stop run even when Receive throws.
        /// </summary>
        static void ReceiveOverTcp(UniRPCPMessage message, System.Action<NetworkStream> serve)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using var client = new TcpClient();
                client.Connect((IPEndPoint)listener.LocalEndpoint);
                using TcpClient server = listener.AcceptTcpClient();
                var serving = new Thread(() =>
                {
                    serve(server.GetStream());
                    server.Client.Shutdown(SocketShutdown.Send);
                });
                serving.Start();
                try
                {
                    message.Receive(client.GetStream());
                }
                finally
                {
                    serving.Join();
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ArgumentsOutOfOrderOrOfAnotherTypeAreRefused()
        {
            var message = new UniRPCPMessage();
            message.WriteInteger(0, 1);
            // Writing index 2 after 0 skips 1 and throws; reading 0 as a double throws because it
            // holds an integer, and index 1 was never written.
            Assert.Throws<UniRPCPacketException>(() => message.WriteInteger(2, 1));
            Assert.Throws<UniRPCPacketException>(() => message.ReadDouble(0));
            Assert.Throws<UniRPCPacketException>(() => message.ReadInteger(1));
        }
    }
}
