/*
 * Base query type whose two text properties return null unless a subclass overrides them.
 */
namespace Beltevan.SDK.Core.Platform.Data {
    public class SqlQueryBase : ISqlQuery {

        public virtual string QueryText { get; }

        public virtual string TestParametersQuery { get; }

    }
}
