/*
 * An NLog logger that prefixes trace and debug messages with one tab per LogLevel, so nested steps
 * appear indented in the log.
 */
using System;
using NLog;

namespace RALROVO.PIDLinker.Common.Helpers
{
    // Добавляет возможность регулировать отступы между записями в логе
    public class LoggerExtended : Logger
    {
        private string _logPref = "";

        private int _logLevel;
        public int LogLevel
        {
            get => _logLevel;
            // The prefix is rebuilt only when the level changes: 2 gives two tabs, and zero or a
            // negative value gives none.
            set
            {
                if (_logLevel == value) return;
                _logLevel = value;
                _logPref = "";
                for (var i = 0; i < _logLevel; i++) _logPref += "\t";
            }
        }

        #region Wrappers for base Logger methods

        /// <summary>
        /// Only these wrappers add the prefix; calling the inherited Trace or Debug directly writes
        /// no indent.
        /// </summary>
        public void TreeTrace(string message) => Trace(_logPref + message);
        public void TreeTrace(string message, params object[] args) => Trace(_logPref + message, args);

        public void TreeDebug(Exception exception, string message) => Debug(exception, _logPref + message);
        public void TreeDebug(string message) => Debug(_logPref + message);
        public void TreeDebug(string message, params object[] args) => Debug(_logPref + message, args);

        #endregion
    }
}
