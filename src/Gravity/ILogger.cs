/*
 * Logging front the framework's classes hold one static instance of, tagged with their type.
 * The format overloads take string.Format placeholders; the Exception overloads log the exception.
 * UnityLogger writes it to the Unity console.
 */
using System;

namespace Gravity
{
	public interface ILogger
	{
		void Trace(string format, params object[] args);
		void Debug(string format, params object[] args);
		void Info(string format, params object[] args);
		void Warn(string format, params object[] args);
		void Error(string format, params object[] args);
		void Error(Exception ex);
		void Fatal(string format, params object[] args);
		void Fatal(Exception ex);
	}
}
