using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace quarotro.Tests
{
    // One test a job of ../shared/jobs.md, then the rules and error paths that the jobs rest on.
    public class LauncherTests
    {
        const string SupportJar = "<jar href=\"lib/support.jar\"/>";
        const string Build = "[build 2026-12-01T10:00:00]";

        static Func<string, string> Replace(string from, string to)
        {
            return m => m.Replace(from, to);
        }

        // The message of a failure box's text, after its caption.
        static string Message(string boxText)
        {
            return boxText.Split(new[] { "---------------------------" }, StringSplitOptions.None)[2].Trim();
        }

        [Fact]
        public void StartsFromItsFileName()
        {
            using (var l = new Launcher())
            {
                string exe = Path.Combine(l.Dir, "download", l.ExeName);
                Directory.CreateDirectory(Path.GetDirectoryName(exe));
                string bin = Launcher.BinDir;
                foreach (string dll in Directory.GetFiles(bin, "*.dll"))
                    File.Copy(dll, Path.Combine(Path.GetDirectoryName(exe), Path.GetFileName(dll)));
                File.Copy(Path.Combine(bin, "quarotro.exe"), exe);

                l.Run("", exe);

                Assert.Equal("/demo/NxWxStartupParams.xml 200", l.Requests()[0]);
                Assert.Contains("\"appServUrl=" + l.ServerUrl + "\"", l.Events().First(e => e.Value.StartsWith("Launch params")).Value);
            }
        }

        [Theory]
        [InlineData("q_localhost_demo.exe", "https://localhost/demo/")]
        [InlineData("q_127-0-0-1_8443_demo - Copy.exe", "https://127.0.0.1:8443/demo/")]
        [InlineData("q_NS_localhost_demo(2).exe", "http://localhost:8080/demo/")]
        [InlineData("q_NS_localhost_80_demo.exe", "http://localhost/demo/")]
        [InlineData("quarotro.exe", null)]
        public void ReadsServerFromFileName(string exeName, string server)
        {
            using (var l = new Launcher())
            {
                if (server == null)
                {
                    l.Run("\"execopy=" + exeName + "\"");
                    Assert.Contains("Unable to determine remote server from exe name [quarotro.exe]", l.Output.ToString());
                    return;
                }
                l.Start("\"execopy=" + exeName + "\"");
                string label = Launcher.Exec("xdotool", "getwindowname " + l.Window("^Launcher Ver: .*config")).Trim();
                Assert.Equal("Launcher Ver: 1.0.0.0 [config " + server + "NxWxStartupParams.xml]", label);
            }
        }

        [Theory]
        [InlineData("true")]
        [InlineData("false")]
        public void ShowsManifest(string details)
        {
            using (var l = new Launcher())
            {
                l.Manifest = l.Manifest.Replace(SupportJar, "<jar href=\"" + l.HangingUrl() + "\"/>")
                    .Replace("version-details=\"true\" progress-details=\"true\"", "version-details=\"" + details + "\" progress-details=\"" + details + "\"");
                l.Start();

                l.Window("^Demo Vendor$");
                Assert.NotNull(l.FindWindow("^Demo Client$"));
                Assert.Contains("/demo/icon.ico 200", l.Requests());
                string label = "Launcher Ver: 1.0.0.0 [config " + l.ServerUrl + "NxWxStartupParams.xml] " + Build;
                Assert.Equal(label, Launcher.Exec("xdotool", "getwindowname " + l.FindWindow("^Launcher Ver")).Trim());
                Assert.Equal(details == "true", l.FindWindow("^Launcher Ver", true) != null);
                // The window grows to show the message list below the Cancel button.
                string geometry = Launcher.Exec("xdotool", "getwindowgeometry " + l.FindWindow("^Form1$"));
                Assert.Equal(details == "true", int.Parse(geometry.Substring(geometry.LastIndexOf('x') + 1)) > 250);
            }
        }

        [Fact]
        public void AsksForLauncherUpdate()
        {
            using (var l = new Launcher(Replace("version=\"1.0.0.0\"", "version=\"9.9.9.9\"")))
            {
                l.Start();

                Assert.Contains(l.ServerUrl, l.BoxText("Launcher Update Required"));
                Launcher.Exec("xdotool", "key --window " + l.Window("Launcher Update Required") + " Return");
                // Mono can't shell-open the home page and reports that as a start-up failure.
                Launcher.WaitFor(() => l.Process.HasExited || l.FindWindow("Startup Failed") != null, "the end of the update check");
                Assert.False(Directory.Exists(l.Apps));
                Assert.DoesNotContain(l.Requests(), r => r.StartsWith("/demo/lib/"));
            }
        }

        [Fact]
        public void InstallsInFirstWritableRoot()
        {
            using (var l = new Launcher())
            {
                l.Run();

                Assert.False(Directory.Exists(Path.Combine(l.Home, ".local")));
                Assert.True(Directory.Exists(Path.Combine(l.Apps, "jre")));
                Assert.True(Directory.Exists(Path.Combine(l.Apps, "launcher")));
            }
        }

        [Fact]
        public void FailsWhenNoInstallRootIsWritable()
        {
            using (var l = new Launcher(Replace("<path>%HOME%</path>", "<path>%HOME%/missing</path>")))
            {
                l.Start();

                string message = Message(l.BoxText("Startup Failed"));
                Assert.Contains("None of the 2 directorie are writable: \n" + l.Home + "/.local/share\n" + l.Home + "/missing", message);
                Assert.False(Directory.Exists(l.Apps));
            }
        }

        [Fact]
        public void InstallsNewBuild()
        {
            using (var l = new Launcher())
            {
                Directory.CreateDirectory(l.App);
                File.WriteAllText(Path.Combine(l.App, "old.txt"), "from an older build");

                l.Run("\"execopy=" + l.ExeName.Replace(".exe", "(2).exe") + "\"");

                Assert.False(File.Exists(Path.Combine(l.App, "old.txt")));
                string launcher = Path.Combine(l.Apps, "launcher", l.ExeName);
                Assert.True(File.Exists(launcher));
                string shortcut = File.ReadAllText(Path.Combine(l.App, "Demo Client.lnk"));
                Assert.Contains("TargetPath=" + launcher, shortcut);
                Assert.Contains("Description=Demo client installed and started by the launcher", shortcut);
                Assert.Contains("IconLocation=" + Path.Combine(l.App, "icon.ico"), shortcut);
                Assert.True(File.Exists(Path.Combine(l.App, "icon.ico")));
                Assert.Equal(shortcut, File.ReadAllText(Path.Combine(l.Home, "Desktop", "Demo Client.lnk")));
                foreach (string file in new[] { "lib/client.jar", "lib/support.jar", "settings.properties", "NxWxStartupParams.xml" })
                    Assert.Equal(File.ReadAllBytes(Path.Combine(l.Site, file)), File.ReadAllBytes(Path.Combine(l.App, file)));
            }
        }

        [Fact]
        public void StartsInstalledBuild()
        {
            using (var l = new Launcher())
            {
                l.Run();
                int firstRun = l.Requests().Count;

                l.Run();

                Assert.Equal(new[] { "/demo/NxWxStartupParams.xml 200", "/demo/icon.ico 200", "/demo/jre.txt 200" },
                    l.Requests().Skip(firstRun).Distinct());
                Assert.Equal(2, l.Count("Launch params"));
            }
        }

        [Fact]
        public void InstallsJavaRuntime()
        {
            using (var l = new Launcher())
            {
                Directory.CreateDirectory(Path.Combine(l.Apps, "jre", "1.0_old"));

                l.Run();

                Assert.False(Directory.Exists(Path.Combine(l.Apps, "jre", "1.0_old")));
                Assert.True(File.Exists(Path.Combine(l.Apps, "jre", "1.8.0_demo", "bin", "java.exe")));
                Assert.False(File.Exists(Path.Combine(l.Apps, "jre.zip")));
                Assert.Equal(File.ReadAllText(Path.Combine(l.Site, "jre.txt")), File.ReadAllText(Path.Combine(l.App, "jreinfo.txt")));
                Assert.Contains("/demo/jre.zip 200", l.Requests());
            }
        }

        [Fact]
        public void UsesCachedJreInfoWhenServersIsMissing()
        {
            using (var l = new Launcher())
            {
                l.Run();
                File.Delete(Path.Combine(l.Site, "jre.txt"));

                l.Run();

                Assert.Contains(l.Events(), e => e.Key == EventLogEntryType.Warning && e.Value.StartsWith("Failed to download " + l.ServerUrl + "jre.txt"));
                Assert.Equal(2, l.Count("Launch params"));
            }
        }

        [Fact]
        public void RefusesRuntimeEntryOutsideItsFolder()
        {
            using (var l = new Launcher())
            {
                File.WriteAllText(Path.Combine(l.Site, "jre.txt"), "location=evil.zip\nversion=2.0\n");
                using (ZipArchive zip = ZipFile.Open(Path.Combine(l.Site, "evil.zip"), ZipArchiveMode.Create))
                    zip.CreateEntry("jre/../../evil.txt");
                l.Start();

                Assert.Contains("resolves outside of " + Path.Combine(l.Apps, "jre", "2.0"), Message(l.BoxText("Startup Failed")));
                Assert.False(File.Exists(Path.Combine(l.Apps, "evil.txt")));
            }
        }

        [Fact]
        public void LaunchesClient()
        {
            using (var l = new Launcher())
            {
                l.Run();

                var events = l.Events();
                Assert.Contains(new[] { "Launch params",
                    "JRE=" + Path.Combine(l.Apps, "jre", "1.8.0_demo", "bin", "java.exe"),
                    "ARGS=-Djava.net.useSystemProxies=true -classpath \"" + l.App + "/lib/*\" demo.Main -Xmx512m -Xms64m \"mode=demo\" \"user name=guest\" \"appServUrl=" + l.ServerUrl + "\"",
                    "CWD=" + l.App }.Aggregate((a, b) => a + "\n" + b), events.Select(e => e.Value));
                // The home folder holds a space: the classpath still reaches the client as one argument.
                Assert.Contains(events, e => e.Key == EventLogEntryType.Information && e.Value == "arg: " + l.App + "/lib/*");
                Assert.Contains(events, e => e.Key == EventLogEntryType.Information && e.Value == "arg: user name=guest");
                Assert.Contains(events, e => e.Key == EventLogEntryType.Warning && e.Value == "WARN stand-in java.exe reported its arguments");
                Assert.Contains(events, e => e.Key == EventLogEntryType.Error && e.Value == "stand-in java.exe exits");
                Assert.Equal("closed", events.Last().Value);
            }
        }

        [Fact]
        public void QuitsAfterStartWithoutOutputHandling()
        {
            using (var l = new Launcher(Replace("handle-stdout=\"true\" handle-stderr=\"true\"", "handle-stdout=\"false\" handle-stderr=\"false\"")))
            {
                l.Run();

                Assert.Equal(1, l.Count("Launch params"));
                Assert.Equal(0, l.Count("arg: ") + l.Count("closed"));
            }
        }

        [Fact]
        public void KeepsWebPageHistory()
        {
            using (var l = new Launcher())
            {
                string history = Path.Combine(l.App, "url_launch_history.txt");
                const string key = "httplocalhostdemonewshtml=";

                // SkipIFLnchrDLoad: not run from launcher/, so not opened.
                l.Run();
                Assert.Equal(key + new DateTime(1970, 1, 1).ToShortDateString(), File.ReadAllText(history));

                // frequency: opened a day ago, due again after 7 days.
                string yesterday = DateTime.Today.AddDays(-1).ToShortDateString();
                File.WriteAllText(history, key + yesterday);
                l.Manifest = l.Manifest.Replace(" SkipIFLnchrDLoad=\"Y\"", "");
                l.Run();
                Assert.Equal(key + yesterday, File.ReadAllText(history));
                Assert.Equal(2, l.Count("Launch params"));
            }
        }

        [Fact]
        public void RemakesShortcut()
        {
            using (var l = new Launcher())
            {
                string launcher = Path.Combine(l.Apps, "launcher", l.ExeName);
                string desktop = Path.Combine(l.Home, "Desktop");
                l.Run();
                File.Delete(launcher);
                File.Delete(Path.Combine(l.App, "Demo Client.lnk"));
                File.WriteAllText(Path.Combine(desktop, "Demo Client.lnk"), "the user's own");

                l.Run();
                Assert.True(File.Exists(launcher));
                Assert.True(File.Exists(Path.Combine(l.App, "Demo Client.lnk")));
                Assert.Equal("the user's own", File.ReadAllText(Path.Combine(desktop, "Demo Client.lnk")));

                Directory.Delete(desktop, true);
                File.Delete(launcher);
                l.Run();
                Assert.False(File.Exists(launcher));
                Assert.Equal(3, l.Count("Launch params"));
            }
        }

        [Fact]
        public void CancelAbortsLaunch()
        {
            using (var l = new Launcher())
            {
                l.Manifest = l.Manifest.Replace(SupportJar, "<jar href=\"" + l.HangingUrl() + "\"/>");
                l.Start();
                // Cancel while the jar download waits: under Mono, a click handled inside one of the launcher's
                // own Application.DoEvents calls, as while it loads or installs, ends no run.
                Launcher.WaitFor(l.WaitsOnHangingUrl, "the jar download");

                Launcher.Exec("xdotool", "mousemove --window " + l.Window("^Cancel$", true) + " 10 10 click 1");

                Assert.True(l.Process.WaitForExit(60000));
                Assert.Equal("User aborted launch", l.Events().Last().Value);
                Assert.Equal(0, l.Count("Launch params"));
            }
        }

        [Fact]
        public void ReportsFailureWithFailingUrlFirst()
        {
            using (var l = new Launcher(Replace(SupportJar, "<jar href=\"lib/missing.jar\"/>")))
            {
                l.Start();

                string message = Message(l.BoxText("Startup Failed"));
                Assert.StartsWith(l.ServerUrl + "lib/missing.jar", message);
                Assert.Contains("(404) Not Found", message);
                Launcher.Exec("xdotool", "key --window " + l.Window("Startup Failed") + " Return");
                Assert.True(l.Process.WaitForExit(60000));
                Assert.Equal(0, l.Count("Launch params"));
            }
        }

        [Fact]
        public void ReportsOldFilesThatCannotBeRemoved()
        {
            using (var l = new Launcher())
            {
                l.Run();
                string jar = Path.Combine(l.App, "lib", "client.jar");
                Launcher.Exec("chattr", "+i \"" + jar + "\"");
                try
                {
                    l.Manifest = l.Manifest.Replace("2026-12-01T10:00:00", "2026-12-02T10:00:00");
                    l.Start();

                    Assert.Contains(" currently cannot update and launch.", Message(l.BoxText("Startup Failed")));
                }
                finally
                {
                    Launcher.Exec("chattr", "-i \"" + jar + "\"");
                }
            }
        }
    }
}
