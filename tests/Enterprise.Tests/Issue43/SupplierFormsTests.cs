using Xunit;

namespace Enterprise.Tests.Issue43
{
    /// <summary>
    /// A supplier's document (CNT_FODO) and questionnaire answer (CNT_FORQ): the controller gives the supplier to a field
    /// the user can't edit, and the form's save posts it back (Issue40/client/saveform.js, run as CustomFormTests runs its script).
    /// </summary>
    public class SupplierFormsTests
    {
        [Fact]
        public void FormSave_PostsTheFieldsTheUserCannotEdit()
        {
            Issue40.CustomFormTests.RunClientScript("saveform.js");
        }
    }
}
