using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Library.Version;
using PELDEBEX.Server.StandIn;
using Xunit;

namespace PELDEBEX.Client.Login.Startup.Tests
{
    /// <summary>The server stand-in with an updates folder: version 9.0 of the client as a zip, a broken package and the web's speed test file.</summary>
    public sealed class UpdateServer : IDisposable
    {
        public readonly int Port = TestBase.FreePort();
        /// <summary>
        /// A fresh folder name keeps runs apart; Dispose deletes it recursively.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly StandInServer m_server;

        public UpdateServer()
        {
            string package = Path.Combine(Folder, "source");
            Directory.CreateDirectory(Path.Combine(package, "Packages"));
            File.WriteAllText(Path.Combine(package, "Packages", "DotNetSetup.exe"), "setup");
            // The package gets a 300000-byte file whose size is checked after unpacking.
            File.WriteAllBytes(Path.Combine(package, "data.bin"), new byte[300000]);
            Directory.CreateDirectory(Path.Combine(Folder, "9.0.0.0"));
            ZipFile.CreateFromDirectory(package, Path.Combine(Folder, "9.0.0.0", "Client-9.zip"));
            File.WriteAllText(Path.Combine(Folder, "9.0.0.0", "Broken.zip"), "not a zip");
            File.WriteAllBytes(Path.Combine(Folder, "Sample.exe"), new byte[100000]);
            // Each line is product;version;package. The client is listed at 0.9 and 9.0, and
            // another product at 10.0, so an offer must filter by product and pick the highest
            // version.
            File.WriteAllLines(Path.Combine(Folder, "versions.txt"), new[]
            {
                "PELDEBEX Client;0.9.0.0;Client-0.9.zip", "PELDEBEX Client;9.0.0.0;Client-9.zip", "Other;10.0.0.0;Other.zip"
            });
            m_server = new StandInServer("127.0.0.1", Port, Folder);
            m_server.Start();
        }

        public void Dispose()
        {
            m_server.Stop();
            Directory.Delete(Folder, true);
        }
    }

    public class UpdateTests : TestBase, IClassFixture<UpdateServer>
    {
        private readonly UpdateServer m_server;

        public UpdateTests(UpdateServer server)
        {
            m_server = server;
            // xUnit makes a new instance for each test, so this resets the connection that some
            // tests repoint.
            Global.Global.CurrentConnection = StandInConnection(server.Port);
        }

        private static VersionInfo Version(string package) => new VersionInfo { Product = "PELDEBEX Client", Version = "9.0.0.0", Package = package };

        /// <summary>Keeps the downloaded file's name.</summary>
        private class KeepingDownloader : IDownloader
        {
            private readonly IDownloader m_downloader;
            public string File;

            public KeepingDownloader(IDownloader downloader)
            {
                m_downloader = downloader;
            }

            /// <summary>
            /// The assignment stores the returned path and passes it on.
            /// </summary>
            public string Download(VersionInfo versionInfo) => File = m_downloader.Download(versionInfo);

            public int TestSpeed(VersionInfo versionInfo) => m_downloader.TestSpeed(versionInfo);

            public event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged
            {
                add { m_downloader.DownloadProgressChanged += value; }
                remove { m_downloader.DownloadProgressChanged -= value; }
            }
        }

        /// <summary>Keeps each progress message as its progress window shows it.</summary>
        private class ReportingDownload : DownloadPackage
        {
            public readonly List<string> Messages = new List<string>();

            public ReportingDownload(IDownloader downloader) : base(downloader)
            {
            }

            protected override void OnWorkerProgress(long current, long total, string message)
            {
                lock (Messages)
                    Messages.Add(message);
                base.OnWorkerProgress(current, total, message);
            }
        }

        private IDownloader Downloader(string kind, int port = 0)
        {
            // A port of 0 means the fixture's port.
            port = port == 0 ? m_server.Port : port;
            // Only the web downloader is given an address. For the server downloader, the speed
            // test below also repoints the current connection.
            return kind == "server" ? (IDownloader)new ServerDownloader() : new WebDownloader("http://127.0.0.1:" + port);
        }

