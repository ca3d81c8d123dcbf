/*
 * Keeps the downloaded cheat database in static lists and matches files against it.
 * LoadDatabaseAsync fills Cheats, FileNames, FileExtensions and FileIcons from
 * Core.Initializing.GetDatabaseData and uses empty lists for missing sections; when the fetch
 * returns null, the lists keep their previous contents. The match methods read these lists, so
 * before a successful load they find nothing. Each match method logs any exception through
 * Utilities.SaveLog and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;

using Core;
using Core.Classes;

public class DatabaseLoader
{
    /// <summary>
    /// Replaced as a whole on each successful load, not appended to.
    /// </summary>
    public static List<Cheat> Cheats = new List<Cheat>();
    public static List<string> FileNames = new List<string>();
    public static List<string> FileExtensions = new List<string>();
    public static List<string> FileIcons = new List<string>();

    public static async Task LoadDatabaseAsync(bool isDebug = true)
    {
        DatabaseData dbData = await Core.Initializing.GetDatabaseData();

        if (dbData != null)
        {
            // Assign the data to respective lists
            Cheats = dbData.FilesHashes?.Select(FileHash => new Cheat
            {
                File_Sha256 = FileHash.File_Sha256,
                File_SignatureName = FileHash.File_SignatureName,
                CheatName = FileHash.CheatName
            }).ToList() ?? new List<Cheat>();

            FileNames = dbData.FilesNames?.Select(FileName => FileName.Name).ToList() ?? new List<string>();
            FileExtensions = dbData.FilesExtensions?.Select(FileExtension => FileExtension.Extension).ToList() ?? new List<string>();
            FileIcons = dbData.FilesIcons?.Select(FileIcon => FileIcon.Icon).ToList() ?? new List<string>();

            // isDebug defaults to true, so callers that pass nothing get the whole database
            // printed to the console.
            if (isDebug)
            {
                Console.WriteLine("Signatures:");
                foreach (var signature in Cheats)
                {
                    Console.WriteLine($"File_Sha256: {signature.File_Sha256}, File_SignatureName: {signature.File_SignatureName}, CheatName: {signature.CheatName}");
                }

                Console.WriteLine("\nNames:");
                foreach (var name in FileNames)
                {
                    Console.WriteLine(name);
                }

                Console.WriteLine("\nExtensions:");
                foreach (var extension in FileExtensions)
                {
                    Console.WriteLine(extension);
                }

                Console.WriteLine("\nIcons:");
                foreach (var icon in FileIcons)
                {
                    Console.WriteLine(icon);
                }
            }
        }
        else
        {
            if (isDebug)
            {
                Console.WriteLine("Failed to fetch data from the server.");
            }
        }
    }

    public static string FindMatchingName(FileInfo file)
    {
        try
        {
            // Case-insensitive substring test on the whole file name, and the first entry in list
            // order wins: with "cheat" in the list, "MyCheatTool.exe" returns "cheat".
            return FileNames.FirstOrDefault(name => file.Name.ToLower().Contains(name.ToLower()));
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"{ex.ToString()}");
            return null;
        }
    }

    public static string FindMatchingExtension(FileInfo file)
    {
        try
        {
            // Checks the entire name, not just the final extension, so ".dll" also matches
            // "lib.dll.bak".
            return FileExtensions.FirstOrDefault(ext => file.Name.ToLower().Contains(ext.ToLower()));
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"{ex.ToString()}");
            return null;
        }
    }

    public static Cheat GetCertificateCheat(FileInfo file)
    {
        try
        {
            // For a signed executable the constructor loads the signer's certificate; a file it
            // cannot read as a certificate makes it throw, which ends in the catch.
            using (X509Certificate2 cert = new X509Certificate2(file.FullName))
            {
                string commonName = Utilities.GetCommonName(cert.Subject);
                // The stored signature name must contain the certificate's common name, not the
                // reverse; the first such Cheat in list order is returned.
                Cheat matchedCheat = Cheats.FirstOrDefault(cheat =>  !string.IsNullOrEmpty(cheat.File_SignatureName) && cheat.File_SignatureName.Contains(commonName));
                if (matchedCheat != null)
                {
                    return matchedCheat;
                }

                return null;
            }
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"{ex.ToString()}");
            return null;
        }
    }
}
