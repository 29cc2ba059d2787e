/*
 * Holds the raw inner markup of a sincro EmbeddedMetadata element. Create copies it out of a
 * parsed node and CreateNode writes it back into a new element, so the markup round-trips without
 * being interpreted.
 */
namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	using System;
	using System.Xml;

	public class EmbeddedMetadata : IMetaData
	{
		private string ourEmbeddedMetadataInfo;

		public string EmbeddedMetadataInfo
		{
			get { return ourEmbeddedMetadataInfo; }
			set { ourEmbeddedMetadataInfo = value; }
		}

		internal static bool Create(XmlNode? theXmlNode, out EmbeddedMetadata? theEmbeddedMetadata, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theEmbeddedMetadata = new EmbeddedMetadata();

				string? embeddedMetadataInfoInnerXml = null;

				// A null node is accepted and leaves EmbeddedMetadataInfo null instead of failing.
				if (theXmlNode != null)
				{
					embeddedMetadataInfoInnerXml = theXmlNode.InnerXml.ToString();
				}

				theEmbeddedMetadata.EmbeddedMetadataInfo = embeddedMetadataInfoInnerXml!;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theEmbeddedMetadata = null;
				return false;
			}
		}

		internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode? theXmlNode, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theXmlNode = theXmlDocument.CreateElement("sincro", "EmbeddedMetadata", "http://www.uni.com/U3011/sincro/");

				// Assigning InnerXml parses the string as markup, so malformed text throws here
				// and is reported through the catch as false.
				theXmlNode.InnerXml = EmbeddedMetadataInfo;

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
