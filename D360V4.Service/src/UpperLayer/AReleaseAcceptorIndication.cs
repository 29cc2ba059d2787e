/*
 * Release indication whose properties return the fixed text "normal" and "affirmative" for every
 * instance.
 */
namespace D360V4.Service.UpperLayer
{
    public class AReleaseAcceptorIndication: IIndicationOrConfirmation
    {
        public string Reason
        {
            get
            {
                return "normal";
            }
        }

        public string Result
        {
            get
            {
                return "affirmative";
            }
        }
    }
}
