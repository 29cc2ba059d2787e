/*
 * Immutable abort notice that records who aborted the association as an AAbortService.SourceTypes
 * value.
 */
namespace D360V4.Service.UpperLayer
{
    public class AAbortAcceptorIndication: IIndicationOrConfirmation
    {
        public AAbortAcceptorIndication(AAbortService.SourceTypes theSource)
        {
            ourSource = theSource;
        }
      
        /// <summary>
        /// The RESERVED initializer runs before the constructor body, so the constructor argument
        /// always replaces it.
        /// </summary>
        private AAbortService.SourceTypes ourSource = AAbortService.SourceTypes.RESERVED;

        public AAbortService.SourceTypes Source
        {
            get
            {
                return ourSource;
            }
        }
    }
}
