/*
 * Updates and starts a Java client described by a remote XML manifest, and reports progress in a
 * borderless form. Loading the form starts an asynchronous manifest download. Its handler parses
 * the XML, picks a writable install root and compares BuildTime with the locally saved manifest.
 * On a change it wipes the app folder, copies the launcher exe, makes a shortcut and fetches each
 * <jar> in turn, with every completion starting the next. Otherwise it goes straight to
 * LaunchNxwx, which fetches and unzips a JRE when missing and then starts java.exe. One WebClient
 * serves all downloads, and most failures end in TerminateApp.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.IO.Compression;
using System.Reflection;
using System.Threading.Tasks;

namespace quarotro
{
    public partial class FormLauncher : Form
    {
        /// <summary>
        /// Shared by every download. Each stage attaches its own completion and progress handlers
        /// before an async call and detaches them in its completion handler, so only that stage's
        /// handlers fire. WebClient also runs only one async operation at a time.
        /// </summary>
        WebClient webClient;
        /// <summary>
        /// The manifest parsed from the downloaded XML. Later steps edit it in memory: install-root
        /// entries get environment variables expanded, and the j2se tag gets href and version from
        /// the JRE info file. Path and URL helpers therefore read the edited values.
        /// </summary>
        XmlDocument document;

        /// <summary>
        /// newxml is the raw downloaded manifest, oldxml is the copy saved under the app folder
        /// (empty when there is none), and localJnlp is that copy's path. newxml is written to disk
        /// only after a successful update or when nothing changed.
        /// </summary>
        String localJnlp, oldxml, newxml;

        /// <summary>
        /// Index of the &lt;jar&gt; element being downloaded; starts at 0 and is advanced by the
        /// jar completion handler until it reaches the number of jar elements.
        /// </summary>
        int filesDownloaded;
        /// <summary>
        /// Install root chosen by SetLocalInstallDirectory: the first writable candidate plus
        /// install-folder. Every local path helper builds on it, so none of them may be called
        /// before that method runs.
        /// </summary>
        String localRoot;

        /// <summary>
        /// URL of the most recent download; TerminateApp puts it in front of a 404 message so the
        /// failing file is named.
        /// </summary>
        String lastFileDownloaded = "";
        /// <summary>
        /// Resolved once when the form is constructed, before the manifest or install root is
        /// known.
        /// </summary>
        String remoteJnlp = GlobalSettings.RemoteJnlpFileLocation();
        /// <summary>
        /// Set once SetJ2seInfoFromTextFile has applied the JRE info, so the second LaunchNxwx call
        /// after a JRE download does not fetch and apply it again.
        /// </summary>
        bool j2seSet = false;


        public FormLauncher()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Runs before the manifest arrives; GetRemoteManifest and the manifest handler later
            // append the config URL and build time to this text.
            this.SetLabel("lblVersion", "Launcher Ver: " + GlobalSettings.GetCurrentExeVersion());

            // Sets the protocols for every later HTTPS connection in the process, including the
            // WebClient calls and the PictureBox icon load.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 ;
            webClient = new WebClient();
            // Returns as soon as the async download starts; the rest of startup continues in
            // DownloadJnlpCompletedEventHandler.
            GetRemoteManifest();
        }

        /// <summary>
        /// Looks the control up by name in the form's own Controls, so only the top-level controls
        /// added by the designer can be reached. An unknown name makes the indexer return null and
        /// the assignment throw.
        /// </summary>
        private void SetLabel(string name, string text)
        {
            this.Controls[name].Text = text;
            // Pumps the message loop so the new text paints while synchronous work such as folder
            // setup or extraction holds the UI thread.
            Application.DoEvents();
        }

        /// <summary>
        /// Adds to the bar's current value. ProgressBar throws when Value exceeds Maximum, so
        /// callers size Maximum to cover every increment; the manifest handler uses jar count plus
        /// one.
        /// </summary>
        private void IncrementProgress(int i)
        {
            this.progressBar1.Value = this.progressBar1.Value + i;
        }

        private void DownloadJarCompletedEventHandler(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                IncrementProgress(1);

                // Marks the last list line, the "Downloading href" entry, as done.
                this.UpdateProgressPercentage("done");
                // Detached here because DownloadFile attaches them again for the next jar. Without
                // this, each jar would add another pair and later completions would run this
                // method several times.
                webClient.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(DownloadJarCompletedEventHandler);
                webClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(DownloadJarProgressEventHandler);

                // Must come before e.Result is read: a failed download rethrows its error here,
                // and the catch ends the app.
                HandleException(e.Error);

                // Jar hrefs use '/' separators. For lib/sub/a.jar the parts are lib, sub and
                // a.jar. The loop creates <app>\lib and <app>\lib\sub and collects all three parts
                // after the app path, so the bytes land in <app>\lib\sub\a.jar.
                String[] hrefParts = this.document.GetElementsByTagName("jar").Item(this.filesDownloaded).Attributes["href"].Value.Split('/');
                List<String> filePathItems = new List<string>() { this.LocalAppPath() };
                String tempDirPath = this.LocalAppPath();
                for (int i = 0; i < hrefParts.Length; i++)
                {
                    if (i != hrefParts.Length - 1) {
                        tempDirPath = Path.Combine(tempDirPath, hrefParts[i]);
                        if (!Directory.Exists(tempDirPath))
                            Directory.CreateDirectory(tempDirPath);
                    }
                    filePathItems.Add(hrefParts[i]);
                }

                File.WriteAllBytes( Path.Combine(filePathItems.ToArray()) , e.Result);

                int filesToDownload = this.document.GetElementsByTagName("jar").Count;

                // The pre-increment compares the next index with the count. With 3 jars, 3 > 1
                // after the first file starts the second. After the third, 3 > 3 is false and the
                // finishing branch runs.
                if (filesToDownload > ++this.filesDownloaded)
                    this.DownloadFile();
                else
                {
                    // The manifest is saved only after all jars succeed. The app folder, including
                    // any older copy, was deleted before the update. A run that fails midway
                    // therefore leaves no saved manifest, and the next start compares against an
                    // empty string and downloads everything again.
                    File.WriteAllText(LocalJnlpFilePath(), this.newxml);
                    DownloadMiscFiles();
                    // LaunchNxwx reads the manifest back from disk, so the write above must happen
                    // first.
                    LaunchNxwx();
                }
            }
            catch (Exception ex)
            {
                this.TerminateApp(ex);
            }
        }

        private void DownloadMiscFiles()
        {
            foreach (XmlNode file in this.document.GetElementsByTagName("file"))
            {
                string pth = Path.GetFullPath( Path.Combine(LocalAppPath(), file.Attributes["destination"].Value));
                string href = file.Attributes["href"].Value;

                string url = GetRemoteURL(href);
                LogMsg("downloading file " + pth);

                try
                {
                    // Recorded so that a 404 reported by TerminateApp names this URL.
                    lastFileDownloaded = url;
                    this.webClient.DownloadFile(url, pth);
                }
                catch(Exception e)
                {
                    throw new Exception("Unable to download " + url + " to " + pth + ". " + e.Message);
                }
            }
        }

        private String LocalJnlpFilePath()
        {
            String filename = GlobalSettings.GetJnlpFileName();
            return Path.Combine(LocalAppPath() , filename);
        }

        /// <summary>
        /// Rewrites the last list line with a status in parentheses, keeping the text before the
        /// first '('. For example, "Downloading lib/a.jar (40%)" with msg 60% becomes "Downloading
        /// lib/a.jar (60%)". The designer seeds the list with one line, so the last index exists
        /// even when LogMsg adds nothing.
        /// </summary>
        private void UpdateProgressPercentage(String msg)
        {
            String lastLogMsg = (String)listMsgs.Items[listMsgs.Items.Count - 1];
            lastLogMsg = lastLogMsg.Split('(')[0].Trim();
            lastLogMsg += " (" + msg + ")";
            listMsgs.Items[listMsgs.Items.Count - 1] = lastLogMsg;
        }

        private void DownloadJarProgressEventHandler(object sender, DownloadProgressChangedEventArgs e)
        {
            // Only percentages divisible by 20 are shown (0, 20, 40, 60, 80, 100), which limits
            // repaints of the list.
            if ((e.ProgressPercentage % 20 ).Equals(0)) 
                this.UpdateProgressPercentage(e.ProgressPercentage.ToString() + "%");
        }

        /// <summary>
        /// Starts the async download of the jar at filesDownloaded.
        /// DownloadJarCompletedEventHandler calls this again for each following jar, so only one
        /// jar is in flight.
        /// </summary>
        private void DownloadFile()
        {
            try
            {
                webClient.DownloadDataCompleted += DownloadJarCompletedEventHandler;
                webClient.DownloadProgressChanged += DownloadJarProgressEventHandler;

                // With no <jar> elements, Item returns null and this access throws, which the
                // catch turns into TerminateApp.
                String href = document.GetElementsByTagName("jar").Item(this.filesDownloaded).Attributes["href"].Value;
                LogMsg("Downloading " + href);
                this.SetLabel("lblStatus", "Downloading VallaDor client . . .");
                // Relative hrefs are joined to the remote base path; hrefs starting with http are
                // used unchanged.
                lastFileDownloaded = GetRemoteURL(href);
                this.webClient.DownloadDataAsync(new Uri(lastFileDownloaded));
            }
            catch(Exception e)
            {
                this.TerminateApp(e);
            }
        }


        private void DownloadJreProgressEventHandler(object sender, DownloadProgressChangedEventArgs e)
        {
            // Shows only percentages divisible by 3. It sets the bar directly because DownloadJre
            // set its Maximum to 100.
            if ((e.ProgressPercentage % 3).Equals(0))
            {
                this.progressBar1.Value = e.ProgressPercentage;
                this.UpdateProgressPercentage(e.ProgressPercentage.ToString() + "%");
            }
        }
        

        /// <summary>
        /// Runs when the JRE zip arrives. It saves the zip, extracts it into the versioned JRE
        /// folder, deletes the zip and launches with the JRE check skipped.
        /// </summary>
        private void DownloadJreCompletedEventHandler(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                webClient.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(DownloadJreCompletedEventHandler);
                webClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(DownloadJreProgressEventHandler);

                // Rethrows a failed download before e.Result is touched.
                HandleException(e.Error);

                if (!Directory.Exists(LocalJrePath()))
                    Directory.CreateDirectory(LocalJrePath());

                //The jre is a zip file. We need to extract the files and save them as-is in the jre path.
                String tempJreZipPath =  Path.Combine(this.localRoot, "jre.zip"); 
                // The zip is written to the install root, outside the JRE folder, and deleted
                // after extraction.
                this.SetLabel("lblStatus", "Extracting java files . . .");
                
                LogMsg("Saving zip to " + tempJreZipPath);
                File.WriteAllBytes(tempJreZipPath, e.Result);
                using (var archive = ZipFile.OpenRead(tempJreZipPath))
                {
                    // From here the bar counts archive entries instead of percent.
                    this.progressBar1.Maximum = archive.Entries.Count;
                    this.progressBar1.Value = 0;

                    // Trailing separators are trimmed so the containment check below compares
                    // against the bare folder path.
                    String jreRootFull = Path.GetFullPath(this.LocalJrePath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                    for (int i = 0; i < archive.Entries.Count; i++)
                    {
                        // Every tenth entry (indexes 1, 11, 21, ...) updates the bar, pumps
                        // messages and logs, which keeps the form responsive without a repaint for
                        // each entry.
                        if (i % 10 == 1) { 
                            progressBar1.Value = i;
                            Application.DoEvents();
                            LogMsg("Extract " + archive.Entries[i].FullName);
                        }

                        var entry = archive.Entries[i];
                        List<String> pathParts = entry.FullName.Split('/').ToList();
                        // The first segment of each entry path is replaced by the versioned JRE
                        // folder, which drops the archive's top folder. For example,
                        // top/bin/java.exe becomes <root>\jre\<version>\bin\java.exe, which is
                        // where LaunchNxwx looks for java.exe.
                        pathParts[0] = this.LocalJrePath();
                        String newFilename = Path.GetFullPath(Path.Combine(pathParts.ToArray()));
                        // An entry whose resolved path is neither the JRE folder nor inside it,
                        // for example one using .. segments, stops extraction with an exception.
                        if (!newFilename.Equals(jreRootFull, StringComparison.OrdinalIgnoreCase) &&
                            !newFilename.StartsWith(jreRootFull + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                            throw new Exception("Archive entry " + entry.FullName + " resolves outside of " + jreRootFull);
                        // An empty Name means the entry is a folder (its FullName ends with '/'),
                        // so only the directory is created.
                        if (entry.Name.Equals(String.Empty))
                            Directory.CreateDirectory(newFilename);
                        else
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(newFilename));
                            // ExtractToFile does not overwrite existing files; DownloadJre deletes
                            // and recreates the JRE root beforehand.
                            entry.ExtractToFile(newFilename);
                        }
                    }
                }

                File.Delete(tempJreZipPath);

                // The JRE folder now exists, but true is passed so that LaunchNxwx does not start
                // another download.
                this.LaunchNxwx(true);
            }
            catch(Exception ex)
            {
                this.TerminateApp(ex);
            }
        }


        /// <summary>
        /// Builds &lt;root&gt;\jre\&lt;version&gt; from the j2se version attribute with invalid
        /// path characters removed, so each JRE version gets its own folder. The version can come
        /// from the JRE info file, so this must run after SetJ2seInfoFromTextFile. Without the
        /// attribute, GetTagAttribute throws.
        /// </summary>
        private String LocalJrePath()
        {
            // LEAVE THIS AS A METHOD AND NOT A FIELD. This way we can delete the old jre
            // after the server gets a newer jre available
            String version = this.GetTagAttribute("j2se", "version");
            version = string.Join("", version.Split(Path.GetInvalidPathChars()));
            return Path.Combine(LocalJreRootPath(), version);
        }

        private String LocalJreRootPath()
        {
            return Path.Combine(this.localRoot, "jre");
        }

        //local base directory
        private String LocalAppPath()
        {
            // LEAVE THIS AS METHOD IN CASE LocalJrePath is a method
            Uri uri = new Uri( GlobalSettings.GetRemoteBasePath());
            // The folder name is the first label of the remote host, an underscore, and the first
            // path segment. A host of t.h.d with path /a/b/ gives <root>\t_a; a path of just /
            // gives t_.
            String tenantname = uri.Host.Split('.')[0];
            String launcherSubURL = uri.AbsolutePath.Split('/')[1];

            return Path.Combine(this.localRoot, tenantname + "_" + launcherSubURL);
        }

        /// <summary>
        /// Creates a .lnk named after &lt;title&gt; in the app folder and downloads the
        /// &lt;icon&gt; file for it. When copyToDesktop is true, it then copies the link to the
        /// desktop or to the folder in &lt;shortcutCopyTo&gt;. A missing exe throws before anything
        /// is written.
        /// </summary>
        private void CreateShortcut(String exePath, Boolean copyToDesktop)
        {
            if(!File.Exists(exePath))
            {
                throw new Exception("Cannot create shortcut because file not found " + exePath);
            }

            String linkFilename = this.GetTag("title").InnerText + ".lnk";
            String linkPath = Path.Combine(this.LocalAppPath(), linkFilename);
            String description = this.GetTag("description").InnerText;
            String iconRemoteHref = this.GetTagAttribute("icon", "href");
            String localIconPath = Path.Combine(this.LocalAppPath(), iconRemoteHref);
                     
            if (!Directory.Exists(this.LocalAppPath()))
                Directory.CreateDirectory(this.LocalAppPath());

            lastFileDownloaded = GetRemoteURL(iconRemoteHref);
            // Synchronous download; a failure here throws out of CreateShortcut, and OverwriteExe
            // logs it.
            this.webClient.DownloadFile( GetRemoteURL(iconRemoteHref), localIconPath);

            GlobalSettings.CreateShortcut( linkPath , exePath, this.LocalAppPath(), description, localIconPath);

            String sendToPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            try
            {
                // A missing tag makes GetTag throw, and the catch keeps the desktop. The value
                // "desktop" in any letter case also keeps it. Any other text is used as the folder
                // after its environment variables are expanded.
                XmlNode node = this.GetTag("shortcutCopyTo");
                node.InnerText = Environment.ExpandEnvironmentVariables(node.InnerText);
                String configVal = node.InnerText;
                if (configVal.ToLower() != "desktop")
                    sendToPath = configVal;
            }
            catch
            {
                this.LogMsg("Unable to find <shortcutCopyTo> tag in xml");
            }

            String copyTo = Path.Combine(sendToPath, linkFilename);

            try
            {
                // An existing copy is left alone. With copyToDesktop false nothing is copied, and
                // the link stays only in the app folder.
                if ( File.Exists(copyTo) && copyToDesktop)
                        this.LogMsg(copyTo + " already exists. Create shortcut ignored.");

                else if (copyToDesktop)
                    File.Copy(linkPath, copyTo, true);
            }
            catch
            {
                // A failed copy does not stop startup; the user is told where the link can be
                // found.
                MessageBox.Show(this, "Unable to place a shortcut at " + copyTo + ". It has been placed at " + linkPath + " as well as the install folder "+this.LocalAppPath() +".\r\n\r\n" +
                    "You can copy it to your desktop.", "Unable to create shortcut", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Returns false only when the launcher version check fails, and that check has already
        /// called Application.Exit. Otherwise it sets localRoot from the first writable
        /// &lt;install-root&gt; child and creates the jre and launcher subfolders, or throws with a
        /// list of every non-writable candidate.
        /// </summary>
        private Boolean SetLocalInstallDirectory()
        {
            if (!this.ValidateLauncherVersion())
                return false;

            List<String> nonwritablePaths = new List<String>(); //log in case we want for diag.
            this.localRoot = "";

            // Only the first <install-root> element is read. A manifest without one makes Item(0)
            // return null, and this line throws.
            var possiblePaths = document.GetElementsByTagName("install-root").Item(0).ChildNodes;

            foreach (XmlNode possiblePath in possiblePaths)
            {
                // The loop runs on after a match but skips every later candidate, so the first
                // writable path in document order wins.
                if (!this.localRoot.Equals(string.Empty))
                    continue; //once we find it we're done.

                if (possiblePath.NodeType == XmlNodeType.Element)
                {
                    string pathcandidate = "";
                    possiblePath.InnerText = Environment.ExpandEnvironmentVariables(possiblePath.InnerText);
                    if(Path.IsPathRooted(possiblePath.InnerText))
                        pathcandidate = Path.GetFullPath(possiblePath.InnerText);
                    else 
                    {
                        // A relative candidate is split on backslashes and placed under
                        // USERPROFILE, so AppData\Local becomes <profile>\AppData\Local.
                        var tempPath = possiblePath.InnerText.Split('\\').ToList();
                        tempPath.Insert(0, Environment.GetEnvironmentVariable("USERPROFILE"));
                        pathcandidate = Path.Combine(tempPath.ToArray());
                    }

                    if (GlobalSettings.IsDirectoryWritable(pathcandidate) )
                    {
                        // The <install-folder> name is appended after the check, so writability is
                        // tested on the candidate parent, not on the final folder.
                        String installDirName = this.document.GetElementsByTagName("install-folder").Item(0).InnerText;
                        this.localRoot = Path.Combine(pathcandidate, installDirName);
                        
                        this.SetLabel("lblLocalPath", this.localRoot);
                        this.LogMsg("Using path " + this.localRoot);
                        
                        //ready to continue
                        if (!Directory.Exists(this.localRoot))
                            Directory.CreateDirectory(this.localRoot);
                        if (!Directory.Exists(Path.Combine(this.localRoot, "jre")))
                            Directory.CreateDirectory(Path.Combine(this.localRoot, "jre"));
                        if (!Directory.Exists(Path.Combine(this.localRoot, "launcher")))
                            Directory.CreateDirectory(Path.Combine(this.localRoot, "launcher"));
                    }
                    else
                    {
                        this.LogMsg("skipped non-writable path " + pathcandidate);
                        nonwritablePaths.Add(pathcandidate);
                    }
                }
            }

            // Also reached when install-root has no element children, in which case the reported
            // count is zero.
            if (this.localRoot.Equals(string.Empty))
                throw new Exception("Setup is unable to continue. " +
                    "None of the " + nonwritablePaths.Count + " directorie are writable: " +Environment.NewLine + 
                    String.Join( Environment.NewLine, nonwritablePaths ));

            return true;
        }

        /// <summary>
        /// Returns the first element with the given name from this.document, or from tempDoc when
        /// one is passed. When there is none, it throws a descriptive exception instead of
        /// returning null.
        /// </summary>
        private XmlNode GetTag(String name, XmlDocument tempDoc=null)
        {
            XmlDocument docToUse = tempDoc == null ? this.document : tempDoc;

            var nodes = docToUse.GetElementsByTagName(name);
            if (nodes == null || nodes.Count == 0)
                throw new Exception("Unable to locate xml tag <" + name + "> in the jnlp file");

            return docToUse.GetElementsByTagName(name).Item(0);
        }
        
        /// <summary>
        /// Throws when the attribute is missing, so callers get a named error instead of a null
        /// reference.
        /// </summary>
        private String GetTagAttribute(String tagName, String attributeName)
        {
            if(this.GetTag(tagName).Attributes[attributeName] == null)
                throw new Exception("Found xml tag <" + tagName + "> in the jnlp file, but it doesn't have attribute \""+attributeName+"\"");

            return this.GetTag(tagName).Attributes[attributeName].Value;
        }

        /// <summary>
        /// Passes when the manifest's launcher-configuration version exactly equals
        /// GlobalSettings.AppVersion. Otherwise it shows a notice, opens the remote base path
        /// through the shell and calls Application.Exit. The false result tells the manifest
        /// handler to hide the form and stop.
        /// </summary>
        private Boolean ValidateLauncherVersion()
        {
            if (this.GetTagAttribute("launcher-configuration", "version").Equals(GlobalSettings.AppVersion))
                return true;

            String title  = "Launcher Update Required";

            String msg  = "A new version of the VallaDor Launcher is now available.";
            msg += System.Environment.NewLine + System.Environment.NewLine;
            msg +=  "Pressing OK will open your below VallaDor home page so you can ";
            msg +=  "download and run the updated launcher.";
            msg += System.Environment.NewLine + System.Environment.NewLine;
            msg += GlobalSettings.GetRemoteBasePath();
            DialogResult dri = MessageBox.Show(this, msg , title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (dri == DialogResult.OK)
            {
                System.Diagnostics.Process.Start(GlobalSettings.GetRemoteBasePath());
            }
            Application.Exit();
            return false;
        }

        /// <summary>
        /// Does nothing for null. Otherwise it throws the inner exception when there is one, else
        /// the error itself, so TerminateApp shows the underlying message.
        /// </summary>
        private void HandleException(Exception e)
        {
            if (e == null)
                return;

            if (e.InnerException != null)
                throw e.InnerException;

            throw e;
        }

        /// <summary>
        /// Reads key=value lines from the JRE info file named by the j2se href and writes them into
        /// the j2se tag: location replaces href, and version sets or adds the version attribute.
        /// The downloaded text is cached as jreinfo.txt in the app folder, and the cached copy is
        /// used when the download fails.
        /// </summary>
        private void SetJ2seInfoFromTextFile()
        {
            if (j2seSet.Equals(true))
                return;

            string jreTextFileContent = string.Empty;

            String jreTextFilePath = Path.Combine(LocalAppPath(), "jreinfo.txt");

            //try download current info about jre
            String jreTextFileUrl = this.GetRemoteURL(this.GetTagAttribute("j2se", "href"));
            try
            {
                jreTextFileContent = webClient.DownloadString(jreTextFileUrl);
                // A blank download is not saved, so an older cached copy stays in use.
                if (!String.IsNullOrWhiteSpace(jreTextFileContent))
                {
                    File.WriteAllText(jreTextFilePath, jreTextFileContent);
                }
            }
            catch(Exception e)
            {
                GlobalSettings.LogEvent("Failed to download " + jreTextFileUrl + " " + e.Message, EventLogEntryType.Warning);
                this.LogMsg("Failed to download " + jreTextFileUrl + " " + e.Message);

            }
            //If download fails, try reading from disk
            if (File.Exists(jreTextFilePath))
            {
                // The cached file is read whenever it exists, including right after a successful
                // save, so the content comes from disk whenever a copy is there.
                this.LogMsg("Attempting to use existing file " + jreTextFilePath);
                jreTextFileContent = File.ReadAllText(jreTextFilePath);
            }
            
            if (String.IsNullOrWhiteSpace(jreTextFileContent))
            {
                throw new Exception("Failed to download file " + jreTextFileUrl + " and " + jreTextFilePath + " is missing or invalid");
            }
            
            // Splits on either line ending and drops empty lines. For example, "version = 1.8"
            // gives key version and value 1.8; keys are lowercased and values only trimmed.
            String[] lines = jreTextFileContent.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach(String line in lines)
            {
                String[] kv = line.Split('=');
                String key = kv[0].Trim().ToLower();
                String val = kv[1].Trim();
                // Overwriting href means DownloadJre later fetches the zip from this location
                // instead of from the info file's address.
                if (key.Equals("location"))
                    document.GetElementsByTagName("j2se").Item(0).Attributes["href"].Value = val;
                if (key.Equals("version"))
                {
                    XmlAttribute newAttribute = document.CreateAttribute("version");
                    newAttribute.Value = val;
                    if (document.GetElementsByTagName("j2se").Item(0).Attributes["version"] == null)
                        document.GetElementsByTagName("j2se").Item(0).Attributes.Append(newAttribute);
                    else
                        document.GetElementsByTagName("j2se").Item(0).Attributes["version"].Value = val;

                }
            }

            j2seSet = true;
        }

        /// <summary>
        /// Reports a change when the strings differ and either no copy is saved or the BuildTime
        /// text differs. Two different documents with the same BuildTime count as unchanged. A
        /// missing BuildTime in either document makes GetTag throw.
        /// </summary>
        private Boolean IsXMLDifferent(String newxml, String oldxml)
        {
            if (oldxml == newxml)
                return false;

            if (oldxml.Length == 0)
                return true;

            XmlDocument doc_new = new XmlDocument();
            XmlDocument doc_old = new XmlDocument();

            doc_new.LoadXml( newxml );
            doc_old.LoadXml( oldxml );

            String d1 = this.GetTag("BuildTime", doc_new).InnerText;
            String d2 = this.GetTag("BuildTime", doc_old).InnerText;

            return !d1.Equals(d2);
        }
        
        /// <summary>
        /// Parses the manifest and drives the rest of startup: version label, form height, install
        /// root, title, icon and progress. It then runs either the full update chain or a direct
        /// launch.
        /// </summary>
        private void DownloadJnlpCompletedEventHandler(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                webClient.DownloadDataCompleted -= DownloadJnlpCompletedEventHandler;

                HandleException(e.Error);

                // The bytes are decoded as UTF-8. The same string is later compared with the saved
                // copy and written over it.
                this.newxml = Encoding.UTF8.GetString(e.Result);
                document = new XmlDocument();
                document.LoadXml(this.newxml);

                lblVersion.Visible = GetTagAttribute("launcher-configuration", "version-details").Equals("true");
                // A manifest without BuildTime throws here, which ends startup through the catch.
                this.SetLabel("lblVersion", lblVersion.Text + " [build " + this.GetTag("BuildTime").InnerText + "]");

                // With progress details on, the form grows to show the message list: 161 + 140 +
                // 15 = 316 pixels instead of the designer's 152.
                if (ShowProgressDetails())
                    this.Height = listMsgs.Location.Y + listMsgs.Height + 15;

                // On a launcher version mismatch the exit has already been requested; hiding and
                // returning keeps the rest of the handler from running while the app closes.
                if (!this.SetLocalInstallDirectory())
                {
                    this.Hide();
                    return;
                }
                
                this.SetLabel("lblTitle", this.GetTag("title").InnerText );
                this.SetLabel("lblVendor", this.GetTag("vendor").InnerText);
                this.pictureBox1.Load( GetRemoteURL( GetTagAttribute("icon", "href")));

                // One step for the manifest plus one for each jar, matching the increment below
                // and the one made in each jar completion.
                this.progressBar1.Maximum = document.GetElementsByTagName("jar").Count + 1;
                this.IncrementProgress(1);

                localJnlp = Path.Combine(LocalAppPath(), GlobalSettings.GetJnlpFileName());
                oldxml = File.Exists(localJnlp) ? File.ReadAllText(localJnlp) : "";

                // A changed manifest means a full reinstall of the app folder; an unchanged one
                // reuses the jars already there.
                if (this.IsXMLDifferent(newxml, oldxml))
                {
                    try
                    {
                        if (Directory.Exists(this.LocalAppPath()))
                            Directory.Delete(this.LocalAppPath(), true);
                    }
                    catch (Exception ex)
                    {
                        // A failed delete shows TerminateApp's default message about open files
                        // instead of the exception text.
                        this.TerminateApp(ex, true);
                        return;
                    }
                    Directory.CreateDirectory(this.LocalAppPath());

                    // Copies the launcher and creates the shortcut before the jars start; failures
                    // in either are only logged.
                    this.OverwriteExe();
                    // Starts the jar chain. The handler then returns while the downloads continue
                    // through their callbacks.
                    this.DownloadFile();
                }
                else
                {
                    File.WriteAllText(LocalJnlpFilePath(), newxml);
                    this.LaunchNxwx();
                }
                // Appends "(done)" to whatever line is last in the list at this point.
                UpdateProgressPercentage("done");
            }
            catch (Exception ex)
            {
                this.TerminateApp(ex);
            }
        }

        /// <summary>
        /// Copies the running assembly into the launcher folder under a cleaned name, then creates
        /// a shortcut to that copy. "Launcher (2).exe" becomes "Launcher.exe" through the space
        /// rule, and "Launcher(2).exe" does through the '(' rule.
        /// </summary>
        private void OverwriteExe()
        {

            String filename = Path.GetFileName(GlobalSettings.GetLauncherFilePath());
            if (filename.Contains(' '))
            {
                filename = filename.Split(' ')[0] + ".exe";
            }
            if (filename.Contains('('))
            {
                filename = filename.Split('(')[0].Trim() + ".exe";
            }

            string sourceFilePath = Assembly.GetExecutingAssembly().Location;
            string destFilePath = Path.Combine(this.LocalLauncherDir(), filename);

            try
            {
                LogMsg("Copy " + sourceFilePath);
                LogMsg("to " + destFilePath);
                // Overwrites an existing copy. When source and destination are the same file, as
                // when the launcher already runs from there, File.Copy throws, and only the log
                // records it.
                File.Copy(sourceFilePath, destFilePath, true);
            }
            catch (Exception csex)
            {
                LogMsg(csex.Message);
            }

            try
            {
                CreateShortcut(destFilePath , true);
            }
            catch(Exception scex)
            {
                LogMsg("Faild to create shortcut. " + scex.Message);
            }
        }

        private String LocalLauncherDir()
        {
            return Path.Combine( this.localRoot, "launcher");
        }

        /// <summary>
        /// Starts the async manifest download and shows the form; DownloadJnlpCompletedEventHandler
        /// takes over from there.
        /// </summary>
        private void GetRemoteManifest()
        {
            try
            {
                LogMsg("Downloading jnlp: " + remoteJnlp );
                this.SetLabel("lblVersion", lblVersion.Text + " [config " + remoteJnlp + "]");
                lastFileDownloaded = remoteJnlp;
                this.webClient.DownloadDataCompleted += DownloadJnlpCompletedEventHandler;
                this.webClient.DownloadDataAsync(new Uri(remoteJnlp));
                this.Show();
                Application.DoEvents();
            }
            catch (Exception e)
            {
                this.TerminateApp(e);
            }
        }

        /// <summary>
        /// An empty or whitespace href returns the base path, and one starting with http is
        /// returned as is. Anything else is joined with Path.Combine, which adds a backslash only
        /// when the base does not already end in a separator such as '/'.
        /// </summary>
        private String GetRemoteURL(String href = "")
        {
            String remoteBasePath = GlobalSettings.GetRemoteBasePath();
            if (String.IsNullOrWhiteSpace(href))
                return remoteBasePath;
            
            if( href.StartsWith("http"))
                return href;

            return Path.Combine(remoteBasePath, href);
        }

        /// <summary>
        /// Deletes the whole JRE root, which removes older versions too. It then starts the async
        /// download of the JRE zip from the j2se href, handled by DownloadJreCompletedEventHandler.
        /// </summary>
        private void DownloadJre()
        {
            try
            {
                this.SetLabel("lblStatus", "Removing old jres");

                String rootPath = LocalJreRootPath();
                try
                {
                    if (Directory.Exists(rootPath))
                        Directory.Delete(rootPath, true);
                }
                catch(Exception e)
                {
                    // A locked JRE folder ends startup with the default message about open files.
                    this.TerminateApp(e, true);
                    return;
                }

                Directory.CreateDirectory(rootPath);

                this.SetLabel("lblStatus", "Downloading Java . . .");
                String j2seURL = GetRemoteURL(this.GetTagAttribute("j2se", "href"));
                this.LogMsg("Downloading java runtime");
                this.LogMsg(j2seURL);

                webClient.DownloadDataCompleted += DownloadJreCompletedEventHandler;
                webClient.DownloadProgressChanged += DownloadJreProgressEventHandler;
                this.progressBar1.Maximum = 100;
                this.progressBar1.Value = 0;
                this.lastFileDownloaded = j2seURL;
                webClient.DownloadDataAsync(new Uri(j2seURL));
            }
            catch (Exception e)
            {
                this.TerminateApp(e);
            }
        }
        
        /// <summary>
        /// Builds java's command line in this order: the proxy flag, a classpath of every file in
        /// &lt;app&gt;\lib, the main class, -Xmx and -Xms from the j2se attributes, each
        /// &lt;argument&gt; text in quotes, and last appServUrl set to the remote base path. For
        /// example, a max-heap-size of 1g adds " -Xmx1g".
        /// </summary>
        private String GetNxwxArgs()
        {
            String mainClass = this.GetTagAttribute("application-desc", "main-class");

            //set to true so the app can reach the proxy servers from behind client firewalls
            String retVal = "-Djava.net.useSystemProxies=true";

            retVal += " -classpath \"" + Path.Combine(this.LocalAppPath(), "lib", "*") + "\"";
            retVal += " " + mainClass;
            retVal += " -Xmx" + this.GetTagAttribute("j2se", "max-heap-size");
            retVal += " -Xms" + this.GetTagAttribute("j2se", "initial-heap-size");


            foreach (XmlNode argNode in this.document.GetElementsByTagName("argument"))
            {

                retVal += " \"" + argNode.InnerText + "\"";
            }
            
            retVal += " \"appServUrl=" + GetRemoteURL("") + "\"";

            return retVal;
        }


        /// <summary>
        /// Shows a final message and exits. With useDefaultMsg it shows the fixed text about open
        /// files. Otherwise it shows the inner exception's message (or the exception's own)
        /// followed by the full exception text. The form is hidden first, so only the box remains.
        /// </summary>
        private void TerminateApp(Exception e, Boolean useDefaultMsg=false)
        {
            String msg = "VallaDor currently cannot update and launch. This may be because previous "+
            "session files are still open.  Close any old VallaDor sessions (End Task if needed) and "+
            "wait ~30-60 seconds to be sure  Windows has closed all files, then re-launch. If after "+
            "waiting VallaDor still does not launch, you may need to restart Windows for Windows "+
            "to release the files.";


            if (! useDefaultMsg){
                msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                msg += System.Environment.NewLine + System.Environment.NewLine + e.ToString();
            }

            this.Visible = false;
            // WebClient 404 errors include "(404) Not Found", so such messages get the last
            // requested URL in front.
            if (msg.Contains("404") && msg.Contains("Found"))
                msg = this.lastFileDownloaded + System.Environment.NewLine + System.Environment.NewLine + msg;
            msg = msg.Trim();
            MessageBox.Show(this, msg, "NexusWork Startup Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Application.Exit returns to the caller, so callers with further steps return right
            // after calling this.
            Application.Exit();
        }

        /// <summary>
        /// Opens the &lt;OpenURL&gt; links from the saved manifest with the shell, at most once per
        /// frequency days. Last-open dates are tracked in url_launch_history.txt in the app folder.
        /// The history is rewritten with only the current links, so entries for removed links are
        /// dropped.
        /// </summary>
        private void LaunchWebsites()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml( File.ReadAllText(this.LocalJnlpFilePath() )) ;
            XmlNodeList nodes = doc.GetElementsByTagName("OpenURL");

            if (nodes.Count == 0)
                return;

            String dateHistoryFile = Path.Combine(this.LocalAppPath(), "url_launch_history.txt");
            Dictionary<String, string> history = new Dictionary<String, String>();
            String newFileContent = "";

            if (File.Exists(dateHistoryFile))
            {
                String[] lines = File.ReadAllLines( dateHistoryFile);
                for (int j = 0; j < lines.Length; j++)
                {
                    // Lines have the form key=date; lines without '=' are ignored.
                    if (lines[j].Contains("="))
                    {
                        String[] kv = lines[j].Split('=');
                        history.Add(kv[0], kv[1]);
                    }
                }
            }

            Regex rgx = new Regex("[^a-zA-Z0-9]");
            for(int i =0; i <nodes.Count; i++)
            {
                Boolean shouldOpen = true;

                String href = nodes[i].Attributes["href"].Value;

                // Keys are the href with every non-alphanumeric character removed, so a/b-c and
                // abc share one key.
                String key = rgx.Replace(href, "");
                // With no history entry, the early default date lets any frequency check pass, so
                // a new link opens on its first run.
                String lastDateLaunch = "1970-01-01";
                if (history.ContainsKey(key))
                    lastDateLaunch = history[key];

                DateTime dt = DateTime.Parse(lastDateLaunch);

                if  (nodes[i].Attributes["frequency"] != null) 
                { 
                    int numDaysFreqToOpen = Convert.ToInt16(nodes[i].Attributes["frequency"].Value);
                    // Opens only when today is on or after the last date plus frequency days. A
                    // link last opened 3 days ago with frequency 7 stays closed for 4 more days.
                    // Without a frequency attribute, the link opens on every run.
                    if ( DateTime.Today <  dt.AddDays(numDaysFreqToOpen) )
                        shouldOpen = false;
                }

                if (shouldOpen && nodes[i].Attributes["SkipIFLnchrDLoad"] != null)
                {
                    string dlDirPath = this.LocalLauncherDir();                    
                    string QuaroTroRunningDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                    // With SkipIFLnchrDLoad set to Y, the link stays closed unless the running exe
                    // is in the launcher folder.
                    if (nodes[i].Attributes["SkipIFLnchrDLoad"].Value == "Y" && !dlDirPath.Equals(QuaroTroRunningDir))
                    {
                        shouldOpen = false;
                    }
                }


                if(shouldOpen)
                    System.Diagnostics.Process.Start( href );

                
                // A skipped link keeps its old date, so its frequency window keeps counting from
                // the last real open. Dates are written with ToShortDateString and read with
                // DateTime.Parse, and both use the current culture.
                newFileContent += System.Environment.NewLine + key + "=" + (shouldOpen ? DateTime.Today.ToShortDateString() : dt.ToShortDateString()) ;
            }

            File.WriteAllText(dateHistoryFile, newFileContent.Trim());
        }

        /// <summary>
        /// When the running exe is outside the launcher folder and the desktop is writable,
        /// OverwriteExe copies the exe there and recreates the shortcut. Otherwise only a log line
        /// is written.
        /// </summary>
        private void RetestShortcut()
        {
            string runningEXEFilePath = GlobalSettings.GetLauncherFilePath();
            string targetLauncherDir = LocalLauncherDir();

            if (!runningEXEFilePath.StartsWith(targetLauncherDir))
            {
                String desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (GlobalSettings.IsDirectoryWritable(desktopPath))
                {
                    this.OverwriteExe();
                    return;
                }
                this.LogMsg(desktopPath + " is not accessible. Attempt to recreate shortcut ignored");
            }
        }

        /// <summary>
        /// Final stage, reached after an update, when nothing changed, or after a JRE download
        /// (skipJreCheck true). It opens websites and applies the JRE info. It then either starts a
        /// JRE download whose callback comes back here, or starts java.exe and arranges for the
        /// launcher to exit.
        /// </summary>
        private void LaunchNxwx(Boolean skipJreCheck = false)
        {
            // Sits outside the try, so its errors go to the caller's catch. It needs the manifest
            // to be saved to disk already.
            this.LaunchWebsites();

            try
            {
                System.GC.Collect(); //GC to close out any files in the jar before we re-launch

                this.SetJ2seInfoFromTextFile();

                // LocalJrePath uses the version just applied from the JRE info, so a new version
                // finds no folder and triggers a fresh download.
                if (skipJreCheck.Equals(false) && !Directory.Exists( LocalJrePath()) )
                {
                    this.DownloadJre();
                    //there exists a callback when the download completes that will re-launch this method and take the appropiate action from there
                }
                else
                {

                    this.progressBar1.Maximum = 100;
                    this.progressBar1.Value = 100;
                    this.SetLabel("lblStatus", "Starting VallaDor");

                    //seems it only fixes it for new installation until the shortcut is changed due to changes
                    this.RetestShortcut();

                    GlobalSettings.nxwxProcess = new Process();
                    // java.exe is taken from the versioned JRE bin folder and runs with the app
                    // folder as its working directory. When console is "false", no console window
                    // is created.
                    GlobalSettings.nxwxProcess.StartInfo = new ProcessStartInfo()
                    {
                        FileName = Path.Combine(LocalJrePath(), "bin", "java.exe"),
                        Arguments = GetNxwxArgs(),
                        WorkingDirectory = LocalAppPath(),
                        UseShellExecute = false,
                        CreateNoWindow = this.GetTagAttribute("launcher-configuration", "console").Equals("false"),
                    };

                    // Prepends the JRE bin folder to the child's PATH. The environment dictionary
                    // ignores key case, so "path" reaches PATH.
                    String nxwxProcessPath = Path.Combine(LocalJrePath(), "bin") + ";";
                    nxwxProcessPath += GlobalSettings.nxwxProcess.StartInfo.EnvironmentVariables["path"];
                    GlobalSettings.nxwxProcess.StartInfo.EnvironmentVariables["path"] = nxwxProcessPath;

                    // Redirected output goes to the event log. Redirection requires
                    // UseShellExecute false, which is set above.
                    bool handleStdOut = this.GetTagAttribute("launcher-configuration", "handle-stdout").Equals("true");
                    bool handleStdErr = this.GetTagAttribute("launcher-configuration", "handle-stderr").Equals("true");

                    if (handleStdOut)
                    {
                        GlobalSettings.nxwxProcess.StartInfo.RedirectStandardOutput = true;
                        GlobalSettings.nxwxProcess.OutputDataReceived += new DataReceivedEventHandler(NxwxProcOutputHandler);
                    }

                    if (handleStdErr)
                    {
                        GlobalSettings.nxwxProcess.StartInfo.RedirectStandardError = true;
                        GlobalSettings.nxwxProcess.ErrorDataReceived += new DataReceivedEventHandler(NxwxProcErrorHandler);
                    }

                    // Exited fires only with EnableRaisingEvents set. It is wired only when output
                    // is redirected, because only then does the launcher keep running until the
                    // child ends.
                    if (handleStdErr || handleStdOut)
                    {
                        GlobalSettings.nxwxProcess.Exited += NxwxProcess_Exited;
                        GlobalSettings.nxwxProcess.EnableRaisingEvents = true;
                    }

                    GlobalSettings.nxwxProcess.Start();

                    // The asynchronous reads can begin only after Start.
                    if (handleStdErr)
                        GlobalSettings.nxwxProcess.BeginErrorReadLine();

                    if (handleStdOut)
                        GlobalSettings.nxwxProcess.BeginOutputReadLine();

                    if (handleStdErr || handleStdOut)
                    {
                        this.Hide();
                        Application.DoEvents();
                    }

                    // The arguments are built again for the log from the same document, so the
                    // logged text matches what was passed.
                    string logParams = "Launch params" + Environment.NewLine +
                                    "JRE=" + GlobalSettings.nxwxProcess.StartInfo.FileName + Environment.NewLine +
                                    "ARGS=" + GetNxwxArgs() + Environment.NewLine +
                                    "CWD=" + GlobalSettings.nxwxProcess.StartInfo.WorkingDirectory;
                    GlobalSettings.LogEvent(logParams, EventLogEntryType.Information);

                    // After 1.5 seconds the launcher exits unless output is redirected. In that
                    // case it stays alive, and NxwxProcess_Exited closes it when java ends.
                    Task.Run(async () =>
                    {
                        await Task.Delay(1500);
                        if (handleStdErr || handleStdOut)
                        {
                            Application.DoEvents();
                        }
                        else
                        {
                            Application.Exit();
                        }
                    });
                }
            }
            catch (Exception e)
            {
                this.TerminateApp(e);
            }
        }

        private void NxwxProcess_Exited(object sender, EventArgs e)
        {
            GlobalSettings.LogEvent("closed", EventLogEntryType.Information);
            Application.Exit();
        }

        /// <summary>
        /// Each stdout line goes to the event log as information. Null or empty data, which
        /// includes the end-of-stream signal, is skipped.
        /// </summary>
        private void NxwxProcOutputHandler(object sendingProcess, DataReceivedEventArgs outline)
        {
            if (!String.IsNullOrEmpty(outline.Data))
                GlobalSettings.LogEvent(outline.Data, EventLogEntryType.Information);

        }

        private void NxwxProcErrorHandler(object sendingProcess, DataReceivedEventArgs outline)
        {
            if (!String.IsNullOrEmpty(outline.Data))
            {
                // Stderr lines containing "WARN " are logged as warnings and all others as errors.
                EventLogEntryType lType = outline.Data.Contains("WARN ") ? EventLogEntryType.Warning : EventLogEntryType.Error;
                GlobalSettings.LogEvent(outline.Data, lType);
            }
        }

        /// <summary>
        /// False until the manifest is parsed, so LogMsg drops earlier messages, such as the first
        /// manifest download line.
        /// </summary>
        private Boolean ShowProgressDetails()
        {
            return (this.document != null && this.document.GetElementsByTagName("launcher-configuration").Item(0).Attributes["progress-details"].Value.Equals("true") ) ;
        }

        /// <summary>
        /// Adds a line and selects it so the list scrolls to the newest entry. Does nothing when
        /// progress details are off.
        /// </summary>
        private void LogMsg(String msg)
        {
            if (!ShowProgressDetails())
                return;
            
            this.listMsgs.Items.Add(msg);
            this.listMsgs.SelectedIndex = listMsgs.Items.Count - 1;
            Application.DoEvents();
        }

        /// <summary>
        /// Writes the full exception text to the message list; it neither shows a dialog nor ends
        /// the app.
        /// </summary>
        private void Terminate(Exception e)
        {
            LogMsg(e.ToString());
        }


        /// <summary>
        /// Runs java.exe found through the system PATH with -version and reads the first stderr
        /// line. It returns the third space-separated token without quotes, so `java version
        /// "1.8.0"` gives 1.8.0.
        /// </summary>
        private String GetJavaVersion()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                FileName = "java.exe",
                Arguments = " -version",
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            Process p = Process.Start(startInfo);
            String versionStr = p.StandardError.ReadLine();
            String[] jreVersionInfo = versionStr.Split(' ');
            String jreVersion = jreVersionInfo[2].Replace("\"", "");
            return jreVersion;
        }

        

        private void Button1_Click(object sender, EventArgs e)
        {
            // Records the abort in the event log under GlobalSettings.AppTitle before closing.
            EventLog.WriteEntry(GlobalSettings.AppTitle, "User aborted launch");
            LogMsg("Closing....");
            Application.Exit();
        }
    }
}
