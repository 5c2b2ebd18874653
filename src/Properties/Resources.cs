/*
 * Reads the Client icon from this assembly's resources through one shared ResourceManager, casting
 * the object it returns to Icon.
 */
using System.Drawing;
using System.Resources;

namespace PELDEBEX.Client.Login.Startup.Properties
{
    internal static class Resources
    {
        private static readonly ResourceManager m_resources =
            new ResourceManager("PELDEBEX.Client.Login.Startup.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>The client's icon.</summary>
        internal static Icon Client => (Icon)m_resources.GetObject("Client");
    }
}
