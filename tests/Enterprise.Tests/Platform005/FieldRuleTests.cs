/*
 * Checks the field-rule layer on the test entities: string rules in Validate, Italian text
 * conversion of dates and numbers in BindingFigures, the native status workflow and the grouping
 * of unique-constraint fields. Every expectation assumes the it-IT culture set in the constructor.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;

namespace Enterprise.Tests.Platform005
{
    public class FieldRuleTests
    {
        public FieldRuleTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Each row gives a name and an email with the expected message fragment, or null when
        /// Validate should pass. The name must be non-null and 2 to 5 characters long; the email
        /// may be null, but a set email must pass the EML check.
        /// </summary>
        [Theory]
        [InlineData("Ada", "ada@example.it", null)]
        [InlineData(null, null, "Inserire un valore per il campo \"Nome\"")]
        [InlineData("Adalgisa", null, "al massimo di 5 caratteri")]
        [InlineData("A", null, "almeno 2 caratteri")]
        [InlineData("Ada", "ada@example", "Indirizzo e-mail non valido")]
        public void ValidateAppliesTheStringRules(string theNome, string theEmail, string theExpectedError)
        {
            TestPersona aPersona = new TestPersona { NOME_TXC = theNome, EMAIL_EML = theEmail };

            ErrorMessage anError;
            bool aValid = aPersona.Validate(null, out anError);

            // Validity and the absence of an expected error must agree, and any failure must be a
            // LogicalViolation.
            Assert.Equal(theExpectedError == null, aValid);
            if (theExpectedError != null)
            {
                Assert.Equal(ErrorMessage.ErrorMessageTypes.LogicalViolation, anError.ErrorMessageType);
                Assert.Contains(theExpectedError, anError.Message);
            }
        }

        [Fact]
        public void DatesAndNumbersAreWrittenAndReadInItalianForm()
        {
            DateTime aDate = new DateTime(2024, 3, 5, 14, 7, 9);
            // With the flag set, DTC keeps the time, while DTG gives the date only.
            Assert.Equal("05/03/2024 14:07:09", BindingFigures.GetTextFromTypedValue(aDate, new FieldRuleDate("DTC", true)));
            Assert.Equal("05/03/2024", BindingFigures.GetTextFromTypedValue(aDate, new FieldRuleDate("DTG")));
            Assert.Equal("1.234.567", BindingFigures.GetTextFromTypedValue(1234567L, new FieldRuleNumeric("ING")));
            // Dots group thousands and a comma marks decimals; 1234.5 keeps its single decimal
            // digit.
            Assert.Equal("1.234,5", BindingFigures.GetTextFromTypedValue(1234.5m, new FieldRuleNumeric("IMP")));

            Assert.Equal(1234.5m, BindingFigures.GetTypedValueFromText("1.234,5", new FieldRuleNumeric("IMP")));
            Assert.Equal(new DateTime(2024, 3, 5), BindingFigures.GetTypedValueFromText("05/03/2024", new FieldRuleDate("DTG")));
            // Empty text gives null for a date but 0 for a number.
            Assert.Null(BindingFigures.GetTypedValueFromText("", new FieldRuleDate("DTC", true)));
            Assert.Equal(0, BindingFigures.GetTypedValueFromText("", new FieldRuleNumeric("IMP")));
            Assert.Equal(true, BindingFigures.GetTypedValueFromText("TRUE", new FieldRuleBoolean()));
        }

        [Fact]
        public void NativeStatusFollowsTheStatusBindingsAndTransitions()
        {
            TestPratica aNew = new TestPratica();
            DateTime? aDate;
            // A new instance (Loaded false) is in the initial BOZZA status and offers Completa
            // before Annulla.
            Assert.Equal("BOZZA", aNew.BindingFigures.TELNEREXGetNativeState(out aDate).StatusCode);
            Assert.Equal(new[] { "COMPL:Completa", "ANNUL:Annulla" },
                aNew.BindingFigures.TELNEREXAvailableStatusVectors().Select(v => v.StatusCode + ":" + v.Verb).ToArray());

            TestPratica aLoaded = new TestPratica { Loaded = true, DTBOZZA_DTR = new DateTime(2024, 1, 1), DTCOMPL_DTC = new DateTime(2024, 2, 1) };
            // With the completion date set, the status is COMPL, its date is DTCOMPL_DTC's value,
            // and no transition leads on from COMPL.
            FieldStatusBinding aStatus = aLoaded.BindingFigures.TELNEREXGetNativeState(out aDate);
            Assert.Equal("COMPL", aStatus.StatusCode);
            Assert.Equal("Completata", aStatus.StatusName);
            Assert.Equal(new DateTime(2024, 2, 1), aDate);
            Assert.Empty(aLoaded.BindingFigures.TELNEREXAvailableStatusVectors());
        }

        [Fact]
        public void UniqueConstraintGroupsItsFields()
        {
            BindingFigures aFigures = new TestPersona().BindingFigures;

            UniqueConstraintAttribute aConstraint = Assert.Single(aFigures.GetUniqueConstraints());
            Assert.Equal("Codice unico per anno", aConstraint.ConstraintName);
            // The fields come back in declaration order, NOME before ANNO.
            Assert.Equal(new[] { "NOME_____TXC", "ANNO_____ING" }, aFigures.GetUniqueConstraintFields(aConstraint.ConstraintPartNumber).Select(f => f.FieldName).ToArray());
        }
    }
}
