/*
 * Class attribute carrying a database password, a symmetric key and an initialization vector, all
 * fixed at construction and exposed only through read-only properties.
 */
namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Classe di Attribute che specifica il database
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class Database : System.Attribute
	{
		public string Password
		{
			get
			{
				return ourPassword;
			}
		}
		private string ourPassword;
		public string SymmetricKey
		{
			get
			{
				return ourSymmetricKey;
			}
		}
		private string ourSymmetricKey;
		public string InitializationVector
		{
			get
			{
				return ourInitializationVector;
			}
		}
		private string ourInitializationVector;
		/// <summary>
		/// The key must be exactly 32 characters and the vector exactly 16, or an ArgumentException
		/// is thrown, the key being checked first. A null key or vector fails on Length with a
		/// NullReferenceException, and the password is stored without any check.
		/// </summary>
		public Database(string thePassword, string theSymmetricKey, string theInitializationVector)
		{
			if (theSymmetricKey.Length != 32)
			{
				throw new System.ArgumentException("La chiave simmetrica del database deve avere lunghezza 32 caratteri");
			}
			if (theInitializationVector.Length != 16)
			{
				throw new System.ArgumentException("Il vettore di inizializzazione del database deve avere lunghezza 16 caratteri");
			}
			ourPassword = thePassword;
			ourSymmetricKey = theSymmetricKey;
			ourInitializationVector = theInitializationVector;
		}
	}


}
