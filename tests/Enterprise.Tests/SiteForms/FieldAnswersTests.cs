using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// A field's change answered with other fields' values (client/fieldanswers.js, with each form's view script, in
    /// jsdom): a payment's suggested amount reaches its amount (CNT_FPPG), the sender's values their fields (SEG_PROTE), the
    /// recipient's values theirs (SEG_PRDS); a saved payment opens, and saves, with its stored amount.
    /// </summary>
    public class FieldAnswersTests
    {
        [Fact]
        public void AnswersFillTheAmountTheSenderAndTheRecipient()
        {
            CustomFormTests.RunClientScript("fieldanswers.js");
        }
    }
}
