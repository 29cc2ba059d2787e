/*
 * Maps several sections of a UNI 11386 PIndex between System.Xml nodes and plain objects: the
 * process, the preservation volume with its group and sources, relations, relevant documents and
 * the self-description. Every class pairs a static Create with an instance CreateNode. Create
 * scans an element's direct child elements, or its attributes, by sincro-prefixed name and builds
 * an instance. CreateNode rebuilds the element in the sincro-v2 namespace. Both methods report
 * through a bool result, an out object and an out error message, and hand nested parts to the
 * child types' own Create and CreateNode. The first failing part stops the call, and any exception
 * inside the try is caught and turned into a false return that carries its message.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Describes the PIndex main process.
    /// </summary>
    public class Process
    {
        /// <summary>
        /// Starts as an empty Submitter, so a new Process already has one to fill in. Create
        /// replaces it with the parsed instance. CreateNode uses it without a null check, so it
        /// must not be set to null before serializing.
        /// </summary>
        private Submitter ourSubmitter = new Submitter();
        public Submitter Submitter 
        { 
            get { return ourSubmitter; }
            set { ourSubmitter = value; }
        }

        /// <summary>
        /// Create always assigns a list here, empty when the element has no Holder children, so a
        /// parsed Process never has null Holders. CreateNode enumerates it directly, so a caller
        /// must not set it to null either.
        /// </summary>
        private List<Holder> ourHolders = new List<Holder>();
        public List<Holder> Holders
        {
            get { return ourHolders; }
            set { ourHolders = value; }
        }

        /// <summary>
        /// Follows the same rule as Holders: never null after Create, and enumerated without a null
        /// check by CreateNode.
        /// </summary>
        private List<AuthorizedSigner> ourAuthorizedSigners = new List<AuthorizedSigner>();
        public List<AuthorizedSigner> AuthorizedSigners
        {
            get { return ourAuthorizedSigners; }
            set { ourAuthorizedSigners = value; }
        }

        /// <summary>
        /// Starts as an empty instance and is replaced by Create. CreateNode calls it
        /// unconditionally, so it must stay non-null.
        /// </summary>
        private TimeReference ourTimeReference = new TimeReference();
        public TimeReference TimeReference
        {
            get { return ourTimeReference; }
            set { ourTimeReference = value; }
        }

        /// <summary>
        /// Null means the element is absent, and CreateNode then writes nothing for it. A present
        /// but empty element is read as an empty string, which CreateNode still writes back as an
        /// empty element.
        /// </summary>
        private string ourLawAndRegulations;
        public string LawAndRegulations
        {
            get { return ourLawAndRegulations; }
            set { ourLawAndRegulations = value; }
        }

        /// <summary>
        /// Optional. Null here means CreateNode emits no MoreInfo element.
        /// </summary>
        private MoreInfo ourMoreInfo;
        public MoreInfo MoreInfo
        {
            get { return ourMoreInfo; }
            set { ourMoreInfo = value; }
        }

        /// <summary>
        /// Parses a Process element in two passes. The first pass sorts the direct child elements
        /// by name. The second pass converts each group through the child type's Create, in the
        /// order submitter, holders, signers, time reference, law text, extra info. On success
        /// theProcess is a new, fully filled instance. On any failure theProcess is null and
        /// theErrorMessage holds the reason, taken either from the failing child parser or from a
        /// caught exception.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out Process theProcess, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //read process node
                XmlNodeList aChildrenNodeList = theXmlNode.ChildNodes;
                // Single-valued children keep the last matching node, while Holder and
                // AuthorizedSigner nodes collect in document order into lists that stay null until
                // their first match. For example, children Holder A, Submitter S1, Holder B and
                // Submitter S2 give a holder list [A, B] and a submitter parsed from S2 alone.
                XmlNode aSubmitterNode = null;
                List<XmlNode> aHolderNodeList = null;
                List<XmlNode> anAuthorizedSignerNodeList = null;
                XmlNode aTimeReferenceNode = null;
                XmlNode aLawAndRegulationsNode = null;
                XmlNode aMoreInfoNode = null;
                foreach (XmlNode aChildNode in aChildrenNodeList)
                {
                    // Only element nodes are considered, so whitespace, text and comment children
                    // are skipped. Matching uses the prefixed Name, which means a child is
                    // recognised only when written with the literal sincro prefix. Unrecognised
                    // elements are ignored without error.
                    if (aChildNode.NodeType == XmlNodeType.Element)
                    {
                        if (aChildNode.Name == "sincro:Submitter")
                        {
                            aSubmitterNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:Holder")
                        {
                            if (aHolderNodeList == null)
                            {
                                aHolderNodeList = new List<XmlNode>();
                            }
                            aHolderNodeList.Add(aChildNode);
                        }
                        else if (aChildNode.Name == "sincro:AuthorizedSigner")
                        {
                            if (anAuthorizedSignerNodeList == null)
                            {
                                anAuthorizedSignerNodeList = new List<XmlNode>();
                            }
                            anAuthorizedSignerNodeList.Add(aChildNode);
                        }
                        else if (aChildNode.Name == "sincro:TimeReference")
                        {
                            aTimeReferenceNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:LawAndRegulations")
                        {
                            aLawAndRegulationsNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:MoreInfo")
                        {
                            aMoreInfoNode = aChildNode;
                        }
                    }
                
                }

                //process nodes
                Submitter aSubmitter = null;
                // The submitter node is passed as found, and it is null if no Submitter child
                // existed. A false result from Submitter.Create, with its message already in
                // theErrorMessage, is returned unchanged.
                if (!Submitter.Create(aSubmitterNode, out aSubmitter, out theErrorMessage))
                {
                    theProcess = null;
                    return false;
                }

                // Coalescing to an empty node list means a Process without Holder children gets an
                // empty, non-null Holders list. Holders are parsed in document order, and the
                // first one that fails abandons the whole Process.
                List<Holder> aHolderList = new List<Holder>();
                foreach (XmlNode aHolderNode in aHolderNodeList ?? new List<XmlNode>())
                {
                    Holder theHolder = null;
                    if (!Holder.Create(aHolderNode, out theHolder, out theErrorMessage))
                    {
                        theProcess = null;
                        return false;
                    }
                    aHolderList.Add(theHolder);
                }

                List<AuthorizedSigner> anAuthorizedSignerList = new List<AuthorizedSigner>();
                // Uses the same pattern as holders: no signer children give an empty list, and one
                // signer that fails to parse fails the Process.
                foreach (XmlNode anAuthorizedSignerNode in anAuthorizedSignerNodeList ?? new List<XmlNode>())
                {
                    AuthorizedSigner theAuthorizedSigner = null;
                    if (!AuthorizedSigner.Create(anAuthorizedSignerNode, out theAuthorizedSigner, out theErrorMessage))
                    {
                        theProcess = null;
                        return false;
                    }
                    anAuthorizedSignerList.Add(theAuthorizedSigner);
                }

                TimeReference aTimeReference = null;
                // Like the submitter, the time reference node may be null here, and
                // TimeReference.Create's verdict on it is final.
                if (!TimeReference.Create(aTimeReferenceNode, out aTimeReference, out theErrorMessage))
                {
                    theProcess = null;
                    return false;
                }

                string aLawAndRegulations = null;
                // InnerText joins the text of all descendants, so any markup nested inside
                // LawAndRegulations is flattened to plain text.
                if (aLawAndRegulationsNode != null)
                {
                    aLawAndRegulations = aLawAndRegulationsNode.InnerText;
                }

                MoreInfo aMoreInfo = null;
                // The && short-circuit skips MoreInfo.Create entirely when the child is missing,
                // which leaves aMoreInfo null instead of reporting an error.
                if (aMoreInfoNode != null && !MoreInfo.Create(aMoreInfoNode, out aMoreInfo, out theErrorMessage))
                {
                    theProcess = null;
                    return false;
                }

                //main process object
                theProcess = new Process();
                // The result object is created only after every part has parsed, so a failure
                // never hands out a partly filled Process.
                theProcess.Submitter = aSubmitter;
                theProcess.Holders = aHolderList;
                theProcess.AuthorizedSigners = anAuthorizedSignerList;
                theProcess.TimeReference = aTimeReference;
                theProcess.LawAndRegulations = aLawAndRegulations;
                theProcess.MoreInfo = aMoreInfo;

                return true;
            }
            catch (Exception theException)
            {
                // Any exception, for example one thrown while a child parser reads a malformed
                // node, becomes a false result with theProcess null.
                theErrorMessage = theException.Message;
                theProcess = null;
                return false;
            }

        }

        /// <summary>
        /// Serializes this Process into a new sincro:Process element owned by theXmlDocument but
        /// not attached to it. Every child node is built first and appended only afterwards, in the
        /// order Submitter, each Holder, each AuthorizedSigner, TimeReference, LawAndRegulations,
        /// MoreInfo. The first child whose CreateNode fails ends the method with false and that
        /// child's message.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //main container
                theXmlNode = theXmlDocument.CreateElement("sincro", "Process", "http://www.uni.com/U3011/sincro-v2/");

                //submitter
                Submitter aSubmitter = Submitter;
                XmlNode aSubmitterNode = null;
                // Submitter, Holders, AuthorizedSigners and TimeReference are all used without
                // null checks. A null value throws, and the catch then returns false with the
                // exception message.
                if (!aSubmitter.CreateNode(theXmlDocument, out aSubmitterNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                List<XmlNode> aHolderNodeList = new List<XmlNode>();
                foreach (Holder aHolder in Holders)
                {
                    XmlNode aHolderNode = null;
                    if (!aHolder.CreateNode(theXmlDocument, out aHolderNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    aHolderNodeList.Add(aHolderNode);
                }

                List<XmlNode> anAuthorizedSignerNodeList = new List<XmlNode>();
                foreach (AuthorizedSigner anAuthorizedSigner in AuthorizedSigners)
                {
                    XmlNode anAuthorizedSignerNode = null;
                    if (!anAuthorizedSigner.CreateNode(theXmlDocument, out anAuthorizedSignerNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    anAuthorizedSignerNodeList.Add(anAuthorizedSignerNode);
                }

                TimeReference aTimeReference = TimeReference;
                XmlNode aTimeReferenceNode = null;
                if (!aTimeReference.CreateNode(theXmlDocument, out aTimeReferenceNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                // The LawAndRegulations element is always created here, but it is appended below
                // only when the text is non-null.
                XmlNode aLawAndRegulationsNode = theXmlDocument.CreateElement("sincro", "LawAndRegulations", "http://www.uni.com/U3011/sincro-v2/");
                if (LawAndRegulations != null)
                {
                    aLawAndRegulationsNode.InnerText = LawAndRegulations;
                }

                XmlNode aMoreInfoNode = null;
                // When MoreInfo is null no node is built, and the append step below skips it by
                // the same test.
                if (MoreInfo != null && !MoreInfo.CreateNode(theXmlDocument, out aMoreInfoNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //append all child nodes to main container
                theXmlNode.AppendChild(aSubmitterNode);

                // Holder and signer elements are appended in list order, which becomes their order
                // in the written XML.
                foreach (XmlNode aHolder in aHolderNodeList)
                {
                    theXmlNode.AppendChild(aHolder);
                }

                foreach (XmlNode anAuthorizedSigner in anAuthorizedSignerNodeList)
                {
                    theXmlNode.AppendChild(anAuthorizedSigner);
                }

                theXmlNode.AppendChild(aTimeReferenceNode);

                if (LawAndRegulations != null)
                {
                    theXmlNode.AppendChild(aLawAndRegulationsNode);
                }
                if (MoreInfo != null)
                {
                    theXmlNode.AppendChild(aMoreInfoNode);
                }

                return true;
            }
            catch (Exception theException)
            {
                // An exception from any step, including a null required part, leaves theXmlNode
                // null and returns false.
                theErrorMessage = theException.Message;
                theXmlNode = null;
                return false;
            }

        }
    }

    /// <summary>
    /// Object that describes a Preservation Volume.
    /// </summary>
    public class PVolume
    {
        /// <summary>
        /// Starts as an empty Identifier, and Create replaces it. CreateNode calls it without a
        /// null check.
        /// </summary>
        private Identifier ourID = new Identifier();
        public Identifier ID 
        { 
            get { return ourID; }
            set { ourID = value; }
        }

        private string ourLabel;
        public string Label
        {
            get { return ourLabel; }
            set { ourLabel = value; }
        }

        private string ourDescription;
        public string Description
        {
            get { return ourDescription; }
            set { ourDescription = value; }
        }

        /// <summary>
        /// Is null when the volume has no PVolumeSource children. Create never stores an empty list
        /// here, unlike Process.Holders. CreateNode accepts null, an empty list or a filled one.
        /// </summary>
        private List<PVolumeSource> ourPVolumeSourceList;
        public List<PVolumeSource> PVolumeSourceList
        {
            get { return ourPVolumeSourceList; }
            set { ourPVolumeSourceList = value; }
        }

        /// <summary>
        /// Optional. A null value means no PVolumeGroup element is read or written.
        /// </summary>
        private PVolumeGroup ourPVolumeGroup;
        public PVolumeGroup PVolumeGroup
        {
            get { return ourPVolumeGroup; }
            set { ourPVolumeGroup = value; }
        }

        private MoreInfo ourMoreInfo;
        public MoreInfo MoreInfo
        {
            get { return ourMoreInfo; }
            set { ourMoreInfo = value; }
        }

        /// <summary>
        /// Parses a PVolume element by first collecting its sincro child elements by name and then
        /// converting them. Single-valued children keep the last one found, and sources keep
        /// document order. The ID node goes to Identifier.Create even when absent, and label and
        /// description are taken as raw InnerText. Sources, group and extra info are each optional,
        /// and the first part that fails returns false with thePVolume null.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out PVolume thePVolume, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //read PVolume node
                XmlNodeList aChildrenNodeList = theXmlNode.ChildNodes;
                XmlNode anIdNode = null;
                XmlNode aLabelChildNode = null;
                XmlNode aDescriptionChildNode = null;
                List<XmlNode> aPVolumeSourceNodeList = null;
                XmlNode aPVolumeGroupChildNode = null;
                XmlNode aMoreInfoChildNode = null;
                foreach (XmlNode aChildNode in aChildrenNodeList)
                {
                    // Non-element children are skipped, and only names carrying the literal sincro
                    // prefix are matched.
                    if (aChildNode.NodeType == XmlNodeType.Element)
                    {
                        if (aChildNode.Name == "sincro:ID")
                        {
                            anIdNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:Label")
                        {
                            aLabelChildNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:Description")
                        {
                            aDescriptionChildNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:PVolumeSource")
                        {
                            if (aPVolumeSourceNodeList == null)
                            {
                                aPVolumeSourceNodeList = new List<XmlNode>();
                            }
                            aPVolumeSourceNodeList.Add(aChildNode);
                        }
                        else if (aChildNode.Name == "sincro:PVolumeGroup")
                        {
                            aPVolumeGroupChildNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:MoreInfo")
                        {
                            aMoreInfoChildNode = aChildNode;
                        }
                    }
                }
                    
                //process Identifier
                Identifier anId = null;
                // Identifier.Create receives the ID node as found, possibly null, and its failure
                // ends parsing with its own message.
                if (!Identifier.Create(anIdNode, out anId, out theErrorMessage))
                {
                    thePVolume = null;
                    return false;
                }

                //process label
                string aLabel = null;
                if (aLabelChildNode != null)
                {
                    aLabel = aLabelChildNode.InnerText;
                }

                //process description
                string aDescription = null;
                if (aDescriptionChildNode != null)
                {
                    aDescription = aDescriptionChildNode.InnerText;
                }

                //processing child nodes
                List<PVolumeSource> aPVolumeSourceList = null;
                // A source list exists only after at least one source child was seen, so
                // PVolumeSourceList ends up either null or non-empty. For example, two
                // PVolumeSource children give two entries in document order, and none leaves the
                // property null.
                if (aPVolumeSourceNodeList != null && aPVolumeSourceNodeList.Count > 0)
                {
                    aPVolumeSourceList = new List<PVolumeSource>();
                    foreach (XmlNode aPVolumeSourceNode in aPVolumeSourceNodeList)
                    {
                        PVolumeSource aPVolumeSource = null;
                        if (!PVolumeSource.Create(aPVolumeSourceNode, out aPVolumeSource, out theErrorMessage))
                        {
                            thePVolume = null;
                            return false;
                        }
                        aPVolumeSourceList.Add(aPVolumeSource);
                    }
                }

                PVolumeGroup aPVolumeGroup = null;
                // The group is parsed only when its child is present. A missing group leaves
                // PVolumeGroup null without any error.
                if (aPVolumeGroupChildNode != null && !PVolumeGroup.Create(aPVolumeGroupChildNode, out aPVolumeGroup, out theErrorMessage))
                {
                    thePVolume = null;
                    return false;
                }

                MoreInfo aMoreInfo = null;
                if (aMoreInfoChildNode != null && !MoreInfo.Create(aMoreInfoChildNode, out aMoreInfo, out theErrorMessage))
                {
                    thePVolume = null;
                    return false;
                }

                //main PVolume object
                thePVolume = new PVolume();
                // Properties are set only after all parts have parsed, so a failure never yields a
                // half-filled PVolume.
                thePVolume.ID = anId;
                thePVolume.Label = aLabel;
                thePVolume.Description = aDescription;
                thePVolume.PVolumeSourceList = aPVolumeSourceList;
                thePVolume.PVolumeGroup = aPVolumeGroup;
                thePVolume.MoreInfo = aMoreInfo;

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                thePVolume = null;
                return false;
            }

        }

        /// <summary>
        /// Writes sincro:PVolume with children in the order ID, Label, Description, each
        /// PVolumeSource, PVolumeGroup, MoreInfo. Optional parts that are null are left out rather
        /// than written empty. ID must be non-null: a null value throws, and the catch turns that
        /// into a false return.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //main PVolume container
                theXmlNode = theXmlDocument.CreateElement("sincro", "PVolume", "http://www.uni.com/U3011/sincro-v2/");

                //ID
                Identifier anId = ID;
                XmlNode anIdNode = null;
                if (!anId.CreateNode(theXmlDocument, out anIdNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //label
                XmlNode aLabelNode = null;
                // Unlike LawAndRegulations in Process, the Label and Description elements are
                // created only when their text is non-null, and an empty string still produces an
                // empty element.
                if (Label != null)
                {
                    aLabelNode = theXmlDocument.CreateElement("sincro", "Label", "http://www.uni.com/U3011/sincro-v2/");
                    aLabelNode.InnerText = Label;
                }

                //description
                XmlNode aDescriptionNode = null;
                if (Description != null)
                {
                    aDescriptionNode = theXmlDocument.CreateElement("sincro", "Description", "http://www.uni.com/U3011/sincro-v2/");
                    aDescriptionNode.InnerText = Description;
                }

                //process child nodes
                List<XmlNode> aPVolumeSourceNodeList = new List<XmlNode>();
                // A null source list and an empty one both produce no PVolumeSource elements.
                if (PVolumeSourceList != null)
                {
                    foreach (PVolumeSource aPVolumeSource in PVolumeSourceList)
                    {
                        XmlNode aPVolumeSourceNode = null;
                        if (!aPVolumeSource.CreateNode(theXmlDocument, out aPVolumeSourceNode, out theErrorMessage))
                        {
                            theXmlDocument = null;
                            return false;
                        }
                        aPVolumeSourceNodeList.Add(aPVolumeSourceNode);
                    }
                }

                XmlNode aPVolumeGroupNode = null;
                // The group's CreateNode runs only when a group is set, and a failure there aborts
                // the whole volume.
                if (PVolumeGroup != null && !PVolumeGroup.CreateNode(theXmlDocument, out aPVolumeGroupNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                XmlNode aMoreInfoNode = null;
                if (MoreInfo != null && !MoreInfo.CreateNode(theXmlDocument, out aMoreInfoNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //append all child nodes to main container
                theXmlNode.AppendChild(anIdNode);

                if (aLabelNode != null)
                {
                    theXmlNode.AppendChild(aLabelNode);
                }
                if (aDescriptionNode != null)
                {
                    theXmlNode.AppendChild(aDescriptionNode);
                }

                // This re-tests the property, so source nodes are appended only if a list was
                // present, in list order after ID, Label and Description.
                if(PVolumeSourceList != null)
                {
                    foreach (XmlNode aPVolumeSeourceNode in aPVolumeSourceNodeList)
                    {
                        theXmlNode.AppendChild(aPVolumeSeourceNode);
                    }
                }
                if (PVolumeGroup != null)
                {
                    theXmlNode.AppendChild(aPVolumeGroupNode);
                }
                if (MoreInfo != null)
                {
                    theXmlNode.AppendChild(aMoreInfoNode);
                }
                
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theXmlNode = null;
                return false;
            }

        }
    }

    /// <summary>
    /// Object that defines a group of Preservation Volume.
    /// </summary>
    public class PVolumeGroup
    {
        /// <summary>
        /// Null by default. Create leaves it null when the ID child is missing, but CreateNode
        /// requires it to be set.
        /// </summary>
        private Identifier ourIdentifier;
        public Identifier Identifier
        {
            get { return ourIdentifier; }
            set { ourIdentifier = value; }
        }

        private string ourLabel;
        public string Label
        {
            get { return ourLabel; }
            set { ourLabel = value; }
        }

        private string ourDescription;
        public string Description
        {
            get { return ourDescription; }
            set { ourDescription = value; }
        }

        /// <summary>
        /// Parses a PVolumeGroup element. The instance is created first and filled only at the end,
        /// and on failure the out value is reset to null so no half-built group escapes. Unlike
        /// PVolume, a missing ID child is accepted here: Identifier.Create runs only when that node
        /// exists.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out PVolumeGroup thePVolumeGroup, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //main PVolumeGroup object
                thePVolumeGroup = new PVolumeGroup();

                //read child nodes
                XmlNodeList theChildNodeList = theXmlNode.ChildNodes;
                XmlNode theIdentifierNode = null;
                XmlNode theLabelChildNode = null;
                XmlNode theDescriptionChildNode = null;
                // Only Label, ID and Description children are picked up, and the last of each
                // wins. Any other child element is ignored.
                foreach (XmlNode theChildNode in theChildNodeList)
                {
                    if (theChildNode.NodeType == XmlNodeType.Element)
                    {
                        if (theChildNode.Name == "sincro:Label")
                        {
                            theLabelChildNode = theChildNode;
                        }
                        else if (theChildNode.Name == "sincro:ID")
                        {
                            theIdentifierNode = theChildNode;
                        }
                        else if (theChildNode.Name == "sincro:Description")
                        {
                            theDescriptionChildNode = theChildNode;
                        }
                    }
                }

                //elaborate identifier
                Identifier theIdentifier = null;
                // The && makes the identifier optional: with no ID child the parse continues and
                // Identifier stays null.
                if (theIdentifierNode != null && !Identifier.Create(theIdentifierNode, out theIdentifier, out theErrorMessage))
                {
                    thePVolumeGroup = null;
                    return false;
                }

                //elaborate label
                string theLabel = null;
                // Label and Description are read from their child nodes. If either child is
                // missing, its value stays null.
                theLabel = theLabelChildNode != null ? theLabelChildNode.InnerText : null;

                //elaborate description
                string theDescription = null;
                theDescription = theDescriptionChildNode != null ? theDescriptionChildNode.InnerText : null;

                thePVolumeGroup.Identifier = theIdentifier;
                thePVolumeGroup.Label = theLabel;
                thePVolumeGroup.Description = theDescription;

                return true;

            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                thePVolumeGroup = null;
                return false;
            }
        }

        /// <summary>
        /// Writes sincro:PVolumeGroup with the ID first, then Label and Description, each only when
        /// its text is non-null.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //main PVolumeGroup container
                theXmlNode = theXmlDocument.CreateElement("sincro", "PVolumeGroup", "http://www.uni.com/U3011/sincro-v2/");

                //main identifier
                XmlNode theIdentifierNode = null;
                Identifier theIdentifier = Identifier;
                // Identifier must be set before this call. A null value throws, and the catch
                // returns false with the exception message.
                if (!theIdentifier.CreateNode(theXmlDocument, out theIdentifierNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //label
                XmlNode aLabelNode = null;
                if (Label != null)
                {
                    aLabelNode = theXmlDocument.CreateElement("sincro", "Label", "http://www.uni.com/U3011/sincro-v2/");
                    aLabelNode.InnerText = Label;
                }

                //description
                XmlNode aDescriptionNode = null;
                if (Description != null)
                {
                    aDescriptionNode = theXmlDocument.CreateElement("sincro", "Description", "http://www.uni.com/U3011/sincro-v2/");
                    aDescriptionNode.InnerText = Description;
                }

                //append all child nodes to PVolumeGroup
                theXmlNode.AppendChild(theIdentifierNode);
                if (aLabelNode != null)
                {
                    theXmlNode.AppendChild(aLabelNode);
                }
                if (aDescriptionNode != null)
                {
                    theXmlNode.AppendChild(aDescriptionNode);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theXmlNode = null;
                return false;
            }

        }
    }

    /// <summary>
    /// Object that defines which PIndex to comply for building the Preservation Volume.
    /// </summary>
    public class PVolumeSource
    {
        private Identifier ourIdentifier;
        public Identifier Identifier
        {
            get { return ourIdentifier; }
            set { ourIdentifier = value; }
        }

        private PIndexID ourPIndexID;
        public PIndexID PIndexID
        {
            get { return ourPIndexID; }
            set { ourPIndexID = value; }
        }

        /// <summary>
        /// Parses a PVolumeSource element. Both the ID and PIndexID nodes go to their parsers as
        /// found, possibly null, and either failure returns false with a null result. When a child
        /// repeats, the last ID or PIndexID wins.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out PVolumeSource thePVolumeSource, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //main PVolumeSource object
                thePVolumeSource = new PVolumeSource();

                //read child nodes
                XmlNodeList theChildNodeList = theXmlNode.ChildNodes;
                XmlNode theIdentifierNode = null;
                XmlNode thePIndexIDNode = null;
                foreach (XmlNode theChildNode in theChildNodeList)
                {
                    if (theChildNode.NodeType == XmlNodeType.Element)
                    {
                        if (theChildNode.Name == "sincro:ID")
                        {
                            theIdentifierNode = theChildNode;
                        }
                        else if (theChildNode.Name == "sincro:PIndexID")
                        {
                            thePIndexIDNode = theChildNode;
                        }
                    }
                }

                //elaborate identifier
                Identifier theIdentifier = null;
                if (!Identifier.Create(theIdentifierNode, out theIdentifier, out theErrorMessage))
                {
                    thePVolumeSource = null;
                    return false;
                }

                //elaborate PIndexID
                PIndexID thePIndexID = null;
                if (!PIndexID.Create(thePIndexIDNode, out thePIndexID, out theErrorMessage))
                {
                    thePVolumeSource = null;
                    return false;
                }

                thePVolumeSource.Identifier = theIdentifier;
                thePVolumeSource.PIndexID = thePIndexID;

                return true;

            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                thePVolumeSource = null;
                return false;
            }
        }

        /// <summary>
        /// Writes sincro:PVolumeSource holding ID and then PIndexID. Both properties must be
        /// non-null: a null value throws and becomes a false return with the exception message.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //main PVolumeSource container
                theXmlNode = theXmlDocument.CreateElement("sincro", "PVolumeSource", "http://www.uni.com/U3011/sincro-v2/");

                //main identifier
                XmlNode theIdentifierNode = null;
                Identifier theIdentifier = Identifier;
                if (!theIdentifier.CreateNode(theXmlDocument, out theIdentifierNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //PIndexID
                XmlNode thePIndexIDNode = null;
                PIndexID thePIndexID = PIndexID;
                if (!thePIndexID.CreateNode(theXmlDocument, out thePIndexIDNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //append all child nodes to PVolumeSource
                theXmlNode.AppendChild(theIdentifierNode);
                theXmlNode.AppendChild(thePIndexIDNode);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theXmlNode = null;
                return false;
            }

        }
    }

    /// <summary>
    /// Object that describes the relation betwen the objects of the PIndex and the objects described in the Preservation Volume.
    /// </summary>
    public class Relation
    {
        private string ourType;
        public string Type
        {
            get { return ourType; }
            set { ourType = value; }
        }


        /// <summary>
        /// Null when the parsed element had no Value children. Otherwise it holds the values in
        /// document order, with duplicates kept.
        /// </summary>
        private List<string> ourValueList;
        public List<string> ValueList
        {
            get { return ourValueList; }
            set { ourValueList = value; }
        }

        /// <summary>
        /// Parses a Relation element without requiring any child. A missing Type leaves Type null,
        /// and missing values leave ValueList null, so this method fails only on an exception. For
        /// example, Type "x" with values "a" and "b" gives Type "x" and ValueList ["a", "b"].
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out Relation theRelation, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //read Relation node
                theRelation = new Relation();

                XmlNodeList aChildrenNodeList = theXmlNode.ChildNodes;
                XmlNode aTypeChildNode = null;
                List<XmlNode> aValueChildNodeList = null;


                // Only sincro:Type and sincro:Value elements are read. A repeated Type keeps the
                // last one, while every Value is collected.
                foreach (XmlNode aChildNode in aChildrenNodeList)
                {
                    if (aChildNode.NodeType == XmlNodeType.Element)
                    {
                        if (aChildNode.Name == "sincro:Type")
                        {
                            aTypeChildNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:Value")
                        {
                            if (aValueChildNodeList == null)
                            {
                                aValueChildNodeList = new List<XmlNode>();
                            }
                            aValueChildNodeList.Add(aChildNode);
                        }
                    }
                }

                string aType = null;
                if (aTypeChildNode != null)
                {
                    aType = aTypeChildNode.InnerText;
                }

                List<string> aValueList = null;
                if (aValueChildNodeList != null)
                {
                    aValueList = new List<string>();
                    foreach (XmlNode aValueChildNode in aValueChildNodeList)
                    {
                        String aValue = aValueChildNode.InnerText;
                        aValueList.Add(aValue);
                    }
                }

                theRelation.Type = aType;
                theRelation.ValueList = aValueList;

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theRelation = null;
                return false;
            }
        }

        /// <summary>
        /// Writes sincro:Relation with the Type element, when Type is non-null, followed by one
        /// Value element per ValueList entry in list order. ValueList is enumerated directly, so it
        /// must be non-null here, or the resulting exception ends in a false return. A Value that
        /// preceded Type in the source is written after it.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;


                theXmlNode = theXmlDocument.CreateElement("sincro", "Relation", "http://www.uni.com/U3011/sincro-v2/");

                XmlNode aTypeNode = theXmlDocument.CreateElement("sincro", "Type", "http://www.uni.com/U3011/sincro-v2/");
                if (Type != null)
                {
                    aTypeNode.InnerText = Type;
                }

                // Value elements are built before anything is appended, following the
                // build-then-append order used by the other CreateNode methods.
                List<XmlNode> aValueNodeList = new List<XmlNode>();
                foreach (string aValue in ValueList)
                {
                    XmlNode aValueNode = theXmlDocument.CreateElement("sincro", "Value", "http://www.uni.com/U3011/sincro-v2/");
                    aValueNode.InnerText = aValue;
                    aValueNodeList.Add(aValueNode);
                }


                if (Type != null)
                {
                    theXmlNode.AppendChild(aTypeNode);
                }

                foreach (XmlNode aValueNode in aValueNodeList)
                {
                    theXmlNode.AppendChild(aValueNode);
                }

                return true;

            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theXmlNode = null;
                return false;
            }

        }


    }

    /// <summary>
    /// Object containing URL and verification info of an external relevant document.
    /// </summary>
    public class RelevantDocument
    {
        private string ourValue;
        public string Value
        {
            get { return ourValue; }
            set { ourValue = value; }
        }

        /// <summary>
        /// Set from the sincro:docHash attribute. Null means the attribute is absent and is not
        /// written back.
        /// </summary>
        private string ourDocHash;
        public string DocHash
        {
            get { return ourDocHash; }
            set { ourDocHash = value; }
        }

        private string ourHashFunction;
        public string HashFunction
        {
            get { return ourHashFunction; }
            set { ourHashFunction = value; }
        }

        private string ourUriDoc;
        public string UriDoc
        {
            get { return ourUriDoc; }
            set { ourUriDoc = value; }
        }

        /// <summary>
        /// Reads the element's InnerText as Value and each attribute by its prefixed name. An
        /// absent attribute leaves its property null, while one that is present but empty gives an
        /// empty string. Attributes written without the sincro prefix are not found by these
        /// lookups. Nothing is required, so only an exception makes this method return false.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out RelevantDocument theRelevantDocument, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //read RelevantDocument node
                string aValue = theXmlNode.InnerText;
                string aDocHash = null;
                if (theXmlNode.Attributes["sincro:docHash"] != null)
                {
                    aDocHash = theXmlNode.Attributes["sincro:docHash"].Value;
                }
                string aHashFunction = null;
                if(theXmlNode.Attributes["sincro:hashFunction"] != null)
                {
                    aHashFunction = theXmlNode.Attributes["sincro:hashFunction"].Value;
                }
                string aUriDoc = null;
                if (theXmlNode.Attributes["sincro:uriDoc"] != null)
                {
                    aUriDoc = theXmlNode.Attributes["sincro:uriDoc"].Value;
                }
                

                //RelevantDocument object
                theRelevantDocument = new RelevantDocument();
                theRelevantDocument.Value = aValue;
                theRelevantDocument.DocHash = aDocHash;
                theRelevantDocument.HashFunction = aHashFunction;
                theRelevantDocument.UriDoc = aUriDoc;
                
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theRelevantDocument = null;
                return false;
            }
        }


        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theXmlNode = theXmlDocument.CreateElement("sincro", "RelevantDocument", "http://www.uni.com/U3011/sincro-v2/");
                
                // Each attribute object is created unconditionally but attached only when its
                // property is non-null, so a null property produces no attribute at all, not an
                // empty one.
                XmlAttribute aDocHashAttribute = theXmlDocument.CreateAttribute("sincro", "docHash", "http://www.uni.com/U3011/sincro-v2/");
                if (DocHash != null)
                {
                    aDocHashAttribute.Value = DocHash;
                    theXmlNode.Attributes.Append(aDocHashAttribute);
                }

                XmlAttribute aHashFunctionAttribute = theXmlDocument.CreateAttribute("sincro", "hashFunction", "http://www.uni.com/U3011/sincro-v2/");
                if (HashFunction != null)
                {
                    aHashFunctionAttribute.Value = HashFunction;
                    theXmlNode.Attributes.Append(aHashFunctionAttribute);
                }
                
                XmlAttribute aUriDocAttribute = theXmlDocument.CreateAttribute("sincro", "uriDoc", "http://www.uni.com/U3011/sincro-v2/");
                if (UriDoc != null)
                {
                    aUriDocAttribute.Value = UriDoc;
                    theXmlNode.Attributes.Append(aUriDocAttribute);
                }


                // The text is set after the attributes and becomes the element's only content,
                // matching how Create reads it back through InnerText.
                theXmlNode.InnerText = Value;

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theXmlNode = null;
                return false;
            }
        }

    }

    /// <summary>
    /// Object that describes the PIndex.
    /// </summary>
    public class SelfDescription
    {
        /// <summary>
        /// Both ID and CreatingApplication start as empty instances, which Create replaces.
        /// CreateNode uses both without null checks.
        /// </summary>
        private Identifier ourID = new Identifier();
        public Identifier ID 
        {
            get { return ourID; }
            set { ourID = value; }
        }

        private CreatingApplication ourCreatingApplication = new CreatingApplication();
        public CreatingApplication CreatingApplication 
        { 
            get { return ourCreatingApplication; }
            set { ourCreatingApplication = value; }
        }

        /// <summary>
        /// Is either null or non-empty after Create, because the list is made only when at least
        /// one PIndexSource child exists.
        /// </summary>
        private List<PIndexSource> ourPIndexSourceList;
        public List<PIndexSource> PIndexSourceList
        {
            get { return ourPIndexSourceList; }
            set { ourPIndexSourceList = value; }
        }

        private MoreInfo ourMoreInfo;
        public MoreInfo MoreInfo
        {
            get { return ourMoreInfo; }
            set { ourMoreInfo = value; }
        }

        /// <summary>
        /// Parses a SelfDescription element the way PVolume is parsed. The ID and
        /// CreatingApplication nodes go to their parsers as found, possibly null. Sources are
        /// parsed in document order into a list that stays null when there are none, and MoreInfo
        /// is parsed only if present. The first failure returns false with theSelfDescription null.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out SelfDescription theSelfDescription, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //read SelfDescription node
                XmlNodeList aChildrenNodeList = theXmlNode.ChildNodes;
                XmlNode anIdNode = null;
                XmlNode aCreatingApplicationChildNode = null;
                List<XmlNode> aPIndexSourceNodeList = null;
                XmlNode aMoreInfoChildNode = null;
                foreach (XmlNode aChildNode in aChildrenNodeList)
                {
                    if (aChildNode.NodeType == XmlNodeType.Element)
                    {
                        if (aChildNode.Name == "sincro:ID")
                        {
                            anIdNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:CreatingApplication")
                        {
                            aCreatingApplicationChildNode = aChildNode;
                        }
                        else if (aChildNode.Name == "sincro:PIndexSource")
                        {
                            if (aPIndexSourceNodeList == null)
                            {
                                aPIndexSourceNodeList = new List<XmlNode>();
                            }
                            aPIndexSourceNodeList.Add(aChildNode);
                        }
                        else if (aChildNode.Name == "sincro:MoreInfo")
                        {
                            aMoreInfoChildNode = aChildNode;
                        }
                    }
                }

                //process Identifier
                Identifier anIdentifier = null;
                if (!Identifier.Create(anIdNode, out anIdentifier, out theErrorMessage))
                {
                    theSelfDescription = null;
                    return false;
                }
                //process creating application
                CreatingApplication aCreatingApplication = null;
                // The creating application node may be null if absent, and
                // CreatingApplication.Create decides the outcome. A false result aborts with its
                // message.
                if (!CreatingApplication.Create(aCreatingApplicationChildNode, out aCreatingApplication, out theErrorMessage))
                {
                    theSelfDescription = null;
                    return false;
                }


                //processing source nodes
                List<PIndexSource> aPIndexSourceList = null;
                if (aPIndexSourceNodeList != null && aPIndexSourceNodeList.Count > 0)
                {
                    aPIndexSourceList = new List<PIndexSource>();
                    foreach (XmlNode aPIndexSourceNode in aPIndexSourceNodeList)
                    {
                        PIndexSource aPIndexSource = null;
                        if (!PIndexSource.Create(aPIndexSourceNode, out aPIndexSource, out theErrorMessage))
                        {
                            theSelfDescription = null;
                            return false;
                        }
                        aPIndexSourceList.Add(aPIndexSource);
                    }
                }

                //process MoreInfo
                MoreInfo aMoreInfo = null;
                if (aMoreInfoChildNode != null && !MoreInfo.Create(aMoreInfoChildNode, out aMoreInfo, out theErrorMessage))
                {
                    theSelfDescription = null;
                    return false;
                }

                //SelfDescription object
                theSelfDescription = new SelfDescription();
                theSelfDescription.ID = anIdentifier;
                theSelfDescription.CreatingApplication = aCreatingApplication;
                theSelfDescription.PIndexSourceList = aPIndexSourceList;
                theSelfDescription.MoreInfo = aMoreInfo;

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theSelfDescription = null;
                return false;
            }

        }

        /// <summary>
        /// Writes sincro:SelfDescription with children in the order ID, CreatingApplication, each
        /// PIndexSource, MoreInfo. ID and CreatingApplication must be non-null, while sources and
        /// MoreInfo are left out when null. All nodes are built before any is appended, so a
        /// failing part leaves nothing half-assembled in the returned element.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //main container
                theXmlNode = theXmlDocument.CreateElement("sincro", "SelfDescription", "http://www.uni.com/U3011/sincro-v2/");

                //ID
                Identifier anId = ID;
                XmlNode anIdNode = null;
                if (!anId.CreateNode(theXmlDocument, out anIdNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //creating application
                CreatingApplication aCreatingApplication = CreatingApplication;
                XmlNode aCreatingApplicationNode = null;
                if (!aCreatingApplication.CreateNode(theXmlDocument, out aCreatingApplicationNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                List<XmlNode> aPIndexSourceNodeList = new List<XmlNode>();
                if (PIndexSourceList != null)
                {
                    foreach (PIndexSource aPIndexSource in PIndexSourceList)
                    {
                        XmlNode aPIndexSourceNode = null;
                        if (!aPIndexSource.CreateNode(theXmlDocument, out aPIndexSourceNode, out theErrorMessage))
                        {
                            theXmlDocument = null;
                            return false;
                        }
                        aPIndexSourceNodeList.Add(aPIndexSourceNode);
                    }
                }

                //moreInfo
                XmlNode aMoreInfoNode = null;
                if (MoreInfo != null && !MoreInfo.CreateNode(theXmlDocument, out aMoreInfoNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //append all child nodes to main container
                theXmlNode.AppendChild(anIdNode);
                theXmlNode.AppendChild(aCreatingApplicationNode);

                // Source nodes are appended only when a list was present, in list order, between
                // CreatingApplication and MoreInfo.
                if (PIndexSourceList != null)
                {
                    foreach (XmlNode aPIndexSourceNode in aPIndexSourceNodeList)
                    {
                        theXmlNode.AppendChild(aPIndexSourceNode);
                    }
                }

                if (MoreInfo != null)
                {
                    theXmlNode.AppendChild(aMoreInfoNode);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = theException.Message;
                theXmlNode = null;
                return false;
            }

        }
    }
}
