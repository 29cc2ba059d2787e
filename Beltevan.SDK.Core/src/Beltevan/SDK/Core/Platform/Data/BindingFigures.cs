using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;

namespace Beltevan.SDK.Core.Platform.Data
{
    /// <summary>
    /// Object for inspecting an 'Enriched Entity' and expose figures about it
    /// </summary>
    public class BindingFigures : MarshalByRefObject
    {
        #region Private properties
        
        /// <summary>
        /// The entity's table definition
        /// </summary>
        private TableBinding ourTableDefinition;

        /// <summary>
        /// The list of the fields flicks
        /// </summary>
        private List<FieldBinding> ourFieldDefinitions;

        /// <summary>
        /// The entity we're checking
        /// </summary>
        private object ourEntity;

        /// <summary>
        /// The field's rules
        /// </summary>
        private SortedList ourFieldRules;

        /// <summary>
        /// The parent bindings for each field
        /// </summary>
        private SortedList ourParentBindings;

        /// <summary>
        /// The part numbers for each field
        /// </summary>
        private SortedList ourFieldPartNumbers;

        /// <summary>
        /// Reference to the constraints
        /// </summary>
        private SortedList ourFieldUniqueConstraints;

        /// <summary>
        /// Reference to the model number
        /// </summary>
        private string ourModelNumber;

        #endregion

        #region Public constants

        /// <summary>
        /// Constant for the name of the virtual primary key field, in fact a 32 row guid which does not exists in database.
        /// </summary>
        public const string PRIMARY_KEY_FIELD_NAME = "ID_______RGD";

        /// <summary>
        /// Constant for the name of the virtual primary key field, in fact an identity field which does not exists in database.
        /// </summary>
        public const string PRIMARY_KEY_IDENTITY_FIELD_NAME = "ID_______IDE";

        #endregion

        #region Immutable Properties

        /// <summary>
        /// Gets the entity's table definition
        /// </summary>
        public TableBinding TableDefinition
        {
            get { return ourTableDefinition; }
        }

        /// <summary>
        /// Gets the entity's flicks
        /// </summary>
        public List<FieldBinding> FieldDefinitions
        {
            get { return ourFieldDefinitions; }
        }

