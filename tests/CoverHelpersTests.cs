/*
 * Checks CoverHelpers' name conversions: the reversible encoding of forbidden characters,
 * splitting a cover file name at its tilde, and repairing UTF-8 that was read as code page 1252.
 */
using tordeRio;
using Xunit;

public class CoverHelpersTests
{
	[Fact]
	public void FileNameSafeEncodesWhatWindowsForbidsAndFileNameOriginalDecodesIt()
	{
		// The nine characters become {1} for / through {9} for |, in the order written here, while
		// the tilde and the extension stay as they are.
		string safe = CoverHelpers.FileNameSafe("AC/DC~Who\\Made*Who?:<>\"|.jpg");

		Assert.Equal("AC{1}DC~Who{2}Made{3}Who{4}{5}{6}{7}{8}{9}.jpg", safe);
		Assert.Equal("AC/DC~Who\\Made*Who?:<>\"|.jpg", CoverHelpers.FileNameOriginal(safe));
	}

	[Fact]
	public void TagsSplitIntoArtistAndAlbumAndStayWholeWithoutTheirMarkers()
	{
		Assert.Equal("AC/DC", CoverHelpers.GetArtistFromTag("AC{1}DC~Back in Black.jpg"));
		Assert.Equal("Back in Black", CoverHelpers.GetAlbumFromTag("AC{1}DC~Back in Black.jpg"));
		Assert.Equal("Back in Black", CoverHelpers.GetArtistFromTag("Back in Black"));
		Assert.Equal("Back in Black", CoverHelpers.GetAlbumFromTag("Back in Black"));
	}

	[Fact]
	public void ToUTF8RereadsUtf8BytesDecodedAsCodePage1252()
	{
		Assert.Equal("Björk Guðmundsdóttir", CoverHelpers.toUTF8("BjÃ¶rk GuÃ°mundsdÃ³ttir"));
		Assert.Equal("Abbey Road", CoverHelpers.toUTF8("Abbey Road"));
	}
}
