/*
 * Operation outcomes numbered from Ok at 0, which makes Ok the default value.
 */
namespace DradeZa.v1
{
    public enum OperationResult
    {
        Ok,
        Warning,
        Error,
        Complete,
        Closed
    }
}
