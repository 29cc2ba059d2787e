/*
 * Maps the sincro:SelfDescription element: the ID of the IdC, its CreatingApplication, any number
 * of SourceIdC references and an optional MoreInfo. Create gathers the child elements in one pass
 * and parses ID and CreatingApplication unconditionally. It builds the SourceIdC list only when
 * such children exist, parses MoreInfo only when present, and constructs the result only after
 * every step succeeds. CreateNode serializes all parts before appending any, then writes them in
 * the order ID, CreatingApplication, SourceIdC entries, MoreInfo. Failures come back as false with
 * an error message.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{

    public class SelfDescription
    {

        /// <summary>
        /// ID and CreatingApplication start as new instances, so a fresh object can be serialized
        /// at once. The SourceIdC list and MoreInfo start null and are then left out of the output.
        /// </summary>
        private Identifier ourID = new Identifier();
        private CreatingApplication ourCreatingApplication = new CreatingApplication();
        /// <summary>
        /// Both null and empty are valid. Null is what Create yields when no SourceIdC child
        /// exists, and either value writes no SourceIdC elements.
        /// </summary>
        private List<SourceIdC> ourSourceIdCList;
        private MoreInfo ourMoreInfo;

        public Identifier ID
        {
            get { return ourID; }
            set { ourID = value; }
        }

        public CreatingApplication CreatingApplication
        {
            get { return ourCreatingApplication; }
            set { ourCreatingApplication = value; }
        }

        public List<SourceIdC> SourceIdCList
        {
            get { return ourSourceIdCList; }
            set { ourSourceIdCList = value; }
        }

        public MoreInfo MoreInfo
        {
            get { return ourMoreInfo; }
            set { ourMoreInfo = value; }
        }

        /// <summary>
        /// Returns true with a complete SelfDescription, or false with it set to null and the
        /// message of the first failing step.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out SelfDescription theSelfDescription, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myIDNode = null;
                XmlNode myCreatingApplicationNode = null;
                List<XmlNode> mySourceIdCNodeList = null;
                XmlNode myMoreInfoNode = null;
                // Only element children with the four known names are used; others are skipped
                // without error. A repeated ID, CreatingApplication or MoreInfo keeps the last
                // one, while all SourceIdC nodes are kept in document order.
                foreach (XmlNode myXmlNode in myChildNodes)
                {
                    if (myXmlNode.NodeType == XmlNodeType.Element)
                    {
                        if (myXmlNode.Name == "sincro:ID")
                        {
                            myIDNode = myXmlNode;
                        }
                        else if (myXmlNode.Name == "sincro:CreatingApplication")
                        {
                            myCreatingApplicationNode = myXmlNode;
                        }
                        else if (myXmlNode.Name == "sincro:SourceIdC")
                        {
                            if (mySourceIdCNodeList == null)
                            {
                                mySourceIdCNodeList = new List<XmlNode>();
                            }
                            mySourceIdCNodeList.Add(myXmlNode);
                        }
                        else if (myXmlNode.Name == "sincro:MoreInfo")
                        {
                            myMoreInfoNode = myXmlNode;
                        }
                    }
                }
                Identifier myIdentifier = null;
                // myIDNode and myCreatingApplicationNode may be null here. Whether a missing part
                // is accepted is decided by Identifier.Create and CreatingApplication.Create.
                if (!Identifier.Create(myIDNode, out myIdentifier, out theErrorMessage))
                {
                    theSelfDescription = null;
                    return false;
                }
                CreatingApplication myCreatingApplication = null;
                if (!CreatingApplication.Create(myCreatingApplicationNode, out myCreatingApplication, out theErrorMessage))
                {
                    theSelfDescription = null;
                    return false;
                }
                // The list is created only when at least one SourceIdC child was found, so a
                // document without them round-trips to a null list rather than an empty one. For
                // example, two SourceIdC children give a two-entry list in document order.
                List<SourceIdC> mySourceIdCList = null;
                if (mySourceIdCNodeList != null)
                {
                    if (mySourceIdCNodeList.Count > 0)
                    {
                        mySourceIdCList = new List<SourceIdC>();
                        foreach (XmlNode mySourceIdC in mySourceIdCNodeList)
                        {
                            SourceIdC mySourceIdCObject = null;
                            // A failure in any one SourceIdC aborts the whole parse, and the
                            // entries already built are dropped.
                            if (!SourceIdC.Create(mySourceIdC, out mySourceIdCObject, out theErrorMessage))
                            {
                                theSelfDescription = null;
                                return false;
                            }
                            mySourceIdCList.Add(mySourceIdCObject);
                        }
                    }
                }
                MoreInfo myMoreInfo = null;
                if (myMoreInfoNode != null)
                {
                    if (!MoreInfo.Create(myMoreInfoNode, out myMoreInfo, out theErrorMessage))
                    {
                        theSelfDescription = null;
                        return false;
                    }
                }
                theSelfDescription = new SelfDescription();
                theSelfDescription.ID = myIdentifier;
                theSelfDescription.CreatingApplication = myCreatingApplication;
                theSelfDescription.SourceIdCList = mySourceIdCList;
                theSelfDescription.MoreInfo = myMoreInfo;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theSelfDescription = null;
                return false;
            }
        }
        
        /// <summary>
        /// ID and CreatingApplication must be non-null, because both are dereferenced. A null one
        /// throws, and the catch returns false with the exception text.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "SelfDescription", "http://www.uni.com/U3011/sincro/");
                Identifier myIdentifier = this.ID;
                XmlNode myIdentifierXmlNode = null;
                if (!myIdentifier.CreateNode(theXmlDocument, out myIdentifierXmlNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                CreatingApplication myCreatingApplication = this.CreatingApplication;
                XmlNode myCreatingApplicationXmlNode = null;
                if (!myCreatingApplication.CreateNode(theXmlDocument, out myCreatingApplicationXmlNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                // Always allocated, so the append loop below has a list to walk even when
                // SourceIdCList is null.
                List<XmlNode> mySourceIdCXmlNodeList = new List<XmlNode>();
                if (this.SourceIdCList != null)
                {
                    foreach (SourceIdC mySourceIdC in this.SourceIdCList)
                    {
                        XmlNode mySourceIdCXmlNode = null;
                        if (!mySourceIdC.CreateNode(theXmlDocument, out mySourceIdCXmlNode, out theErrorMessage))
                        {
                            theXmlDocument = null;
                            return false;
                        }
                        mySourceIdCXmlNodeList.Add(mySourceIdCXmlNode);
                    }
                }
                XmlNode myMoreInfoXmlNode = null;
                if (this.MoreInfo != null)
                {
                    if (!this.MoreInfo.CreateNode(theXmlDocument, out myMoreInfoXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }
                // Appending only after every part has been serialized gives a fixed child order.
                // It also means an earlier failure leaves the element without children.
                theXmlNode.AppendChild(myIdentifierXmlNode);
                theXmlNode.AppendChild(myCreatingApplicationXmlNode);
                if (this.SourceIdCList != null)
                {
                    foreach (XmlNode mySourceIdCXmlNodeListObject in mySourceIdCXmlNodeList)
                    {
                        theXmlNode.AppendChild(mySourceIdCXmlNodeListObject);
                    }
                }
                if (this.MoreInfo != null)
                {
                    theXmlNode.AppendChild(myMoreInfoXmlNode);
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theXmlNode = null;
                return false;
            }
        }

    }

}
