/*
 * Describes each field kind, named by a three-letter code, in two ways: as a .NET type and as an
 * SQL column definition, together with the length, date and numeric limits that a value of that
 * kind must respect. The constructor takes one code and runs thirteen private setters. Each setter
 * is a switch over the same 39 codes and fills one private field, and the public properties only
 * read those fields back. Nothing changes after construction, so an instance is a fixed record for
 * its code. GetPrimitiveType folds the uniqueidentifier codes into one, and GetIMPValue truncates
 * a decimal to a given number of places.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data {
    /// <summary>
    /// Maps a three-letter field kind code to its .NET type, SQL column type, size, precision and
    /// value limits. Every lookup is a switch on the code; an unknown code matches no case, so
    /// every property keeps its default (null, or false for IsCustomizable).
    /// </summary>
    public class TypeManager {

        /// <summary>
        /// Every switch in the class compares against these constants, so matching uses C# string
        /// equality: exact and case-sensitive. A lower-case "cap" or a code with surrounding spaces
        /// matches no case and gets the unknown-code defaults.
        /// </summary>
        public const string TYPE_CAP = "CAP";
        public const string TYPE_IVA = "IVA";
        public const string TYPE_CFS = "CFS";
        public const string TYPE_NZA = "NZA";
        public const string TYPE_DNM = "DNM";
        public const string TYPE_TEL = "TEL";
        public const string TYPE_EML = "EML";
        public const string TYPE_FAX = "FAX";
        public const string TYPE_CEL = "CEL";
        public const string TYPE_NOT = "NOT";
        public const string TYPE_IBA = "IBA";
        public const string TYPE_REA = "REA";
        public const string TYPE_CIA = "CIA";
        public const string TYPE_TXG = "TXG";
        public const string TYPE_TXX = "TXX";
        public const string TYPE_SQL = "SQL";
        public const string TYPE_SEX = "SEX";
        public const string TYPE_IND = "IND";
        public const string TYPE_NOM = "NOM";
        public const string TYPE_COG = "COG";
        public const string TYPE_CIT = "CIT";
        public const string TYPE_NZE = "NZE";
        public const string TYPE_ING = "ING";
        public const string TYPE_IMP = "IMP";
        public const string TYPE_ALI = "ALI";
        public const string TYPE_PRV = "PRV";
        public const string TYPE_DTN = "DTN";
        public const string TYPE_DTG = "DTG";
        public const string TYPE_DTR = "DTR";
        public const string TYPE_SNG = "SNG";
        public const string TYPE_FLG = "FLG";
        public const string TYPE_TXC = "TXC";
        public const string TYPE_DTC = "DTC";
        public const string TYPE_NMC = "NMC";
        public const string TYPE_RGD = "RGD";
        /// <summary>
        /// UID is a code in its own right and appears in every setter. It is also the target that
        /// GetPrimitiveType maps RGD, COW and OWN to.
        /// </summary>
        public const string TYPE_UID = "UID";
        public const string TYPE_COW = "COW";
        public const string TYPE_OWN = "OWN";
        public const string TYPE_TXE = "TXE";

        /// <summary>
        /// RGD, COW and OWN collapse to UID because all three are stored as uniqueidentifier; every
        /// other code, including DTR, comes back unchanged, so the DTR case gives the same result
        /// as falling through.
        /// </summary>
        public static string GetPrimitiveType(string theTypeCode) {
            // A null code also matches no case, so it falls through and the method returns null.
            switch (theTypeCode) {
                case TYPE_RGD:
                case TYPE_COW:
                case TYPE_OWN:
                    return TYPE_UID;
                case TYPE_DTR:
                    return TYPE_DTR;
            }

            // Any code that is not one of the constants also comes back exactly as given. Nothing
            // here checks whether it is a known code.
            return theTypeCode;
        }

        /// <summary>
        /// Each setter reads only ourTypeCode, so their order does not matter, but the code must be
        /// assigned first.
        /// </summary>
        public TypeManager(string theTypeCode) {
            // The raw code is stored, not GetPrimitiveType's result, so RGD, COW and OWN keep
            // their own case in every setter. They still end up with the same values as UID, and
            // so does FLG, even though GetPrimitiveType leaves FLG unchanged. No validation
            // happens here.
            ourTypeCode = theTypeCode;
            SetBaseType();
            SetSqlType();
            SetSqlSize();
            SetSqlPrecision();
            SetMinLength();
            SetMaxLength();
            SetRegExpr();
            SetMinDate();
            SetMaxDate();
            SetMinValue();
            SetMaxValue();
            SetUseTime();
            SetIsCustomizable();
        }

        /// <summary>
        /// Returns the code exactly as passed to the constructor, even for codes that no setter
        /// recognised.
        /// </summary>
        public string TypeCode {
            get { return ourTypeCode; }
        }

        /// <summary>
        /// Every one of the 39 codes sets this in SetBaseType. A null value therefore means the
        /// code was not recognised.
        /// </summary>
        public Type BaseType {
            get { return ourBaseType; }
        }

        /// <summary>
        /// Like BaseType, this is set for all 39 codes, so null here also marks an unrecognised
        /// code.
        /// </summary>
        public string SqlType {
            get { return ourSqlType; }
        }

        /// <summary>
        /// Null for kinds whose column has a fixed size (uniqueidentifier, bigint, bit, date) as
        /// well as for unknown codes. -1 marks a max-size column.
        /// </summary>
        public int? SqlSize {
            get { return ourSqlSize; }
        }

        public int? SqlPrecision {
            get { return ourSqlPrecision; }
        }

        /// <summary>
        /// Null where a length check does not apply, which includes the string-typed
        /// uniqueidentifier kinds.
        /// </summary>
        public int? MinLength {
            get { return ourMinLength; }
        }

        public int? MaxLength {
            get { return ourMaxLength; }
        }

        /// <summary>
        /// Tells a text kind with no pattern (empty string) apart from a non-text kind (null).
        /// </summary>
        public string RegExpr {
            get { return ourRegExpr; }
        }

        public DateTime? MinDate {
            get { return ourMinDate; }
        }

        public DateTime? MaxDate {
            get { return ourMaxDate; }
        }

        /// <summary>
        /// Held as long, so these limits are always whole numbers even for the decimal kinds.
        /// </summary>
        public long? MinValue {
            get { return ourMinValue; }
        }

        public long? MaxValue {
            get { return ourMaxValue; }
        }

        /// <summary>
        /// Nullable, so there are three states: true, false, and null for non-date kinds or unknown
        /// codes.
        /// </summary>
        public bool? UseTime {
            get { return ourUseTime; }
        }

        /// <summary>
        /// Plain bool rather than nullable, so an unknown code cannot be told apart from a known
        /// code marked false.
        /// </summary>
        public bool IsCustomizable {
            get { return ourIsCustomizable; }
        }

        /// <summary>
        /// Note that FLG, RGD, COW and OWN are string-typed in .NET even though their SQL type is
        /// uniqueidentifier.
        /// </summary>
        private void SetBaseType() {
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_CFS:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_DNM:
                case TYPE_IND:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_REA:
                case TYPE_SEX:
                case TYPE_EML:
                case TYPE_NOT:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_COW:
                case TYPE_IBA:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_RGD:
                case TYPE_OWN:
                case TYPE_PRV:
                    // Thirty codes map to String here, including the five uniqueidentifier kinds.
                    // Code that reads a value of those kinds gets string text, not a Guid.
                    ourBaseType = typeof(String);
                    return;
                case TYPE_ING:
                    // Int64 matches the bigint column set in SetSqlType.
                    ourBaseType = typeof(Int64);
                    return;
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_ALI:
                    // IMP, NMC and ALI are decimal both here and in SQL. Their precision and scale
                    // are split across SqlSize and SqlPrecision.
                    ourBaseType = typeof(decimal);
                    return;
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTR:
                case TYPE_DTC:
                    // All four date kinds are DateTime in .NET. DTN and DTG keep only the date in
                    // their SQL column, and UseTime is what tells the two groups apart.
                    ourBaseType = typeof(DateTime);
                    return;
                case TYPE_SNG:
                    ourBaseType = typeof(bool);
                    return;
                default:
                    // Leaves ourBaseType at its default of null.
                    return;
            }
        }

        /// <summary>
        /// A new code must be added to every setter below as well, or its properties silently stay
        /// null.
        /// </summary>
        private void SetSqlType() {
            // Like SetBaseType, this covers all 39 codes, each exactly once.
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_PRV:
                    // These five are fixed-width char columns. For CAP, IVA, SEX and PRV the
                    // MinLength equals the MaxLength. IBA is the only char kind whose MinLength
                    // (27) is below its size (34).
                    ourSqlType = "char";
                    return;
                case TYPE_FAX:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_REA:
                case TYPE_CFS:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_DNM:
                case TYPE_IND:
                case TYPE_EML:
                case TYPE_NOT:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_SQL:
                    // Twenty variable-length text kinds. Their actual width comes from SqlSize,
                    // which runs from 16 to 8000 or -1.
                    ourSqlType = "varchar";
                    return;
                case TYPE_COW:
                case TYPE_UID:
                case TYPE_FLG:
                case TYPE_RGD:
                case TYPE_OWN:
                    // SqlSize, SqlPrecision, MinLength and MaxLength are all null for these five,
                    // because the column type fixes the storage.
                    ourSqlType = "uniqueidentifier";
                    return;
                case TYPE_ING:
                    ourSqlType = "bigint";
                    return;
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_ALI:
                    ourSqlType = "decimal";
                    return;
                case TYPE_DTN:
                case TYPE_DTG:
                    // date holds no time of day. These are the two kinds that get UseTime false.
                    ourSqlType = "date";
                    return;
                case TYPE_DTR:
                case TYPE_DTC:
                    // datetime2 keeps the time of day. These are the two kinds that get UseTime
                    // true, and both get SqlSize 7.
                    ourSqlType = "datetime2";
                    return;
                case TYPE_SNG:
                    // bit is paired with bool in SetBaseType.
                    ourSqlType = "bit";
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// For decimal kinds this is the SQL precision (total digits), and SqlPrecision holds the
        /// scale: IMP is decimal(18,6), NMC decimal(19,6), ALI decimal(6,2). For DTR and DTC, 7 is
        /// the datetime2 fractional-seconds precision.
        /// </summary>
        private void SetSqlSize() {
            switch (ourTypeCode) {
                case TYPE_CAP:
                    ourSqlSize = 5;
                    return;
                case TYPE_IVA:
                    ourSqlSize = 11;
                    return;
                case TYPE_IBA:
                    ourSqlSize = 34;
                    return;
                case TYPE_SEX:
                    ourSqlSize = 1;
                    return;
                case TYPE_REA:
                case TYPE_CFS:
                case TYPE_CIA:
                    ourSqlSize = 16;
                    return;
                case TYPE_FAX:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CIT:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_NOM:
                case TYPE_COG:
                    ourSqlSize = 50;
                    return;
                case TYPE_EML:
                    // 254 is the only text size here that is neither 50, 255 nor a fixed code
                    // length.
                    ourSqlSize = 254;
                    return;
                case TYPE_NOT:
                    // 8000 is the largest fixed varchar length SQL Server accepts before
                    // varchar(max).
                    ourSqlSize = 8000;
                    return;
                case TYPE_PRV:
                    ourSqlSize = 2;
                    return;
                case TYPE_TXG:
                case TYPE_TXC:
                case TYPE_DNM:
                case TYPE_IND:
                    ourSqlSize = 255;
                    return;
                case TYPE_TXX:
                case TYPE_TXE:
                case TYPE_SQL:
                    // -1 stands for a max-length column, as in varchar(max).
                    ourSqlSize = -1;
                    return;
                case TYPE_UID:
                case TYPE_COW:
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_FLG:
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_RGD:
                case TYPE_OWN:
                    // Null here means no size is written into the column type, because these SQL
                    // types have a fixed size.
                    ourSqlSize = null;
                    return;
                case TYPE_DTC:
                case TYPE_DTR:
                    ourSqlSize = 7;
                    return;
                case TYPE_IMP:
                    // Precision 18 with scale 6 (set in SetSqlPrecision) leaves 18 - 6 = 12 digits
                    // before the point. That matches the twelve-nine limits in SetMinValue and
                    // SetMaxValue.
                    ourSqlSize = 18;
                    return;
                case TYPE_ALI:
                    ourSqlSize = 6;
                    return;
                case TYPE_NMC:
                    // Precision 19 with scale 6 leaves 19 - 6 = 13 integer digits. That is one
                    // more than the twelve-nine value limits that NMC shares with IMP.
                    ourSqlSize = 19;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Holds the digits after the decimal point; null where no scale applies. ING gets 0 as a
        /// whole-number bigint.
        /// </summary>
        private void SetSqlPrecision() {
            // Unlike SqlSize, this field holds only scales, so it is null for everything except
            // the decimal kinds and ING.
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CFS:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_COW:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_DNM:
                case TYPE_IND:
                case TYPE_SNG:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_PRV:
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTC:
                case TYPE_DTR:
                case TYPE_RGD:
                case TYPE_OWN:
                    // Null for all text, uniqueidentifier, bit and date kinds, which have no
                    // scale.
                    ourSqlPrecision = null;
                    return;
                case TYPE_ING:
                    ourSqlPrecision = 0;
                    return;
                case TYPE_IMP:
                    // Scale 6 for IMP. GetIMPValue takes the digit count as a parameter and does
                    // not read this value.
                    ourSqlPrecision = 6;
                    return;
                case TYPE_ALI:
                    // Scale 2 gives ALI values such as 12.50 in its decimal(6,2) column.
                    ourSqlPrecision = 2;
                    return;
                case TYPE_NMC:
                    ourSqlPrecision = 6;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// A minimum equal to the maximum means fixed length: CAP 5, IVA 11, SEX 1, PRV 2. IBA
        /// accepts 27 to 34 characters and CFS 11 to 16.
        /// </summary>
        private void SetMinLength() {
            switch (ourTypeCode) {
                case TYPE_CAP:
                    // Equal to MaxLength, so a CAP value must be exactly 5 characters long.
                    ourMinLength = 5;
                    return;
                case TYPE_IVA:
                    ourMinLength = 11;
                    return;
                case TYPE_IBA:
                    // 27 is the shortest IBA value accepted, against a column and MaxLength of 34.
                    ourMinLength = 27;
                    return;
                case TYPE_SEX:
                    ourMinLength = 1;
                    return;
                case TYPE_CFS:
                    // CFS accepts lengths from 11 up to its MaxLength of 16.
                    ourMinLength = 11;
                    return;
                case TYPE_PRV:
                    ourMinLength = 2;
                    return;
                case TYPE_FAX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_DNM:
                case TYPE_IND:
                case TYPE_SQL:
                    // Zero lets these text kinds be stored empty.
                    ourMinLength = 0;
                    return;
                case TYPE_UID:
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_COW:
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_FLG:
                case TYPE_ALI:
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTC:
                case TYPE_DTR:
                case TYPE_RGD:
                case TYPE_OWN:
                    // Null for numeric, boolean, date and uniqueidentifier kinds. The
                    // uniqueidentifier kinds are strings in .NET but still have no length limits.
                    ourMinLength = null;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Mirrors SqlSize for text kinds except where noted: TXE is capped at 255 here though its
        /// column is max-size, and TXX and SQL use Int32.MaxValue where SqlSize says -1.
        /// </summary>
        private void SetMaxLength() {
            // Text kinds get the same number as in SetSqlSize except TXX, SQL and TXE, so a change
            // to one size should be checked against both setters.
            switch (ourTypeCode) {
                case TYPE_CAP:
                    ourMaxLength = 5;
                    return;
                case TYPE_IVA:
                    ourMaxLength = 11;
                    return;
                case TYPE_IBA:
                    ourMaxLength = 34;
                    return;
                case TYPE_SEX:
                    ourMaxLength = 1;
                    return;
                case TYPE_REA:
                case TYPE_CFS:
                case TYPE_CIA:
                    // REA, CFS and CIA share 16, but only CFS has a MinLength above 0.
                    ourMaxLength = 16;
                    return;
                case TYPE_PRV:
                    ourMaxLength = 2;
                    return;
                case TYPE_FAX:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CIT:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_NOM:
                case TYPE_COG:
                    ourMaxLength = 50;
                    return;
                case TYPE_EML:
                    ourMaxLength = 254;
                    return;
                case TYPE_NOT:
                    ourMaxLength = 8000;
                    return;
                case TYPE_TXG:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_IND:
                case TYPE_DNM:
                    // TXE joins the 255 group here, while its SqlSize is -1.
                    ourMaxLength = 255;
                    return;
                case TYPE_TXX:
                case TYPE_SQL:
                    // Int32.MaxValue stands in for no practical limit, where SqlSize uses -1 for
                    // the same two codes.
                    ourMaxLength = Int32.MaxValue;
                    return;
                case TYPE_UID:
                case TYPE_COW:
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_FLG:
                case TYPE_ALI:
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTC:
                case TYPE_DTR:
                case TYPE_RGD:
                case TYPE_OWN:
                    // Null for the same fourteen non-text and uniqueidentifier codes as in
                    // SetMinLength.
                    ourMaxLength = null;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// An empty string means a text kind with no pattern to check; null means the kind is not
        /// text, so no pattern applies.
        /// </summary>
        private void SetRegExpr() {
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_CFS:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_DNM:
                case TYPE_IND:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_REA:
                case TYPE_SEX:
                case TYPE_EML:
                case TYPE_NOT:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_COW:
                case TYPE_IBA:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_RGD:
                case TYPE_PRV:
                case TYPE_OWN:
                    // Thirty codes get the empty string, including every uniqueidentifier kind. No
                    // code gets a non-empty pattern here.
                    ourRegExpr = "";
                    return;
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_ALI:
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTR:
                case TYPE_DTC:
                    // Null for the numeric, boolean and date kinds, which are not string-typed in
                    // SetBaseType.
                    ourRegExpr = null;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// DTR starts at 1753-01-01, the lower limit of SQL Server's datetime type, even though its
        /// column is datetime2; DTG and DTC allow any date from year 1 on.
        /// </summary>
        private void SetMinDate() {
            // Only the four date codes get a value; every other known code gets null.
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CFS:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_COW:
                case TYPE_IND:
                case TYPE_DNM:
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_TXG:
                case TYPE_TXC:
                case TYPE_TXX:
                case TYPE_TXE:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_ALI:
                case TYPE_PRV:
                case TYPE_RGD:
                case TYPE_OWN:
                    // Null for all thirty-five non-date codes.
                    ourMinDate = null;
                    return;
                case TYPE_DTN:
                    // DTN starts at 1800-01-01, later than the other date kinds and later than
                    // what its date column itself can hold.
                    ourMinDate = new DateTime(1800, 1, 1);
                    return;
                case TYPE_DTG:
                case TYPE_DTC:
                    // new DateTime(1, 1, 1) is the same as DateTime.MinValue and also the lowest
                    // value of SQL date and datetime2.
                    ourMinDate = new DateTime(1, 1, 1);
                    return;
                case TYPE_DTR:
                    // This also shows DTR's range is narrower than DTC's, although both use
                    // datetime2 with precision 7.
                    ourMinDate = new DateTime(1753, 1, 1);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// 9999-12-31 is the upper limit of both date and datetime2.
        /// </summary>
        private void SetMaxDate() {
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CFS:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_COW:
                case TYPE_IND:
                case TYPE_DNM:
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_TXG:
                case TYPE_TXC:
                case TYPE_TXX:
                case TYPE_TXE:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_ALI:
                case TYPE_PRV:
                case TYPE_RGD:
                case TYPE_OWN:
                    ourMaxDate = null;
                    return;
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTC:
                case TYPE_DTR:
                    // The value is midnight at the start of 9999-12-31. For DTR and DTC, which
                    // keep the time, any later time on that day compares greater than MaxDate.
                    ourMaxDate = new DateTime(9999, 12, 31);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Limits are whole numbers held as long, so for decimal kinds they bound only the integer
        /// part: IMP and NMC run from -999999999999 to 999999999999, twelve nines each way.
        /// </summary>
        private void SetMinValue() {
            // Only IMP, NMC, ING and ALI get a value; every other known code gets null.
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CFS:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_COW:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_DNM:
                case TYPE_IND:
                case TYPE_SNG:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_PRV:
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTC:
                case TYPE_DTR:
                case TYPE_RGD:
                case TYPE_OWN:
                    ourMinValue = null;
                    return;
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_ING:
                    // The literal does not fit in an int, so C# types it as long. ING's bigint
                    // column could hold far more (up to about 9.2e18), but it is limited to the
                    // same twelve digits as IMP and NMC.
                    ourMinValue = -999999999999;
                    return;
                // ALI cannot be negative; with MaxValue 9999 it fits decimal(6,2), whose largest
                // value is 9999.99.
                case TYPE_ALI:
                    ourMinValue = 0;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Covers the same codes as SetMinValue and sets null for the same ones. The limits are
        /// symmetric around zero for IMP, NMC and ING, and one-sided for ALI.
        /// </summary>
        private void SetMaxValue() {
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CFS:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_COW:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_DNM:
                case TYPE_IND:
                case TYPE_SNG:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_PRV:
                case TYPE_DTN:
                case TYPE_DTG:
                case TYPE_DTC:
                case TYPE_DTR:
                case TYPE_RGD:
                case TYPE_OWN:
                    ourMaxValue = null;
                    return;
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_ING:
                    // Together with the minimum, this gives each of these three kinds 999999999999
                    // * 2 + 1 allowed whole values, zero included.
                    ourMaxValue = 999999999999;
                    return;
                case TYPE_ALI:
                    // With ALI's minimum of 0 the allowed whole part runs from 0 to 9999, four
                    // digits.
                    ourMaxValue = 9999;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// True keeps the time of day (datetime2), false stores only the date; null for non-date
        /// kinds.
        /// </summary>
        private void SetUseTime() {
            // Only the four date codes get true or false; every other known code gets null.
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CFS:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_COW:
                case TYPE_IND:
                case TYPE_DNM:
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_TXG:
                case TYPE_TXC:
                case TYPE_TXX:
                case TYPE_TXE:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_ALI:
                case TYPE_PRV:
                case TYPE_RGD:
                case TYPE_OWN:
                    ourUseTime = null;
                    return;
                case TYPE_DTN:
                case TYPE_DTG:
                    // DTN and DTG are stored as SQL date, so false means the time part is not
                    // kept.
                    ourUseTime = false;
                    return;
                case TYPE_DTR:
                case TYPE_DTC:
                    // DTR and DTC are stored as datetime2 with precision 7, which keeps the time
                    // of day.
                    ourUseTime = true;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Only IMP, NMC, TXC, TXE, DTN and DTC are marked true; every other listed code is false.
        /// </summary>
        private void SetIsCustomizable() {
            // Covers all 39 codes. The defaults for an unknown code and for a known code marked
            // false are the same.
            switch (ourTypeCode) {
                case TYPE_CAP:
                case TYPE_FAX:
                case TYPE_IVA:
                case TYPE_IBA:
                case TYPE_SEX:
                case TYPE_REA:
                case TYPE_TEL:
                case TYPE_CEL:
                case TYPE_CFS:
                case TYPE_CIA:
                case TYPE_CIT:
                case TYPE_UID:
                case TYPE_NZA:
                case TYPE_NZE:
                case TYPE_EML:
                case TYPE_NOM:
                case TYPE_COG:
                case TYPE_NOT:
                case TYPE_COW:
                case TYPE_IND:
                case TYPE_DNM:
                case TYPE_ING:
                case TYPE_SNG:
                case TYPE_TXG:
                case TYPE_TXX:
                case TYPE_SQL:
                case TYPE_FLG:
                case TYPE_ALI:
                case TYPE_PRV:
                case TYPE_DTR:
                case TYPE_DTG:
                case TYPE_RGD:
                case TYPE_OWN:
                    // Thirty-three codes land here, including DTR and DTG, the date kinds without
                    // their own customizable flag.
                    ourIsCustomizable = false;
                    return;
                case TYPE_IMP:
                case TYPE_NMC:
                case TYPE_TXC:
                case TYPE_TXE:
                case TYPE_DTN:
                case TYPE_DTC:
                    // Six codes in all: two decimal, two text and two date kinds. There is no
                    // uniqueidentifier, boolean or fixed-length kind among them.
                    ourIsCustomizable = true;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Drops, without rounding, every digit past theDigitNumber decimal places. Example:
        /// 12.3456 with 2 digits gives 1234.56, cut to 1234, so the result is 12.34. The int cast
        /// of the power of ten overflows once it leaves the Int32 range, so many digits fail.
        /// </summary>
        public static decimal GetIMPValue(decimal theDecimalValue, int theDigitNumber) {
            // With 0 digits t is 1 and the value is truncated to a whole number. A negative digit
            // count makes Math.Pow return a fraction below 1, the int cast turns it into 0, and
            // the division below then throws DivideByZeroException.
            int t = (int) Math.Pow(10, theDigitNumber);
            // decimal.Truncate cuts toward zero, so negatives round up in value. For example,
            // -12.3456 with 2 digits becomes -1234.56, then -1234, then -12.34. A very large input
            // times t can also go past decimal's range and throw OverflowException.
            return decimal.Truncate(theDecimalValue * t) / t;
        }

        /// <summary>
        /// Only the private setters called from the constructor write these fields, and no property
        /// has a setter. An instance therefore never changes after it is built.
        /// </summary>
        private string ourTypeCode;
        private Type ourBaseType;
        private string ourSqlType;
        private int? ourSqlSize;
        private int? ourSqlPrecision;
        private int? ourMinLength;
        private int? ourMaxLength;
        private string ourRegExpr;
        private DateTime? ourMinDate;
        private DateTime? ourMaxDate;
        private long? ourMinValue;
        private long? ourMaxValue;
        private bool? ourUseTime;
        /// <summary>
        /// Not nullable, so for an unknown code it stays false rather than null like the other
        /// fields.
        /// </summary>
        private bool ourIsCustomizable;
    }
}
