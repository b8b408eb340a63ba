/*
 * Drives LED controller cards through the CLEDSender SDK wrapper. Each public operation builds a
 * SenderParam addressed either to a LAN host and port or to a WAN channel, calls one SDK command,
 * then reads that command's notify record back through the handle the call returns. Display
 * methods build a program tree on an SDK handle (root, chapter, region, leaf, then one or more
 * text, date-time, clock or counter elements) before SendToScreen. Parse turns the notify result
 * into a bool and logs it, while Query decodes board parameters into LEDDeviceItem values, either
 * for one card or for a broadcast search. StartAsync must run first, because it records the local
 * port that every later SenderParam carries, and all requests share one serial counter.
 */
namespace VelraTro.Security.Hardware.VSD;

using VelraTro.LED.VSD;
using VelraTro.LED.VSD.Model;
using VelraTro.Security.Abstractions;
using VelraTro.Security.Hardware.Abstractions;
using VelraTro.Security.Model;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// LED service registered for producer "VSD" and version "2010". Every command except StartAsync is
/// a synchronous SDK call wrapped in an already completed task.
/// </summary>
[HardwareProducer("VSD")]
[HardwareVersion("2010")]
public class LEDService : LEDServiceBase
{
    private readonly CLEDSender _sender;
    private readonly ILogger _logger;

    /// <summary>
    /// Serial number stamped into each SenderParam and incremented once per GetSenderParam call, so
    /// two requests built in a row get n and n+1. It starts at 0 for each service instance.
    /// </summary>
    private uint _serial_num;
    /// <summary>
    /// Message id written into the wmMessage field of every SenderParam.
    /// </summary>
    private const int WM_LED_NOTIFY = 0x0401;

    /// <summary>
    /// 512-byte buffer that Parse fills with raw board parameter bytes when a read-board-param
    /// command succeeds. _board_param_size holds how many of those bytes are valid.
    /// </summary>
    private byte[] _board_param;
    private int _board_param_size;

    /// <summary>
    /// Local port passed to StartAsync. GetDeviceParam copies it into every request, so requests
    /// built before StartAsync carry port 0.
    /// </summary>
    private int _local_port;

    // Constructor
    public LEDService(ILoggerFactory loggerFactory, CLEDSender sender) : base(loggerFactory)
    {
        this._sender = sender;
        this._logger = loggerFactory.CreateLogger<LEDService>();

        this._serial_num = 0;
        this._board_param = new byte[512];
    }

