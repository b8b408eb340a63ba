// Stand-in for the card maker's sender SDK (its Windows library can't be had here), written from the calls
// LEDService makes. It builds a program as a list of nodes and sends each command to the card as one UDP packet
// (serial number, command, WAN name, payload); the card answers with the serial number, its status and its data.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using VelraTro.LED.VSD.Model;

namespace VelraTro.LED.VSD
{
    public class CLEDSender
    {
        // This stand-in's own command codes; 7 (board parameters) and 9 (power) are the card's.
        private const int CMD_POWER = 9;
        private const int CMD_ADJUST_TIME = 20;
        private const int CMD_SEND_PROGRAM = 21;

        // A search ends with this result and the records in the counted layout.
        private const int SEARCH_DONE = 10;
        private const int BOARD_PARAM_SIZE = 12;

        private readonly ConcurrentDictionary<int, UdpClient> _services = new();
        private readonly ConcurrentDictionary<ushort, List<string>> _programs = new();
        private readonly ConcurrentDictionary<int, (NotifyParam Param, byte[] Data)> _notifies = new();
        private int _handles;

        public int StartService(int port)
        {
            try
            {
                this._services[port] = new UdpClient(port) { EnableBroadcast = true };
                return 1;
            }
            catch (SocketException)
            {
                return 0;
            }
        }

        public int DoMakeRoot(int rootType, int colorMode, int survive)
        {
            var handle = (ushort)Interlocked.Increment(ref this._handles);
            this._programs[handle] = new List<string>();
            this.Add(handle, "root", rootType, colorMode, survive);
            return handle;
        }

        public void DoAddChapter(ushort handle, uint playTime, ushort waitMode) => this.Add(handle, "chapter", playTime, waitMode);

        public void DoAddRegion(ushort handle, int left, int top, int width, int height, int border) => this.Add(handle, "region", left, top, width, height, border);

        public void DoAddLeaf(ushort handle, uint playTime, ushort waitMode) => this.Add(handle, "leaf", playTime, waitMode);

        public void DoAddText(ushort handle, int left, int top, int width, int height, int transparent, string text,
            string fontName, int fontSize, int fontColor, int fontStyle,
            int inMethod, int inSpeed, int outMethod, int outSpeed, int stopMethod, int stopSpeed, int stopTime)
            => this.Add(handle, "text", left, top, width, height, transparent, text, fontName, fontSize, fontColor, fontStyle,
                inMethod, inSpeed, outMethod, outSpeed, stopMethod, stopSpeed, stopTime);

        public void DoAddDateTime(ushort handle, int left, int top, int width, int height, int transparent,
            string fontName, int fontSize, int fontColor, int fontStyle,
            int yearOffset, int monthOffset, int dayOffset, int secondOffset, string format)
            => this.Add(handle, "datetime", left, top, width, height, transparent, fontName, fontSize, fontColor, fontStyle,
                yearOffset, monthOffset, dayOffset, secondOffset, format);

        public void DoAddClock(ushort handle, int left, int top, int width, int height, int transparent, int border, int offset,
            uint backgroundColor, uint borderColor, int borderWidth, int shape, string fontName, int fontSize, int fontColor, int fontStyle,
            int dotRadius, int quarterDotWidth, uint quarterDotColor, int otherDotWidth, uint otherDotColor,
            int reserved1, int reserved2, int reserved3, int hourWidth, uint hourColor, int minuteWidth, uint minuteColor, int secondWidth, uint secondColor)
            => this.Add(handle, "clock", left, top, width, height, transparent, border, offset, backgroundColor, borderColor, borderWidth, shape,
                fontName, fontSize, fontColor, fontStyle, dotRadius, quarterDotWidth, quarterDotColor, otherDotWidth, otherDotColor,
                reserved1, reserved2, reserved3, hourWidth, hourColor, minuteWidth, minuteColor, secondWidth, secondColor);

        public void DoAddCounter(ushort handle, int left, int top, int width, int height, int transparent, int border,
            string fontName, int fontSize, int fontColor, int fontStyle, int type, int format, ref SystemTime to)
            => this.Add(handle, "counter", left, top, width, height, transparent, border, fontName, fontSize, fontColor, fontStyle,
                type, format, $"{to.year}-{to.month}-{to.day} {to.hour}:{to.minute}:{to.second}");

        public void EncodeTime(ref SystemTime time, DateTime dateTime)
        {
            time.year = (ushort)dateTime.Year;
            time.month = (ushort)dateTime.Month;
            time.dayOfWeek = (ushort)dateTime.DayOfWeek;
            time.day = (ushort)dateTime.Day;
            time.hour = (ushort)dateTime.Hour;
            time.minute = (ushort)dateTime.Minute;
            time.second = (ushort)dateTime.Second;
            time.milliseconds = (ushort)dateTime.Millisecond;
        }

        public int SendToScreen(ref SenderParam param, ushort handle)
        {
            this._programs.TryRemove(handle, out var nodes);
            return this.Send(ref param, CMD_SEND_PROGRAM, Encoding.UTF8.GetBytes(string.Join("\n", nodes!)));
        }

