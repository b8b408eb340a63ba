using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VelraTro.LED.VSD;
using VelraTro.Model;
using VelraTro.Security.Hardware.VSD;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the card maker's sender and every service of this module as singletons, each under its own
        /// type and its base class, so a host asking for LEDServiceBase gets LEDService.
        /// </summary>
        public static IServiceCollection AddVSD(this IServiceCollection services)
        {
            services.AddSingleton<CLEDSender>();
            foreach (var type in ThisTypes())
            {
                services.AddSingleton(type);
                services.AddSingleton(type.BaseType!, (provider) => provider.GetRequiredService(type));
            }

            return services;
        }

        private static Assembly _thisAssembly;
        private static Assembly ThisAssembly
        {
            get
            {
                // The assembly is looked up on first use and then reused.
                if (_thisAssembly == null)
                {
                    _thisAssembly = typeof(ThisAssembly).Assembly;
                }
                return _thisAssembly;
            }
        }

        /// <summary>
        /// Only public types count, because ExportedTypes leaves out internal ones such as
        /// ThisAssembly. Abstract classes and interfaces are dropped since they cannot be
        /// instantiated.
        /// </summary>
        private static IEnumerable<Type> ThisTypes() => ThisAssembly.ExportedTypes.Where((t) => t.IsClass && !t.IsAbstract && t.Implemented<IDependency>());
    }
}
