/*
 * Loads the cheat database from the server that the base class starts, then checks the lists
 * filled from it. It also checks that a reload with the server stopped keeps those lists, and that
 * names, extensions and certificate signers are matched. Each test instance gets its own temporary
 * folder for generated certificates, which Dispose deletes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Core;
using Xunit;

/// <summary>
/// The program's DatabaseLoader, filled from the stand-in server as the window's load does.
/// </summary>
public class DatabaseLoaderTests : StandInServerTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh folder.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("cheatchecker").FullName;

    public override void Dispose()
    {
        // The server is stopped first, then the folder is deleted recursively.
        base.Dispose();
        Directory.Delete(folder, true);
    }

    private FileInfo SignedFile(string commonName)
    {
        using var key = RSA.Create(2048);
        // The subject puts CN first, so GetCommonName returns commonName. The certificate is valid
        // from one day before to one day after now.
        var request = new CertificateRequest($"CN={commonName}, O=Test", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        string path = Path.Combine(folder, commonName.Replace(' ', '_') + ".cer");
        // Only the public certificate is exported, without its key.
        File.WriteAllBytes(path, certificate.Export(X509ContentType.Cert));
        return new FileInfo(path);
    }

    [Fact]
    public async Task LoadFillsTheListsAndKeepsThemWithoutAServer()
    {
        await DatabaseLoader.LoadDatabaseAsync(false);
        Assert.Equal(new[] { "testcheat", "otherloader" }, DatabaseLoader.FileNames);
        Assert.Equal(new[] { ".ahk", ".amc" }, DatabaseLoader.FileExtensions);
        Assert.Single(DatabaseLoader.FileIcons);
        Assert.Equal("TestCheat", DatabaseLoader.Cheats[0].CheatName);

        // With the server stopped, the second load cannot fetch the database, yet both counts
        // below stay at 2, so the earlier lists are kept.
        server.Stop();
        await DatabaseLoader.LoadDatabaseAsync(false);
        Assert.Equal(2, DatabaseLoader.FileNames.Count);
        Assert.Equal(2, DatabaseLoader.Cheats.Count);
    }

    [Fact]
    public async Task MatchesNamesExtensionsAndSigners()
    {
        await DatabaseLoader.LoadDatabaseAsync(false);
        // "My_TestCheat_v2.exe" matches "testcheat", so names are found inside the file name and
        // regardless of case.
        Assert.Equal("testcheat", DatabaseLoader.FindMatchingName(new FileInfo("C:/x/My_TestCheat_v2.exe")));
        Assert.Null(DatabaseLoader.FindMatchingName(new FileInfo("C:/x/notepad.exe")));
        // ".AHK" matches ".ahk", so extensions are compared regardless of case.
        Assert.Equal(".ahk", DatabaseLoader.FindMatchingExtension(new FileInfo("C:/x/script.AHK")));
        Assert.Null(DatabaseLoader.FindMatchingExtension(new FileInfo("C:/x/script.txt")));

        // The signer's common name ties the file to TestCheat. An unrelated signer gives null, and
        // a missing file also gives null rather than throwing.
        Assert.Equal("TestCheat", DatabaseLoader.GetCertificateCheat(SignedFile("Test Cheat Signer")).CheatName);
        Assert.Null(DatabaseLoader.GetCertificateCheat(SignedFile("Unrelated Publisher")));
        Assert.Null(DatabaseLoader.GetCertificateCheat(new FileInfo(Path.Combine(folder, "missing.exe"))));
    }
}
