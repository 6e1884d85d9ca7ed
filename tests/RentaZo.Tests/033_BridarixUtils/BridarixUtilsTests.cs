using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Security;
using Xunit;

namespace RentaZo.Tests
{
	public class BridarixUtilsTests
	{
		[Fact]
		public void PasswordAndDataSurviveEncryptionRoundTrip()
		{
			using (var rsa = new RSACryptoServiceProvider(1024))
			{
				var provider = new PasswordPrivacyProvider(rsa);
				var back = provider.DecryptPwd(provider.EncryptPwd(new PasswordWithRndId("pässwörd", new byte[] { 1, 2, 3 })));
				Assert.Equal("pässwörd", back.Password);
				Assert.Equal(new byte[] { 1, 2, 3 }, back.RndId);
			}

			using (var aes = Aes.Create())
			{
				byte[] data = Encoding.UTF8.GetBytes("some text to keep");
				byte[] plain = CryptographyHelper.Decrypt(CryptographyHelper.Encrypt(data, aes.CreateEncryptor()), aes.CreateDecryptor());
				Assert.Equal(data, plain);
			}
		}

		// A quoted reference that starts with a registered prefix gets the folder of the given file in front of it, once,
		// even when two registered prefixes match it; the rest of the text stays as it is.
		[Fact]
		public void RelativeReferencesGetTheBaseFolderOnce()
		{
			string file = Path.Combine(Path.GetTempPath(), "page.htm");
			var inserter = new FastStringListPrefixInserter(file, new List<string> { "img/", "img/a" });
			Assert.Equal("<p><img src=\"" + Path.GetDirectoryName(file) + "/img/a.gif\"></p>",
				inserter.ResolveRelativeFileNames("<p><img src=\"img/a.gif\"></p>"));
		}

		[Fact]
		public void LanguageCodesMapAndClassify()
		{
			ProgramStart.Resources();
			Assert.Equal("ger", LanguageCodeMapper.GetIsoCode3LetterFromHunspell("de_AT"));
			Assert.Equal("en", LanguageCodeMapper.GetIsoCode2LetterFromIsoCode3Letter("ENG"));
			Assert.True(LanguageCodes.IsRTL(new Language("ara")));
			Assert.False(LanguageCodes.IsRTL("eng"));
			Assert.True(LanguageCodes.IsValidTargetLang("GER"));
		}
	}
}
