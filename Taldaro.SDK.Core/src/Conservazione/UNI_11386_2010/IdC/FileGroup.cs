/*
 * Models a sincro FileGroup: an optional Label, its File entries in document order, and an
 * optional MoreInfo. Create gathers the children by prefixed name, turns each File element into a
 * File through File.Create, and stops at the first failure with that File's message. CreateNode
 * builds every child node first and appends them only afterwards, in the order Label, Files,
 * MoreInfo.
 */
namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	using System;
	using System.Xml;
	using System.Collections.Generic;

	public class FileGroup
	{
		private string ourLabel;

		public string Label {
			get { return ourLabel; }
			set { ourLabel = value; }
		}

		/// <summary>
		/// Starts empty, so a new group can be filled with Files.Add and serialized without extra
		/// setup.
		/// </summary>
		private List<File> ourFiles = new List<File>();

		public List<File> Files {
			get { return ourFiles; }
			set { ourFiles = value; }
		}

		private MoreInfo ourMoreInfo;

		public MoreInfo MoreInfo {
			get { return ourMoreInfo; }
			set { ourMoreInfo = value; }
		}

		internal static bool Create(XmlNode theXmlNode, out FileGroup? theFileGroup, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				XmlNodeList childNodes = theXmlNode.ChildNodes;

				XmlNode? xmlNodeLabel = null;
				List<XmlNode>? xmlNodeFileList = null;
				XmlNode? xmlNodeMoreInfo = null;

				foreach (XmlNode childNode in childNodes)
				{
					if (childNode.NodeType == XmlNodeType.Element)
					{
						// Label and MoreInfo keep their last occurrence, while every File element
						// is kept in order.
						if (childNode.Name == "sincro:Label")
						{
							xmlNodeLabel = childNode;
						}
						else if (childNode.Name == "sincro:File")
						{
							if (xmlNodeFileList == null)
							{
								xmlNodeFileList = new List<XmlNode>();
							}

							xmlNodeFileList.Add(childNode);
						}
							else if (childNode.Name == "sincro:MoreInfo")
						{
							xmlNodeMoreInfo = childNode;
						}
					}
				}


				string? theLabel = null;

				if (xmlNodeLabel! != null)
				{
					theLabel = xmlNodeLabel.InnerText;
				}


				// Files are parsed in document order, so the resulting list follows the element
				// sequence. One failing File aborts the whole group.
				List<File> theFileList = new List<File>();

				foreach (XmlNode xmlNode in xmlNodeFileList!)
				{
					File? theFile = null;

					if (!File.Create(xmlNode, out theFile, out theErrorMessage))
					{
						theFileGroup = null;
						return false;
					}

					theFileList.Add(theFile!);
				}


				MoreInfo? theMoreInfo = null;

				if (xmlNodeMoreInfo! != null)
				{
					if (!MoreInfo.Create(xmlNodeMoreInfo, out theMoreInfo, out theErrorMessage))
					{
						theFileGroup = null;
						return false;
					}
				}

				theFileGroup = new FileGroup();

				theFileGroup.Label = theLabel!;
				theFileGroup.Files = theFileList!;
				theFileGroup.MoreInfo = theMoreInfo!;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theFileGroup = null;
				return false;
			}
		}

		internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode? theXmlNode, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theXmlNode = theXmlDocument.CreateElement("sincro", "FileGroup", "http://www.uni.com/U3011/sincro/");

				XmlNode? xmlNodeLabel = theXmlDocument.CreateElement("sincro", "Label", "http://www.uni.com/U3011/sincro/");

				// A null Label leaves the element without text, and the check at the append step
				// then drops it entirely, so no empty Label is written.
				if (Label != null)
				{
					xmlNodeLabel.InnerText = Label;
				}

				// Nodes are collected before anything is appended, so a failing File stops the
				// method before the group element gets any children.
				List<XmlNode> xmlNodeFileList = new List<XmlNode>();

				foreach (File theFile in Files)
				{
					XmlNode? xmlNodeFile = null;

					if (!theFile.CreateNode(theXmlDocument, out xmlNodeFile, out theErrorMessage))
					{
						theXmlDocument = null;
						return false;
					}

					xmlNodeFileList.Add(xmlNodeFile);
				}


				XmlNode? xmlNodeMoreInfo = null;

				if (this.MoreInfo != null)
				{
					if (!this.MoreInfo.CreateNode(theXmlDocument, out xmlNodeMoreInfo, out theErrorMessage))
					{
						theXmlDocument = null;
						return false;
					}
				}

				if (Label != null)
				{
					theXmlNode.AppendChild(xmlNodeLabel);
				}

				foreach (XmlNode xmlNode in xmlNodeFileList)
				{
					theXmlNode.AppendChild(xmlNode);
				}

				// MoreInfo goes last, after all File elements.
				if (this.MoreInfo != null)
				{
					theXmlNode.AppendChild(xmlNodeMoreInfo);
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
