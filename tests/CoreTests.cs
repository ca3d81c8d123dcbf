/*
 * Checks the language switch of Translations and several Utilities helpers against fixed inputs.
 * Translations.Language is static and shared, so the language test puts it back when it ends.
 */
using System;
using System.IO;
using Core;
using Xunit;

public class TranslationsTests
{
    [Fact]
    public void GivesTheTextOfTheChosenLanguageAndRussianForAnUnknownOne()
    {
        try
        {
            Translations.Language = 2;
            Assert.Equal("Yes", Translations.GetTranslationString("Yes"));
            Translations.Language = 1;
            Assert.Equal("Да", Translations.GetTranslationString("Yes"));
            Translations.Language = 7;
            Assert.Equal("Да", Translations.GetTranslationString("Yes"));
        }
        finally
        {
            // Resets the language to 1 even when an assertion fails, so later tests still receive
            // Russian text.
            Translations.Language = 1;
        }
    }
}

public class UtilitiesTests
{
    [Fact]
    public void GetCommonNameTakesTheCnPartOrNothing()
    {
        Assert.Equal("Test Cheat Signer", Utilities.GetCommonName("CN=Test Cheat Signer, O=Test, C=RU"));
        Assert.Equal("Signer", Utilities.GetCommonName("O=Test, CN=Signer"));
        Assert.Null(Utilities.GetCommonName("O=Test, C=RU"));
    }

    [Fact]
    public void UnixTimeStampIsLocalTime()
    {
        // 1700000000 seconds is that UTC instant. Comparing against ToLocalTime keeps the test
        // correct in any time zone.
        Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc).ToLocalTime(), Utilities.UnixTimeStampToDateTime(1700000000));
    }

    [Fact]
    public void SaveLogAppendsADatedLineWithTheMethodName()
    {
        Utilities.SaveLog("TestMethod", "something failed");
        // The index [^1] takes the last line of the log, which is the one just appended.
        string last = File.ReadAllLines(Utilities.LogPath)[^1];
        Assert.Matches(@"^\[\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d\] TestMethod: something failed$", last);
    }
}