        [Theory]
        [InlineData("server")]
        [InlineData("web")]
        public void APackageIsDownloadedWithProgressAndUnpackedIntoANewFolder(string kind)
        {
            var downloader = new KeepingDownloader(Downloader(kind));
            var download = new ReportingDownload(downloader);

            // Returns the folder the package was unpacked into.
            string folder = download.Run(Version("Client-9.zip"), true, false, null);

            Assert.Equal("setup", File.ReadAllText(Path.Combine(folder, "Packages", "DotNetSetup.exe")));
            Assert.Equal(300000, new FileInfo(Path.Combine(folder, "data.bin")).Length);
            // The downloaded zip must be gone once unpacked.
            Assert.False(File.Exists(downloader.File));
            // Unzip progress comes through the thread pool and may follow the result.
            System.Threading.SpinWait.SpinUntil(() => { lock (download.Messages) return download.Messages.Contains("Unpacking the update..."); }, 5000);
            lock (download.Messages)
            {
                Assert.Contains(download.Messages, m => m.StartsWith("Transferring data..."));
                Assert.Contains("Unpacking the update...", download.Messages);
            }
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData("server")]
        [InlineData("web")]
        public void APackageThatIsNotAZipThrowsAndIsStillDeleted(string kind)
        {
            var downloader = new KeepingDownloader(Downloader(kind));

            // The text file fails as a zip with InvalidDataException, yet its download must still
            // be deleted.
            Assert.Throws<InvalidDataException>(() => new DownloadPackage(downloader).Run(Version("Broken.zip"), false, false, null));
            Assert.False(File.Exists(downloader.File));
        }

        [Theory]
        [InlineData("server")]
        [InlineData("web")]
        public void TheSpeedIsMeasuredAndIsZeroWithoutPackageOrServer(string kind)
        {
            // Only the web downloader is checked for a missing package giving 0.
            Assert.True(Downloader(kind).TestSpeed(Version("Client-9.zip")) > 0);
            if (kind == "web")
                Assert.Equal(0, Downloader(kind).TestSpeed(Version("Missing.zip")));

            // FreePort leaves nothing listening on the port, so the server is unreachable.
            int stopped = FreePort();
            Global.Global.CurrentConnection = StandInConnection(stopped);
            Assert.Equal(0, Downloader(kind, stopped).TestSpeed(Version("Client-9.zip")));
        }

        [Fact]
        public void AFailedWebDownloadThrowsItsError()
        {
            // A missing package makes the web download throw, unlike the speed test, which gives
            // 0.
            Assert.Throws<WebException>(() => Downloader("web").Download(Version("Missing.zip")));
        }

        [Fact]
        public void TheSignInDialogAnnouncesANewerVersionOnItsOwnThreadAndReportsAFailedDownload()
        {
            using (var login = new frmLogin())
            {
                login.Show();
                // Hands the form the server provider's server through its private field.
                typeof(frmLogin).GetField("m_server", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(login, ServerProvider.Server);
                // The package's server is gone by the time of the download.
                Global.Global.CurrentConnection = StandInConnection(FreePort());
                object updated = null;

                // Single requires exactly one dialog, the update announcement, to have been
                // answered.
                string shown = Answering(DialogResult.OK, () =>
                {
                    var loginThread = new Thread(() =>
                    {
                        // The catch stops an exception from the reflected call from ending the
                        // background thread.
                        try { updated = Call(login, "CheckForUpdates"); }
                        catch (TargetInvocationException) { }
                    }) { IsBackground = true };
                    loginThread.Start();
                    // A dialog shown on the login thread itself is not answered.
                    for (int i = 0; i < 200 && loginThread.IsAlive; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                }).Single();

                Assert.Equal("MessageBoxForm: Update Available: A new version of PELDEBEX Client (9.0.0.0) is available and will be installed now.", shown);
                // A failed download makes the check report false.
                Assert.Equal(false, updated);
            }
        }

        [Fact]
        public void TheServerOffersTheNewestHigherVersionOfTheInstalledProductOnly()
        {
            AutoUpdateService updates = ServerProvider.Server.AutoUpdateDB;

            VersionInfo newer = updates.CheckVersionInfo(new VersionInfo { Product = "PELDEBEX Client", Version = "1.0.0.0" });

            Assert.Equal(new[] { "PELDEBEX Client", "9.0.0.0", "Client-9.zip" }, new[] { newer.Product, newer.Version, newer.Package });
            // Offering the same version as the one installed gives nothing.
            Assert.Null(updates.CheckVersionInfo(new VersionInfo { Product = "PELDEBEX Client", Version = "9.0.0.0" }));
        }
    }
}
