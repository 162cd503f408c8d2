/*
 * Task states numbered by position, from Pending as 0 to Recurrency as 5.
 */
namespace MitaDex.Enumerators
{
    public enum TaskStatus
    {
        Pending,
        Late,
        Open,
        Done,
        Canceled,
        Recurrency
    }
}
