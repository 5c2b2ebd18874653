/*
 * Lists three trial-limit notification cases: expiry, login and logout.
 */
namespace PELDEBEX.Client.Login.Startup
{
    /// <summary>
    /// 本段代码定义了一个枚举类型 TrialNotificationUsage，用于区分在应用程序中试用版限制通知所使用的不同场景。
    /// </summary>
    public enum TrialNotificationUsage
    {
        /// <summary>
        /// Expired is first, so it is the value zero and the default.
        /// </summary>
        Expired, OnLogin, OnLogout,
    }
}
