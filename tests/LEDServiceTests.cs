/*
 * Drives the VSD driver end to end with xUnit. Each test builds a container with AddVSD, starts
 * the resolved LEDServiceBase on a free local UDP port and talks to a Card, then checks the card's
 * power, clock and recorded program nodes. The node strings fix the exact order in which the
 * driver passes each program call's arguments, so a change to that order shows up here. The last
 * test covers argument checks and a start that fails.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using VelraTro.Common;
using VelraTro.Security.Abstractions;
using VelraTro.Security.Hardware.VSD;
using VelraTro.Security.Model;
using VSDCard;
using Xunit;

namespace VelraTro.Security.Hardware.VSD.Tests
{
    // Each test has its own card on port 6666, the port the broadcast search reaches, and its own container.
    public sealed class LEDServiceTests : IDisposable
    {
        private readonly Card _card = new(6666, 64, 32, "127.0.0.1", "gate");
        private readonly ServiceProvider _provider = new ServiceCollection().AddLogging().AddVSD().BuildServiceProvider();
        private readonly LEDDevice _device = new() { Host = "127.0.0.1", Port = 6666 };
        private readonly Rectangle _region = new(0, 0, 64, 32);

        /// <summary>
        /// Disposing the card closes its socket, which ends its listen loop and frees port 6666 for
        /// the next test.
        /// </summary>
        public void Dispose()
        {
            this._provider.Dispose();
            this._card.Dispose();
        }

        private async Task<LEDServiceBase> StartedAsync()
        {
            int port;
            // Port 0 makes the system pick a free port; the probe is disposed first so StartAsync
            // can bind that same port.
            using (var probe = new UdpClient(0))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint!).Port;
            }

            var service = this._provider.GetRequiredService<LEDServiceBase>();
            await service.StartAsync(port, CancellationToken.None);
            return service;
        }

        [Fact]
        public async Task QueryAsync_AddressedCard_AnswersWithItsSizeElseNull()
        {
            var service = await this.StartedAsync();

            Assert.IsType<LEDService>(service);
            var item = Assert.Single(await service.QueryAsync(this._device));
            Assert.Equal(new LEDDeviceItem { IPAddress = "127.0.0.1", Width = 64, Height = 32 }, item);
            // Nothing listens on 6667, so no reply comes and the query gives null.
            Assert.Null(await service.QueryAsync(new LEDDevice { Host = "127.0.0.1", Port = 6667 }));
        }

        [Fact]
        public async Task QueryAsync_NoDevice_FindsCardsOnTheLocalNetwork()
        {
            // The search goes to GetLocalIP's .255: on loopback it never leaves this machine.
            Assert.StartsWith("127.", ClientHelper.GetLocalIP());
            var service = await this.StartedAsync();

            // Only the one card answers the broadcast, so exactly one record comes back.
            var item = Assert.Single(await service.QueryAsync());
            Assert.Equal(64, item.Width);
        }

        [Fact]
        public async Task GetDeviceInfo_KeepsTheCardsParameters()
        {
            var service = (LEDService)await this.StartedAsync();

            service.GetDeviceInfo(this._device);

            // The private field is read by reflection under its exact name, so renaming it in
            // LEDService breaks this test.
            var size = typeof(LEDService).GetField("_board_param_size", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(service);
            Assert.True((int)size! > 0);
        }

        [Fact]
        public async Task PowerAndClock_ReachTheCard()
        {
            var service = await this.StartedAsync();

            Assert.True(await service.PowerOnAsync(this._device));
            // The card sets Power from the first payload byte, on for 1.
            Assert.True(this._card.Power);
            Assert.True(await service.PowerOffAsync(this._device));
            Assert.False(this._card.Power);

            Assert.True(await service.AdjustTimeAsync(this._device));
            // The card's clock is this machine's time at sending, so it must lie within the last
            // five seconds.
            Assert.InRange(this._card.Clock, DateTime.Now.AddSeconds(-5), DateTime.Now);
        }

        [Fact]
        public async Task Send_EachKindOfContent_ReachesTheCard()
        {
            var service = await this.StartedAsync();

            var text = new LEDTextStyle { Region = this._region, PlayTime = 5, FontSize = 12 };
            Assert.True(await service.SendTextAsync(this._device, "Hello", text));
            // The fields follow DoAddText's argument order: region 0, 0, 64, 32, transparent 0,
            // the text, font name, size 12, then color and style, both 0 from the defaults, and
            // seven effect values, each 0.
            Assert.Contains($"text: 0, 0, 64, 32, 0, Hello, {text.FontFamily.Name}, 12, 0, 0, 0, 0, 0, 0, 0, 0, 0", this._card.Nodes);
            // The chapter carries PlayTime 5 and wait mode 0, which is Normal.
            Assert.Contains("chapter: 5, 0", this._card.Nodes);

            Assert.True(await service.SendDateTimeAsync(this._device, new LEDDateTimeStyle { Region = this._region, DayOffset = 1, Format = "yyyy-MM-dd" }));
            // The tail holds the year, month, day and second offsets and then the format, so
            // DayOffset 1 appears in the third place.
            Assert.EndsWith(", 0, 0, 1, 0, yyyy-MM-dd", this._card.Nodes.Last());

            Assert.True(await service.SendClockAsync(this._device, new LEDClockStyle { Region = this._region, SecondColor = Color.Red }));
            // The clock node ends with the second hand's width and then its color as an unsigned
            // ARGB value.
            Assert.EndsWith($", 0, 0, 0, {(uint)Color.Red.ToArgb()}", this._card.Nodes.Last());

            var counter = new LEDCounterStyle { Region = this._region };
            // The card prints the target date's fields without padding, so 2 January 2027 at
            // 03:04:05 gives 2027-1-2 3:4:5.
            Assert.True(await service.SendCounterAsync(this._device, new DateTime(2027, 1, 2, 3, 4, 5), counter));
            Assert.EndsWith(", 2027-1-2 3:4:5", this._card.Nodes.Last());
            // The overload without a date sends an all-zero time, which is printed as 0-0-0 0:0:0.
            Assert.True(await service.SendCounterAsync(this._device, counter));
            Assert.EndsWith(", 0-0-0 0:0:0", this._card.Nodes.Last());
        }

        [Fact]
        public async Task SendMultiAsync_OneRegionAroundAllItems_LongestPlayTime()
        {
            var service = await this.StartedAsync();
            var items = new[]
            {
                new LEDMultiItem { Style = new LEDTextStyle { Region = new Rectangle(8, 4, 16, 8), PlayTime = 5 }, Content = "Hi" },
                new LEDMultiItem { Style = new LEDCounterStyle { Region = new Rectangle(20, 2, 30, 20), PlayTime = 9 }, Content = new DateTime(2027, 1, 2) },
            };

            Assert.True(await service.SendMultiAsync(this._device, items));

            // Skip(1) passes over the root node. The region is the union of both item rectangles:
            // left min(8, 20) = 8 and top min(4, 2) = 2; right max(24, 50) = 50 gives width 42,
            // and bottom max(12, 22) = 22 gives height 20. The chapter and the leaf take the
            // longer play time, 9, with wait mode 1.
            Assert.Equal(new[] { "chapter: 9, 1", "region: 8, 2, 42, 20, 0", "leaf: 9, 1" }, this._card.Nodes.Skip(1).Take(3));
            // Inside that region each item keeps its own rectangle, and the item nodes follow the
            // item order.
            Assert.StartsWith("text: 8, 4, 16, 8, 0, Hi,", this._card.Nodes[4]);
            // The counter's content, a DateTime at midnight, prints as 0:0:0.
            Assert.EndsWith(", 2027-1-2 0:0:0", this._card.Nodes[5]);
        }

        [Fact]
        public async Task PowerOnAsync_ByChannel_GoesThroughTheWanServer()
        {
            // This process-wide setting points commands for a device that has only a channel at
            // the card itself, which then acts as the WAN server, and it stays set for the rest of
            // the process.
            Environment.SetEnvironmentVariable("VSD_WAN_SERVER", "127.0.0.1:6666");
            var service = await this.StartedAsync();

            // The card drops packets for the channel door, so no reply comes, the command fails
            // and power stays off.
            Assert.False(await service.PowerOnAsync(new LEDDevice { Channel = "door" }));
            Assert.False(this._card.Power);
            Assert.True(await service.PowerOnAsync(new LEDDevice { Channel = "gate" }));
            Assert.True(this._card.Power);
        }

        [Fact]
        public async Task Commands_WithoutDeviceOrService_FailWithoutSending()
        {
            var service = this._provider.GetRequiredService<LEDServiceBase>();

            // A null device is rejected before anything is sent.
            await Assert.ThrowsAsync<ArgumentNullException>(() => service.PowerOnAsync(null!));
            // The service is not started here and the device has no port; Assert.ThrowsAsync
            // expects exactly Exception and fails on a subclass.
            await Assert.ThrowsAsync<Exception>(() => service.PowerOnAsync(new LEDDevice { Host = "127.0.0.1" }));

            // A port in use fails the start; the service is then not started.
            await Assert.ThrowsAsync<Exception>(() => service.StartAsync(6666, CancellationToken.None));
            // A command on a service whose start failed returns false instead of throwing, and
            // nothing reaches the card.
            Assert.False(await service.PowerOnAsync(this._device));
            Assert.False(this._card.Power);
        }
    }
}