        /// <summary>
        /// Gets the ModelNumber (if any)
        /// </summary>
        public string ModelNumber
        {
            get { return ourModelNumber; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for our Sql Definition
        /// </summary>
        /// <param name="theEntity">The enriched entity we whish to elaborate</param>
        public BindingFigures(object theEntity)
        {
            // The steps below read only attributes and have no dependency on each other.
            // SetTableDefinition runs first so that an entity without a TableBinding fails before
            // any other work. Any step can throw from this constructor, for example on duplicate
            // field names.
            ourEntity = theEntity;

            SetTableDefinition();
            SetFieldDefinitions();
            SetFieldRules();
            SetParentBindings();
            SetFieldParts();
            SetModelNumber();
            SetFieldUniqueConstraints();
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Sets the table definition from the entity
        /// </summary>
        private void SetTableDefinition()
        {
            foreach (var attribute in ourEntity.GetType().GetCustomAttributes(true))
            {
                if (attribute is TableBinding)
                {
                    ourTableDefinition = (TableBinding)attribute;
                    return;  // Found
                }
            }

            // Only the first TableBinding found is used, and its absence is fatal. A missing
            // ModelNumber, by contrast, is allowed.
            throw new InvalidOperationException("Missing TableBinding attribute for entity " + ourEntity.ToString());
        }

        /// <summary>
        /// Sets the field definitions from the entity
        /// </summary>
        private void SetFieldDefinitions()
        {
            ourFieldDefinitions = new List<FieldBinding>();

            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        ourFieldDefinitions.Add((FieldBinding)attribute);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the  rules from the entity
        /// </summary>
        private void SetFieldRules()
        {
            ourFieldRules = new SortedList();

            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                // Get our flick's name
                String aFieldName = null;
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        aFieldName = ((FieldBinding)attribute).FieldName;
                    }
                }

                // If we got our name, get our rule
                if (aFieldName != null)
                {
                    foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                    {
                        if (attribute is FieldRule)
                        {
                            // SortedList.Add throws ArgumentException when two class fields bind
                            // the same FieldName, or when one field carries two FieldRule
                            // attributes. Construction fails in either case. If a field has
                            // several FieldBindings, the last one read supplies the name.
                            ourFieldRules.Add(aFieldName, attribute);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the parent bindings from the entity
        /// </summary>
        private void SetParentBindings()
        {
            ourParentBindings = new SortedList();

            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                // Get our flick's name
                String aFieldName = null;
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        aFieldName = ((FieldBinding)attribute).FieldName;
                    }
                }

                // If we got our name, get our rule
                if (aFieldName != null)
                {
                    foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                    {
                        if (attribute is ParentBinding)
                        {
                            // The same duplicate-key rule applies here: a repeated FieldName, or
                            // two ParentBinding attributes on one field, throws ArgumentException.
                            ourParentBindings.Add(aFieldName, attribute);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the partnumber bindings from the entity
        /// </summary>
        private void SetFieldParts()
        {
            ourFieldPartNumbers = new SortedList();

            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                // Get our flick's name
                String aFieldName = null;
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        aFieldName = ((FieldBinding)attribute).FieldName;
                    }
                }

                // If we got our name, get our rule
                if (aFieldName != null)
                {
                    foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                    {
                        if (attribute is PartNumber)
                        {
                            // The value stored is the PN value, not the attribute itself, so
                            // GetPartNumber returns it through ToString.
                            ourFieldPartNumbers.Add(aFieldName, ((PartNumber)attribute).PN);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the constraints on the fields
        /// </summary>
        private void SetFieldUniqueConstraints()
        {
            ourFieldUniqueConstraints = new SortedList();

            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                // Get our flick's definition
                FieldBinding fieldBinding = null;

                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        fieldBinding = (FieldBinding)(attribute);
                    }
                }

                // If we got our definition, get our unique constraints
                if (fieldBinding != null)
                {
                    foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                    {
                        if (attribute is FieldUniqueConstraint)
                        {
                            FieldUniqueConstraint oUniqueConstraint = (FieldUniqueConstraint)attribute;

                            // Fields that share a ConstraintPartNumber are grouped into one list,
                            // kept in reflection order. The SortedList keeps constraint part
                            // numbers in key order. A field may appear in several constraints.
                            if (!ourFieldUniqueConstraints.Contains(oUniqueConstraint.ConstraintPartNumber))
                            {
                                ourFieldUniqueConstraints.Add(oUniqueConstraint.ConstraintPartNumber, new List<FieldBinding>());
                            }

                            ((List<FieldBinding>)ourFieldUniqueConstraints[oUniqueConstraint.ConstraintPartNumber]).Add(fieldBinding);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list of the FieldUniqueConstraint of the entity
        /// </summary>
        public List<FieldUniqueConstraint> GetFieldUniqueConstraints()
        {
            List<FieldUniqueConstraint> aFieldUniqueConstraintCollection = new List<FieldUniqueConstraint>();
            for (int i = 0; i < ourFieldUniqueConstraints.Count; i++)
            {
                // Each result holds only the constraint's part number, taken from the key. Other
                // data on the original attributes is not kept.
                aFieldUniqueConstraintCollection.Add(new FieldUniqueConstraint(ourFieldUniqueConstraints.GetKey(i).ToString()));
            }

            return aFieldUniqueConstraintCollection;
        }

        /// <summary>
        /// Returns the list of fields who compose a specific unique constraint
        /// </summary>
        /// <param name="theUniqueConstraintPartNumber">The part number of the constraint which fields the caller is looking for</param>
        /// <returns>The list of fields of the specified constraint (null if constraint not defined</returns>
        public List<FieldBinding> GetUniqueConstraintFields(string theUniqueConstraintPartNumber)
        {
            if (ourFieldUniqueConstraints.Contains(theUniqueConstraintPartNumber))
            {
                return (List<FieldBinding>)ourFieldUniqueConstraints[theUniqueConstraintPartNumber];
            }
            
            // Callers must handle null for an unknown constraint. The per-field overload returns
            // an empty list instead.
            return null;
        }

        /// <summary>
        /// Returns the list of the FieldUniqueConstraints specified for the given field name. 
        /// </summary>
        /// <param name="theFieldName">The field for which we ask constraints</param>
        /// <returns>The list of constraints for the specified field. The list is empty if the field is not declared as part of any constraints</returns>
        public List<FieldUniqueConstraint> GetFieldUniqueConstraints(string theFieldName)
        {
            List<FieldUniqueConstraint> aFieldUniqueConstraintCollection = new List<FieldUniqueConstraint>();

            for (int i = 0; i < ourFieldUniqueConstraints.Count; i++)
            {
                // Enter every key and see if our field has been configured as part of the constraint
                foreach (FieldBinding aFieldBinding in (List<FieldBinding>)ourFieldUniqueConstraints.GetByIndex(i))
                {
                    if (aFieldBinding.FieldName == theFieldName)
                    {
                        // add the key as a new constraint
                        aFieldUniqueConstraintCollection.Add(new FieldUniqueConstraint(ourFieldUniqueConstraints.GetKey(i).ToString()));
                    }
                }
            }

            return aFieldUniqueConstraintCollection;
        }

        /// <summary>
        /// Returns the list of the UniqueConstraints of the entity
        /// </summary>
        public List<UniqueConstraintAttribute> GetUniqueConstraints()
        {
            List<UniqueConstraintAttribute> aUniqueConstraintCollection = new List<UniqueConstraintAttribute>();
            // These are class-level UniqueConstraint attributes, separate from the per-field
            // FieldUniqueConstraint groups built during construction.
            foreach (var attribute in ourEntity.GetType().GetCustomAttributes(true))
            {
                if (attribute is UniqueConstraintAttribute)
                {
                    aUniqueConstraintCollection.Add((UniqueConstraintAttribute)attribute);
                }
            }

            return aUniqueConstraintCollection;
        }

        /// <summary>
        /// Sets the entity's model number (if any)
        /// </summary>
        private void SetModelNumber()
        {
            foreach (var attribute in ourEntity.GetType().GetCustomAttributes(true))
            {
                if (attribute is ModelNumber)
                {
                    ourModelNumber = ((ModelNumber)attribute).MN;
                    return; // found  
                }
            }
        }
        
        /// <summary>
        /// Retrieves the specified entity's flick value
        /// </summary>
        /// <param name="theFieldName">The flick we're targeting</param>
        /// <returns>The flick's value</returns>
        public object GetFieldValue(string theFieldName)
        {
            // Find our flick definition
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    // Lookup matches the field name exactly and is case-sensitive, unlike the TELNEREX
                    // lookups, which compare in lower case. Only the first matching field is used.
                    if (attribute is FieldBinding && ((FieldBinding)attribute).FieldName == theFieldName)
                    {
                        // Check if we need null or empty
                        Boolean anEmpty = false;
                        foreach (var attributeString in aClassFieldInfo.GetCustomAttributes(true))
                        {
                            if (attributeString is FieldRuleString)
                            {
                                anEmpty = true;
                                break;
                            }
                        }

                        // Get value
                        object aValue = aClassFieldInfo.GetValue(ourEntity);

                        // Check if we need empty
                        if (anEmpty && aValue != null)
                        {
                            // A FieldRuleString field returns its value trimmed, and
                            // whitespace-only text becomes null. For example, "  ab " becomes "ab"
                            // and "   " becomes null. Other fields return the raw value unchanged.
                            if (aValue.ToString().Trim() == "")
                            {
                                return null;
                            }
                            else
                            {
                                return aValue.ToString().Trim();
                            }
                        }
                        else
                        {
                            return aValue;
                        }
                    }
                }
            }

            // Not found
            throw new InvalidOperationException("Missing request Bound Field with name " + theFieldName);
        }

        /// <summary>
        /// Returns the text representation of the value for a particular flick 
        /// </summary>
        /// <param name="theValue">The flick value</param>
        /// <param name="theFieldRule">The flick's Field Rule</param>
        /// <returns>The textual representation of the flick's value</returns>
        public static String GetTextFromTypedValue(object theValue, FieldRule theFieldRule)
        {
            if (theValue == null)
            {
                return "";
            }

            // The base type's full name selects the format. Integers use group separators, so
            // 1234567 is shown as "1,234,567" in an invariant-like culture. The separator actually
            // comes from the current culture. A base type not listed here throws
            // InvalidOperationException.
            TypeManager aTypeManager = new TypeManager(theFieldRule.RuleCode);

            switch (aTypeManager.BaseType.ToString())
            {
                case "System.Int64":
                    Int64 anInt64Value = Convert.ToInt64(theValue);
                    return anInt64Value.ToString("#,##0");

                case "System.Int16":
                    Int16 anInt16Value = Convert.ToInt16(theValue);
                    return anInt16Value.ToString("#,##0");

                case "System.Int32":
                    Int32 anInt32Value = Convert.ToInt32(theValue);
                    return anInt32Value.ToString("#,##0");

                case "System.Boolean":
                    Boolean aBoolValue = Convert.ToBoolean(theValue);
                    return aBoolValue.ToString();

                case "System.String":
                    return theValue.ToString();

                case "System.Nullable`1[System.DateTime]":
                case "System.DateTime":
                    // Date rules must be FieldRuleDate, or this cast throws InvalidCastException.
                    // The "/" and ":" in the pattern are culture date and time separators, not
                    // literal characters.
                    FieldRuleDate aDateFieldRule = (FieldRuleDate)theFieldRule;
                    DateTime aDateTimeValue = Convert.ToDateTime(theValue);
                    if (aDateFieldRule.UseTime)
                    {
                        return aDateTimeValue.ToString("dd/MM/yyyy HH:mm:ss");
                    }
                    else
                    {
                        return aDateTimeValue.ToString("dd/MM/yyyy");
                    }

                case "System.Decimal":
                    Decimal aDecimalValue = Convert.ToDecimal(theValue);
                    // SqlPrecision must have a value here, or .Value throws
                    // InvalidOperationException. The "#" placeholders drop trailing zeros. With
                    // precision 2, 1234.5 is shown as "1,234.5" and 1234.567 as "1,234.57".
                    if (aTypeManager.SqlPrecision.Value == 0)
                    {
                        return aDecimalValue.ToString("#,##0");
                    }
                    else
                    {
                        // An empty string padded to the precision gives that many "#" characters,
                        // so precision 3 yields the pattern "#,##0.###".
                        return aDecimalValue.ToString("#,##0." + "".PadRight(aTypeManager.SqlPrecision.Value, '#'));
                    }

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns the text representation of the value for a particular flick 
        /// </summary>
        /// <param name="theFieldName">The flick name</param>
        /// <returns>The textual representation of the flick's value</returns>
        public String GetTextFromFieldValue(string theFieldName)
        {
            return GetTextFromTypedValue(GetFieldValue(theFieldName), GetFieldRule(theFieldName));
        }

        /// <summary>
        /// Translates the supplied textual value to an Value
        /// </summary>
        /// <param name="theText">The text to be translated</param>
        /// <param name="theFieldRule">The flick's Field Rule</param>
        /// <returns>The converted object</returns>
        public static object GetTypedValueFromText(String theText, FieldRule theFieldRule)
        {
            // Parsing uses the current culture, through Convert. Text written by
            // GetTextFromTypedValue in one culture may not parse in another.
            TypeManager aTypeManager = new TypeManager(theFieldRule.RuleCode);

            object aValue = null;
            switch (aTypeManager.BaseType.ToString())
            {
                // Int64
                case "System.Int64":
                    // Empty text becomes a boxed Int32 zero for Int64, Int32 and Decimal, and a
                    // boxed Int16 zero for Int16. SetFieldValue converts Int64 and Decimal.
                    // Null text reaches Convert, which also returns 0.
                    if (theText == "")
                    {
                        aValue = 0;
                    }
                    else
                    {
                        aValue = Convert.ToInt64(theText);
                    }
                    break;
                // Int16
                case "System.Int16":
                    if (theText == "")
                    {
                        aValue = (Int16)0;
                    }
                    else
                    {
                        aValue = Convert.ToInt16(theText);
                    }
                    break;
                // Int32
                case "System.Int32":
                    if (theText == "")
                    {
                        aValue = 0;
                    }
                    else
                    {
                        aValue = Convert.ToInt32(theText);
                    }
                    break;
                // Boolean
                case "System.Boolean":
                    Boolean aSetTofalse = false;
                    // Only "true" in any letter case gives true. Null, empty or any other text
                    // gives false, and no exception is thrown.
                    if (theText != null && theText.ToLower() == "true")
                    {
                        aSetTofalse = true;
                    }
                    aValue = aSetTofalse ? true : false;
                    break;
                // String
                case "System.String":
                    // Empty text maps to null for strings and dates, while numerics map to zero.
                    // Null text for a string stays null, and for a date Convert returns
                    // DateTime.MinValue.
                    if (theText == "")
                    {
                        aValue = null;
                    }
                    else
                    {
                        aValue = theText;
                    }
                    break;
                // Datetimes
                case "System.Nullable`1[System.DateTime]":
                case "System.DateTime":
                    if (theText == "")
                    {
                        aValue = null;
                    }
                    else
                    {
                        aValue = Convert.ToDateTime(theText);
                    }
                    break;
                // Decimal
                case "System.Decimal":
                    if (theText == "")
                    {
                        aValue = 0;
                    }
                    else
                    {
                        aValue = Convert.ToDecimal(theText);
                    }
                    break;

                default:
                    throw new InvalidOperationException();
            }

            return aValue;
        }

        /// <summary>
        /// Sets the value of a flick by converting it from textual
        /// </summary>
        /// <param name="theFieldName">The field's name</param>
        /// <param name="theValue">The flick's textual value</param>
        public void SetTextualFieldValue(string theFieldName, string theValue)
        {
            SetFieldValue(theFieldName, GetTypedValueFromText(theValue, GetFieldRule(theFieldName)));
        }

        /// <summary>
        /// Returns the specified field's definition
        /// </summary>
        /// <param name="theFieldName">The fields name</param>
        /// <returns>The field's definition</returns>
        public FieldBinding GetFieldDefinition(string theFieldName)
        {
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        FieldBinding fieldBinding = (FieldBinding)attribute;
                        if (fieldBinding.FieldName == theFieldName)
                        {
                            return fieldBinding;
                        }
                    }
                }
            }

            // Not found
            throw new InvalidOperationException("Missing request Bound Field with name " + theFieldName);
        }

        /// <summary>
        /// Check if a given field is defined in the entity bindings
        /// </summary>
        /// <param name="theFieldName">The field name we're checking</param>
        /// <returns>True if the field is bound, False if not</returns>
        public bool ContainsFieldDefinition(string theFieldName)
        {
            // Find our flick definition
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding && ((FieldBinding)attribute).FieldName == theFieldName)
                    {
                        return true;
                    }
                }

            }

            // Not found
            return false;
        }

        /// <summary>
        /// Gets the .net type of a field in the entity, PRIMARY_KEY_FIELD_NAME/PRIMARY_KEY_IDENTITY_FIELD_NAME are supported
        /// </summary>
        /// <param name="theFieldName">The field's name</param>
        /// <returns>.net type</returns>
        public Type GetFieldType(string theFieldName)
        {

            // These two names are virtual keys with no FieldBinding, so they are answered
            // directly. This applies only to BoundEntity entities; for any other entity they fall
            // through and throw InvalidOperationException.
            if(ourEntity is BoundEntity && theFieldName == PRIMARY_KEY_FIELD_NAME)
            {
                return (typeof(string));
            }

            if (ourEntity is BoundEntity && theFieldName == PRIMARY_KEY_IDENTITY_FIELD_NAME)
            {
                return (typeof(Int64));
            }

            // Find our flick definition
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding && ((FieldBinding)attribute).FieldName == theFieldName)
                    {
                        return aClassFieldInfo.FieldType;
                    }
                }
            }

            // Not found
            throw new InvalidOperationException("Missing request Bound Field with name " + theFieldName);
        }

        /// <summary>
        /// Sets the value of the specified entity's flick
        /// </summary>
        /// <param name="theFieldName">The flick's name</param>
        /// <param name="theValue">The value we are about to set</param>
        public void SetFieldValue(string theFieldName, object theValue)
        {
            // Check if we need to set the primary key, which does not has a field binding
            if (ourEntity is BoundEntity && theFieldName == PRIMARY_KEY_FIELD_NAME)
            {
                ((BoundEntity)ourEntity).ID_RGD = theValue.ToString();
                return;
            }

            // Find our flick definition
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding && ((FieldBinding)attribute).FieldName == theFieldName)
                    {
                        // String fields are stored trimmed, and null or whitespace-only input is
                        // stored as null, matching the read side in GetFieldValue. Int64 and
                        // Decimal go through Convert so that other numeric types and numeric
                        // strings are accepted. Every other type is assigned as-is, so a
                        // mismatched type throws ArgumentException from reflection.
                        if (aClassFieldInfo.FieldType.Name == "String")
                        {
                            if (theValue != null && theValue.ToString().Trim() != "")
                            {
                                aClassFieldInfo.SetValue(ourEntity, theValue.ToString().Trim());
                            }
                            else
                            {
                                aClassFieldInfo.SetValue(ourEntity, null);
                            }
                            return;
                        }
                        else if (aClassFieldInfo.FieldType.Name == "Int64")
                        {
                            // Convert.ToInt64 turns null into 0 and throws OverflowException when
                            // a Decimal or a string is out of range.
                            aClassFieldInfo.SetValue(ourEntity, Convert.ToInt64(theValue));
                            return;
                        }
                        else if (aClassFieldInfo.FieldType.Name == "Decimal")
                        {
                            aClassFieldInfo.SetValue(ourEntity, Convert.ToDecimal(theValue));
                            return;
                        }
                        else
                        {
                            aClassFieldInfo.SetValue(ourEntity, theValue);
                            return;
                        }
                    }
                }
            }

            // Not found
            throw new InvalidOperationException("Missing request Bound Field with name " + theFieldName);
        }

