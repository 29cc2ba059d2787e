/*
 * Groups the abort primitives: the enums for reason and source codes, plus one requestor and one
 * acceptor that the constructor creates together.
 */
namespace D360V4.Service.UpperLayer
{
    public class AAbortService
    {
        /// <summary>
        /// Each member has an explicit number, so casts to and from int give exactly these values;
        /// for example (ReasonTypes)4 is UNRECOGNIZED_PDU_PARAMETER.
        /// </summary>
        public enum ReasonTypes
        {
            REASON_NOT_SPECIFIED=0,
            UNRECOGNIZED_PDU=1,
            UNEXPECTED_PDU=2,
            RESERVED=3,
            UNRECOGNIZED_PDU_PARAMETER=4,
            UNEXPECTED_PDU_PARAMETER=5,
            INVALID_PDU_PARAMETER_VALUE=6
        }

        public enum SourceTypes
        {
            DICOM_UL_SERVICE_USER=0,
            RESERVED=1,
            DICOM_UL_SERVICE_PROVIDER=2
        }

        /// <summary>
        /// The constructor is internal, so only this assembly can create the service; both
        /// properties are never null and keep returning the same two instances.
        /// </summary>
        internal AAbortService()
        {
            ourAcceptor=new AAbortAcceptor();
            ourRequestor=new AAbortRequestor();
        }

        private AAbortRequestor ourRequestor;

        private AAbortAcceptor ourAcceptor;

        public AAbortRequestor Requestor
        {
            get
            {
                return ourRequestor;
            }
        }

        public AAbortAcceptor Acceptor
        {
            get
            {
                return ourAcceptor;
            }
        }
    }
}
