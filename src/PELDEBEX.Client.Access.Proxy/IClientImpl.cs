namespace PELDEBEX.Client.Access.Proxy
{
    /// <summary>The services of a server.</summary>
    public interface IClientImpl
    {
        AutoUpdateService AutoUpdateDB { get; }
    }
}
