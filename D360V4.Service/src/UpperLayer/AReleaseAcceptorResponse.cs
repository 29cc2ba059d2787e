/*
 * Release response whose properties return the constant strings "normal" and "affirmative",
 * whatever the instance.
 */
namespace D360V4.Service.UpperLayer
{
    public class AReleaseAcceptorResponse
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
