/*
 * Class attribute holding an ERP product's model number, name, client type and web-client flag,
 * all set once by the constructor and readable only through getters.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Classe di Attribute che definisce altri parametri tecnici del prodotto ERP
	/// </summary>
   [AttributeUsage(AttributeTargets.Class)]
    public class ERPData : System.Attribute
	{
		private string ourName;
		public string ModelNumber
		{
			get
			{
				return ourModelNumber;
			}
		}
		private string ourModelNumber;
		public string Name
		{
			get
			{
				return ourName;
			}
		}
		public string ClientType
		{
			get
			{
				return ourClientType;
			}
		}
		private string ourClientType;
		public bool IsWebClient
		{
			get
			{
				return ourIsWebClient;
			}
		}
		private bool ourIsWebClient;
        /// <summary>
        /// Arguments come in the order model number, name, client type, flag, which differs from
        /// the order the fields are declared in; nothing is validated, so nulls are kept as given.
        /// </summary>
        public ERPData(string theModelNumber, string theName, string theClientType, bool theIsWebClient)
        {
            ourModelNumber = theModelNumber;
            ourName = theName;
            ourClientType = theClientType;
            ourIsWebClient = theIsWebClient;
        }
	}
}
