/*
 * Class-level attribute that binds an entity type to a table by name, with flags for requiring a
 * serializable transaction on create, for logging and for creating records as dirty. Shorter
 * constructors fill in the flags they omit with fixed defaults: no serializable transaction,
 * logging on and not dirty. For example, [TableBinding("T")] yields false, true and false.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data {
    [AttributeUsage(AttributeTargets.Class)]
    public class TableBinding : Attribute {
        /// <summary>
        /// Only this overload sets CreateAsDirty; every other constructor leaves it at false.
        /// </summary>
        public TableBinding(string theTableName, bool theRequireSerializableTransactionOnCreate, bool thePerformLog, bool theCreateAsDirty) {
            ourTableName = theTableName;
            ourRequireSerializableTransactionOnCreate = theRequireSerializableTransactionOnCreate;
            ourPerformLog = thePerformLog;
            ourCreateAsDirty = theCreateAsDirty;
        }

        /// <summary>
        /// Unlike the shorter overloads, this one lets the caller turn logging off.
        /// </summary>
        public TableBinding(string theTableName, bool theRequireSerializableTransactionOnCreate, bool thePerformLog) {
            ourTableName = theTableName;
            ourRequireSerializableTransactionOnCreate = theRequireSerializableTransactionOnCreate;
            ourPerformLog = thePerformLog;
        }

        public TableBinding(string theTableName, bool theRequireSerializableTransactionOnCreate) {
            ourTableName = theTableName;
            ourRequireSerializableTransactionOnCreate = theRequireSerializableTransactionOnCreate;
            ourPerformLog = true;
        }

        public TableBinding(string theTableName) {
            ourTableName = theTableName;
            ourRequireSerializableTransactionOnCreate = false;
            ourPerformLog = true;
        }

        public string TableName {
            get { return ourTableName; }
        }

        public bool RequireSerializableTransactionOnCreate {
            get { return ourRequireSerializableTransactionOnCreate; }
        }

        public bool PerformLog {
            get { return ourPerformLog; }
        }

        public bool CreateAsDirty {
            get { return ourCreateAsDirty; }
        }

        private string ourTableName;
        private bool ourRequireSerializableTransactionOnCreate;
        /// <summary>
        /// The initializer runs before any constructor body, so logging starts out true; the three-
        /// and four-argument constructors then overwrite it with the caller's value.
        /// </summary>
        private bool ourPerformLog = true;
        private bool ourCreateAsDirty;
    }
}
