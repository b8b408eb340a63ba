// The example: a host registers the VSD module, starts its send service and drives a card.
// dotnet run --project example -- [host port [text]]; with no host, the cards that a broadcast search finds.
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VelraTro.Security.Abstractions;
using VelraTro.Security.Model;

using var provider = new ServiceCollection()
    .AddLogging((builder) => builder.AddConsole().SetMinimumLevel(LogLevel.Debug))
    .AddVSD()
    .BuildServiceProvider();
var service = provider.GetRequiredService<LEDServiceBase>();

await service.StartAsync(6000, CancellationToken.None);

var devices = args.Length >= 2
    ? new[] { new LEDDevice { Host = args[0], Port = int.Parse(args[1]) } }
    : (await service.QueryAsync() ?? []).Select((card) => new LEDDevice { Host = card.IPAddress, Port = 6666 }).ToArray();
foreach (var device in devices)
{
    var card = (await service.QueryAsync(device))?.FirstOrDefault();
    Console.WriteLine($"card {device.Host}:{device.Port}: {card}");
    if (card is null)
    {
        continue;
    }

    Console.WriteLine($"power on: {await service.PowerOnAsync(device)}");
    Console.WriteLine($"set clock: {await service.AdjustTimeAsync(device)}");
    var style = new LEDTextStyle { Region = new Rectangle(0, 0, card.Width, card.Height), PlayTime = 10, FontSize = 12, FontColor = Color.Red };
    Console.WriteLine($"send text: {await service.SendTextAsync(device, args.Length > 2 ? args[2] : "Hello", style)}");
}
