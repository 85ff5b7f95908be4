/*
 * Implements ILogger over the Unity console. Each line is tagged with the level and the full name
 * of the owning type. Two static settings shared by every instance gate output: a minimum level
 * and a substring filter on the type name. Every method checks the level first, then the filter,
 * then prefixes the format string and hands the untouched args to Unity's formatting call.
 */
using System;
using UnityEngine;

namespace Gravity
{
	public class UnityLogger : ILogger
	{
		/// <summary>
		/// The gates compare enum values, so this declaration order, from least to most severe, is
		/// what ranks the levels.
		/// </summary>
		public enum LogLevel
		{
			Trace,
			Debug,
			Info,
			Warn,
			Error,
			Fatal,
		}

		/// <summary>
		/// With Error as the minimum, Trace through Warn return early; for example, Warn (3) is
		/// below Error (4).
		/// </summary>
		private static LogLevel logLevel = LogLevel.Error;

		//示例："InstanceEntity" "Menu." 只用打印Instance系列Entity和Menu开头的Entity。
		private static string typeFilter = "";

		private string typeName;
		public UnityLogger(System.Type type)
		{
			typeName = type.FullName;
		}

		/// <summary>
		/// An empty filter lets everything through. Otherwise it is a case-sensitive substring test
		/// on the full type name: "Gravity.Net" passes "Gravity.NetworkMessageHandlers".
		/// </summary>
		private bool CheckFilter()
		{
			if (string.IsNullOrEmpty(typeFilter))
			{
				return true;
			}
			if (typeName.Contains(typeFilter))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The caller's format is inserted as text, so its placeholders survive for the later
		/// LogFormat. For example, Warn with "Replace {0}" becomes
		/// "Warn|Gravity.NetworkMessageHandlers|Replace {0}", and args still map to {0}.
		/// </summary>
		private string UpdateFormatString(LogLevel level, string format)
		{
			return string.Format("{0}|{1}|{2}", level, typeName, format);
		}

		public void Trace(string format, params object[] args)
		{
			if (logLevel > LogLevel.Trace)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			format = UpdateFormatString(LogLevel.Trace, format);
			UnityEngine.Debug.LogFormat(format, args);
		}

		public void Debug(string format, params object[] args)
		{
			if (logLevel > LogLevel.Debug)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			format = UpdateFormatString(LogLevel.Debug, format);
			UnityEngine.Debug.LogFormat(format, args);
		}

		public void Info(string format, params object[] args)
		{
			if (logLevel > LogLevel.Info)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			format = UpdateFormatString(LogLevel.Info, format);
			UnityEngine.Debug.LogFormat(format, args);
		}

		public void Warn(string format, params object[] args)
		{
			if (logLevel > LogLevel.Warn)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			format = UpdateFormatString(LogLevel.Warn, format);
			UnityEngine.Debug.LogWarningFormat(format, args);
		}

		public void Error(string format, params object[] args)
		{
			if (logLevel > LogLevel.Error)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			format = UpdateFormatString(LogLevel.Error, format);
			UnityEngine.Debug.LogErrorFormat(format, args);
		}

		/// <summary>
		/// Exceptions go to Unity unprefixed, keeping their own stack trace.
		/// </summary>
		public void Error(Exception ex)
		{
			if (logLevel > LogLevel.Error)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			UnityEngine.Debug.LogException(ex);
		}

		/// <summary>
		/// Unity has no fatal channel, so Fatal goes out as an error with a Fatal tag.
		/// </summary>
		public void Fatal(string format, params object[] args)
		{
			if (logLevel > LogLevel.Fatal)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			format = UpdateFormatString(LogLevel.Fatal, format);
			UnityEngine.Debug.LogErrorFormat(format, args);
		}

		public void Fatal(Exception ex)
		{
			if (logLevel > LogLevel.Fatal)
			{
				return;
			}

			if (!CheckFilter())
			{
				return;
			}

			UnityEngine.Debug.LogException(ex);
		}
	}
}
