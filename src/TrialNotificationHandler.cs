/*
 * Section handler that ConfigurationManager calls to build a TrialNotification filled from the
 * section node's attributes.
 */
using System.Configuration;
using System.Xml;

namespace PELDEBEX.Client.Login.Startup
{
	public class TrialNotificationHandler : IConfigurationSectionHandler
	{
		public virtual object Create(object parent, object context, XmlNode node)
		{
			TrialNotification trialNotification = new TrialNotification();
			trialNotification.LoadValuesFromConfigurationXml(node);
			return trialNotification;
		}
	}
}
