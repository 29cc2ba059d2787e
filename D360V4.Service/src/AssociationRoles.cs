/*
 * Names the two roles a side of an association can take: accepting or requesting.
 */
namespace D360V4.Service
{
    public enum AssociationRoles : int
	{
        Acceptor,
        Requestor
    };
}
