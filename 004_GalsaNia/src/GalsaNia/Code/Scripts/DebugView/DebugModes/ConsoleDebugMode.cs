/*
 * Debug console that records every message Unity logs while this mode exists and shows them
 * filtered by type. The constructor subscribes HandleLog to Application.logMessageReceived.
 * HandleLog wraps each log text, stack trace and type in a LogMessage and queues it in arrival
 * order. The static area holds four toggles, and the scroll area draws the enabled messages tinted
 * by GetColor, each optionally followed by its stack trace.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
    /// <summary>
    /// Immutable record of one log callback, holding its text, stack trace and type.
    /// </summary>
    class LogMessage
    {
        public LogMessage(string log, string stackTrace, LogType type)
        {
            this.Log = log;
            this.StackTrace = stackTrace;
            this.LogType = type;
        }

        public string Log { get; private set; }
        public string StackTrace { get; private set; }
        public LogType LogType { get; private set; }
    }

    public class ConsoleDebugMode : AbstractDebugMode
    {
        /// <summary>
        /// All toggles start false, so no messages are listed until at least one type group is
        /// switched on.
        /// </summary>
        private bool _showExceptions;
        private bool _showWarnings;
        private bool _showLogs;
        private bool _showStackTrace;

        /// <summary>
        /// Holds messages in arrival order for display; nothing in this class dequeues them.
        /// </summary>
        private Queue<LogMessage> _messages = new Queue<LogMessage>();
        private Vector2 _scrollPos;

        public ConsoleDebugMode()
        {
            // Registered once per instance, so messages are collected whether or not this mode is
            // being shown.
            Application.logMessageReceived += HandleLog;
        }

        public override DebugViewCategory Category { get { return DebugViewCategory.MISC; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public override string Description
        {
            get
            {
                return "See all console logs and filter for specific messages.";
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get
            {
                return "Console";
            }
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public override int Priority
        {
            get
            {
                return 0;
            }
        }

        private void HandleLog(string log, string stackTrace, LogType type)
        {
            _messages.Enqueue(new LogMessage(log, stackTrace, type));
        }

        /// <summary>
        /// Prints the static content.
        /// </summary>
        public override void PrintStaticContent()
        {
            if (GUILayout.Button("Toggle Exceptions", DebugView.BUTTON_STYLE))
            {
                _showExceptions = !_showExceptions;
            }

            if (GUILayout.Button("Toggle Warnings", DebugView.BUTTON_STYLE))
            {
                _showWarnings = !_showWarnings;
            }

            if (GUILayout.Button("Toggle Logs", DebugView.BUTTON_STYLE))
            {
                _showLogs = !_showLogs;
            }

            if (GUILayout.Button("Toggle StackTrace", DebugView.BUTTON_STYLE))
            {
                _showStackTrace = !_showStackTrace;
            }
        }

        /// <summary>
        /// Prints the scroll view content.
        /// </summary>
        public override void PrintScrollViewContent()
        {
            foreach (LogMessage message in _messages)
                {
                    // Error and Exception share the exceptions toggle, while Assert messages match
                    // none of the three groups and are never listed.
                    if (((message.LogType == LogType.Exception
                        || message.LogType == LogType.Error
                        ) && _showExceptions)
                        || (message.LogType == LogType.Warning && _showWarnings)
                        || (message.LogType == LogType.Log && _showLogs))
                    {
                        // The color is set per message because GUI.color tints every control drawn
                        // after it.
                        GUI.color = GetColor(message);
                        GUILayout.Label(message.Log);
                        if (_showStackTrace)
                        {
                            GUILayout.Label(message.StackTrace);
                        }
                    }
                }

            // Resets the tint so GUI drawn after this mode is not left red or yellow.
            GUI.color = Color.white;
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>The color</returns>
        private Color GetColor(LogMessage message)
        {
            switch (message.LogType)
            {
                case LogType.Error:
                case LogType.Exception:
                    return Color.red;
                case LogType.Warning:
                    return Color.yellow;
                default:
                    return Color.white;
            }
        }
    }
}
