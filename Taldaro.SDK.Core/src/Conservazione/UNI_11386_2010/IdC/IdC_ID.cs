/*
 * Holds the text of a sincro IdC_ID element and its optional sincro:scheme attribute. Create reads
 * them from a node and CreateNode writes them into a new element.
 */
namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	using System;
	using System.Xml;

	public class IdC_ID
	{
		private string ourValue;

		public string Value
		{
			get { return ourValue; }
			set { ourValue = value; }
		}

		private string ourScheme;

		public string Scheme
		{
			get { return ourScheme; }
			set { ourScheme = value; }
		}

		public static bool Create(XmlNode theXmlNode, out IdC_ID? theIdC_ID, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theIdC_ID = new IdC_ID();

				// The node must not be null: reading InnerText on null throws, and Create returns
				// false.
				string theValue = theXmlNode.InnerText;

				string? theScheme = null;

				// A missing scheme attribute leaves Scheme null, and a null Scheme makes
				// CreateNode omit the attribute, so the attribute's absence survives a round trip.
				if (theXmlNode.Attributes!["sincro:scheme"] != null)
				{
					theScheme = theXmlNode.Attributes!["sincro:scheme"]!.Value;
				}

				theIdC_ID.Value = theValue!;
				theIdC_ID.Scheme = theScheme!;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theIdC_ID = null;
				return false;
			}
		}

		public bool CreateNode(XmlDocument theXmlDocument, out XmlNode? theXmlNode, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theXmlNode = theXmlDocument.CreateElement("sincro", "IdC_ID", "http://www.uni.com/U3011/sincro/");

				XmlAttribute xmlAttribute = theXmlDocument.CreateAttribute("sincro", "scheme", "http://www.uni.com/U3011/sincro/");
				xmlAttribute.Value = Scheme;

				if (Scheme != null)
				{
					theXmlNode.Attributes!.Append(xmlAttribute!);
				}

				theXmlNode.InnerText = Value;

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
