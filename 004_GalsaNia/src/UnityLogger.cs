using UnityEngine;
using GalsaNia.Core.Utils;

/// rceiver for unity debug messages
public class UnityLogger : MonoBehaviour {

	// initialise listener for logger
	private void Awake() {
		if (Debug.isDebugBuild) {
			Logger.LoggingMessage 		+= new System.EventHandler<LogEventArgs>(Logger_LoggingMessage);
			Logger.BeginSampleHandler 	+= new System.EventHandler<LogEventArgs>(Logger_BeginSample);
			Logger.EndSampleHandler 	+= new System.EventHandler<LogEventArgs>(Logger_EndSample);
		}
	}

	// listen on logger message for unity event
	private void Logger_EndSample(object sender, LogEventArgs e) {
		
	}

	// listen on logger message for unity event
	private void Logger_BeginSample(object sender, LogEventArgs e) {
		
	}

	private void Logger_LoggingMessage(object sender, LogEventArgs e)
	{
		// EXCEPTION is logged as a plain Log, not LogError. Levels not listed here are dropped.
		switch (e.level) {
			case LogLevel.EXCEPTION:
				UnityEngine.Debug.Log(e.message);
				break;
            case LogLevel.INFO:
                UnityEngine.Debug.Log(e.message);
				break;
			case LogLevel.WARNING:
                UnityEngine.Debug.LogWarning(e.message);
				break;
			case LogLevel.ERROR:
                UnityEngine.Debug.LogError(e.message);
				break;
		}
	}

}
