/*
 * Each TestKey call must be refused. The first two shorten the name or the company, the third
 * keeps both with the same key, and the fourth gives no key. A refused Register must leave
 * IsRegistered false.
 */
using calsaren.util;
using Xunit;

namespace DotNet2FMInterface.Tests
{
	public class RegisterInfoTests
	{
		[Fact]
		public void RefusesShortNamesAndWrongKeys()
		{
			RegisterInfo info = new RegisterInfo("DotNet2FM Client");
			Assert.False(info.TestKey("Anna", "Example Company", "AAAAA-AAAAA-AAAAA-AAAA"));
			Assert.False(info.TestKey("Anna Svensson", "Ex", "AAAAA-AAAAA-AAAAA-AAAA"));
			Assert.False(info.TestKey("Anna Svensson", "Example Company", "AAAAA-AAAAA-AAAAA-AAAA"));
			Assert.False(info.TestKey("Anna Svensson", "Example Company", ""));

			Assert.False(info.Register("Anna Svensson", "Example Company", "12345-67890"));
			Assert.False(info.IsRegistered);
		}
	}
}
