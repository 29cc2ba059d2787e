/*
 * Reads and writes elements in the sincro XML namespace as plain objects: time information and its
 * reference, a VdC with its source entries, group and extra info, a source VdC, and a source IdC
 * with path and hash. Each class pairs a static Create, which walks the child elements of a given
 * node, picks them out by prefixed name and builds nested objects through the other classes'
 * Create methods, with an instance CreateNode that rebuilds the element in a given XmlDocument by
 * calling CreateNode on each part. Both report through a bool result plus an out error message;
 * the first nested failure stops the work and its message is passed up, and any exception is
 * caught and turned into false with the exception text. CreateNode returns the new element without
 * inserting it, so the caller places it in the tree.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Taldaro.SDK.Core;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    /// <summary>
    /// UNI 11386-2010 TimeInfo: sets Value
    /// TimeInfo
    /// </summary>
    public class TimeInfo : ITime
    {
        /// <summary>
        /// Keeps the raw element text; no parsing or format check happens here, so any string goes
        /// out exactly as it came in.
        /// </summary>
        private string ourValue = null;

        public string Value
        {
            get
            {
                return ourValue;
            }
            set
            {
                ourValue = value;
            }
        }

        /// <summary>
        /// Creates a new TimeInfo object
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out TimeInfo theTimeInfo, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // InnerText joins the text of all descendants into one string; a null node throws
                // here and the catch returns false with the exception message.
                theTimeInfo = new TimeInfo();

                // Read the TimeInfo value
                string theTimeValue = theXmlNode.InnerText;

                theTimeInfo.Value = theTimeValue;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = ex.Message;
                theTimeInfo = null;
                return false;
            }
        }

        /// <summary>
        /// Creates the TimeInfo node
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Elements are written with the sincro prefix because every Create in this
                // namespace finds children by the prefixed Name, such as sincro:TimeInfo, not by
                // namespace URI.
                theXmlNode = theXmlDocument.CreateElement("sincro", "TimeInfo", @"http://www.uni.com/U3011/sincro/");
                // InnerText stores Value as text, so characters such as < are escaped instead of
                // being read as markup.
                theXmlNode.InnerText = this.Value;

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
    /// <summary>
    /// UNI 11386-2010 TimeReference: sets the Time object
    /// TimeReference
    /// </summary>
    public class TimeReference
    {
        /// <summary>
        /// Holds one of the three time forms; the interface type lets Create store whichever was
        /// found, and CreateNode checks the concrete type to choose the serializer.
        /// </summary>
        private ITime ourTime = null;

        public ITime Time
        {
            get
            {
                return ourTime;
            }
            set
            {
                ourTime = value;
            }
        }

        /// <summary>
        /// Creates a new TimeReference object
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out TimeReference theTimeReference, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theTimeReference = new TimeReference();

                // Set the Time member
                // Get the child nodes
                XmlNodeList theChildNodeList = theXmlNode.ChildNodes;
                // Enumerate through all child nodes
                XmlNode theAttachTimeStampNode = null;
                XmlNode theDetachTimeStampNode = null;
                XmlNode theTimeInfoNode = null;
                // The loop stops at the first child whose name matches any of the three forms, so
                // only that element counts: with a TimeInfo followed by an AttachedTimeStamp, only
                // the TimeInfo is read. Text and comment nodes are passed over because their Name
                // never matches.
                foreach (XmlNode theChildNode in theChildNodeList)
                {
                    // Get the AttachedTimeStamp node
                    if (theChildNode.Name == "sincro:AttachedTimeStamp")
                    {
                        theAttachTimeStampNode = theChildNode;
                        break;
                    }
                    // Get the DetachedTimeStamp node
                    else if (theChildNode.Name == "sincro:DetachedTimeStamp")
                    {
                        theDetachTimeStampNode = theChildNode;
                        break;
                    }
                    // Get the TimeInfo node
                    else if (theChildNode.Name == "sincro:TimeInfo")
                    {
                        theTimeInfoNode = theChildNode;
                        break;
                    }
                }

                // When none of the three children is present, Time stays null and Create still
                // returns true.
                ITime theTime = null;

                // Create the AttachTimeStamp
                if (theAttachTimeStampNode != null)
                {
                    AttachedTimeStamp theAttachedTimeStamp = null;
                    // On failure the nested Create has already put its message in theErrorMessage,
                    // which is handed out unchanged.
                    if (AttachedTimeStamp.Create(theAttachTimeStampNode, out theAttachedTimeStamp, out theErrorMessage) == false)
                    {
                        theTimeReference = null;
                        return false;
                    }

                    theTime = theAttachedTimeStamp;

                }
                else if (theDetachTimeStampNode != null) // Create the DetachTimeStamp
                {
                    DetachedTimeStamp theDetachedTimeStamp = null;
                    if (DetachedTimeStamp.Create(theDetachTimeStampNode,
                        out theDetachedTimeStamp, out theErrorMessage) == false)
                    {
                        theTimeReference = null;
                        return false;
                    }

                    theTime = theDetachedTimeStamp;
                }
                else if (theTimeInfoNode != null) // Create the TimeInfo
                {
                    TimeInfo theTimeInfo = null;
                    if (TimeInfo.Create(theTimeInfoNode, out theTimeInfo, out theErrorMessage)
                        == false)
                    {
                        theTimeReference = null;
                        return false;
                    }

                    theTime = theTimeInfo;
                }

                // Time is set only after the chosen form parsed; every failure path above returns
                // a null TimeReference.
                theTimeReference.Time = theTime;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = ex.Message;
                theTimeReference = null;
                return false;
            }
        }

        /// <summary>
        /// Creates the TimeReference node
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "TimeReference", @"http://www.uni.com/U3011/sincro/");

                // Add the time object
                if (this.Time is AttachedTimeStamp)
                {
                    AttachedTimeStamp theAttachedTimeStamp = (AttachedTimeStamp)this.Time;
                    XmlNode theXmlNodeChild = null;
                    if (theAttachedTimeStamp.CreateNode(theXmlDocument, out theXmlNodeChild, out theErrorMessage) == false)
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(theXmlNodeChild);
                }

                if (this.Time is DetachedTimeStamp)
                {
                    DetachedTimeStamp theDetachedTimeStamp = (DetachedTimeStamp)this.Time;
                    XmlNode theXmlNodeChild = null;
                    if (theDetachedTimeStamp.CreateNode(theXmlDocument, out theXmlNodeChild, out theErrorMessage) == false)
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(theXmlNodeChild);
                }

                if (this.Time is TimeInfo)
                {
                    TimeInfo theTimeInfo = (TimeInfo)this.Time;
                    XmlNode theXmlNodeChild = null;
                    if (theTimeInfo.CreateNode(theXmlDocument, out theXmlNodeChild, out theErrorMessage) == false)
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(theXmlNodeChild);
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
    /// <summary>
    /// UNI 11386-2010 VdC: sets ID/SourceVdC/VdCGroup/MoreInfo
    /// VdC
    /// </summary>
    public class VdC
    {
        /// <summary>
        /// ID starts as a fresh Identifier rather than null, while the other parts start null and
        /// are treated as absent by CreateNode.
        /// </summary>
        private Identifier ourID = new Identifier();
        /// <summary>
        /// Create leaves this null when the input has no SourceVdC element; CreateNode writes no
        /// SourceVdC element for a null or an empty list.
        /// </summary>
        private List<SourceVdC> ourSourceVdCList = null;
        private VdCGroup ourVdCGroup = null;
        private MoreInfo ourMoreInfo = null;

        public Identifier ID
        {
            get
            {
                return ourID;
            }
            set
            {
                ourID = value;
            }
        }

        /// <summary>
        /// SourceVdC
        /// </summary>
        public List<SourceVdC> SourceVdCList
        {
            get
            {
                return ourSourceVdCList;
            }
            set
            {
                ourSourceVdCList = value;
            }
        }
        /// <summary>
        /// VdCGroup
        /// </summary>
        public VdCGroup VdCGroup
        {
            get
            {
                return ourVdCGroup;
            }
            set
            {
                ourVdCGroup = value;
            }
        }
        /// <summary>
        /// Gets or sets the MoreInfo
        /// </summary>
        public MoreInfo MoreInfo
        {
            get
            {
                return ourMoreInfo;
            }
            set
            {
                ourMoreInfo = value;
            }
        }

        /// <summary>
        /// Create method
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out VdC theVdC, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Get the child nodes
                XmlNodeList theChildNodeList = theXmlNode.ChildNodes;

                // Enumerate through all child nodes
                XmlNode theIDNode = null;
                List<XmlNode> theSourceVdCNodeList = null;
                XmlNode theVdCGroupNode = null;
                XmlNode theMoreInfoNode = null;

                // Only element children are examined. For ID, VdCGroup and MoreInfo a later
                // element with the same name replaces an earlier one, while every SourceVdC
                // element is collected in document order.
                foreach (XmlNode theChildNode in theChildNodeList)
                {
                    if (theChildNode.NodeType == XmlNodeType.Element)
                    {
                        // Get the ID node
                        if (theChildNode.Name == "sincro:ID")
                        {
                            theIDNode = theChildNode;
                        }
                        // Get the source Vd C nodes
                        else if (theChildNode.Name == "sincro:SourceVdC")
                        {
                            if (theSourceVdCNodeList == null)
                            {
                                theSourceVdCNodeList = new List<XmlNode>();
                            }
                            theSourceVdCNodeList.Add(theChildNode);
                        }
                        // Get the VdCGroup node
                        else if (theChildNode.Name == "sincro:VdCGroup")
                        {
                            theVdCGroupNode = theChildNode;
                        }
                        // Get the MoreInfo node
                        else if (theChildNode.Name == "sincro:MoreInfo")
                        {
                            theMoreInfoNode = theChildNode;
                        }
                    }
                }

                Identifier theID = null;
                // Identifier.Create is called even when no ID element was found, so whether a VdC
                // without an ID is accepted is decided inside Identifier.Create.
                if (Identifier.Create(theIDNode, out theID, out theErrorMessage) == false)
                {
                    theVdC = null;
                    return false;
                }

                List<SourceVdC> theSourceVdCList = null;
                if (theSourceVdCNodeList != null)
                {
                    if (theSourceVdCNodeList.Count > 0)
                    {
                        // Entries are parsed in order; the first one that fails makes the whole
                        // VdC fail, and entries already built are dropped.
                        theSourceVdCList = new List<SourceVdC>();
                        foreach (XmlNode theSourceVdCNode in theSourceVdCNodeList)
                        {
                            SourceVdC theSourceVdC = null;
                            if (SourceVdC.Create(theSourceVdCNode,
                                out theSourceVdC, out theErrorMessage) == false)
                            {
                                theVdC = null;
                                return false;
                            }
                            theSourceVdCList.Add(theSourceVdC);
                        }
                    }
                }

                VdCGroup theVdCGroup = null;
                // VdCGroup and MoreInfo are optional: an absent element leaves the property null
                // without error.
                if (theVdCGroupNode != null)
                {
                    if (VdCGroup.Create(theVdCGroupNode,
                        out theVdCGroup, out theErrorMessage) == false)
                    {
                        theVdC = null;
                        return false;
                    }
                }

                MoreInfo theMoreInfo = null;
                if (theMoreInfoNode != null)
                {
                    if (MoreInfo.Create(theMoreInfoNode,
                        out theMoreInfo, out theErrorMessage) == false)
                    {
                        theVdC = null;
                        return false;
                    }
                }

                // The VdC is built only after every part parsed, so the caller never gets a partly
                // filled object.
                theVdC = new VdC();
                theVdC.ID = theID;
                theVdC.SourceVdCList = theSourceVdCList;
                theVdC.VdCGroup = theVdCGroup;
                theVdC.MoreInfo = theMoreInfo;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = ex.Message;
                theVdC = null;
                return false;
            }
        }

        /// <summary>
        /// CreateNode method
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument,
            out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                // Initialise the parameters
                theErrorMessage = null;
                // Children are built first and appended at the end in the order ID, SourceVdC
                // entries, VdCGroup, MoreInfo, and this fixes the element order in the output.
                theXmlNode = theXmlDocument.CreateElement("sincro", "VdC", @"http://www.uni.com/U3011/sincro/");

                // Create the ID node
                Identifier theID = this.ID;
                XmlNode theIDNode = null;
                // ID is serialized without a null check, unlike the optional parts; a null ID
                // throws here and the catch returns false.
                if (theID.CreateNode(theXmlDocument, out theIDNode, out theErrorMessage) == false)
                {
                    theXmlDocument = null;
                    return false;
                }

                // Create the source vd c node array
                List<XmlNode> theSourceVdCNodeList = new List<XmlNode>();
                if (this.SourceVdCList != null)
                {
                    foreach (SourceVdC theSourceVdC in SourceVdCList)
                    {
                        XmlNode theSourceVdCNode = null;
                        // A failing entry stops serialization at once; nodes already created for
                        // earlier entries are never appended.
                        if (theSourceVdC.CreateNode(theXmlDocument,
                            out theSourceVdCNode, out theErrorMessage) == false)
                        {
                            theXmlDocument = null;
                            return false;
                        }
                        theSourceVdCNodeList.Add(theSourceVdCNode);
                    }
                }

                // Create the VdC group node
                XmlNode theVdCGroupNode = null;
                if (this.VdCGroup != null)
                {
                    if (this.VdCGroup.CreateNode(theXmlDocument,
                        out theVdCGroupNode, out theErrorMessage) == false)
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }

                // Create the more info node
                XmlNode theMoreInfoNode = null;
                if (this.MoreInfo != null)
                {
                    if (this.MoreInfo.CreateNode(theXmlDocument, out theMoreInfoNode,
                        out theErrorMessage) == false)
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }

                // Add all the children
                theXmlNode.AppendChild(theIDNode);
                // Add the source vd c child array
                if (this.SourceVdCList != null)
                {
                    // Entries go out in list order, so the order read by Create is kept on a round
                    // trip.
                    foreach (XmlNode theSourceVdCNode in theSourceVdCNodeList)
                    {
                        theXmlNode.AppendChild(theSourceVdCNode);
                    }
                }
                // Add the vd c group node
                if (this.VdCGroup != null)
                {
                    theXmlNode.AppendChild(theVdCGroupNode);
                }
                // Add the more info node
                if (this.MoreInfo != null)
                {
                    theXmlNode.AppendChild(theMoreInfoNode);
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
    /// <summary>
    /// UNI 11386-2010 VdCGroup: sets Label/Identifier/Description
    /// VdCGroup
    /// </summary>
    public class VdCGroup
    {
        /// <summary>
        /// On input Label is read without a presence check, while Identifier and Description are
        /// optional; on output all three are written.
        /// </summary>
        private string ourLabel = null;
        private Identifier ourIdentifier = null;
        private Description ourDescription = null;

        /// <summary>
        /// Label
        /// </summary>
        public string Label
        {
            get
            {
                return ourLabel;
            }
            set
            {
                ourLabel = value;
            }
        }

        /// <summary>
        /// Identifier
        /// </summary>
        public Identifier Identifier
        {
            get
            {
                return ourIdentifier;
            }
            set
            {
                ourIdentifier = value;
            }
        }

        public Description Description
        {
            get
            {
                return ourDescription;
            }
            set
            {
                ourDescription = value;
            }
        }
        #region Create static methods

        /// <summary>
        /// Create method
        /// </summary>
        public static bool Create(XmlNode theXmlNode,
            out VdCGroup theVdCGroup, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theVdCGroup = new VdCGroup();

                // Get the child nodes
                XmlNodeList theChildNodeList = theXmlNode.ChildNodes;

                // Enumerate through all child nodes
                XmlNode theLabelNode = null;
                XmlNode theIDNode = null;
                XmlNode theDescriptionNode = null;

                // As in VdC, only elements count, and a later element with the same name replaces
                // an earlier one.
                foreach (XmlNode theChildNode in theChildNodeList)
                {
                    if (theChildNode.NodeType == XmlNodeType.Element)
                    {
                        // Get the Label node
                        if (theChildNode.Name == "sincro:Label")
                        {
                            theLabelNode = theChildNode;
                        }
                        // Get the ID node
                        else if (theChildNode.Name == "sincro:ID")
                        {
                            theIDNode = theChildNode;
                        }
                        // Get the Description node
                        else if (theChildNode.Name == "sincro:Description")
                        {
                            theDescriptionNode = theChildNode;
                        }
                    }
                }

                // Read the Label node value
                string theLabel = null;
                // There is no null check here: a VdCGroup element without a Label child throws,
                // and the catch returns false with the exception message, so Label is in effect
                // required when parsing.
                theLabel = theLabelNode.InnerText;

                // Read the Identifier node
                Identifier theIdentifier = null;
                // Identifier and Description stay null when their elements are absent.
                if (theIDNode != null)
                {
                    if (Identifier.Create(theIDNode, out theIdentifier, out theErrorMessage) == false)
                    {
                        theVdCGroup = null;
                        return false;
                    }
                }

                // Read the Description node
                Description theDescription = null;
                if (theDescriptionNode != null)
                {
                    if (Description.Create(theDescriptionNode, out theDescription, out theErrorMessage) == false)
                    {
                        theVdCGroup = null;
                        return false;
                    }
                }

                // Set the VdCGroup object
                theVdCGroup.Identifier = theIdentifier;
                theVdCGroup.Label = theLabel;
                theVdCGroup.Description = theDescription;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = ex.Message;
                theVdCGroup = null;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// CreateNode method
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument,
            out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "VdCGroup", @"http://www.uni.com/U3011/sincro/");

                // Create the Label Node
                XmlNode theLabelNode = theXmlDocument.CreateElement("sincro", "Label", @"http://www.uni.com/U3011/sincro/");
                // The Label element is always written, whatever the value of Label.
                theLabelNode.InnerText = this.Label;

                // Create the Identifier Node
                Identifier theIdentifier = this.Identifier;
                XmlNode theIDNode = null;
                // Identifier and Description are used without null checks, so both must be set
                // before calling CreateNode; if either is null the call throws and the catch
                // returns false.
                if (theIdentifier.CreateNode(theXmlDocument,
                    out theIDNode, out theErrorMessage) == false)
                {
                    theXmlDocument = null;
                    return false;
                }

                // Create the Description Node
                Description theDescription = this.Description;
                XmlNode theDescriptionNode = null;
                if (theDescription.CreateNode(theXmlDocument, out theDescriptionNode, out theErrorMessage) == false)
                {
                    theXmlDocument = null;
                    return false;
                }

                // Add all the children
                // Add the Label node
                theXmlNode.AppendChild(theLabelNode);
                // Add the Identifier node
                theXmlNode.AppendChild(theIDNode);
                // Add the Description node
                theXmlNode.AppendChild(theDescriptionNode);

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
    /// <summary>
    /// UNI 11386-2010 SourceVdC: sets ID/IdC_ID
    /// SourceVdC
    /// </summary>
    public class SourceVdC
    {
        /// <summary>
        /// Both parts are handed to their Create methods without a presence check when parsing, and
        /// both are used without null checks when writing.
        /// </summary>
        private Identifier ourIdentifier = null;
        private IdC_ID ourIdC_ID = null;

        public Identifier Identifier
        {
            get
            {
                return ourIdentifier;
            }
            set
            {
                ourIdentifier = value;
            }
        }
        public IdC_ID IdC_ID
        {
            get
            {
                return ourIdC_ID;
            }
            set
            {
                ourIdC_ID = value;
            }
        }
        #region Create static methods

        /// <summary>
        /// Create method
        /// </summary>
        public static bool Create(XmlNode theXmlNode,
            out SourceVdC theSourceVdC, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // The object is made up front, but every failure path sets the out value back to
                // null.
                theSourceVdC = new SourceVdC();

                // Get the child nodes
                XmlNodeList theChildNodeList = theXmlNode.ChildNodes;

                // Enumerate through all child nodes
                XmlNode theIDNode = null;
                XmlNode theIdC_IDNode = null;

                // Only elements count; repeated ID or IdC_ID elements leave the last one in place.
                foreach (XmlNode theChildNode in theChildNodeList)
                {
                    if (theChildNode.NodeType == XmlNodeType.Element)
                    {
                        // Get the ID node
                        if (theChildNode.Name == "sincro:ID")
                        {
                            theIDNode = theChildNode;
                        }
                        // Get the IdC_ID node
                        else if (theChildNode.Name == "sincro:IdC_ID")
                        {
                            theIdC_IDNode = theChildNode;
                        }
                    }
                }

                // Read the Identifier node
                Identifier theIdentifier = null;
                // Identifier is parsed before IdC_ID, so when both are faulty the reported message
                // is the one from the identifier.
                if (Identifier.Create(theIDNode, out theIdentifier, out theErrorMessage) == false)
                {
                    theSourceVdC = null;
                    return false;
                }

                // Read the IdC_ID node
                IdC_ID theIdC_ID = null;
                // As with the identifier, a missing IdC_ID element reaches IdC_ID.Create as null,
                // and that method decides the outcome.
                if (IdC_ID.Create(theIdC_IDNode, out theIdC_ID, out theErrorMessage) == false)
                {
                    theSourceVdC = null;
                    return false;
                }


                // Set the SourceVdC object
                theSourceVdC.Identifier = theIdentifier;
                theSourceVdC.IdC_ID = theIdC_ID;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = ex.Message;
                theSourceVdC = null;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// CreateNode method
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument,
            out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Output order is ID then IdC_ID, matching the order of the appends below.
                theXmlNode = theXmlDocument.CreateElement("sincro", "SourceVdC", @"http://www.uni.com/U3011/sincro/");

                // Create the Identifier Node
                Identifier theIdentifier = this.Identifier;
                XmlNode theIDNode = null;
                if (theIdentifier.CreateNode(theXmlDocument,
                    out theIDNode, out theErrorMessage) == false)
                {
                    theXmlDocument = null;
                    return false;
                }

                // Create the IdC_ID Node
                IdC_ID theIdC_ID = this.IdC_ID;
                XmlNode theIdC_IDNode = null;
                // IdC_ID must be set; a null value throws here and the catch returns false.
                if (theIdC_ID.CreateNode(theXmlDocument, out theIdC_IDNode, out theErrorMessage) == false)
                {
                    theXmlDocument = null;
                    return false;
                }


                // Add all the children
                // Add the Identifier node
                theXmlNode.AppendChild(theIDNode);
                // Add the IdC_ID node
                theXmlNode.AppendChild(theIdC_IDNode);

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
    /// <summary>
    /// UNI 11386-2010 SourceIdC: sets ID/Path/Hash
    /// SourceIdC
    /// </summary>
    public class SourceIdC
    {
        private Identifier ourIdentifier = null;
        private string ourPath = null;
        /// <summary>
        /// Hash has no initializer, so like the other fields it starts null.
        /// </summary>
        private Hash ourHash;

        #region Property methods

        public Identifier Identifier
        {
            get
            {
                return ourIdentifier;
            }
            set
            {
                ourIdentifier = value;
            }
        }
        public string Path
        {
            get
            {
                return ourPath;
            }
            set
            {
                ourPath = value;
            }
        }
        public Hash Hash
        {
            get
            {
                return ourHash;
            }
            set
            {
                ourHash = value;
            }
        }
        #endregion

        #region Create static methods

        /// <summary>
        /// Create method
        /// </summary>
        public static bool Create(XmlNode theXmlNode,
            out SourceIdC theSourceIdC, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSourceIdC = new SourceIdC();

                // Get the child nodes
                XmlNodeList theChildNodeList = theXmlNode.ChildNodes;

                // Enumerate through all child nodes
                XmlNode theIDNode = null;
                XmlNode thePathNode = null;
                XmlNode theHashNode = null;

                // Only elements count, and for each of ID, Path and Hash the last matching element
                // wins.
                foreach (XmlNode theChildNode in theChildNodeList)
                {
                    if (theChildNode.NodeType == XmlNodeType.Element)
                    {
                        // Get the ID node
                        if (theChildNode.Name == "sincro:ID")
                        {
                            theIDNode = theChildNode;
                        }
                        // Get the Path node
                        else if (theChildNode.Name == "sincro:Path")
                        {
                            thePathNode = theChildNode;
                        }
                        // Get the Hash node
                        else if (theChildNode.Name == "sincro:Hash")
                        {
                            theHashNode = theChildNode;
                        }
                    }
                }

                // Read the Identifier node
                Identifier theIdentifier = null;
                if (Identifier.Create(theIDNode, out theIdentifier, out theErrorMessage) == false)
                {
                    theSourceIdC = null;
                    return false;
                }

                // Read the Path node
                string thePath = null;
                // Path is optional on input and stays null when its element is missing; ID and
                // Hash are always passed to their Create methods.
                if (thePathNode != null)
                {
                    thePath = thePathNode.InnerText;
                }

                // Read the Hash node
                Hash theHash = null;
                // Hash.Create receives a null node when no Hash element exists, so the presence
                // rule for the hash lives in that method.
                if (Hash.Create(theHashNode, out theHash, out theErrorMessage) == false)
                {
                    theSourceIdC = null;
                    return false;
                }

                // Set the SourceIdC object
                theSourceIdC.Identifier = theIdentifier;
                // Fields are assigned only after all parts parsed, and any failure above returns
                // null instead.
                theSourceIdC.Path = thePath;
                theSourceIdC.Hash = theHash;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = ex.Message;
                theSourceIdC = null;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// CreateNode method
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument,
            out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "SourceIdC", @"http://www.uni.com/U3011/sincro/");

                // Create the Identifier Node
                Identifier theIdentifier = this.Identifier;
                XmlNode theIDNode = null;
                if (theIdentifier.CreateNode(theXmlDocument,
                    out theIDNode, out theErrorMessage) == false)
                {
                    theXmlDocument = null;
                    return false;
                }

                // Create the Path Node
                XmlNode thePathNode = theXmlDocument.CreateElement("sincro", "Path", @"http://www.uni.com/U3011/sincro/");
                // The Path element is always appended and left empty when Path is null or empty. A
                // source with no Path element therefore comes back with an empty Path element, and
                // parsing that again gives an empty string rather than null.
                if (this.Path != null && this.Path != "")
                {
                    thePathNode.InnerText = this.Path;
                }

                // Create the Hash Node
                Hash theHash = this.Hash;
                XmlNode theHashNode = null;
                // Hash is used without a null check, so it must be set before serializing; a null
                // Hash throws and the catch returns false.
                if (theHash.CreateNode(theXmlDocument, out theHashNode, out theErrorMessage) == false)
                {
                    theXmlDocument = null;
                    return false;
                }

                // Add all the children
                // Add the Identifier node
                theXmlNode.AppendChild(theIDNode);
                // Add the Path node
                theXmlNode.AppendChild(thePathNode);
                // Add the Hash node
                theXmlNode.AppendChild(theHashNode);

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
