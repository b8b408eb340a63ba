// Starts the stand-in for a VSD LED control card: [port (6666)] [width (64)] [height (32)] [reported IP (127.0.0.1)] [WAN channel]
using System;
using System.Threading;
using VSDCard;

string? Arg(int i) => args.Length > i ? args[i] : null;

using var card = new Card(int.Parse(Arg(0) ?? "6666"), int.Parse(Arg(1) ?? "64"), int.Parse(Arg(2) ?? "32"), Arg(3) ?? "127.0.0.1", Arg(4));
Console.WriteLine($"VSD card stand-in on UDP port {Arg(0) ?? "6666"}; Ctrl+C stops it.");
Thread.Sleep(Timeout.Infinite);
