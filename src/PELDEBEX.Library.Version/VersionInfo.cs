namespace PELDEBEX.Library.Version
{
    /// <summary>A product version and the update package that installs it.</summary>
    public class VersionInfo
    {
        public string Product { get; set; }
        public string Version { get; set; }
        public string Package { get; set; }

        public override string ToString()
        {
            return Version;
        }
    }
}
