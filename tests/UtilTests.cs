using System;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
using Plugins.Spaghetti.GalreVik.Util.Globalization;
using Plugins.Spaghetti.GalreVik.Util.Parser;
using Plugins.Spaghetti.GalreVik.Util.SemVer;
using Xunit;

namespace Galmeno.Tests
{
	// J45: the shared helpers for versions, numbers and dates.
	public class UtilTests
	{
		[Fact]
		public void SemanticVersionReadsTheApplicationVersion()
		{
			UnityEngine.Application.version = "v.2.10.3";
			Assert.Equal(new Version(2, 10, 3, 0), SemanticVersion.Current);
			Assert.True(SemanticVersion.Current > new Version(2, 9, 12, 0));
		}

		[Fact]
		public void ParseAcceptsADecimalCommaAndWritesOne()
		{
			Assert.Equal(1.5f, Parse.Float("1,5"));
			Assert.Equal(0, Parse.Int(""));
			Assert.Equal("2,25", Parse.ToString(2.25f));
			Assert.Throws<FormatException>(() => Parse.Int("1,5"));
		}

		[Fact]
		public void ShortDateFollowsThePattern()
		{
			var date = new DateTime(2024, 3, 7);
			Assert.Equal("07.03.2024", DateUtil.Pattern.DMY.ShortDate(date));
			Assert.Equal("03.07.2024", DateUtil.Pattern.MDY.ShortDate(date));
		}
	
		[Fact]
		public void RequiresThrowsOnABrokenPreconditionOnly()
		{
			Requires.NotNull(new object());
			Requires.NotNullNotEmpty("project.alvavo");
			var broken = Assert.Throws<ContractViolatedException>(() => Requires.NotNull(null, "no preset"));
			Assert.IsType<ArgumentNullException>(broken.InnerException);
			Assert.Contains("no preset", broken.Message);
			Assert.Throws<ContractViolatedException>(() => Requires.False(string.IsNullOrEmpty("")));
		}
	}
}
