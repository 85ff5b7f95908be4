using System.Text;
using System.Security.Cryptography;

namespace Gravity
{
	public static class HashUtility
	{
	    public static string GetMD5Hash(string text)
	    {
	    	byte[] buffer = Encoding.UTF8.GetBytes(text);
	
	        byte[] data = null;
	        using (MD5 md5Hash = MD5.Create())
	        {
	            data = md5Hash.ComputeHash(buffer);
	        }
	        
	        // Create a new Stringbuilder to collect the bytes
	        // and create a string.
	        var sBuilder = new StringBuilder();
	
	        // Loop through each byte of the hashed data
	        // and format each one as a hexadecimal string.
	        for (int i = 0; i < data.Length; i++)
	        {
	            sBuilder.Append(data[i].ToString("x2"));
	        }
	
	        // Return the hexadecimal string.
	        return sBuilder.ToString();
	    }

		public static bool VerifyMD5Hash(string text, string md5Hash)
	    {
	    	if (string.Compare(GetMD5Hash(text), md5Hash, true) == 0)
	        {
	            return true;
	        }
	        return false;
	    }
	}
}
