// Stand-in for the Xbox One UnityPluginLog plugin: passes the plugins' log lines to OnLog and appends them to the
// log file when one is set.
using System;
using System.IO;
using UnityEngine;

namespace UnityPluginLog
{
    public enum LogChannels
    {
        LOG,
        ERROR,
        EXCEPTION
    }

    public delegate void LogHandler(LogChannels channel, string message);

    public static class PluginLogManager
    {
        static string logFile;

        public static event LogHandler OnLog;

        // Where the lines are appended, or null when there is no log file.
        public static string LogFilePath
        {
            get { return logFile; }
        }

        // An empty path keeps the log file already set.
        public static void Create(string path)
        {
            if (!string.IsNullOrEmpty(path)) SetLogPath(path);
        }

        // A path that is not rooted here (such as the console's "T:\plugins.log") goes under
        // Application.persistentDataPath.
        public static void SetLogPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                logFile = null;
                return;
            }
            string local = path.Replace('\\', '/');
            logFile = Path.IsPathRooted(local) ? local : Path.Combine(Application.persistentDataPath, local);
        }

        public static void Log(string message)
        {
            Write(LogChannels.LOG, message);
        }

        public static void LogError(string message)
        {
            Write(LogChannels.ERROR, message);
        }

        internal static void Write(LogChannels channel, string message)
        {
            LogHandler handler = OnLog;
            if (handler != null) handler(channel, message);
            if (logFile == null) return;
            try
            {
                string folder = Path.GetDirectoryName(logFile);
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                File.AppendAllText(logFile, "[" + channel + "] " + message + Environment.NewLine);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is NotSupportedException)
            {
            }
        }

        // Runs a game callback as the plugins do: an exception it throws is caught and logged on the EXCEPTION
        // channel (and in the Unity log) instead of reaching the plugin.
        internal static void RunCallback(string source, Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Write(LogChannels.EXCEPTION, source + ": " + e);
            }
        }
    }
}