    // Public Method
    public override Task StartAsync(int localPort, CancellationToken cancellationToken)
    {
        // The port is stored before the task starts, so later requests use it even if starting the
        // service then fails.
        this._local_port = localPort;

        // The service starts on a background task; the returned task faults when the port is in use.
        return Task.Factory.StartNew(() =>
        {
            // SDK Start Send Service
            if (this._sender.StartService(localPort) == 1)
            {
                this._logger.LogDebug("发送服务已启动");
                return;
            }

            this._logger.LogDebug("发送服务启动失败，端口占用");

            // Any return value other than 1 from StartService ends here, so the caller gets a task
            // that ends with this exception rather than a false result.
            throw new Exception("发送服务启动失败，端口占用");

        }, cancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    /// <summary>
    /// Without a usable host, the method broadcasts a board-parameter read to the local subnet and
    /// collects every card that answers; with a host it reads one card. In both cases Query decodes
    /// the notify record and yields null when the result code is neither 0 nor 10 or the command
    /// does not match.
    /// </summary>
    public override Task<IEnumerable<LEDDeviceItem>> QueryAsync(LEDDevice? device = null)
    {
        SenderParam param;
        if (device is null || string.IsNullOrWhiteSpace(device.Host))
        {
            var local_ip = VelraTro.Common.ClientHelper.GetLocalIP();
            var local_host = $"{local_ip.Substring(0, local_ip.LastIndexOf('.') + 1)}255";
            // The broadcast port is fixed at 6666. GetSenderParam takes the LAN branch because
            // Host is set and the port is positive.
            param = this.GetSenderParam(new LEDDevice { Host = local_host, Port = 6666 });

            // These three settings override the defaults from GetDeviceParam (timeout 100, 10
            // repeats) and the notify mode 2 set in GetSenderParam.
            param.notifyMode = 3; //设置消息通知方式
            param.devParam.txTimeo = 500; //查控制卡超时等待时间建议设置不小于500毫秒
            param.devParam.txRepeat = 5; //循环查询5次，如果不是很重要的命令我们设为1即可
        }
        else
        {
            param = this.GetSenderParam(device);
            // A direct query only changes the notify mode and keeps the default timeout and repeat
            // count.
            param.notifyMode = 0; //设置消息通知方式
        }

        // GetBoardParam returns the handle whose notify record Query reads back.
        var result = this._sender.GetBoardParam(ref param);
        return Task.FromResult(this.Query(result));
    }

    /// <summary>
    /// Passes 1 to SetPower, while PowerOffAsync passes 0. Both return true only when Parse sees
    /// result code 0 or 10.
    /// </summary>
    public override Task<bool> PowerOnAsync(LEDDevice device)
    {
        var param = this.GetSenderParam(device);

        this._logger.LogDebug("正在执行命令或者发送数据...");

        var result = this._sender.SetPower(ref param, 1);

        return Task.FromResult(this.Parse(result));
    }

    public override Task<bool> PowerOffAsync(LEDDevice device)
    {
        var param = this.GetSenderParam(device);

        this._logger.LogDebug("正在执行命令或者发送数据...");

        var result = this._sender.SetPower(ref param, 0);

        return Task.FromResult(this.Parse(result));
    }

    /// <summary>
    /// Sends the clock-sync command. The outcome is read through Parse, the same way as for the
    /// power commands.
    /// </summary>
    public override Task<bool> AdjustTimeAsync(LEDDevice device)
    {
        var param = this.GetSenderParam(device);

        this._logger.LogDebug("正在执行命令或者发送数据...");

        var result = this._sender.AdjustTime(ref param);

        return Task.FromResult(this.Parse(result));
    }

    /// <summary>
    /// Builds a one-element program (root, chapter, region, leaf and a single text element), each
    /// added to the handle from DoMakeRoot, then sends it. The text element reuses the region's
    /// rectangle, so the text fills the whole region.
    /// </summary>
    public override Task<bool> SendTextAsync(LEDDevice device,
        string text,
        LEDTextStyle style,
        LEDColorMode mode = LEDColorMode.Mode255,
        bool isPersistent = false)
    {
        var param = this.GetSenderParam(device);
        // isPersistent picks root kind 33 over 34. The handle is truncated to ushort, so the SDK's
        // value must fit in 16 bits to pass through unchanged.
        var handle = (ushort)this._sender.DoMakeRoot(isPersistent ? 33 : 34, (int)mode, -1);

        // The same PlayTime and WaitMode go to both the chapter and the leaf.
        this._sender.DoAddChapter(handle, style.PlayTime, (ushort)style.WaitMode);

        this._sender.DoAddRegion(handle, style.Region.Left, style.Region.Top, style.Region.Width, style.Region.Height, style.Border);

        this._sender.DoAddLeaf(handle, style.PlayTime, (ushort)style.WaitMode);

        // Colors are passed here as signed ARGB ints, whereas the clock element takes its extra
        // colors as uint.
        this._sender.DoAddText(handle,
            style.Region.Left,
            style.Region.Top,
            style.Region.Width,
            style.Region.Height,
            style.Transparent ? 1 : 0,
            text,
            style.FontFamily.Name,
            style.FontSize,
            style.FontColor.ToArgb(),
            (int)style.FontStyle,
            (int)style.InMethod,
            style.InSpeed,
            (int)style.OutMethod,
            style.OutSpeed,
            (int)style.StopMethod,
            style.StopSpeed,
            style.StopTime);

        this._logger.LogDebug("正在执行命令或者发送数据...");

        // Parse reads the notify record of the send handle, and only result codes 0 and 10 give
        // true.
        return Task.FromResult(this.Parse(this._sender.SendToScreen(ref param, handle)));
    }

    /// <summary>
    /// Builds the same tree as SendTextAsync but with a date-time element whose offsets and format
    /// come from style. Unlike the text path, it writes no log line before sending.
    /// </summary>
    public override Task<bool> SendDateTimeAsync(LEDDevice device,
        LEDDateTimeStyle style,
        LEDColorMode mode = LEDColorMode.Mode255,
        bool isPersistent = false)
    {
        var param = this.GetSenderParam(device);
        var handle = (ushort)this._sender.DoMakeRoot(isPersistent ? 33 : 34, (int)mode, -1);

        this._sender.DoAddChapter(handle, style.PlayTime, (ushort)style.WaitMode);

        this._sender.DoAddRegion(handle, style.Region.Left, style.Region.Top, style.Region.Width, style.Region.Height, style.Border);

        this._sender.DoAddLeaf(handle, style.PlayTime, (ushort)style.WaitMode);

        this._sender.DoAddDateTime(handle,
            style.Region.Left,
            style.Region.Top,
            style.Region.Width,
            style.Region.Height,
            style.Transparent ? 1 : 0,
            style.FontFamily.Name,
            style.FontSize,
            style.FontColor.ToArgb(),
            (int)style.FontStyle,
            style.YearOffset,
            style.MonthOffset,
            style.DayOffset,
            style.SecondOffset,
            style.Format);

        return Task.FromResult(this.Parse(this._sender.SendToScreen(ref param, handle)));
    }

    /// <summary>
    /// Builds the same tree with a clock element whose face, dots and hands are each styled from
    /// the matching style members.
    /// </summary>
    public override Task<bool> SendClockAsync(LEDDevice device,
        LEDClockStyle style,
        LEDColorMode mode = LEDColorMode.Mode255,
        bool isPersistent = false)
    {
        var param = this.GetSenderParam(device);
        var handle = (ushort)this._sender.DoMakeRoot(isPersistent ? 33 : 34, (int)mode, -1);

        this._sender.DoAddChapter(handle, style.PlayTime, (ushort)style.WaitMode);

        this._sender.DoAddRegion(handle, style.Region.Left, style.Region.Top, style.Region.Width, style.Region.Height, style.Border);

        this._sender.DoAddLeaf(handle, style.PlayTime, (ushort)style.WaitMode);

        // The three arguments 0, 1 and 0xFF after the other-dot color are fixed values and are not
        // taken from style.
        this._sender.DoAddClock(handle,
            style.Region.Left,
            style.Region.Top,
            style.Region.Width,
            style.Region.Height,
            style.Transparent ? 1 : 0,
            style.Border,
            style.Offset,
            (uint)style.BackgroundColor.ToArgb(),
            (uint)style.BorderColor.ToArgb(),
            style.BorderWith,
            (int)style.Shape,
            style.FontFamily.Name,
            style.FontSize,
            style.FontColor.ToArgb(),
            (int)style.FontStyle,
            style.DotRadius,
            style.QuarterDotWidth,
            (uint)style.QuarterDotColor.ToArgb(),
            style.OtheDotWidth,
            (uint)style.OtheDotColor.ToArgb(),
            0,
            1,
            0xFF,
            style.HourWidth,
            (uint)style.HourColor.ToArgb(),
            style.MinuteWidth,
            (uint)style.MinuteColor.ToArgb(),
            style.SecondWidth,
            (uint)style.SecondColor.ToArgb());

        return Task.FromResult(this.Parse(this._sender.SendToScreen(ref param, handle)));
    }

    /// <summary>
    /// Counts relative to dateTime: EncodeTime converts it into the SystemTime struct that is
    /// passed by ref to DoAddCounter.
    /// </summary>
    public override Task<bool> SendCounterAsync(LEDDevice device,
        DateTime dateTime,
        LEDCounterStyle style,
        LEDColorMode mode = LEDColorMode.Mode255,
        bool isPersistent = false)
    {
        var to = new SystemTime();
        var param = this.GetSenderParam(device);
        var handle = (ushort)this._sender.DoMakeRoot(isPersistent ? 33 : 34, (int)mode, -1);

        this._sender.DoAddChapter(handle, style.PlayTime, (ushort)style.WaitMode);

        this._sender.DoAddRegion(handle, style.Region.Left, style.Region.Top, style.Region.Width, style.Region.Height, style.Border);

        this._sender.DoAddLeaf(handle, style.PlayTime, (ushort)style.WaitMode);

        // Runs after the leaf is added and before DoAddCounter, which is the only call here that
        // reads 'to'.
        this._sender.EncodeTime(ref to, dateTime);

        this._sender.DoAddCounter(handle,
            style.Region.Left,
            style.Region.Top,
            style.Region.Width,
            style.Region.Height,
            style.Transparent ? 1 : 0,
            0,
            style.FontFamily.Name,
            style.FontSize,
            style.FontColor.ToArgb(),
            (int)style.FontStyle,
            (int)style.Type,
            (int)style.Format,
            ref to);

        return Task.FromResult(this.Parse(this._sender.SendToScreen(ref param, handle)));
    }

    /// <summary>
    /// In this overload 'to' stays a default-constructed SystemTime, so the counter is added with
    /// zeroed time fields.
    /// </summary>
    public override Task<bool> SendCounterAsync(LEDDevice device,
        LEDCounterStyle style,
        LEDColorMode mode = LEDColorMode.Mode255,
        bool isPersistent = false)
    {
        var to = new SystemTime();
        var param = this.GetSenderParam(device);
        var handle = (ushort)this._sender.DoMakeRoot(isPersistent ? 33 : 34, (int)mode, -1);

        this._sender.DoAddChapter(handle, style.PlayTime, (ushort)style.WaitMode);

        this._sender.DoAddRegion(handle, style.Region.Left, style.Region.Top, style.Region.Width, style.Region.Height, style.Border);

        this._sender.DoAddLeaf(handle, style.PlayTime, (ushort)style.WaitMode);

        this._sender.DoAddCounter(handle,
            style.Region.Left,
            style.Region.Top,
            style.Region.Width,
            style.Region.Height,
            style.Transparent ? 1 : 0,
            0,
            style.FontFamily.Name,
            style.FontSize,
            style.FontColor.ToArgb(),
            (int)style.FontStyle,
            (int)style.Type,
            (int)style.Format,
            ref to);

        return Task.FromResult(this.Parse(this._sender.SendToScreen(ref param, handle)));
    }

    /// <summary>
    /// Places every item in one region on one leaf. Play time is the largest item play time, the
    /// region is the bounding box of all item regions, and wait mode is fixed at 1 with border 0.
    /// Example: play times 5 and 12 with regions (0,0,64,16) and (0,16,64,16) give play time 12 and
    /// region (0,0,64,32).
    /// </summary>
    public override Task<bool> SendMultiAsync(LEDDevice device,
        IEnumerable<LEDMultiItem> items,
        LEDColorMode mode = LEDColorMode.Mode255,
        bool isPersistent = false)
    {
        var param = this.GetSenderParam(device);
        var handle = (ushort)this._sender.DoMakeRoot(isPersistent ? 33 : 34, (int)mode, -1);

        // items is enumerated here, again on the next line and once more in the loop, so a lazy
        // sequence must yield the same items each time. With no items, playTime is 0, the region
        // is Rectangle.Empty and an empty program is sent.
        var playTime = this.Max(items.Select(item => item.Style.PlayTime).ToArray());
        var region = this.Max(items.Select(item => item.Style.Region).ToArray());

        this._sender.DoAddChapter(handle, playTime, 1);

        this._sender.DoAddRegion(handle, region.Left, region.Top, region.Width, region.Height, 0);

        this._sender.DoAddLeaf(handle, playTime, 1);

        foreach (var item in items)
        {
            // Each style type is tested in its own if, so an item whose style is none of the four
            // types adds nothing. Content is read only for text items (via ToString) and counter
            // items.
            if (item.Style is LEDTextStyle)
            {
                var style = item.Style as LEDTextStyle;
                this._sender.DoAddText(handle,
                    style.Region.Left,
                    style.Region.Top,
                    style.Region.Width,
                    style.Region.Height,
                    style.Transparent ? 1 : 0,
                    item.Content.ToString(),
                    style.FontFamily.Name,
                    style.FontSize,
                    style.FontColor.ToArgb(),
                    (int)style.FontStyle,
                    (int)style.InMethod,
                    style.InSpeed,
                    (int)style.OutMethod,
                    style.OutSpeed,
                    (int)style.StopMethod,
                    style.StopSpeed,
                    style.StopTime);
            }

            if (item.Style is LEDDateTimeStyle)
            {
                var style = item.Style as LEDDateTimeStyle;
                this._sender.DoAddDateTime(handle,
                    style.Region.Left,
                    style.Region.Top,
                    style.Region.Width,
                    style.Region.Height,
                    style.Transparent ? 1 : 0,
                    style.FontFamily.Name,
                    style.FontSize,
                    style.FontColor.ToArgb(),
                    (int)style.FontStyle,
                    style.YearOffset,
                    style.MonthOffset,
                    style.DayOffset,
                    style.SecondOffset,
                    style.Format);
            }

            if (item.Style is LEDClockStyle)
            {
                var style = item.Style as LEDClockStyle;
                this._sender.DoAddClock(handle,
                    style.Region.Left,
                    style.Region.Top,
                    style.Region.Width,
                    style.Region.Height,
                    style.Transparent ? 1 : 0,
                    style.Border,
                    style.Offset,
                    (uint)style.BackgroundColor.ToArgb(),
                    (uint)style.BorderColor.ToArgb(),
                    style.BorderWith,
                    (int)style.Shape,
                    style.FontFamily.Name,
                    style.FontSize,
                    style.FontColor.ToArgb(),
                    (int)style.FontStyle,
                    style.DotRadius,
                    style.QuarterDotWidth,
                    (uint)style.QuarterDotColor.ToArgb(),
                    style.OtheDotWidth,
                    (uint)style.OtheDotColor.ToArgb(),
                    0,
                    1,
                    255,
                    style.HourWidth,
                    (uint)style.HourColor.ToArgb(),
                    style.MinuteWidth,
                    (uint)style.MinuteColor.ToArgb(),
                    style.SecondWidth,
                    (uint)style.SecondColor.ToArgb());
            }

            if (item.Style is LEDCounterStyle)
            {
                var style = item.Style as LEDCounterStyle;
                var to = new SystemTime();
                // A counter item without DateTime content keeps the zeroed SystemTime, as in the
                // overload without a dateTime parameter.
                if (item.Content is DateTime dateTime)
                {
                    this._sender.EncodeTime(ref to, dateTime);
                }

                this._sender.DoAddCounter(handle,
                    style.Region.Left,
                    style.Region.Top,
                    style.Region.Width,
                    style.Region.Height,
                    style.Transparent ? 1 : 0,
                    0,
                    style.FontFamily.Name,
                    style.FontSize,
                    style.FontColor.ToArgb(),
                    (int)style.FontStyle,
                    (int)style.Type,
                    (int)style.Format,
                    ref to);
            }
        }

        return Task.FromResult(this.Parse(this._sender.SendToScreen(ref param, handle)));
    }

    /// <summary>
    /// Reads board parameters through Parse rather than Query. On success the raw bytes are stored
    /// in _board_param and _board_param_size instead of being decoded, and the bool from Parse is
    /// discarded.
    /// </summary>
    public void GetDeviceInfo(LEDDevice device)
    {
        var param = this.GetSenderParam(device);

        this._logger.LogDebug("正在执行命令或者发送数据...");

        var result = this._sender.GetBoardParam(ref param);

        this.Parse(result);
    }

    // Private Method

    private uint Max(params uint[] values)
    {
        // Returns the largest value, or 0 for null or empty input. The loop also compares the
        // first element with itself: [5,12,7] goes 5, then 12, then 12.
        var result = 0U;

        if (values is not null && values.Length > 0)
        {
            result = values.First();

            foreach (var v in values)
            {
                result = Math.Max(result, v);
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the bounding box of all rectangles. For (0,0,10,10) and (5,5,10,10) it gives
    /// (0,0,15,15). An empty input gives Rectangle.Empty.
    /// </summary>
    private Rectangle Max(params Rectangle[] values)
    {
        var result = Rectangle.Empty;

        if (values is not null && values.Length > 0)
        {
            var first = values.First();
            var top = first.Top;
            var left = first.Left;
            // Right and bottom are exclusive edges (Left+Width, Top+Height), so the final width
            // and height are plain differences.
            var right = first.Left + first.Width;
            var bottom = first.Top + first.Height;

            foreach (var v in values)
            {
                top = Math.Min(top, v.Top);
                left = Math.Min(left, v.Left);
                right = Math.Max(right, v.Left + v.Width);
                bottom = Math.Max(bottom, v.Top + v.Height);
            }

            result = new Rectangle(x: left, y: top, width: right - left, height: bottom - top);
        }

        return result;
    }

    // Helper Method
    private void GetDeviceParam(ref DeviceParam param)
    {
        // Defaults for every request: device type 2, the local port from StartAsync, timeout 100
        // and 10 repeats. The broadcast in QueryAsync raises the timeout to 500 and lowers the
        // repeats to 5.
        param.devType = 2;
        param.locPort = (ushort)this._local_port;
        param.txTimeo = 100;
        param.txRepeat = 10;
    }

    /// <summary>
    /// Throws ArgumentNullException for a null device, and a plain Exception when neither a LAN
    /// host with a positive port nor a WAN channel is set. When both are present, the LAN branch
    /// wins.
    /// </summary>
    private SenderParam GetSenderParam(LEDDevice device)
    {
        if (device is null)
        {
            throw new ArgumentNullException(nameof(device));
        }

        SenderParam param = new();
        // devParam is passed by ref, so GetDeviceParam writes directly into this param's own
        // devParam.
        this.GetDeviceParam(ref param.devParam);

        // increase serial no
        param.serialNo = this._serial_num++;

        // Default notify mode for every request. QueryAsync overwrites it with 3 for a broadcast
        // or 0 for a direct query.
        param.notifyMode = 2;
        if (device.HasVal() && device.Host.HasVal() && device.Port > 0)
        {
            // LAN NET
            param.devParam.rmtHost = device.Host;
            // The port is cast to ushort, so values above 65535 wrap.
            param.devParam.rmtPort = (ushort)device.Port;
        }
        else if (device.Channel.HasVal())
        {
            // WAN NET
            param.devParam.wanName = device.Channel;
        }
        else
        {
            throw new Exception("请设置目标 LED 信息");
        }

        param.wmMessage = WM_LED_NOTIFY;
        return param;
    }

    /// <summary>
    /// Decodes a broadcast search result. Bytes 0–3 hold the card count and bytes 4–7 the record
    /// size, both little-endian, followed by the records. Example: a header of 02 00 00 00 40 00 00
    /// 00 gives count 2 and record size 64, so size must be 136. Returns null when size is under 8,
    /// the count exceeds 1024 or the sizes disagree; count 0 with size 8 gives an empty list.
    /// </summary>
    private IEnumerable<LEDDeviceItem>? DecodeDetectedBoardParam(byte[] buffer, uint size)
    {
        IList<LEDDeviceItem>? list = null;
        if (size >= 8)
        {
            var count = buffer[0] + (buffer[1] << 8) + (buffer[2] << 16) + (buffer[3] << 24);
            var recordSize = buffer[4] + (buffer[5] << 8) + (buffer[6] << 16) + (buffer[7] << 24);

            if (count <= 1024 && ((count * recordSize) + 8) == size)
            {
                var offset = 8;
                list = new List<LEDDeviceItem>();
                for (var i = 0; i < count; i++)
                {
                    var width = this._sender.DecodeBoardParamWidth(buffer, offset);
                    var height = this._sender.DecodeBoardParamHeight(buffer, offset);
                    var ipaddress = this._sender.DecodeBoardParamIP(buffer, offset);

                    list.Add(new LEDDeviceItem { IPAddress = ipaddress, Width = width, Height = height });
                    // Records are back to back, so card i starts at 8 + i * recordSize; with 64-byte
                    // records the third card is read at offset 136.
                    offset += recordSize;
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Reads the notify record for handle: GetNotifyParamBufferSize sizes the buffer, and
    /// GetNotifyParam fills both it and notify_param. Only the low byte of result selects the case.
    /// </summary>
    private IEnumerable<LEDDeviceItem>? Query(int handle)
    {
        IEnumerable<LEDDeviceItem>? result = null;

        NotifyParam notify_param = new();
        var size = this._sender.GetNotifyParamBufferSize(handle);
        var buffer = new byte[size];
        this._sender.GetNotifyParam(handle, ref notify_param, buffer, size, null);

        switch (notify_param.result & 0xFF)
        {
            // For code 0 only a read-board-param reply produces a value, one card decoded from
            // offset 0. Any other command leaves the result null.
            case 0: // 成功接收返回数据，网络通讯方式下，循环查控制卡时收到至少一张卡的返回数据也会返回此值
                switch (notify_param.command)
                {
                    case CDEV.CMD_READ_BOARD_PARAM: // 读取卡参数
                        var item = this.DecodeBoardParam(buffer);
                        result = new List<LEDDeviceItem> { item };

                        this._logger.LogDebug($"读取参数完成，参数数据长度{notify_param.size} {item}");
                        break;
                }
                break;
            // Code 10 ends a search. The buffer holds the header and records, and
            // notify_param.size gives the total length checked by DecodeDetectedBoardParam.
            case 10: // 网络通讯方式下，循环查控制卡结束时返回此值
                if (notify_param.command == CDEV.CMD_READ_BOARD_PARAM)
                {
                    result = this.DecodeDetectedBoardParam(buffer, notify_param.size);
                    this._logger.LogDebug("查找控制卡完成");
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Performs the same notify read as Query but reduces the low byte of result to a bool. Codes 0
    /// and 10 give true and every other code gives false, with a log line for the five listed
    /// failure codes and none for any other code.
    /// </summary>
    private bool Parse(int handle)
    {
        bool result = false;

        NotifyParam notify_param = new();
        var size = this._sender.GetNotifyParamBufferSize(handle);
        var buffer = new byte[size];
        this._sender.GetNotifyParam(handle, ref notify_param, buffer, size, null);

        switch (notify_param.result & 0xFF)
        {
            case 0: // 成功接收返回数据，网络通讯方式下，循环查控制卡时收到至少一张卡的返回数据也会返回此值
                switch (notify_param.command)
                {
                    case 9: // 控制电源开关
                        if (notify_param.status > 0)
                        {
                            this._logger.LogDebug("电源开启");
                        }
                        else
                        {
                            this._logger.LogDebug("电源关闭");
                        }
                        break;
                    case 11: // 设置系统当前亮度
                        this._logger.LogDebug($"当前亮度={notify_param.status}");
                        break;
                    case CDEV.CMD_READ_BOARD_PARAM: // 读取卡参数,此命令建议只用于广域网方式
                        // Copies notify_param.size bytes into the 512-byte _board_param, so the
                        // reply has to fit in 512 bytes.
                        Array.Copy(buffer, this._board_param, notify_param.size);
                        this._board_param_size = (int)notify_param.size;
                        break;
                    // Commands 8999 and 8925 only log. Any other command falls to default and
                    // still counts as success.
                    case 8999:
                        this._logger.LogDebug("读取控制卡截屏画面完成");
                        break;
                    case 8925:
                        this._logger.LogDebug("读取控制卡节目完成");
                        break;
                    default:
                        this._logger.LogDebug("命令执行成功");
                        break;
                }

                result = true;
                break;
            case 10: // 网络通讯方式下，循环查控制卡结束时返回此值
                if (notify_param.command == CDEV.CMD_READ_BOARD_PARAM) //CMD_READ_BOARD_PARAM==7
                {
                    this._logger.LogDebug("查找控制卡完成");
                }

                result = true;
                break;
            case CDEV.SENDER_DEVICE_OPEN_FAIL: // 1;打开通讯设备失败(串口不存在、或者串口已被占用、或者网络端口被占用)
                this._logger.LogDebug("打开通讯设备失败(串口不存在、或者串口已被占用、或者网络端口被占用)");
                break;
            case CDEV.SENDER_DEVICE_BUSY: // 2;设备忙，正在通讯中
                this._logger.LogDebug("设备忙，正在通讯中...");
                break;
            case CDEV.SENDER_DEVICE_TIMEOUT: // 3;命令执行超时
                this._logger.LogDebug("命令执行超时");
                break;
            case CDEV.SENDER_DATA_ERROR: // 8;传入的参数数据有错
                this._logger.LogDebug("传入参数数据错误");
                break;
            case CDEV.SENDER_NOT_SUPPORT: // 9;此命令只支持UDP网络通讯方式
                this._logger.LogDebug("此命令只支持UDP网络通讯方式");
                break;
        }

        return result;
    }

    /// <summary>
    /// Decodes the width, height and IP of a single card from offset 0. DecodeDetectedBoardParam
    /// uses the same three decoders at each record's offset.
    /// </summary>
    private LEDDeviceItem DecodeBoardParam(byte[] buffer)
    {
        var width = this._sender.DecodeBoardParamWidth(buffer, 0);
        var height = this._sender.DecodeBoardParamHeight(buffer, 0);
        var ipaddress = this._sender.DecodeBoardParamIP(buffer, 0);
        return new LEDDeviceItem { IPAddress = ipaddress, Width = width, Height = height };
    }

    /// <summary>
    /// Supplies no model binder factory to the base class.
    /// </summary>
    protected override VelraTro.Security.IModelBinderFactory? GetModelBinderFactory()
    {
        return null;
    }
}
