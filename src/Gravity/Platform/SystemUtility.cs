/*
 * Lazily created singleton that forwards clipboard and channel-ID calls to
 * AndroidUtility.Instance, with optional logging. It also turns Application.version into an
 * integer version code. The Nested holder class delays construction until Instance is first read,
 * and the runtime's type initialization creates it only once.
 */
using System;
using Gravity.Platform.Android;
using UnityEngine;

namespace Gravity.Platform
{
	public class SystemUtility
	{
	    private bool enableDebug = false;
	    private ISystemUtility systemUtility;

	    public static SystemUtility Instance
	    {
	        get
	        {
	            return Nested.instance;
	        }
	    }

	    private SystemUtility()
	    {
	        systemUtility = Gravity.Platform.Android.AndroidUtility.Instance;
	    }

	    public void SetClipboard(string text)
	    {
	        if (enableDebug)
	        {
	            Debug.LogFormat("SetClipboard, text={0}", text);
	        }
	        systemUtility.SetClipboard(text);
	    }

	    public void GetClipboard(Action<string> callback)
	    {
	        if (enableDebug)
	        {
	            Debug.LogFormat("GetClipboard, callback={0}", callback);
	        }
	        systemUtility.GetClipboard(callback);
	    }

	    public string GetChannelID()
	    {
	        var result = systemUtility.GetChannelID();
	        if (enableDebug)
	        {
	            Debug.LogFormat("GetChannelID: {0}", result);
	        }
	        return result;
	    }

		/// <summary>
		/// 获取包体版本码(不处理版本规则中超过位数的情况，超过了位数只按位数计算，如2.0.100，会算成2.0.100)
		/// </summary>
		public int GetVersionCode()
		{
			var version = Application.version;
			if (string.IsNullOrEmpty(version))
			{
				return 0;
			}

			var parts = version.Split('.');
			if (parts.Length != 3)
			{
				return 0;
			}

			// A part that is not an integer makes int.Parse throw a FormatException.
			var major = int.Parse(parts[0]);
			var minor = int.Parse(parts[1]);
			var patch = int.Parse(parts[2]);

			// Two decimal digits each for minor and patch, e.g. "2.1.5" gives 20000 + 100 + 5 =
			// 20105.
			return major * 10000 + minor * 100 + patch;
		}

	    private class Nested
	    {
	        internal static readonly SystemUtility instance = new SystemUtility();
	    }
	}
}
