/*
 * Writes each message to every target in the list: console targets get the line as is, file
 * targets get it after a timestamp and the logger name. The four level methods all go through
 * Write, which drops low levels only for a logger created as verbose. All Logger instances share
 * one static lock for file writes, and a file over 1 MiB is moved to a ".1" file before the next
 * line is appended.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Logging
{
    internal class Logger : ILogging
    {
        private const long MAXIMUM_FILE_SIZE = 1024 * 1024;
        /// <summary>
        /// Static, so the size check, move and append of every Logger in the process run as one
        /// step and cannot interleave.
        /// </summary>
        private static readonly object _fileLock = new object();

        private readonly string _name;
        private readonly List<Tuple<LogType, string>> _targets;
        private readonly bool _verbose;
        private readonly bool _messageOnly;
        private Verbosity _verbosity = Verbosity.Info;

        internal Logger(string name, List<Tuple<LogType, string>> targets, bool verbose, bool messageOnly)
        {
            _name = name;
            _targets = targets;
            _verbose = verbose;
            _messageOnly = messageOnly;
        }

        public void Info(string message) => Write(Verbosity.Info, message);

        public void Warning(string message) => Write(Verbosity.Warning, message);

        public void Error(string message) => Write(Verbosity.Error, message);

        public void Fatal(string message) => Write(Verbosity.Fatal, message);

        public void SetVerbosity(Verbosity verbosity)
        {
            _verbosity = verbosity;
        }

        private void Write(Verbosity level, string message)
        {
            // Levels are ordered Info < Warning < Error < Fatal, so with verbosity Error an Info
            // or Warning message returns here. A logger created with verbose false writes every
            // level whatever SetVerbosity was given.
            if (_verbose && level < _verbosity)
            {
                return;
            }
            // For example, Warning("disk low") becomes "[WARNING] disk low" unless the logger is
            // message only.
            string line = _messageOnly ? message : $"[{level.ToString().ToUpperInvariant()}] {message}";
            foreach (var target in _targets)
            {
                if (target.Item1 == LogType.Debug)
                {
                    Console.WriteLine(line);
                }
                else
                {
                    WriteToFile(target.Item2, String.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1}: {2}",
                        DateTime.Now, _name, line));
                }
            }
        }

        private static void WriteToFile(string path, string line)
        {
            lock (_fileLock)
            {
                var file = new FileInfo(path);
                // The size is checked before the append, so a file can pass 1 MiB by one line. The
                // move overwrites any earlier ".1" file, so only one older file is kept.
                if (file.Exists && file.Length > MAXIMUM_FILE_SIZE)
                {
                    file.MoveTo(path + ".1", true);
                }
                File.AppendAllText(path, line + Environment.NewLine);
            }
        }
    }
}
