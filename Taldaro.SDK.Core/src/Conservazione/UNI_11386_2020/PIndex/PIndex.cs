/*
 * Reads, validates and writes the PIndex interchange index: the root sincro:PIndex element, with
 * its language, version and uri attributes and its SelfDescription, PVolume, FileGroup and Process
 * children. Validation checks the XML against the PIndex.xsd schema embedded in this assembly,
 * through Utility.ValidateXml. Create by path opens the file and hands it to Create by stream,
 * which validates first, rewinds the stream, loads it into an XmlDocument and passes each child
 * element to its type's own Create. ToXml runs the other way: it builds the root from a string and
 * appends the nodes produced by each child's CreateNode. Each method reports failure as a false
 * return plus a message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.IO;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    public class PIndex
    {
        /// <summary>
        /// With these defaults, a PIndex that has not been assigned otherwise serializes with
        /// language "it", version "2.0" and the standard schema uri.
        /// </summary>
        private string ourLanguage = "it";

        private string ourSecondLanguage;

        private string ourSincroVersion = "2.0";

        private string ourUri = "http://www.uni.com/U3011/sincro-v2/PIndex.xsd";

        /// <summary>
        /// The child parts start non-null, so a freshly constructed PIndex can go straight to
        /// ToXml; FileGroups starts empty, which writes no FileGroup elements.
        /// </summary>
        private SelfDescription ourSelfDescription = new SelfDescription();

        private PVolume ourPVolume = new PVolume();

        private List<FileGroup> ourFileGroups = new List<FileGroup>();

        private Process ourProcess = new Process();

        public string Language { get => ourLanguage; set => ourLanguage = value; }
        public string SecondLanguage { get => ourSecondLanguage; set => ourSecondLanguage = value; }
        public string SincroVersion { get => ourSincroVersion; set => ourSincroVersion = value; }
        public string Uri { get => ourUri; set => ourUri = value; }
        public SelfDescription SelfDescription { get => ourSelfDescription; set => ourSelfDescription = value; }
        public PVolume PVolume { get => ourPVolume; set => ourPVolume = value; }
        public List<FileGroup> FileGroups { get => ourFileGroups; set => ourFileGroups = value; }
        public Process Process { get => ourProcess; set => ourProcess = value; }

        /// <summary>
        /// Verifica se un file Xml è conforme alle specifiche del PIndex.
        /// </summary>
        /// <param name="theXmlPath">Percorso dell'indice di interscambio.</param>
        /// <param name="theValidationSuccess">In uscita: True, se conforme allo schema PIndex.</param>
        /// <param name="theValidationError">In uscita: In caso di non conformità allo schema PIndex.xsd, contiene l'elenco delle discordanze tra Xml e schema.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio descrittivo dell'eventuale errore.</param>
        /// <returns>True: Elaborazione svolta correttamente.</returns>
        public static bool ValidateXML(string theXmlPath, out bool theValidationSuccess, out string theValidationError, out string theErrorMessage)
        {
            try
            {
                // The schema is read as an embedded resource of the running assembly, addressed by
                // its manifest resource name, so no xsd file on disk is involved.
                Assembly myAssembly = Assembly.GetExecutingAssembly();

                string mySchemaPIndex = "Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Schemas.PIndex.xsd";
                using (Stream mySchemaPIndexStream = myAssembly.GetManifestResourceStream(mySchemaPIndex))
                {
                    // theValidationSuccess reports conformance to the schema. It is separate from
                    // the method's return value, which is true whenever the check ran without an
                    // exception.
                    theValidationSuccess = Utility.ValidateXml(theXmlPath, "http://www.uni.com/U3011/sincro-v2/", mySchemaPIndexStream, out theValidationError);
                }

                // An empty string here, not null, signals that no processing error occurred.
                theErrorMessage = "";
                return true;
            }
            catch (Exception e)
            {
                // On an exception both validation outputs are cleared, so callers must check the
                // return value before trusting theValidationSuccess.
                theErrorMessage = e.Message;
                theValidationError = null;
                theValidationSuccess = false;
                return false;
            }
        }

        /// <summary>
        /// Verifica se un file Xml è conforme alle specifiche del PIndex.
        /// </summary>
        /// <param name="theXmlStream">Stream dell'Xml.</param>
        /// <param name="theValidationSuccess">In uscita: True, se conforme allo schema PIndex.</param>
        /// <param name="theValidationError">In uscita: In caso di non conformità allo schema PIndex.xsd, contiene l'elenco delle discordanze tra Xml e schema.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio descrittivo dell'eventuale errore.</param>
        /// <returns>True: Elaborazione svolta correttamente.</returns>
        public static bool ValidateXML(Stream theXmlStream, out bool theValidationSuccess, out string theValidationError, out string theErrorMessage)
        {
            try
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();

                string mySchemaPIndex = "Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Schemas.PIndex.xsd";
                using (Stream mySchemaPIndexStream = myAssembly.GetManifestResourceStream(mySchemaPIndex))
                {
                    // Create calls this overload, then rewinds the same stream before loading it.
                    theValidationSuccess = Utility.ValidateXml(theXmlStream, "http://www.uni.com/U3011/sincro-v2/", mySchemaPIndexStream, out theValidationError);
                }

                theErrorMessage = "";
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theValidationError = null;
                theValidationSuccess = false;
                return false;
            }
        }

        /// <summary>
        /// Crea un oggetto di tipo PIndex a partire da un percorso del file Xml.
        /// </summary>
        /// <param name="theXmlPath">Percorso dell'indice di interscambio.</param>
        /// <param name="thePIndex">In uscita: Oggetto PIndex. In caso di errore = null.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio descrittivo dell'eventuale errore.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(string theXmlPath, out PIndex thePIndex, out string theErrorMessage)
        {
            try
            {
                // The file is opened read-only with FileShare.Read, so other readers are not
                // blocked. The using disposes the stream only after the nested Create has
                // returned, once parsing is complete.
                using (FileStream myFileStream = new FileStream(theXmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Validation, parsing and error reporting all happen in the stream overload.
                    return Create(myFileStream, out thePIndex, out theErrorMessage);
                }
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                thePIndex = null;
                return false;
            }
        }

        /// <summary>
        /// Crea un oggetto di tipo PIndex a partire da uno stream Xml.
        /// </summary>
        /// <param name="theXmlStream">Stream dell'Xml</param>
        /// <param name="thePIndex">In uscita: Oggetto PIndex. In caso di errore = null.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio descrittivo dell'eventuale errore.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(Stream theXmlStream, out PIndex thePIndex, out string theErrorMessage)
        {
            try
            {
                bool myValidationSuccess = false;
                string myValidationError = null;
                // A false return here means the validation step itself failed, and theErrorMessage
                // already holds its exception message.
                if (!ValidateXML(theXmlStream, out myValidationSuccess, out myValidationError, out theErrorMessage))
                {
                    thePIndex = null; return false;
                }
                // Schema errors become the error message, so a file that does not conform never
                // reaches the parser below.
                if (!myValidationSuccess)
                {
                    theErrorMessage = myValidationError;
                    thePIndex = null; return false;
                }

                // Validation has already read the stream, so it is rewound before loading. A
                // stream that cannot seek throws here, and the catch reports that as a failure.
                theXmlStream.Position = 0;

                XmlDocument myXmlDocument = new XmlDocument();
                myXmlDocument.Load(theXmlStream);

                XmlNode myRootNode = myXmlDocument.DocumentElement;
                // The check compares the prefixed name, so a root using any prefix other than
                // "sincro" is rejected with the message below, even when its namespace is correct.
                if (myRootNode.Name == "sincro:PIndex")
                {
                    // language, sincroVersion and uri are treated as required and throw if absent;
                    // only secondLanguage is checked for presence, and it stays null when missing.
                    string myLanguage = myRootNode.Attributes["sincro:language"].Value;
                    string mySincroVersion = myRootNode.Attributes["sincro:sincroVersion"].Value;
                    string myUri = myRootNode.Attributes["sincro:uri"].Value;
                    string mySecondLanguage = null;
                    if (myRootNode.Attributes["sincro:secondLanguage"] != null)
                    { mySecondLanguage = myRootNode.Attributes["sincro:secondLanguage"].Value; }

                    XmlNodeList myChildNodes = myRootNode.ChildNodes;
                    XmlNode mySelfDescriptionNode = null;
                    XmlNode myPVolumeNode = null;
                    List<XmlNode> myFileGroupNodes = new List<XmlNode>();
                    XmlNode myProcessNode = null;
                    // Only element children are considered. For SelfDescription, PVolume and
                    // Process the last occurrence wins, while every FileGroup is collected in
                    // document order.
                    foreach (XmlNode myChildNode in myChildNodes)
                    {
                        if (myChildNode.NodeType == XmlNodeType.Element)
                        {
                            if (myChildNode.Name == "sincro:SelfDescription") { mySelfDescriptionNode = myChildNode; }
                            else if (myChildNode.Name == "sincro:PVolume") { myPVolumeNode = myChildNode; }
                            else if (myChildNode.Name == "sincro:FileGroup") { myFileGroupNodes.Add(myChildNode); }
                            else if (myChildNode.Name == "sincro:Process") { myProcessNode = myChildNode; }
                        }
                    }

                    // Parts are parsed in the order SelfDescription, PVolume, each FileGroup, then
                    // Process. The first failure stops parsing and its message is returned.
                    SelfDescription mySelfDescription = null;
                    if (!SelfDescription.Create(mySelfDescriptionNode, out mySelfDescription, out theErrorMessage)) { thePIndex = null; return false; }

                    PVolume myPVolume = null;
                    if (!PVolume.Create(myPVolumeNode, out myPVolume, out theErrorMessage)) { thePIndex = null; return false; }

                    List<FileGroup> myFileGroups = new List<FileGroup>();
                    foreach (XmlNode myFileGroupNode in myFileGroupNodes)
                    {
                        FileGroup myFileGroup = null;
                        if (!FileGroup.Create(myFileGroupNode, out myFileGroup, out theErrorMessage)) { thePIndex = null; return false; }
                        myFileGroups.Add(myFileGroup);
                    }

                    Process myProcess = null;
                    if (!Process.Create(myProcessNode, out myProcess, out theErrorMessage)) { thePIndex = null; return false; }

                    // The PIndex is built only after every part has parsed, so a failure never
                    // yields a partly filled object.
                    thePIndex = new PIndex();
                    thePIndex.Language = myLanguage;
                    thePIndex.SecondLanguage = mySecondLanguage;
                    thePIndex.SincroVersion = mySincroVersion;
                    thePIndex.Uri = myUri;
                    thePIndex.SelfDescription = mySelfDescription;
                    thePIndex.PVolume = myPVolume;
                    thePIndex.FileGroups = myFileGroups;
                    thePIndex.Process = myProcess;

                    return true;
                }
                // Reached only when the document loaded but its root element was not
                // sincro:PIndex.
                theErrorMessage = "Elemento radice non valido";
                thePIndex = null;
                return false;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                thePIndex = null;
                return false;
            }
        }

        /// <summary>
        /// Restituisce un documento XmlDocument a partire dall'oggetto PIndex.
        /// </summary>
        /// <param name="theXmlDocument">In uscita: Documento XmlDocument.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio descrittivo dell'eventuale errore.</param>
        /// <returns>True: XmlDocument creato con successo.</returns>
        public bool ToXml(out XmlDocument theXmlDocument, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theXmlDocument = new XmlDocument();
                string myHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                // Attribute values are inserted as raw text into the markup. A quote, ampersand or
                // angle bracket in Language, SincroVersion, Uri or SecondLanguage makes LoadXml
                // throw, which ends as a false return. A null Language gives an empty attribute
                // value.
                string myOpeningTag = "sincro:PIndex sincro:language=\"" + Language + "\" sincro:sincroVersion=\"" + SincroVersion + "\" sincro:uri=\"" + Uri + "\"";
                if (SecondLanguage != null) { myOpeningTag += " sincro:secondLanguage=\"" + SecondLanguage + "\""; }
                // These namespace declarations must be on the root, because LoadXml rejects a
                // sincro prefix that has no namespace in scope.
                myOpeningTag += " xsi:schemaLocation=\"http://www.uni.com/U3011/sincro-v2 PIndex.xsd\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:sincro=\"http://www.uni.com/U3011/sincro-v2/\"";
                string myClosingTag = "sincro:PIndex";
                theXmlDocument.LoadXml(myHeader + "<" + myOpeningTag + "></" + myClosingTag + ">");

                SelfDescription mySelfDescription = this.SelfDescription;
                XmlNode mySelfDescriptionNode = null;
                // A null SelfDescription, PVolume, FileGroups or Process throws at its use here or
                // below, and the catch reports it as a false return.
                if (!mySelfDescription.CreateNode(theXmlDocument, out mySelfDescriptionNode, out theErrorMessage)) { theXmlDocument = null; return false; }

                PVolume myPVolume = this.PVolume;
                XmlNode myPVolumeNode = null;
                if (!myPVolume.CreateNode(theXmlDocument, out myPVolumeNode, out theErrorMessage)) { theXmlDocument = null; return false; }

                List<XmlNode> myFileGroupNodes = new List<XmlNode>();
                foreach (FileGroup aFileGroup in FileGroups)
                {
                    XmlNode myFileGroupNode = null;
                    if (!aFileGroup.CreateNode(theXmlDocument, out myFileGroupNode, out theErrorMessage)) { theXmlDocument = null; return false; }
                    myFileGroupNodes.Add(myFileGroupNode);
                }

                Process myProcess = this.Process;
                XmlNode myProcessNode = null;
                if (!myProcess.CreateNode(theXmlDocument, out myProcessNode, out theErrorMessage)) { theXmlDocument = null; return false; }

                // All nodes are created before any is appended. They are then attached in the
                // order SelfDescription, PVolume, the FileGroups, Process.
                theXmlDocument.DocumentElement.AppendChild(mySelfDescriptionNode);
                theXmlDocument.DocumentElement.AppendChild(myPVolumeNode);
                foreach (XmlNode aFileGroupNode in myFileGroupNodes)
                {
                    theXmlDocument.DocumentElement.AppendChild(aFileGroupNode);
                }
                theXmlDocument.DocumentElement.AppendChild(myProcessNode);

                return true;
            }
            catch (Exception e)
            {
                // On any exception the partly built document is dropped and null is returned in
                // its place.
                theErrorMessage = e.Message;
                theXmlDocument = null;
                return false;
            }
        }
    }
}
