/*
 * Checks the Distance extension on known edit distances, both ways round and with an empty or null
 * side, and TinyXmlReader's walk through tags.
 */
using System.Collections.Generic;
using Xunit;

// The library calls in Singleton.cs: string distance and the XML reader.
public class LibraryTests
{
	[Theory]
	[InlineData("kitten", "sitting", 3)]
	[InlineData("sitting", "kitten", 3)]
	[InlineData("", "abc", 3)]
	[InlineData("abc", null, 3)]
	public void DistanceIsTheEditDistance(string source, string target, int expected)
	{
		Assert.Equal(expected, source.Distance(target));
	}

	[Fact]
	public void TinyXmlReaderReadsTagsInOrderAndStopsAtTheEndTag()
	{
		var reader = new TinyXmlReader("<news><item id=\"1\"> First </item><item>Second</item></news><after>x</after>");
		var seen = new List<string>();
		while (reader.Read("news"))
			seen.Add((reader.isOpeningTag ? "+" : "-") + reader.tagName + (reader.isOpeningTag ? "=" + reader.content : ""));

		// Content is trimmed (" First " gives "First"), and reading stops at the news end tag, so
		// the later after tag is never read.
		Assert.Equal(new[] { "+news=", "+item=First", "-item", "+item=Second", "-item" }, seen);
		Assert.Equal("news", reader.tagName);
		Assert.False(reader.isOpeningTag);
	}

	[Fact]
	public void TinyXmlReaderEndsWithoutAClosingBracket()
	{
		var reader = new TinyXmlReader("<a>text<b");
		Assert.True(reader.Read());
		Assert.Equal("text", reader.content);
		Assert.False(reader.Read());
		Assert.False(reader.Read());
	}
}
