/*
 * Checks the JSON Converter against the request and response models. It covers a round trip under
 * a culture whose decimal separator is a comma, and a reply whose Data field holds JSON as text
 * that is parsed a second time. It also covers a field prefix that works the same for a string, a
 * stream and a file, null for blank input, and errors that give a position for malformed input.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using DradeZa.Json;
using Xunit;

namespace DradeZa.Tests
{
	public class JsonTests
	{
		[Fact]
		public void RequestRoundTripKeepsOfferingsBarcodesCyrillicEnumsAndNumbers()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// Under ru-RU, 0.1 formats as "0,1". The assert below that expects "0.1" therefore
			// proves numbers are written culture-invariant.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
			try
			{
				Old.Request request = new Old.Request(Old.Operation.SAVE_OFFERING_BARCODES) { Count = -1, Quantity = 0.1 };
				request.Offerings = new[] { new Old.Offering("4600000000001", "Молоко \"Домик\"\n3,2%", 2.5) };
				request.Offerings[0].Barcodes[0].Copies = 3;

				string json = Converter.Serialize(request);
				// The operation enum has to appear as its number, not its name.
				Assert.Contains("\"Method\":15", json);
				Assert.Contains("\"Quantity\":0.1", json);

				Old.Request back = Converter.Deserialize<Old.Request>(json);
				Assert.Equal(Old.Operation.SAVE_OFFERING_BARCODES, back.Method);
				Assert.Equal(-1, back.Count);
				Assert.Equal(0.1, back.Quantity);
				// Tasks was never set, so it must come back null rather than as an empty array.
				Assert.Null(back.Tasks);
				Assert.Equal("Молоко \"Домик\"\n3,2%", back.Offerings[0].Name);
				Assert.Equal(2.5, back.Offerings[0].Quantity);
				Assert.Equal("4600000000001", back.Offerings[0].Barcodes[0].Code);
				// A barcode made by the Offering constructor carries quantifier 1.0, although the
				// test never sets it.
				Assert.Equal(1.0, back.Offerings[0].Barcodes[0].Quantifier);
				Assert.Equal(3, back.Offerings[0].Barcodes[0].Copies);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ResponseDataCarriesJsonTextThatReadsIntoListsAndArrays()
		{
			// Data is a string whose content is escaped JSON, with an escaped letter and a nested
			// object holding an array of mixed values. It is read only at the second Deserialize
			// below.
			string reply = "{\"OperationResult\":1,\"Data\":\"[{\\\"ID\\\":\\\"b1\\\",\\\"Code\\\":\\\"\\\\u0422-1\\\",\\\"Extra\\\":{\\\"a\\\":[1,true,null]}}]\","
				+ "\"Message\":\"\\u041e\\u043a \\\"ok\\\"\",\"TaskStatus\":3}";

			v1.ResponseData data = Converter.Deserialize<v1.ResponseData>(reply);
			Assert.Equal(v1.OperationResult.Warning, data.OperationResult);
			Assert.Equal(v1.TaskStatus.sts_InWork, data.TaskStatus);
			Assert.Equal("Ок \"ok\"", data.Message);
			// Description is absent from the reply, yet it reads as an empty string rather than
			// null.
			Assert.Equal(string.Empty, data.Description);

			List<v1.OfferingCode> codes = Converter.Deserialize<List<v1.OfferingCode>>(data.Data);
			Assert.Single(codes);
			Assert.Equal("Т-1", codes[0].Code);
			Assert.Equal(1.0, codes[0].Quantifier);

			Assert.Equal(new[] { "A-01", "Б-02" }, Converter.Deserialize<string[]>("[\"A-01\", \"Б-02\"]"));
			// A non-generic IList target still receives the array's elements.
			Assert.Equal(new[] { "A-01" }, Converter.Deserialize<System.Collections.IList>("[\"A-01\"]"));
		}

		public class Prefixed
		{
			public string mCode;
		}

		[Fact]
		public void AFieldPrefixMapsKeysFromAStringAStreamAndAFile()
		{
			string json = "{\"Code\":\"Т-1\"}";
			// The "m" prefix maps the key "Code" onto the field mCode.
			Assert.Equal("Т-1", Converter.Deserialize<Prefixed>(json, "m").mCode);
			Assert.Equal("Т-1", Converter.Deserialize<Prefixed>(new MemoryStream(Encoding.UTF8.GetBytes(json)), "m").mCode);
			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllText(file, json);
				Assert.Equal("Т-1", Converter.DeserializeFromFile<Prefixed>(file, "m").mCode);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Theory]
		[InlineData("")]
		[InlineData("  \r\n ")]
		public void EmptyOrBlankInputGivesNull(string json)
		{
			// Both an object type and an array type give null, not an exception.
			Assert.Null(Converter.Deserialize<v1.ResponseData>(json));
			Assert.Null(Converter.Deserialize<string[]>(json));
		}

		[Theory]
		[InlineData("{\"ID\":")]
		[InlineData("[1,2")]
		[InlineData("{\"ID\" \"x\"}")]
		[InlineData("{\"ID\":\"\\q\"}")]
		[InlineData("{} x")]
		[InlineData("tru")]
		public void MalformedInputThrowsJsonExceptionThatSaysWhere(string json)
		{
			// The inputs are a truncated object, an unterminated array, a missing colon, an
			// unknown escape, trailing text and a cut-off literal. Each must throw JsonException
			// whose message names a position.
			JsonException error = Assert.Throws<JsonException>(() => Converter.Deserialize<object>(json));
			Assert.Contains("position", error.Message);
		}
	}
}
