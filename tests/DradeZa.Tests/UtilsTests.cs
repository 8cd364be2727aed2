/*
 * Checks the barcode helpers: EAN-8 and EAN-13 check digits with -1 for bad input, random code
 * shapes, and UrlBuilder query joining.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace DradeZa.Tests
{
	public class UtilsTests
	{
		[Fact]
		public void Ean8CheckDigitIsComputedAndBadInputRejected()
		{
			// Weights 3,1,3,… give 27+6+9+8+15+0+21 = 86, and 10 − 6 = 4.
			Assert.Equal(4, Utils._checksum_ean8("9638507"));
			Assert.Equal(-1, Utils._checksum_ean8("96385A7"));
			Assert.Equal(-1, Utils._checksum_ean8("963850"));
		}

		[Fact]
		public void Ean13CheckDigitIsComputedAndBadInputRejected()
		{
			Assert.Equal(1, Utils._checksum_ean13("400638133393"));
			Assert.Equal(-1, Utils._checksum_ean13("40063813339X"));
			Assert.Equal(-1, Utils._checksum_ean13("4006381333"));
		}

		[Fact]
		public void GeneratedCodesHaveTheirShapes()
		{
			string ean8 = Utils.GetRandomEAN8();
			Assert.Matches(new Regex(@"^\d{8}$"), ean8);
			Assert.Equal(Utils._checksum_ean8(ean8), ean8[7] - '0');
			Assert.Matches(new Regex(@"^T\d{7}S$"), Utils.NewBarcode("T", "S"));
		}

		[Fact]
		public void UrlBuilderJoinsPairsWithQuestionMarkThenAmpersand()
		{
			UrlBuilder url = new UrlBuilder("Preparing/GetTaskByID");
			Assert.Equal("Preparing/GetTaskByID", url.ToString());
			url.Append("id", 5);
			url.Append("isNext", true);
			Assert.Equal("Preparing/GetTaskByID?id=5&isNext=True", url.ToString());
		}
	}
}
