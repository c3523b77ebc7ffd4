/*
 * Kinds of change for observable collection wrappers: added, removed or changed.
 */
namespace Solbetec.Helpers.ObservableCollectionWrappers
{
    public enum ChangeType
    {
        Added,
        Removed,
        Changed
    } //enum ChangeType
}
