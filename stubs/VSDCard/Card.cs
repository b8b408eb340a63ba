// Stand-in for a VSD LED control card (a device, not rebuilt): a UDP listener that answers the packets of the
// sender SDK stand-in, keeps its power state, clock and program, and prints each command and program node.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace VSDCard
{
    public sealed class Card : IDisposable
    {
        private readonly UdpClient _socket;
        private readonly byte[] _record;
        private readonly string? _channel;

        public Card(int port, int width, int height, string ipAddress = "127.0.0.1", string? channel = null)
        {
            this._socket = new UdpClient(port);
            this._record = [.. IPAddress.Parse(ipAddress).GetAddressBytes(), .. BitConverter.GetBytes(width), .. BitConverter.GetBytes(height)];
            this._channel = channel;
            _ = this.ListenAsync();
        }

        public bool Power { get; private set; }

        public DateTime Clock { get; private set; }

        public IReadOnlyList<string> Nodes { get; private set; } = [];

        public void Dispose() => this._socket.Dispose();

        private async Task ListenAsync()
        {
            while (true)
            {
                UdpReceiveResult packet;
                try
                {
                    packet = await this._socket.ReceiveAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException or SocketException)
                {
                    return;
                }

                var reader = new BinaryReader(new MemoryStream(packet.Buffer));
                var serial = reader.ReadUInt32();
                var command = reader.ReadInt32();
                var channel = reader.ReadString();
                var payload = reader.ReadBytes(packet.Buffer.Length);

                // A packet for another WAN channel is not for this card.
                if (channel.Length > 0 && channel != this._channel)
                {
                    continue;
                }

                Console.WriteLine($"command {command} from {packet.RemoteEndPoint}");
                var data = Array.Empty<byte>();
                switch (command)
                {
                    case 7: // board parameters
                        data = this._record;
                        break;
                    case 9: // power
                        this.Power = payload[0] == 1;
                        break;
                    case 20: // clock
                        this.Clock = new DateTime(BitConverter.ToInt64(payload));
                        Console.WriteLine($"clock set to {this.Clock}");
                        break;
                    case 21: // program
                        this.Nodes = Encoding.UTF8.GetString(payload).Split('\n');
                        Console.WriteLine(string.Join(Environment.NewLine, this.Nodes));
                        break;
                }

                byte[] reply = [.. BitConverter.GetBytes(serial), .. BitConverter.GetBytes(this.Power ? 1 : 0), .. data];
                await this._socket.SendAsync(reply, reply.Length, packet.RemoteEndPoint);
            }
        }
    }
}
