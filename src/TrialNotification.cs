/*
 * Holds two integer settings, DaysToStartNotify and MinutesToNotify, read from an XML
 * configuration section. The static constructor asks ConfigurationManager for the section, whose
 * handler creates an instance, fills it through LoadValuesFromConfigurationXml and returns it to
 * become the shared Instance.
 */
using System;
using System.Configuration;
using System.Xml;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Login.Startup
{
	public class TrialNotification
	{
		private static readonly ILogger logger;

	    public static TrialNotification Instance;
        
	    private int daysToStartNotify;

	    private int minutesToNotify;

	    static TrialNotification()
		{
			logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
	        // Null when the section is absent or its handler returns another type, so callers must
	        // check Instance before use.
	        Instance = ConfigurationManager.GetSection("PELDEBEX.Notifications.Trial") as TrialNotification;
	    }

		public int DaysToStartNotify
		{
            get
            {
                return daysToStartNotify;
            }
            set
            {
                daysToStartNotify = value;
            }
		}

		public int MinutesToNotify
		{
            get
            {
                return minutesToNotify;
            }
            set
            {
                minutesToNotify = value;
            }
		}

		public virtual void LoadValuesFromConfigurationXml(XmlNode node)
		{
			XmlAttributeCollection attributes = node.Attributes;
			// Without attributes both settings stay 0; unparsable text is logged and falls back to
			// 30 and 60 below, so "abc" gives 30 days.
			if (attributes != null)
			{
				string value = attributes["DaysToStartNotify"].Value;
				try
				{
					DaysToStartNotify = Convert.ToInt32(value);
				}
				catch (Exception exception)
				{
					logger.LogError(exception, "Convert int: {method}", Array.Empty<object>());
					DaysToStartNotify = 30;
				}
				string value2 = attributes["MinutesToNotify"].Value;
				try
				{
					MinutesToNotify = Convert.ToInt32(value2);
				}
				catch (Exception exception2)
				{
					logger.LogError(exception2, "Convert int: {method}", Array.Empty<object>());
					MinutesToNotify = 60;
				}
			}
		}
	}
}
