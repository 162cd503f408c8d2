/*
 * Document states, whose values are their positions, so reordering renumbers them.
 */
namespace MitaDex.Enumerators
{
    public enum DocumentStatus {
        Editing,
        Active,
        OldVer,
        OldVerPub,
        Template
    }
}
