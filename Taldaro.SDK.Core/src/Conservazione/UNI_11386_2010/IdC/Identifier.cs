/*
 * Holds the value and optional sincro:scheme attribute of a sincro ID element. File uses it for
 * its ID child, reading it in Create and writing it in CreateNode.
 */
namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	using System;
	using System.Xml;

	public class Identifier
	{
		private string ourID;

		public string ID
		{
			get { return ourID; }
			set { ourID = value; }
		}

		private string ourScheme;

		public string Scheme
		{
			get { return ourScheme; }
			set { ourScheme = value; }
		}

		public static bool Create(XmlNode theXmlNode, out Identifier? theIdentifier, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theIdentifier = new Identifier();

				// A null node throws here and Create returns false, which is how File.Create
				// rejects a File without an ID.
				string theID = theXmlNode.InnerText;
				string? theScheme = null;

				if (theXmlNode.Attributes!["sincro:scheme"] != null)
				{
					theScheme = theXmlNode.Attributes!["sincro:scheme"]!.Value;
				}

				theIdentifier.ID = theID!;
				theIdentifier.Scheme = theScheme!;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theIdentifier = null;
				return false;
			}
		}

		public bool CreateNode(XmlDocument theXmlDocument, out XmlNode? theXmlNode, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// The element is named ID, not Identifier, which matches the name File.Create
				// looks for.
				theXmlNode = theXmlDocument.CreateElement("sincro", "ID", "http://www.uni.com/U3011/sincro/");

				XmlAttribute xmlAttribute = theXmlDocument.CreateAttribute("sincro", "scheme", "http://www.uni.com/U3011/sincro/");
				xmlAttribute.Value = Scheme;

				// The scheme attribute is attached only when Scheme is non-null; an empty string
				// still produces an empty attribute.
				if (Scheme != null)
				{
					theXmlNode.Attributes!.Append(xmlAttribute!);
				}

				theXmlNode.InnerText = ID;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theXmlNode = null;
				return false;
			}
		}
	}
}
