using System;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Taldaro.SDK.Core
{
    /// <summary>
    /// Helpers shared by the SDK: XML validation against XSD schemas and colour conversion.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Outcome of an operation of an assembly.
        /// </summary>
        public enum AssemblyResult
        {
            AssemblySuccess
        }

        /// <summary>
        /// Validates a document against a set of schemas.
        /// </summary>
        /// <param name="theXmlDocument">Document to validate.</param>
        /// <param name="theXmlSchemaSet">Schemas the document must conform to.</param>
        /// <param name="theValidationError">In uscita: the schema errors found, one a line; empty when valid.</param>
        /// <returns>True: the document conforms to the schemas.</returns>
        public static bool ValidateXml(XmlDocument theXmlDocument, XmlSchemaSet theXmlSchemaSet, out string theValidationError)
        {
            string myValidationError = "";
            theXmlDocument.Schemas = theXmlSchemaSet;
            theXmlDocument.Validate((theSender, theArgs) =>
            {
                if (theArgs.Severity == XmlSeverityType.Error)
                { myValidationError = myValidationError + theArgs.Message + Environment.NewLine; }
            });
            theValidationError = myValidationError;
            return myValidationError == "";
        }

        /// <summary>
        /// Validates a document against one schema.
        /// </summary>
        /// <param name="theXmlDocument">Document to validate.</param>
        /// <param name="theNamespace">Target namespace of the schema.</param>
        /// <param name="theXsdStream">Stream of the schema.</param>
        /// <param name="theValidationError">Set to the schema errors found, one a line; empty when valid (passed by reference, as its caller passes it).</param>
        /// <returns>True: the document conforms to the schema.</returns>
        public static bool ValidateXml(XmlDocument theXmlDocument, string theNamespace, Stream theXsdStream, ref string theValidationError)
        {
            XmlSchemaSet mySchemaSet = new XmlSchemaSet();
            mySchemaSet.Add(theNamespace, XmlReader.Create(theXsdStream));
            return ValidateXml(theXmlDocument, mySchemaSet, out theValidationError);
        }

        /// <summary>
        /// Validates an XML file against one schema.
        /// </summary>
        /// <param name="theXmlPath">Path of the XML file.</param>
        /// <param name="theNamespace">Target namespace of the schema.</param>
        /// <param name="theXsdStream">Stream of the schema.</param>
        /// <param name="theValidationError">In uscita: the schema errors found, one a line; empty when valid.</param>
        /// <returns>True: the file conforms to the schema.</returns>
        public static bool ValidateXml(string theXmlPath, string theNamespace, Stream theXsdStream, out string theValidationError)
        {
            using (FileStream myFileStream = new FileStream(theXmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return ValidateXml(myFileStream, theNamespace, theXsdStream, out theValidationError);
            }
        }

        /// <summary>
        /// Validates an XML stream against one schema. The stream is read from its current
        /// position and left open.
        /// </summary>
        /// <param name="theXmlStream">Stream of the XML.</param>
        /// <param name="theNamespace">Target namespace of the schema.</param>
        /// <param name="theXsdStream">Stream of the schema.</param>
        /// <param name="theValidationError">In uscita: the schema errors found, one a line; empty when valid.</param>
        /// <returns>True: the stream conforms to the schema.</returns>
        public static bool ValidateXml(Stream theXmlStream, string theNamespace, Stream theXsdStream, out string theValidationError)
        {
            string myValidationError = "";
            XmlReaderSettings mySettings = new XmlReaderSettings();
            mySettings.ValidationType = ValidationType.Schema;
            mySettings.Schemas.Add(theNamespace, XmlReader.Create(theXsdStream));
            mySettings.ValidationEventHandler += (theSender, theArgs) =>
            {
                if (theArgs.Severity == XmlSeverityType.Error)
                { myValidationError = myValidationError + theArgs.Exception.LineNumber + "," + theArgs.Exception.LinePosition + ": " + theArgs.Message + Environment.NewLine; }
            };
            using (XmlReader myReader = XmlReader.Create(theXmlStream, mySettings))
            {
                while (myReader.Read()) { }
            }
            theValidationError = myValidationError;
            return myValidationError == "";
        }

        /// <summary>
        /// Gives the HTML form of a colour, e.g. "#FF8000" (or its name for a named colour).
        /// </summary>
        public static string GetWebColor(Color theColor)
        {
            return ColorTranslator.ToHtml(theColor);
        }
    }
}