        /// <summary>
        /// Retrieves the field's rule
        /// </summary>
        /// <param name="theFieldName">The name of the field for which we need the rule</param>
        /// <returns>The FieldRule of the request field</returns>
        public FieldRule GetFieldRule(string theFieldName)
        {
            if (ourFieldRules.Contains(theFieldName))
            {
                return (FieldRule)(ourFieldRules[theFieldName]);
            }

            // Rule not found
            return (null);
        }

        /// <summary>
        /// Retrieves the field's parent binding
        /// </summary>
        /// <param name="theFieldName">The name of the field for which we need the parent binding</param>
        /// <returns>The ParentBinding of the request field</returns>
        public ParentBinding GetParentBinding(string theFieldName)
        {
            if (ourParentBindings.Contains(theFieldName))
            {
                return (ParentBinding)(ourParentBindings[theFieldName]);
            }

            // Rule not found
            return (null);
        }

        /// <summary>
        /// Retrieves the field's part number
        /// </summary>
        /// <param name="theFieldName">The name of the field for which we need the partnumber</param>
        /// <returns>The part number of the request field</returns>
        public String GetPartNumber(string theFieldName)
        {
            if (ourFieldPartNumbers.Contains(theFieldName))
            {
                return ourFieldPartNumbers[theFieldName].ToString();
            }

            // Part number not found
            return (null);
        }

