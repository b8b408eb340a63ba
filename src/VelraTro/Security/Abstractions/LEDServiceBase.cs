/*
 * Declares what an LED card driver offers a host: start a local send service on a UDP port, query
 * cards, switch power, set the card clock, and send a text, date-time, analogue clock, counter or
 * multi-item program. Every command reports success as a bool, and color mode and persistence have
 * defaults. The constructor takes a logger factory but keeps nothing, so each driver holds its own
 * logging.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VelraTro.Model;
using VelraTro.Security.Model;

namespace VelraTro.Security.Abstractions
{
    /// <summary>
    /// What every LED control card driver offers a host.
    /// </summary>
    public abstract class LEDServiceBase : IDependency
    {
        protected LEDServiceBase(ILoggerFactory loggerFactory)
        {
        }

        public abstract Task StartAsync(int localPort, CancellationToken cancellationToken);

        /// <summary>
        /// With no device the query is a broadcast search; the tests expect null, not an empty
        /// sequence, when an addressed card gives no answer, which is why the example guards the
        /// result with an empty fallback.
        /// </summary>
        public abstract Task<IEnumerable<LEDDeviceItem>> QueryAsync(LEDDevice? device = null);

        public abstract Task<bool> PowerOnAsync(LEDDevice device);

        public abstract Task<bool> PowerOffAsync(LEDDevice device);

        public abstract Task<bool> AdjustTimeAsync(LEDDevice device);

        public abstract Task<bool> SendTextAsync(LEDDevice device, string text, LEDTextStyle style, LEDColorMode mode = LEDColorMode.Mode255, bool isPersistent = false);

        public abstract Task<bool> SendDateTimeAsync(LEDDevice device, LEDDateTimeStyle style, LEDColorMode mode = LEDColorMode.Mode255, bool isPersistent = false);

        public abstract Task<bool> SendClockAsync(LEDDevice device, LEDClockStyle style, LEDColorMode mode = LEDColorMode.Mode255, bool isPersistent = false);

        public abstract Task<bool> SendCounterAsync(LEDDevice device, DateTime dateTime, LEDCounterStyle style, LEDColorMode mode = LEDColorMode.Mode255, bool isPersistent = false);

        public abstract Task<bool> SendCounterAsync(LEDDevice device, LEDCounterStyle style, LEDColorMode mode = LEDColorMode.Mode255, bool isPersistent = false);

        public abstract Task<bool> SendMultiAsync(LEDDevice device, IEnumerable<LEDMultiItem> items, LEDColorMode mode = LEDColorMode.Mode255, bool isPersistent = false);

        protected abstract IModelBinderFactory? GetModelBinderFactory();
    }
}
