/*
 * A single shared AnalyticsManager is created lazily through Instance and reports readiness
 * through IsInit. Every logging method checks IsInit first and returns at once while it is false.
 */
using UnityEngine;

namespace AS
{
	public class AnalyticsManager
	{
		private static		AnalyticsManager	_instance = null;
		/// <summary>
		/// The instance is built on the first read of Instance. The constructor stays public, so
		/// other instances can still be created apart from this one.
		/// </summary>
		public static		AnalyticsManager	Instance { get { if ( _instance == null ) { _instance = new AnalyticsManager(); } return _instance; }}

		/// <summary>
		/// This flag only becomes true inside InitializeFirebase. It is the sole state that IsInit
		/// exposes.
		/// </summary>
		private				bool				_firebaseInitialized = false;

		public bool IsInit { get { return _firebaseInitialized; } }

		public AnalyticsManager()
		{
		}

		public void Init()
		{
		}

		private void InitializeFirebase()
		{
			_firebaseInitialized = true;
		}

		public void LogEvent(string eventName)
        {
			// The same IsInit guard opens every LogEvent overload and LogCurScene.
			if ( !IsInit )
				return;
		}

		public void LogEvent(string eventName, string parameterName, int value)
        {
			if ( !IsInit )
				return;
		}
			
		public void LogEvent(string eventName, string parameterName, double value)
		{
			if ( !IsInit )
				return;
		}
		
		public void LogEvent(string eventName, string parameterName, long value)
		{
			if ( !IsInit )
				return;
		}

		public void LogEvent(string eventName, string parameterName, string value)
		{
			if ( !IsInit )
				return;
		}

		public void LogCurScene(string sceneName)
		{
			if ( !IsInit )
				return;
		}
	}
}
