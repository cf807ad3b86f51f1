/*
 * Reads and writes a per-user license key string in the registry, under a fixed path joined with
 * the product key as the subkey and a value named k1, and also carries a DSA public key in XML
 * form and a date format string for other licensing code.
 */
using System.Security;
using Base64 = System.Convert;
using Microsoft.Win32;

namespace VelroRio.Licensing
{
	internal class Storage
	{
		internal const string PublicKey = "<DSAKeyValue><P>rnDveKIj9BaRNYJBzNsqXeplL/sDnPyzRAspEweg2ezrk02poSeNWsUfyWwTDUn2zRiuOPleX95tDaQUF75wzU5xcpawByoFkXZa2IeZOhnZOA+/ivgeZRJCuO0rmxI8+PqzhJ1bJY2bm1UZxmqoaqndh5tVbLUXR2MnMOsOF4E=</P><Q>5INns86FDY5IsEdYXOKzpJf89oc=</Q><G>c8dLLodwdLTYnVJt7Dg/Msvd+Akeph3k777gtvzo5Tbt+yKqT3lkXcO8lmVyummOw/ydhJMUWro1nKtppPH8SiRe6Hq+tsEnayf9J/D6ugs+U292W6JSgCyRghgjUt5twqEn/2iAo3TBeB20JIWteQviSQD+lMCLYX765bEj6s8=</G><Y>cBkIoE2v+GZ0OoUfKLJCkmWzAyRjFHh6YTNuFuj5pdwP7muXiCHtnUbtV8ubKPx4V3Xjy7up+n/2DNOhWIsIwGyk2VMG05O92Dw7RxCMftkKyX6Qq7NUZVVNFgs00GOxnLhW/t5dXFuheQxkBcX7SGn6nkhSNfCcUMu+/FB+Zuo=</Y><J>w2x9hQtH4JbypYQJutqrfPkLQNGE6CCk/5CqiLp0IF3CMtHgKZ6e63m/vfKJSjWaq7jHW/wF4KK3B95Q2Rt80HRLzEBWbyiABiVx/nxixao8oRpHinuZwzw/LNrZXPcNK30bNztzuYJbd4yA</J><Seed>3V4AtD3bCs9BcTxec36YxiqWZKc=</Seed><PgenCounter>Ug==</PgenCounter></DSAKeyValue>";
		
		private const string LicPath = @"Velralin Digital\";
		private const string LicKey = "k1";
		
		internal const string DateFormat = "yyyy-MM-dd";
		
		internal static string GetKey(string productKey)
		{
			try
			{
				// Opened read-only; if the subkey or the value is missing, the null result throws
				// and the catch returns "".
				RegistryKey regkey = Registry.CurrentUser.OpenSubKey(LicPath + productKey, false);
				string keyvalue = regkey.GetValue(LicKey).ToString();
				regkey.Close();
				return keyvalue;
			}
			catch
			{
				return "";
			}
		}

		internal static void SetKey(string productKey, string key)
		{
			// CreateSubKey makes the path when it is absent, then a writable handle is opened to
			// store the value, replacing any earlier key.
			Registry.CurrentUser.CreateSubKey(LicPath + productKey);
			RegistryKey regkey = Registry.CurrentUser.OpenSubKey(LicPath + productKey, true);
			regkey.SetValue(LicKey, key);
			regkey.Close();
		}
	}
}
