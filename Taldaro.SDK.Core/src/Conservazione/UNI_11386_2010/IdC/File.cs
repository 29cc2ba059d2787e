/*
 * Models one sincro File entry: its ID, Path, Hash, optional PreviousHash and MoreInfo children,
 * and its encoding, extension and format attributes. Create scans the element's children by
 * prefixed name, hands each one to the matching type's Create, and builds the File only after
 * every delegate succeeds. CreateNode does the reverse: it asks each part for its node, appends
 * them in a fixed order, then adds each attribute whose property is non-null. Both methods report
 * problems by returning false with a message instead of throwing.
 */
namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	using System;
	using System.Xml;

	public class File
	{
		public string Encoding
		{
			get { return ourEncoding; }
			set { ourEncoding = value; }
		}

		/// <summary>
		/// The binary default holds only for instances built with new and filled by hand. Create
		/// overwrites it with null when the attribute is absent, and CreateNode then omits
		/// sincro:encoding.
		/// </summary>
		private string ourEncoding = "binary";
		private string ourExtension;

		public string Extension
		{
			get { return ourExtension; }
			set { ourExtension = value; }
		}

		private string ourFormat;

		public string Format
		{
			get { return ourFormat; }
			set { ourFormat = value; }
		}

		/// <summary>
		/// ID and Hash start as empty objects, so CreateNode on a new File can call them without
		/// null checks. PreviousHash and MoreInfo start null and are skipped when writing.
		/// </summary>
		private Identifier ourID = new Identifier();

		public Identifier ID
		{
			get { return ourID; }
			set { ourID = value; }
		}

		private string ourPath;

		public string Path
		{
			get { return ourPath; }
			set { ourPath = value; }
		}

		private Hash ourHash = new Hash();

		public Hash Hash
		{
			get { return ourHash; }
			set { ourHash = value; }
		}

		private PreviousHash ourPreviousHash;

		public PreviousHash PreviousHash
		{
			get { return ourPreviousHash; }
			set { ourPreviousHash = value; }
		}

		private MoreInfo ourMoreInfo;

		public MoreInfo MoreInfo
		{
			get { return ourMoreInfo; }
			set { ourMoreInfo = value; }
		}

		internal static bool Create(XmlNode theXmlNode, out File? theFile, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				XmlNodeList childNodes = theXmlNode.ChildNodes;

				XmlNode? xmlNodeID = null;
				XmlNode? xmlNodePath = null;
				XmlNode? xmlNodeHash = null;
				XmlNode? xmlNodePreviousHash = null;
				XmlNode? xmlNodeMoreInfo = null;

				// Names are compared including the sincro prefix, so an element in the same
				// namespace under another prefix is ignored. A repeated child replaces the earlier
				// one.
				foreach (XmlNode childNode in childNodes)
				{
					if (childNode.NodeType == XmlNodeType.Element)
					{
						if (childNode.Name == "sincro:ID")
						{
							xmlNodeID = childNode;
						}
						else if (childNode.Name == "sincro:Path")
						{
							xmlNodePath = childNode;
						}
						else if (childNode.Name == "sincro:Hash")
						{
							xmlNodeHash = childNode;
						}
						else if (childNode.Name == "sincro:PreviousHash")
						{
							xmlNodePreviousHash = childNode;
						}
						else if (childNode.Name == "sincro:MoreInfo")
						{
							xmlNodeMoreInfo = childNode;
						}
					}
				}

				Identifier? theIdentifier = null;

				// ID and Hash are handed over even when absent. A null node makes those Create
				// calls fail inside their own try, and this method returns their message.
				if (!Identifier.Create(xmlNodeID, out theIdentifier, out theErrorMessage))
				{
					theFile = null;
					return false;
				}

				string? pathStr = null;

				if (xmlNodePath! != null)
				{
					pathStr = xmlNodePath.InnerText;
				}

				Hash? theHash = null;

				if (!Hash.Create(xmlNodeHash, out theHash, out theErrorMessage))
				{
					theFile = null;
					return false;
				}

				PreviousHash? thePreviousHash = null;

				// PreviousHash and MoreInfo are optional: they are parsed only when present and
				// otherwise stay null.
				if (xmlNodePreviousHash! != null)
				{
					if (!PreviousHash.Create(xmlNodePreviousHash, out thePreviousHash, out theErrorMessage))
					{
						theFile = null;
						return false;
					}
				}

				MoreInfo? theMoreInfo = null;

				if (xmlNodeMoreInfo! != null)
				{
					if (!MoreInfo.Create(xmlNodeMoreInfo, out theMoreInfo, out theErrorMessage))
					{
						theFile = null;
						return false;
					}
				}

				string? encoding = null;

				// Attributes are looked up by qualified name, so the lookup also depends on the
				// sincro prefix. A missing attribute leaves the property null.
				if (theXmlNode.Attributes!["sincro:encoding"] != null)
				{
					encoding = theXmlNode.Attributes["sincro:encoding"]!.Value;
				}

				string? extension = null;

				if (theXmlNode.Attributes!["sincro:extension"] != null)
				{
					extension = theXmlNode.Attributes["sincro:extension"]!.Value;
				}

				string? format = null;

				if (theXmlNode.Attributes!["sincro:format"] != null)
				{
					format = theXmlNode.Attributes["sincro:format"]!.Value;
				}

				// The File is created only after all parts have parsed, so a failure never yields
				// a half-filled object.
				theFile = new File();

				theFile.Encoding = encoding!;
				theFile.Extension = extension!;
				theFile.Format = format!;
				theFile.ID = theIdentifier!;
				theFile.Path = pathStr!;
				theFile.Hash = theHash!;
				theFile.PreviousHash = thePreviousHash!;
				theFile.MoreInfo = theMoreInfo!;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theFile = null;
				return false;
			}
		}

		internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode? theXmlNode, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theXmlNode = theXmlDocument.CreateElement("sincro", "File", "http://www.uni.com/U3011/sincro/");

				Identifier theIdentifier = ID;

				XmlNode? xmlNodeID = null;

				if (!theIdentifier.CreateNode(theXmlDocument, out xmlNodeID, out theErrorMessage))
				{
					theXmlDocument = null;
					return false;
				}

				XmlNode? xmlNodePath = theXmlDocument.CreateElement("sincro", "Path", "http://www.uni.com/U3011/sincro/");

				// A null or empty Path still produces a Path element, just with no text.
				if (Path != null && Path != "")
				{
					xmlNodePath.InnerText = Path;
				}

				Hash theHash = this.Hash;

				XmlNode? xmlNodeHash = null;

				if (!theHash.CreateNode(theXmlDocument, out xmlNodeHash, out theErrorMessage))
				{
					theXmlDocument = null;
					return false;
				}

				XmlNode? xmlNodePreviousHash = null;

				if (this.PreviousHash != null)
				{
					if (!this.PreviousHash.CreateNode(theXmlDocument, out xmlNodePreviousHash, out theErrorMessage))
					{
						theXmlDocument = null;
						return false;
					}
				}

				XmlNode? xmlNodeMoreInfo = null;

				if (this.MoreInfo != null)
				{
					if (!this.MoreInfo.CreateNode(theXmlDocument, out xmlNodeMoreInfo, out theErrorMessage))
					{
						theXmlDocument = null;
						return false;
					}

					theXmlNode.AppendChild(xmlNodeMoreInfo);
				}

				// Children go in as ID, Path, Hash, then PreviousHash and MoreInfo when present.
				// Because AppendChild moves a node that is already in the tree, MoreInfo ends up
				// last.
				theXmlNode.AppendChild(xmlNodeID);
				theXmlNode.AppendChild(xmlNodePath);
				theXmlNode.AppendChild(xmlNodeHash);

				if (xmlNodePreviousHash != null)
				{
					theXmlNode.AppendChild(xmlNodePreviousHash);
				}

				if (xmlNodeMoreInfo != null)
				{
					theXmlNode.AppendChild(xmlNodeMoreInfo);
				}

				// Each attribute is created unconditionally but attached only when its property is
				// non-null, so an empty string still yields an empty attribute.
				XmlAttribute xmlAttributeEncoding = theXmlDocument.CreateAttribute("sincro", "encoding", "http://www.uni.com/U3011/sincro/");
				xmlAttributeEncoding.Value = Encoding;

				if (Encoding != null)
				{
					theXmlNode.Attributes!.Append(xmlAttributeEncoding);
				}

				XmlAttribute xmlAttributeExtension = theXmlDocument.CreateAttribute("sincro", "extension", "http://www.uni.com/U3011/sincro/");
				xmlAttributeExtension.Value = Extension;

				if (Extension != null)
				{
					theXmlNode.Attributes!.Append(xmlAttributeExtension);
				}

				XmlAttribute xmlAttributeFormat = theXmlDocument.CreateAttribute("sincro", "format", "http://www.uni.com/U3011/sincro/");
				xmlAttributeFormat.Value = Format;

				if (Format != null)
				{
					theXmlNode.Attributes!.Append(xmlAttributeFormat);
				}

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
