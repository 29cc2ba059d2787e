/*
 * Represents the command set of a C-ECHO response. It is built either from a UID, the request's
 * message ID and a status object, or from a received command dataset. The status is kept two ways:
 * as the raw Status value and as an ICEchoStatus object. When reading, a status of 0 becomes a
 * StatusSuccess object, and any other value is kept only as the raw number. ToDataset writes the
 * status object's own elements when there is one, otherwise the raw Status, then adds a command
 * group length computed over everything written before it.
 */
using System;

using Taldaro.Logger.Core;

using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    internal class CEchoResponse
    {
        public const String TAG_CommandGroupLength = "0000,0000";
        public const String TAG_AffectedSOPClassUID = "0000,0002";
        public const String TAG_CommandField = "0000,0100";
        public const String TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const String TAG_DataSetType = "0000,0800";
        public const String TAG_Status = "0000,0900";
        /// <summary>
        /// This is the only status value that gets mapped to a status object when a received
        /// response is read.
        /// </summary>
        public const UInt16 STATUS_SUCCESS = 0;

        #region PrivateMemberFields

        // Group 0000
        private UI ourAffectedSOPClassUID;
        private US ourMessageIDBeingRespondeTo;
        private US ourStatus;
        /// <summary>
        /// Null for a received response whose status is not 0. ToDataset then writes ourStatus
        /// instead.
        /// </summary>
        private ICEchoStatus ourCEchoStatus;

        #endregion

        #region Properties

        public UI AffectedSOPClassUID
        {
            get { return this.ourAffectedSOPClassUID; }
        }
        public US CommandField
        {
            get { return new US((ushort)MessageCommand.DIMSEOperationTypes.C_ECHO_RSP); }
        }
        public US MessageIDBeingRespondeTo
        {
            get { return this.ourMessageIDBeingRespondeTo; }
        }
        public US DataSetType
        {
            get { return new US(0x101); }
        }
        public US Status
        {
            get { return this.ourStatus; }
        }
        public ICEchoStatus CEchoStatus
        {
            get { return this.ourCEchoStatus; }
        }

        #endregion

        //************************************************************
        //* Constructor 1: Build a new C-ECHO RSP
        //************************************************************
        public CEchoResponse(String theAffectedSOPClassUID, UInt16 theMessageIDBeingRespondeTo, ICEchoStatus theCEchoStatus)
        {
            this.ourAffectedSOPClassUID = (theAffectedSOPClassUID == null ? null : new UI(theAffectedSOPClassUID));
            this.ourMessageIDBeingRespondeTo = new US(theMessageIDBeingRespondeTo);
            // theCEchoStatus is dereferenced here, so it must not be null. Its Status becomes the
            // raw value kept next to the object.
            this.ourStatus = theCEchoStatus.Status;
            this.ourCEchoStatus = theCEchoStatus;
        }

        //***********************************************************
        //* Constructor 2: Build a C-ECHO RSP From Received Dataset
        //***********************************************************
        public CEchoResponse(Dataset theDataset)
        {
            this.ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(CEchoResponse.TAG_AffectedSOPClassUID));
            this.ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(CEchoResponse.TAG_MessageIDBeingRespondeTo));
            this.ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(CEchoResponse.TAG_Status));

            // ourStatus is dereferenced at once, so the received dataset must yield a Status
            // value. For example, status 0 gives StatusSuccess, while any non-zero status leaves
            // CEchoStatus null and Status still holds the number.
            if (this.ourStatus.ToUShort() == CEchoResponse.STATUS_SUCCESS)
            {
                this.ourCEchoStatus = new StatusSuccess();
            }
            else
            {
                this.ourCEchoStatus = null;
            }
        }

        //************************************************************
        //* Serialize Properties in a NetDicomDataset
        //************************************************************
        public Dataset ToDataset()
        {
            Dataset dataSet = new Dataset();

            if (this.ourAffectedSOPClassUID != null)
            {
                dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoResponse.TAG_AffectedSOPClassUID), this.ourAffectedSOPClassUID));
            }
            dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoResponse.TAG_CommandField), this.CommandField));
            if (this.ourMessageIDBeingRespondeTo != null)
            {
                dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoResponse.TAG_MessageIDBeingRespondeTo), this.ourMessageIDBeingRespondeTo));
            }
            dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoResponse.TAG_DataSetType), this.DataSetType));
            // The status object's dataset elements are copied in one at a time in place of a
            // single Status element. This means the status object decides which status elements
            // the response carries.
            if (this.ourCEchoStatus != null)
            {
                ICEchoStatus theStatusDataSet = this.ourCEchoStatus;
                foreach (DataElement theDataElement in theStatusDataSet.ToDataset().DataElements)
                {
                    dataSet.AddDataElement(theDataElement);
                }
            }
            else if (this.ourStatus != null)
            {
                dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoResponse.TAG_Status), this.ourStatus));
            }
            // This is added last so that the length counts every element before it, in explicit VR
            // encoding, including the elements copied from the status object.
            dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoResponse.TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(dataSet.GetLength(DataElementStructures.ExplicitVR))));

            return dataSet;
        }
    }
}
