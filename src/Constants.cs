/*
 * Holds the dealer logo path, resolved against the current working directory.
 */
namespace PELDEBEX.Client.Login.Startup
{
    public class Constants
    {
        public static string DealerLogoFile = @"Bin\config\DealerLogo.png";
    }
}
