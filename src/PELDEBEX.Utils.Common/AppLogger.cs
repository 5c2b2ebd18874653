using System;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    /// <summary>The loggers of the newer classes; they write to the console.</summary>
    public static class AppLogger
    {
        private static readonly ILoggerFactory m_factory = LoggerFactory.Create(builder => builder.AddSimpleConsole());

        public static ILogger CreateLogger(Type type)
        {
            return m_factory.CreateLogger(type);
        }
    }
}
