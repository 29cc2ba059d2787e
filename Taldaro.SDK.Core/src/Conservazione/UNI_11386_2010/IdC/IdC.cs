/*
 * Reads, validates and writes a whole sincro IdC document: a SelfDescription, a VdC, any number of
 * FileGroups and a Process. Create first checks the stream against the IdC.xsd schema embedded in
 * the assembly, then rewinds it and loads it into an XmlDocument. It sorts the root's children by
 * prefixed name, hands each to the matching type's Create, and assembles the IdC only when all
 * succeed. ToXml goes the other way, starting from a fixed root element and attaching the nodes
 * each part produces. Failures come back as a false return with a message.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.IO;
using System.Reflection;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
	public class IdC
	{
		/// <summary>
		/// SelfDescription, VdC and Process start as new objects, so ToXml can call CreateNode on
		/// them without null checks.
		/// </summary>
		private SelfDescription ourSelfDescription = new SelfDescription();

		public SelfDescription SelfDescription
		{
			get { return ourSelfDescription; }
			set { ourSelfDescription = value; }
		}

		private VdC ourVdC = new VdC();

		public VdC VdC
		{
			get { return ourVdC; }
			set { ourVdC = value; }
		}

		private List<FileGroup> ourFileGroups = new List<FileGroup>();

		public List<FileGroup> FileGroups {
			get { return ourFileGroups; }
			set { ourFileGroups = value; }
		}

		private Process ourProcess = new Process();

		public Process Process
		{
			get { return ourProcess; }
			set { ourProcess = value; }
		}

		/// <summary>
		/// The return value tells whether validation could run at all. Whether the document matched
		/// the schema is reported separately in theValidationSuccess, with the reason in
		/// theValidationError.
		/// </summary>
		public static bool ValidateXML(string theXmlPath, out bool theValidationSuccess, out string? theValidationError, out string? theErrorMessage)
		{
			try
			{
				// The schema is read from an embedded manifest resource, so this resource name
				// must match the embedded one exactly.
				using (Stream theAssemblyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC.Schemas.IdC.xsd")!)
				{
					theValidationSuccess = Utility.ValidateXml(theXmlPath, "http://www.uni.com/U3011/sincro/", theAssemblyStream, out theValidationError);
				}

				theErrorMessage = "";
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theValidationError = null;
				theValidationSuccess = false;
				return false;
			}
		}

		public static bool ValidateXML(Stream theXmlStream, out bool theValidationSuccess, out string? theValidationError, out string? theErrorMessage)
		{
			try
			{
				using (Stream theAssemblyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC.Schemas.IdC.xsd")!)
				{
					theValidationSuccess = Utility.ValidateXml(theXmlStream, "http://www.uni.com/U3011/sincro/", theAssemblyStream, out theValidationError);
				}

				theErrorMessage = "";
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theValidationError = null;
				theValidationSuccess = false;
				return false;
			}
		}

		/// <summary>
		/// Opens the file read-only with read sharing and delegates to the stream overload; the
		/// file is closed when that call returns.
		/// </summary>
		public static bool Create(string theXmlPath, out IdC? theIdC, out string? theErrorMessage)
		{
			try
			{
				using (FileStream theFileStream = new FileStream(theXmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return Create(theFileStream, out theIdC, out theErrorMessage);
				}
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theIdC = null;
				return false;
			}
		}

		public static bool Create(Stream theXmlStream, out IdC? theIdC, out string? theErrorMessage)
		{
			try
			{
				bool success = false;
				string? validationError = null;

				// There are two failure paths. Either validation could not run, with
				// theErrorMessage from ValidateXML, or the document broke the schema, with the
				// validation text copied into theErrorMessage.
				if (!ValidateXML(theXmlStream, out success, out validationError, out theErrorMessage))
				{
					theIdC = null;
					return false;
				}
				else
				{
					if (!success)
					{
						theErrorMessage = validationError;
						theIdC = null;
						return false;
					}
				}


				// Validation has already read the stream, so it is rewound before loading; this
				// requires a seekable stream.
				theXmlStream.Position = 0;

				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, external resources such as a DTD are not fetched during Load.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(theXmlStream);

				XmlNode rootNode = xmlDocument.DocumentElement!;

				// The root is matched by its prefixed name, so a document that binds the namespace
				// to another prefix falls through to the invalid-root error.
				if (rootNode.Name == "sincro:IdC")
				{
					XmlNodeList childNodes = rootNode.ChildNodes;

					XmlNode? xmlNodeSelfDescription = null;
					XmlNode? xmlNodeVdC = null;
					List<XmlNode> xmlNodeFileGroupList = new List<XmlNode>();
					XmlNode? xmlNodeProcess = null;

					foreach (XmlNode childNode in childNodes)
					{
						// SelfDescription, VdC and Process keep their last occurrence, while
						// FileGroup elements are all kept in document order.
						if (childNode.NodeType == XmlNodeType.Element)
						{
							if (childNode.Name == "sincro:SelfDescription")
							{
								xmlNodeSelfDescription = childNode;
							}
							else if (childNode.Name == "sincro:VdC")
							{
								xmlNodeVdC = childNode;
							}
							else if (childNode.Name == "sincro:FileGroup")
							{
								xmlNodeFileGroupList.Add(childNode);
							}
							else if (childNode.Name == "sincro:Process")
							{
								xmlNodeProcess = childNode;
							}
						}
					}


					SelfDescription? theSelfDescription = null;

					// Each part is parsed in turn, and the first failure returns with that part's
					// message, leaving theIdC null.
					if (!SelfDescription.Create(xmlNodeSelfDescription, out theSelfDescription, out theErrorMessage))
					{
						theIdC = null;
						return false;
					}

					VdC? theVdC = null;

					if (!VdC.Create(xmlNodeVdC, out theVdC, out theErrorMessage))
					{
						theIdC = null;
						return false;
					}

					List<FileGroup> theFileGroupList = new List<FileGroup>();

					foreach (XmlNode xmlNodeFileGroup in xmlNodeFileGroupList)
					{
						FileGroup? theFileGroup = null;

						if (!FileGroup.Create(xmlNodeFileGroup, out theFileGroup, out theErrorMessage))
						{
							theIdC = null;
							return false;
						}

						theFileGroupList.Add(theFileGroup!);
					}


					Process? theProcess = null;

					if (!Process.Create(xmlNodeProcess, out theProcess, out theErrorMessage))
					{
						theIdC = null;
						return false;
					}

					theIdC = new IdC();
					theIdC.SelfDescription = theSelfDescription!;
					theIdC.VdC = theVdC!;
					theIdC.FileGroups = theFileGroupList!;
					theIdC.Process = theProcess!;

					return true;
				}


				theErrorMessage = "Elemento radice non valido";
				theIdC = null;
				return false;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theIdC = null;
				return false;
			}
		}

		public bool ToXml(out XmlDocument? theXmlDocument, out string? theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theXmlDocument = new XmlDocument();

				// The root element is written as literal text with its namespace, schema location,
				// url and version attributes, then parsed. This guarantees the sincro prefix is
				// bound on the output root.
				string prologXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

				string startRootNode =
					"sincro:IdC " +
						"xmlns:sincro=\"http://www.uni.com/U3011/sincro/\" " +
						"xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
						"xsi:schemaLocation=\"http://www.uni.com/U3011/sincro IdC.xsd\" " +
						"sincro:url=\"http://www.uni.com/U3011/sincro/\" " +
						"sincro:version=\"1.0\"";

				string endRootNode = "sincro:IdC";

				theXmlDocument.LoadXml(prologXML + "<" + startRootNode + "></" + endRootNode + ">");


				// Every child node is produced before any is appended, so a failing part returns
				// false and a null document before the tree is touched.
				SelfDescription theSelfDescription = this.SelfDescription;

				XmlNode? xmlNodeSelfDescription = null;

				if (!theSelfDescription.CreateNode(theXmlDocument, out xmlNodeSelfDescription, out theErrorMessage))
				{
					theXmlDocument = null;
					return false;
				}

				VdC theVdC = this.VdC;

				XmlNode? xmlNodeVdC = null;

				if (!theVdC.CreateNode(theXmlDocument, out xmlNodeVdC, out theErrorMessage))
				{
					theXmlDocument = null;
					return false;
				}

				List<XmlNode> xmlNodeFileGroupList = new List<XmlNode>();

				foreach (FileGroup theFileGroup in FileGroups)
				{
					XmlNode? xmlNodeFileGroup = null;

					if (!theFileGroup.CreateNode(theXmlDocument, out xmlNodeFileGroup, out theErrorMessage))
					{
						theXmlDocument = null;
						return false;
					}

					xmlNodeFileGroupList.Add(xmlNodeFileGroup);
				}

				Process theProcess = this.Process;

				XmlNode? xmlNodeProcess = null;

				if (!theProcess.CreateNode(theXmlDocument, out xmlNodeProcess, out theErrorMessage))
				{
					theXmlDocument = null;
					return false;
				}

				// Output order is fixed: SelfDescription, VdC, each FileGroup in list order, then
				// Process, whatever the order in the source document.
				theXmlDocument.DocumentElement!.AppendChild(xmlNodeSelfDescription);
				theXmlDocument.DocumentElement!.AppendChild(xmlNodeVdC);

				foreach (XmlNode xmlNodeFileGroup in xmlNodeFileGroupList)
				{
					theXmlDocument.DocumentElement!.AppendChild(xmlNodeFileGroup);
				}

				theXmlDocument.DocumentElement!.AppendChild(xmlNodeProcess);

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = ex.Message;
				theXmlDocument = null;
				return false;
			}
		}
	}
}
