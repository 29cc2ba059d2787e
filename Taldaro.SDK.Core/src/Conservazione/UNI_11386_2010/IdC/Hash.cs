/*
 * Represents a sincro Hash element: the digest text, the required sincro:function attribute and an
 * optional sincro:canonicalXML flag. Create reads these from a node and CreateNode writes them
 * into a new element; both return false with a message on error.
 */
namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	using System;
	using System.Xml;

	public class Hash
	{
		private string ourValue;

		public string Value
		{
			get { return ourValue; }
			set { ourValue = value; }
		}

		private bool? ourCanonicalXML;

		public bool? CanonicalXML
		{
			get { return ourCanonicalXML; }
			set { ourCanonicalXML = value; }
		}

		private string ourFunction;

		public string Function
		{
			get { return ourFunction; }
			set { ourFunction = value; }
		}

		public static bool Create(XmlNode theXmlNode, out Hash? theHash, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theHash = new Hash();

				string theValue = theXmlNode.InnerText;

				// The function attribute is required here. If it is missing, the dereference
				// throws and Create returns false with that exception's message.
				string theFunction = theXmlNode.Attributes!["sincro:function"]!.Value!;
				string? theCanonicalXML = null;

				if (theXmlNode.Attributes!["sincro:canonicalXML"] != null)
				{
					theCanonicalXML = theXmlNode.Attributes!["sincro:canonicalXML"]!.Value;
				}

				theHash.Value = theValue!;
				theHash.Function = theFunction!;

				// Only the exact strings true and false are mapped. Any other value, for example
				// 1, leaves CanonicalXML null.
				theHash.CanonicalXML = null;

				if (theCanonicalXML == "true") theHash.CanonicalXML = true;
				if (theCanonicalXML == "false") theHash.CanonicalXML = false;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theHash = null;
				return false;
			}
		}

		public bool CreateNode(XmlDocument theXmlDocument, out XmlNode? theXmlNode, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theXmlNode = theXmlDocument.CreateElement("sincro", "Hash", "http://www.uni.com/U3011/sincro/");

				XmlAttribute xmlAttribute = theXmlDocument.CreateAttribute("sincro", "function", "http://www.uni.com/U3011/sincro/");
				xmlAttribute.Value = Function;

				theXmlNode.Attributes!.Append(xmlAttribute!);

				XmlAttribute xmlAttributeCanonicalXML = theXmlDocument.CreateAttribute("sincro", "canonicalXML", "http://www.uni.com/U3011/sincro/");

				// A null flag leaves the attribute off entirely, so a value like 1 read by Create
				// is not written back.
				if (CanonicalXML != null)
				{
					if (CanonicalXML == true)
					{
						xmlAttributeCanonicalXML.Value = "true";
					}
					else if (CanonicalXML == false)
					{
						xmlAttributeCanonicalXML.Value = "false";
					}

					theXmlNode.Attributes!.Append(xmlAttributeCanonicalXML);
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
