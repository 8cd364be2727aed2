/*
 * Adds no members; all of its behavior comes from BaseProcessor unchanged.
 */
namespace DradeZa.v1.Models.Income
{
	public class IncomeProcessor : BaseProcessor
	{
	}
}
