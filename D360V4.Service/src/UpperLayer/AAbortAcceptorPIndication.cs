/*
 * Immutable abort notice that records why the association was aborted as an
 * AAbortService.ReasonTypes value.
 */
namespace D360V4.Service.UpperLayer
{
    public class AAbortAcceptorPIndication: IIndicationOrConfirmation
    {
        public AAbortAcceptorPIndication(AAbortService.ReasonTypes theReason)
        {
            ourReason = theReason;
        }
      
        /// <summary>
        /// The RESERVED initializer runs before the constructor body, so the constructor argument
        /// always replaces it.
        /// </summary>
        private AAbortService.ReasonTypes ourReason = AAbortService.ReasonTypes.RESERVED;

        public AAbortService.ReasonTypes Reason
        {
            get
            {
                return ourReason;
            }
        }
    }
}
