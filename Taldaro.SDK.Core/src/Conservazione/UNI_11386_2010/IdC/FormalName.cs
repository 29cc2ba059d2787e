/*
 * Wraps the text of a sincro FormalName element. Create reads it from InnerText, and CreateNode
 * writes it back as the InnerText of a new element.
 */
namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	using System;
	using System.Xml;

	public class FormalName : IName
	{
		private string ourValue;

		public string Value
		{
			get { return ourValue; }
			set { ourValue = value; }
		}

		public static bool Create(XmlNode? theXmlNode, out FormalName? theFormalName, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theFormalName = new FormalName();

				string? formalNameInnerText = null;

				// A null node is accepted and yields a FormalName whose Value is null, not a
				// failure.
				if (theXmlNode != null)
				{
					formalNameInnerText = theXmlNode.InnerText;
				}

				theFormalName.Value = formalNameInnerText!;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theFormalName = null;
				return false;
			}
		}

		public bool CreateNode(XmlDocument theXmlDocument, out XmlNode? theXmlNode, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theXmlNode = theXmlDocument.CreateElement("sincro", "FormalName", "http://www.uni.com/U3011/sincro/");

				// InnerText escapes markup characters, so a Value such as a<b is stored as text,
				// not parsed.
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