        /// <summary>
        /// Retrieves all the entity's parent binding
        /// </summary>
        /// <returns>The list of the entity's parent bindings</returns>
        public List<ParentBinding> GetParentBindings()
        {
            List<ParentBinding> someParentBindings = new List<ParentBinding>();

            foreach (FieldInfo aFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is ParentBinding)
                    {
                        // For identifying the child in the parent we specify the field name of the foreign key of the child...
                        // thus we need to find which is and then...
                        String aFieldName = null;
                        foreach (var attributeField in aFieldInfo.GetCustomAttributes(true))
                        {
                            if (attributeField is FieldBinding)
                            {
                                aFieldName = ((FieldBinding)attributeField).FieldName;
                                break;  // found!
                            }
                        }

                        // ...use it to init the descriptor
                        if (aFieldName != null)
                        {
                            ((ParentBinding)attribute).SetTargetFieldName(aFieldName);

                            // Add the info we collected
                            someParentBindings.Add((ParentBinding)attribute);
                        }
                    }
                }
            }

            return someParentBindings;
        }


        /// <summary>
        /// Retrieves an entity's  model number
        /// </summary>
        /// <param name="theEntityType">The entity we want</param>
        /// <returns>The entity's Model Number</returns>
        public static ModelNumber GetModelNumber(Type theEntityType)
        {
            foreach (var attribute in theEntityType.GetCustomAttributes(true))
            {
                if (attribute is ModelNumber)
                {
                    return (ModelNumber)attribute;
                }
            }

            // Attribute not found
            return null;
        }

        /// <summary>
        /// Retrieves an entity's table definition
        /// </summary>
        /// <param name="theEntityType">The entity we want</param>
        /// <returns>The entity's table definition</returns>
        public static TableBinding GetTableDefinition(Type theEntityType)
        {
            foreach (var attribute in theEntityType.GetCustomAttributes(true))
            {
                if (attribute is TableBinding)
                {
                    return (TableBinding)attribute;
                }
            }

            // Attribute not found
            throw new InvalidOperationException("Missing TableBinding attribute for entity " + theEntityType.Name);
        }

        /// <summary>
        /// Retrieves an entity's field definitions
        /// </summary>
        /// <param name="theEntityType">The entity we want</param>
        /// <returns>The entity's field definitions</returns>
        public static List<FieldBinding> GetFieldDefinitions(Type theEntityType)
        {
            List<FieldBinding> aSetOfFieldDefinitions = new List<FieldBinding>();

            foreach (FieldInfo aClassFieldInfo in theEntityType.GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        aSetOfFieldDefinitions.Add((FieldBinding)attribute);
                    }
                }
            }

            return aSetOfFieldDefinitions;
        }

        /// <summary>
        /// Retrieves the Foreign Key Name of the specified ParentReference in the specified ChildEntityType
        /// </summary>
        /// <param name="theParentReference">The ParentReference from which we need the Foreign Key</param>
        /// <param name="theChildEntityType">The entity in which the ForeignKey belongs</param>
        /// <param name="theForeignKeyName">The name of the Foreign Key</param>
        public static void GetForeignKeyName(BoundEntity.ParentReference theParentReference, Type theChildEntityType, out string theForeignKeyName)
        {
            // Find our flick definition
            foreach (FieldInfo aClassFieldInfo in theChildEntityType.GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    // This matches on the runtime type of the parent entity and then requires the
                    // child's bound FieldName to equal the reference's FieldName. On success the
                    // out value is simply that same name. If nothing matches, the out value is
                    // left unset and the method throws.
                    if (attribute is ParentBinding && ((ParentBinding)attribute).ForeignKeyEntity == theParentReference.ParentEntity.GetType())
                    {
                        // For identifying the child in the parent we specify the field name of the forigner key of the child...
                        // thus we need to find which is
                        foreach (var attributeField in aClassFieldInfo.GetCustomAttributes(true))
                        {
                            if (attributeField is FieldBinding)
                            {
                                FieldBinding aFieldBinding = (FieldBinding)attributeField;
                                
                                // if it's the field we're looking for, we're done
                                if (aFieldBinding.FieldName == theParentReference.FieldName)
                                {
                                    theForeignKeyName = aFieldBinding.FieldName;
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // If we get here, now throw...
            throw new InvalidOperationException("Missing Foreing Key definition for parent entity " + theParentReference.ParentEntity.ToString() + " in entity " + theChildEntityType.Name);
        }
        #endregion

        #region TELNEREX

        /// <summary>
        /// Retrieves the native state (if any)
        /// </summary>
        /// <returns>The current value of the field marked as native state. Returns null if the modeling does not support Multistep Transactions</returns>
        public FieldStatusBinding TELNEREXGetNativeState(out DateTime? theNativeStatusDate)
        {
            // Algorithm: when creating use the status field with a default value; otherwise iterate every native status field and choose the one with the "bigger" datetime

            // Result
            FieldStatusBinding aRecognizedStatus = null;

            // Check first if we are creating...in that case the status to choose the one configured has the SqlDefault
            if (((BoundEntity)ourEntity).RequireCreate())
            {
                // Iterate all the FielBindings to identify the FieldStatusBinding with the default value
                foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
                {
                    FieldBinding oFieldBind = null;
                    foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                    {
                        if (attribute is FieldBinding)
                        {
                            oFieldBind = (FieldBinding)attribute;
                            break;
                        }
                    }

                    foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                    {
                        // On create, the result is the last field in reflection order that has
                        // both a FieldStatusBinding and a non-empty SqlDefault, because later
                        // fields overwrite it. A FieldStatusBinding without a FieldBinding on the
                        // same field makes oFieldBind null and throws here.
                        if (attribute is FieldStatusBinding && oFieldBind.SqlDefault != null && oFieldBind.SqlDefault != "")
                        {
                            aRecognizedStatus = (FieldStatusBinding)attribute;
                            break;  // found!
                        }
                    }
                }
            }

            // If not yet recognized the native status, use the biggest datetime...
            if (aRecognizedStatus == null)
            {
                // Iterate all the FielBindings to identify the FieldStatusBinding with the biggest datetime value
                DateTime aMinDatetime = new DateTime(1, 1, 1);
                foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
                {
                    foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                    {
                        if (attribute is FieldStatusBinding)
                        {
                            // Retrieve the information of the field to compare
                            var fieldDateStatus = aClassFieldInfo.GetValue(ourEntity);

                            if (fieldDateStatus != null)
                            {
                                // The cast assumes that every field marked FieldStatusBinding
                                // holds a DateTime or a DateTime? value. Any other type throws
                                // InvalidCastException.
                                DateTime aCurrentDatetime = (DateTime)fieldDateStatus;

                                if (aCurrentDatetime > aMinDatetime)
                                {
                                    aMinDatetime = aCurrentDatetime;
                                    aRecognizedStatus = (FieldStatusBinding)attribute;
                                    // The break leaves only the attribute loop of this field. The
                                    // scan goes on over later fields, and each later field
                                    // replaces the result only with a strictly later date. On
                                    // equal dates the earlier field wins.
                                    break;  // found!
                                }
                            }
                        }
                    }
                }

                // Return also the recognized status date if a recognition was made
                if (aRecognizedStatus != null)
                {
                    theNativeStatusDate = aMinDatetime;
                }
                else
                {
                    // No status field holds a date later than the minimum, so there is no native
                    // status and no date.
                    theNativeStatusDate = null;
                }
            }
            else
            {
                // A status picked from the SqlDefault on create has no stored date yet, so the
                // date is reported as null.
                theNativeStatusDate = null;
            }

            // Found
            return aRecognizedStatus;
        }

        /// <summary>
        /// Retrieves the field's status binding. Looks for a parameter "Status" in the FieldBinding. If missing return null
        /// </summary>
        /// <param name="theFieldName">The name of the field which we need to know the status binding</param>
        /// <returns>The FieldStatusBinding vector for the specified field</returns>
        public FieldStatusBinding TELNEREXGetFieldStatusBinding(string theFieldName)
        {
            // Iterate all the FielBindings to identify the FieldStatusBinding
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    // The TELNEREX lookups compare names in lower case, so "Status" and "STATUS" find
                    // the same field. A null name throws NullReferenceException.
                    if (attribute is FieldBinding && ((FieldBinding)attribute).FieldName.ToLower() == theFieldName.ToLower())
                    {
                        foreach (var attributeStatus in aClassFieldInfo.GetCustomAttributes(true))
                        {
                            if (attributeStatus is FieldStatusBinding)
                            {
                                return (FieldStatusBinding)attributeStatus;
                            }
                        }

                        // Only the first field whose name matches is examined. If that field has
                        // no FieldStatusBinding, the method returns null even when a later field
                        // with the same name has one.
                        break;  // found the field...we're not interested searching further
                    }
                }
            }

            // If we got here field is not bound to a status
            return null;
        }

        /// <summary>
        /// Retrieves all the StatusTransitions for the target field
        /// </summary>
        /// <param name="theFieldName">The entity's field we're interested in</param>
        /// <returns>The list of the allowed transitions for the status</returns>
        public List<FieldStatusTransition> TELNEREXGetAllowedTransitionsByFieldName(string theFieldName)
        {
            List<FieldStatusTransition> aListOfAllowedTransitions = new List<FieldStatusTransition>();

            // Iterate all the FielBindings to identify the FieldStatusBinding
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding && ((FieldBinding)attribute).FieldName.ToLower() == theFieldName.ToLower())
                    {
                        foreach (var attributeStatusVector in aClassFieldInfo.GetCustomAttributes(true))
                        {
                            if (attributeStatusVector is FieldStatusTransition)
                            {
                                // Add the vector to the StatusVector collection of the TargetStatus field 
                                FieldStatusTransition aFieldStatusVector = (FieldStatusTransition)attributeStatusVector;
                                aListOfAllowedTransitions.Add(aFieldStatusVector);
                            }
                        }

                        // Finished
                        break;
                    }
                }
            }

            return aListOfAllowedTransitions;
        }

        /// <summary>
        /// Special class for storing status vectors along with banner and priority status
        /// </summary>
        public class StatusVector
        {
            public string StatusCode
            {
                get; set;
            }

            public string Verb
            {
                get; set;
            }

            public bool Enabled
            {
                get; set;
            }

            public StatusVector(string theStatusCode, string theVerb,bool theEnabled)
            {
                this.StatusCode = theStatusCode;
                this.Verb = theVerb;
                this.Enabled = theEnabled;
            }
        }

        /// <summary>
        /// Retrieves all the available status vectors for the current entity
        /// </summary>
        /// <returns>The status vectors allowed from the entity's native status, sorted by priority</returns>
        public List<StatusVector> TELNEREXAvailableStatusVectors()
        {
            SortedList aListOfAvailableStatusVectors = new SortedList();

            // Let's get the status of the present record
            DateTime? aRecordCurrentNativeStatusDate;
            FieldStatusBinding aRecordCurrentNativeStatus = this.TELNEREXGetNativeState(out aRecordCurrentNativeStatusDate);

            // Iterate all the FielBindings to looking for the status vectors configured in ours
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                // Get the target status FieldBinding which the status vector belongs to
                FieldBinding oTargetStatusFieldBinding = null;
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldBinding)
                    {
                        oTargetStatusFieldBinding = (FieldBinding)attribute;
                        break;
                    }
                }

                // Get the target status FieldStatusBinding
                FieldStatusBinding aTargetStatusFieldStatusBinding = null;
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is FieldStatusBinding)
                    {
                        aTargetStatusFieldStatusBinding = (FieldStatusBinding)attribute;
                        break;
                    }
                }

                // Then iterate FieldStatusTransitions (or status vectors)
                foreach (var attributeStatusVector in aClassFieldInfo.GetCustomAttributes(true))
                {
                    if (attributeStatusVector is FieldStatusTransition)
                    {
                        FieldStatusTransition aFieldStatusVector = (FieldStatusTransition)attributeStatusVector;
                        
                        // If our transition is allowed for the status of the present record we need to add it to the list
                        // If the record has no status (native status is null) we need to add transition with SourceStatusCode set to null
                        if ((aRecordCurrentNativeStatus == null && aFieldStatusVector.SourceStatusCode == null) || 
                            (aRecordCurrentNativeStatus != null && aFieldStatusVector.SourceStatusCode != null && 
                                aRecordCurrentNativeStatus.StatusCode.ToLower() == aFieldStatusVector.SourceStatusCode.ToLower()))
                        {
                            // Add the vector to the SortedList collection and use the target field  priority as sorting key
                            aListOfAvailableStatusVectors.Add(
                                aFieldStatusVector.SourceStatusPriority.ToString("00000000") + "|" + // The sorting priority
                                aTargetStatusFieldStatusBinding.StatusCode + "|" + //the actual status code...we need it later
                                oTargetStatusFieldBinding.IsUserEditable.ToString() + "|" + // is the actual status code editable...we need it later
                                Guid.NewGuid().ToString(),  //just to be sure the given key, i.e. SourceStatusPriority remains unique
                                aFieldStatusVector);
                        }
                    }
                }

               
            }

            List<StatusVector> aListOfStatusVectors = new List<StatusVector>();
            for (int i = 0; i < aListOfAvailableStatusVectors.Count; i++)
            {
                // Each key is "priority|status code|editable|guid", so split index 1 is the target
                // status code and index 2 is the editable flag written by Boolean.ToString, which
                // Convert.ToBoolean reads back. A status code containing '|' would shift these
                // indexes.
                StatusVector oVector = new StatusVector(aListOfAvailableStatusVectors.GetKey(i).ToString().Split('|')[1], // we are interested in the original status code
                    ((FieldStatusTransition)aListOfAvailableStatusVectors.GetByIndex(i)).Verb,
                    Convert.ToBoolean(aListOfAvailableStatusVectors.GetKey(i).ToString().Split('|')[2])
                    );
                aListOfStatusVectors.Add(oVector);
            }
            return aListOfStatusVectors;
        }

        /// <summary>
        /// Returns the field name of the Native Status field. Return null if target status code not found
        /// </summary>
        /// <param name="theNativeStatusCode">The status code to retrieve the proper field name</param>
        /// <returns>The name of the field which manages the specified status</returns>
        public string TELNEREXGetNativeStatusFieldName(string theNativeStatusCode)
        {
            // Iterate all the FielBindings to identify the FieldStatusBinding
            foreach (FieldInfo aClassFieldInfo in ourEntity.GetType().GetFields())
            {
                foreach (var attribute in aClassFieldInfo.GetCustomAttributes(true))
                {
                    // This returns the name from the first FieldBinding on the first field whose
                    // status code matches, ignoring case. If the matching field has no
                    // FieldBinding, the search continues with later fields.
                    if (attribute is FieldStatusBinding && ((FieldStatusBinding)attribute).StatusCode.ToLower() == theNativeStatusCode.ToLower())
                    {
                        foreach (var attributeField in aClassFieldInfo.GetCustomAttributes(true))
                        {
                            if (attributeField is FieldBinding)
                            {
                                return ((FieldBinding)attributeField).FieldName;
                            }
                        }
                    }
                }
            }

            // Target status code not found
            return null;
        }
        #endregion
    }
}
