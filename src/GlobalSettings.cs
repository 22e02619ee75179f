/*
 * Static helpers for a launcher that works out its remote server from the running exe's file name,
 * or from an execopy= command-line override. GetRemoteBasePath parses that name into a base URL,
 * and RemoteJnlpFileLocation appends the startup-parameters XML file name to it. The class also
 * creates Windows shortcuts, tests whether a folder is writable, logs to the Windows event log and
 * holds a shared process reference.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

public static class GlobalSettings
{
	public static string GetJnlpFileName()
	{
		return "NxWxStartupParams.xml";
	}

	public static string GetCurrentExeVersion()
	{
		return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
	}

	public static string GetLauncherFilePath()
	{
		// get the current full EXE path
		string fullEXEPath = Assembly.GetExecutingAssembly().Location;

		// get the path and filename from the command line
		string[] cmdLineArgs = Environment.GetCommandLineArgs();
		// The loop does not stop at a match, so the last execopy= argument wins; its value is
		// taken as a file name in the exe's folder.
		for (int i=0; i<cmdLineArgs.Length; i++)
		{
			if (cmdLineArgs[i].StartsWith("execopy="))
				fullEXEPath = Path.Combine(Path.GetDirectoryName(fullEXEPath), cmdLineArgs[i].Replace("execopy=", ""));
		}

		return fullEXEPath;
	}

	public static string GetRemoteBasePath()
	{
		
		string exeName = Path.GetFileName(Assembly.GetEntryAssembly().Location);
		string[] cmdLineArgs = Environment.GetCommandLineArgs();

		for (int i = 0; i < cmdLineArgs.Length; i++)
		{
			if (cmdLineArgs[i].StartsWith("execopy="))
				exeName = cmdLineArgs[i].Replace("execopy=", "");
		}

		// Copy suffixes are removed, e.g. "A_host_app (1).exe" becomes "A_host_app.exe" and
		// "A_host_app(1).exe" also becomes "A_host_app.exe".
		if (exeName.Contains(" "))
			exeName = exeName.Split(' ')[0]+".exe";
		if (exeName.Contains("("))
			exeName = exeName.Split('(')[0].Trim() + ".exe";


		if (!exeName.Contains("_"))
			throw new Exception("Unable to determine remote server from exe name [" + exeName + "]");

		//NS - HTTP Insecure
		// 3.2 - proto name http or https for embedded HTTP, or HTTPS...

		string proto = "";
		string urlPart = "";
		string portPart = "";
		string launcherSubURL = "";

		string[] exeNameParts = exeName.Split('_');
		
		if (exeNameParts[1] == "NS")
		{
			// http 
			proto = "http";
			urlPart = exeNameParts[2];

			// included port?
			if (GlobalSettings.IsDigitsOnly(exeNameParts[3]))
			{
				portPart = exeNameParts[3];
				launcherSubURL = exeNameParts[4];
			}
			else
			{
				// default port
				portPart = "8080";
				launcherSubURL = exeNameParts[3];
			}
		}
		else
		{
			// https
			proto = "https";
			urlPart = exeNameParts[1];
			// included port?
			if (GlobalSettings.IsDigitsOnly(exeNameParts[2]))
			{
				portPart = exeNameParts[2];
				launcherSubURL = exeNameParts[3];
			}
			else
			{
				// default port
				portPart = "443";
				launcherSubURL = exeNameParts[2];
			}
		}

		// Hyphens in the host part stand for dots, so every hyphen becomes a dot.
		urlPart = urlPart.Replace('-', '.');

		// now remove the exe extension off the last bit
		launcherSubURL = launcherSubURL.Replace(".exe", "");

		string remoteBasePath = string.Format("{0}://{1}:{2}/{3}/", proto, urlPart, portPart, launcherSubURL);
		// Only the literal strings "80" and "443" are left out of the URL, whatever the protocol.
		if (portPart == "80" || portPart == "443")
			remoteBasePath = string.Format("{0}://{1}/{2}/", proto, urlPart, launcherSubURL);
		
		return remoteBasePath;
	}

	public static bool IsDigitsOnly(string str)
	{
		// An empty string has no characters to reject, so it returns true.
		foreach (char c in str)
		{
			if (c < '0' || c > '9')
				return false;
		}

		return true;
	}

	public static string RemoteJnlpFileLocation(bool basepath = false)
	{
		return GetRemoteBasePath() + GetJnlpFileName();
	}

	public static void CreateShortcut(string shortcutPath, string targetPath, string workingDirectory, string description, string iconLocation)
	{
		IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell(); //Create a new WshShell Interface
		IWshRuntimeLibrary.IWshShortcut rShortcut =
			(IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutPath); //Link the interface to our shortcut

		rShortcut.IconLocation = iconLocation;
		rShortcut.Description = description;                //The description of the shortcut
		rShortcut.TargetPath = targetPath;                  //The real file that is being short cut
		rShortcut.WorkingDirectory = workingDirectory;      //The folder the target starts in
		rShortcut.Save();                                   //Save the shortcut
	}

	public static bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
	{
		try
		{
			// The probe file gets a random name and DeleteOnClose, so it is removed when the using
			// block disposes it.
			using (FileStream fs = File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
			return true;
		}
		catch (Exception)
		{
			// A bare throw rethrows the original exception with its stack trace intact.
			if (throwIfFails)
				throw;
			else
				return false;
		}
	}

	/// <summary>
	/// These values are read once, when the type is first initialised.
	/// </summary>
	public static readonly string AppVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
	public static readonly string AppTitle = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;

	public static bool LogEvent(String msg, EventLogEntryType type = EventLogEntryType.Information)
	{
		bool logged = false;
		try
		{
			// AppTitle is used as the event source; if writing fails, the message goes to the
			// console and false is returned.
			EventLog.WriteEntry(AppTitle, msg, type);
			logged = true;
		}
		catch (Exception)
		{
			Console.WriteLine(msg);
		}
		return logged;
	}

	/// <summary>
	/// Shared static process handle that starts as null.
	/// </summary>
	public static Process nxwxProcess = null;
}
