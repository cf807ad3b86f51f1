using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace VelroRio.Licensing
{
	/// <summary>
	/// A product's licensing. A stored licence key (Storage) is
	/// Base64(payload) + "." + Base64(DSA-SHA1 signature of payload), where payload is the UTF-8 text
	/// "ProductKey;yyyy-MM-dd" with the last day of the licence. It counts only when the signature
	/// verifies against Storage.PublicKey, the product matches and the day has not passed.
	/// </summary>
	public abstract class ADLicenseProvider
	{
		public abstract string ProductKey { get; }

		public abstract string ProductName { get; }

		public abstract Assembly CurrentAssembly { get; }

		/// <summary>
		/// A trial product runs without a licence key, on a trial licence.
		/// </summary>
		public virtual bool IsTrial
		{
			get { return false; }
		}

		/// <summary>
		/// The licence for an instance of type: the stored key's when it is valid, else a trial
		/// licence for a trial product; otherwise a LicenseException.
		/// </summary>
		public static ADLicense Validate(Type type, object instance, ADLicenseProvider provider)
		{
			string key = Storage.GetKey(provider.ProductKey);
			if (IsValidKey(key, provider.ProductKey))
				return new ADLicense(key, false);

			if (provider.IsTrial)
				return new ADLicense(string.Empty, true);

			throw new LicenseException(type, instance, "There is no valid licence key for " + provider.ProductName + ".");
		}

		private static bool IsValidKey(string key, string productKey)
		{
			try
			{
				string[] parts = key.Split('.');
				if (parts.Length != 2)
					return false;

				byte[] payload = Convert.FromBase64String(parts[0]);
				using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider())
				{
					dsa.FromXmlString(Storage.PublicKey);
					if (!dsa.VerifyData(payload, Convert.FromBase64String(parts[1])))
						return false;
				}

				string[] fields = Encoding.UTF8.GetString(payload).Split(';');
				return fields.Length == 2
					&& fields[0] == productKey
					&& DateTime.ParseExact(fields[1], Storage.DateFormat, CultureInfo.InvariantCulture) >= DateTime.Today;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (CryptographicException)
			{
				return false;
			}
		}
	}

	public class ADLicense : License
	{
		private string _LicenseKey;
		private bool _IsTrial;

		internal ADLicense(string licenseKey, bool isTrial)
		{
			_LicenseKey = licenseKey;
			_IsTrial = isTrial;
		}

		public override string LicenseKey
		{
			get { return _LicenseKey; }
		}

		public bool IsTrial
		{
			get { return _IsTrial; }
		}

		public override void Dispose()
		{
		}
	}

	/// <summary>
	/// Marks a class whose instances are validated by an ADLicenseProvider.
	/// </summary>
	public interface IADLicensed
	{
	}
}
