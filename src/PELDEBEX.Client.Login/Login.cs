/*
 * Opens the address in the StoreUrl app setting through Process.Start, and logs the attempt and
 * any failure through log4net.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using log4net;

namespace PELDEBEX.Client.Login
{
    public static class Login
    {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>Opens the store page in the browser; a failure is logged, not thrown.</summary>
        public static void redirectToStore()
        {
            // A missing setting gives null. Process.Start then throws, and the catch logs it like
            // any other failure.
            string url = ConfigurationManager.AppSettings["StoreUrl"];
            try
            {
                m_logger.Info("Opening the store: " + url);
                Process.Start(url);
            }
            catch (Exception ex)
            {
                m_logger.Error("Could not open the store: " + url, ex);
            }
        }
    }
}
