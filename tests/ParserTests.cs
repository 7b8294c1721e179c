/*
 * Checks NumberParser: "120 " reads 120, while "07" and "x1" give -1. The leading-zeros variant
 * reads "007" as 7.
 */
using GameModel;
using Xunit;

public class ParserTests
{
	static int Natural(string text) => new NumberParser().ParseNaturalNumber(new StringParserController(text));

	[Fact]
	public void NaturalNumbersParseAndZeroOrLettersAreRefused()
	{
		Assert.Equal(120, Natural("120 "));
		Assert.Equal(-1, Natural("07"));
		Assert.Equal(-1, Natural("x1"));
		Assert.Equal(7, new NumberParser().ParseNaturalNumberWithLeadingZeros(new StringParserController("007")));
	}
}
