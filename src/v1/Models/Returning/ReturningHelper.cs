/*
 * Static holder sharing one OperationResult and one DataFetcher instance.
 */
namespace DradeZa.v1.Models.Returning
{
    public static class ReturningHelper
    {

       
        public static OperationResult OperationResult;
        public static DataFetcher DataFetcher = new DataFetcher();
    }
}