        public int SetPower(ref SenderParam param, int on) => this.Send(ref param, CMD_POWER, new[] { (byte)on });

        // Sends this machine's time.
        public int AdjustTime(ref SenderParam param) => this.Send(ref param, CMD_ADJUST_TIME, BitConverter.GetBytes(DateTime.Now.Ticks));

        public int GetBoardParam(ref SenderParam param) => this.Send(ref param, CDEV.CMD_READ_BOARD_PARAM, Array.Empty<byte>());

        public int GetNotifyParamBufferSize(int handle) => this._notifies[handle].Data.Length;

        public void GetNotifyParam(int handle, ref NotifyParam param, byte[] buffer, int size, object? reserved)
        {
            this._notifies.TryRemove(handle, out var notify);
            param = notify.Param;
            Array.Copy(notify.Data, buffer, Math.Min(size, notify.Data.Length));
        }

        // A board parameter record: IPv4 address, width, height.
        public string DecodeBoardParamIP(byte[] buffer, int offset) => new IPAddress(buffer.AsSpan(offset, 4)).ToString();

        public int DecodeBoardParamWidth(byte[] buffer, int offset) => BitConverter.ToInt32(buffer, offset + 4);

        public int DecodeBoardParamHeight(byte[] buffer, int offset) => BitConverter.ToInt32(buffer, offset + 8);

        private void Add(ushort handle, string kind, params object[] values) => this._programs[handle].Add($"{kind}: {string.Join(", ", values)}");

        // Returns a notify handle whose result is: the reply, a finished search, or why there was none.
        private int Send(ref SenderParam param, int command, byte[] payload)
        {
            var notify = new NotifyParam { command = command, result = CDEV.SENDER_DEVICE_OPEN_FAIL };
            var data = Array.Empty<byte>();
            var target = Target(param.devParam);
            if (target is not null && this._services.TryGetValue(param.devParam.locPort, out var service))
            {
                var packet = new MemoryStream();
                using (var writer = new BinaryWriter(packet))
                {
                    writer.Write(param.serialNo);
                    writer.Write(command);
                    writer.Write(param.devParam.wanName ?? string.Empty);
                    writer.Write(payload);
                }

                var search = param.notifyMode == 3;
                var replies = Exchange(service.Client, target, packet.ToArray(), param, search);
                if (search)
                {
                    // The counted layout: card count, record size, then the records back to back.
                    var found = new MemoryStream();
                    using (var writer = new BinaryWriter(found))
                    {
                        writer.Write(replies.Count);
                        writer.Write(BOARD_PARAM_SIZE);
                        foreach (var reply in replies.Values)
                        {
                            writer.Write(reply, 4, BOARD_PARAM_SIZE);
                        }
                    }

                    notify.result = SEARCH_DONE;
                    data = found.ToArray();
                }
                else if (replies.Count > 0)
                {
                    var reply = replies.Values.First();
                    notify.result = 0;
                    notify.status = BitConverter.ToInt32(reply, 0);
                    data = reply[4..];
                }
                else
                {
                    notify.result = CDEV.SENDER_DEVICE_TIMEOUT;
                }
            }

            notify.size = (uint)data.Length;
            var handle = Interlocked.Increment(ref this._handles);
            this._notifies[handle] = (notify, data);
            return handle;
        }

        // Sends the packet up to txRepeat times and waits txTimeo ms after each for replies with its serial number.
        // A search waits out every try and keeps one reply a card; other commands stop at the first reply.
        private static Dictionary<EndPoint, byte[]> Exchange(Socket socket, EndPoint target, byte[] packet, SenderParam param, bool search)
        {
            var replies = new Dictionary<EndPoint, byte[]>();
            var buffer = new byte[ushort.MaxValue];
            lock (socket)
            {
                for (var i = 0; i < Math.Max(param.devParam.txRepeat, 1) && (search || replies.Count == 0); i++)
                {
                    socket.SendTo(packet, target);
                    var deadline = Environment.TickCount64 + param.devParam.txTimeo;
                    for (long wait; (wait = deadline - Environment.TickCount64) > 0 && (search || replies.Count == 0);)
                    {
                        if (!socket.Poll((int)wait * 1000, SelectMode.SelectRead))
                        {
                            break;
                        }

                        EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                        var size = socket.ReceiveFrom(buffer, ref remote);
                        if (size >= 8 && BitConverter.ToUInt32(buffer, 0) == param.serialNo)
                        {
                            replies[remote] = buffer[4..size];
                        }
                    }
                }
            }

            return replies;
        }

        // The card's host and port, or for a WAN name alone the WAN server that the setting VSD_WAN_SERVER names (host:port).
        private static IPEndPoint? Target(DeviceParam device)
        {
            var server = string.IsNullOrEmpty(device.rmtHost)
                ? Environment.GetEnvironmentVariable("VSD_WAN_SERVER")?.Split(':')
                : new[] { device.rmtHost, device.rmtPort.ToString() };
            return server is { Length: 2 }
                ? new IPEndPoint(Dns.GetHostAddresses(server[0]).First((a) => a.AddressFamily == AddressFamily.InterNetwork), int.Parse(server[1]))
                : null;
        }
    }
}
