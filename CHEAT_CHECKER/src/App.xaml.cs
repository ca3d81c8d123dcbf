using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;

public partial class App : Application
{
    private const string MutexName = "CHEAT_CHECKER" , CertificateThumbprint = "9EE1B1BA3BF945B93932EB452419C5E536DE9BC7" , CoreAssemblyName = "Core" , CoreSignature = "G2Lk{S(2-@-l.11F]6XX_,9g8m.E[a)-R2-__66SnHd7m^-S.TlI=B6131Wd:wR9.a9{2.t}^X,M(,e.v8S_!~-a*t(I(J.zz3k-J&x=9n_3I3-qe#gi-#7Tb.X-9~3x.E9}zY-#P{Z8W8b0!g,K_-&eV3T_B7rL9x]90C3_c-Y0ww1DRd,x^#a5!_im).6P=[!2=H_#!1o&M=4aOs,.*=M&)K8NbEa-UU1h](sJ=.0R,rF*Bg=u(=s.B.!5[7}8@7~C4v=i@6&u1jA.=1@8l4Nfh-J^W5!1*.5*h*8f*o_9EW:=!-s1h^XD&hz}!,5U=z3M-_=h9oU7]~4_H0}=P}}e4#-Dh4~:=9=_.9*c.1-X~HkKzNRxZc=^z5_Nj!7ZHd{!qq9m19t!tVp.cgY2@_9Op=y0ds!!M@*5:o(0n5*2}1_ACP@NY8!.4y2xm!Y-=9xI[.,4C{*N}=";

    /// <summary>
    /// Held in a static field so the mutex stays referenced, and its name stays claimed, for the
    /// whole process lifetime.
    /// </summary>
    private static Mutex instanceMutex;

    private void Application_Startup(object sender, StartupEventArgs e)
    {
        bool createdNew; instanceMutex = new Mutex(true, MutexName, out createdNew);
        if (!createdNew) { MessageBox.Show("Программа уже запущена", "Ошибка запуска (Error 06)", MessageBoxButton.OK, MessageBoxImage.Error); Environment.Exit(0); return; }
        if (!IsRunningAsAdministrator()) { if (MessageBox.Show("Программа запущена без прав администратора\n\nНажмите на [OK], чтобы ЗАПУСТИТЬ с необходимыми правами", "Ошибка запуска (Error 07)", MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly) == MessageBoxResult.OK) { RestartAsAdministrator(); } else Environment.Exit(0); return; }
        if (VerifyCore())
        {
            MainWindow mainWindow = new MainWindow(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
            mainWindow.Show();
        }
        else
        {
            MessageBox.Show("Ядро программы было модифицировано, запуск невозможен", "Ошибка запуска (Error 01)", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            Environment.Exit(0);
        }
    }

    private bool IsRunningAsAdministrator()
    {
        return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
    }

    private void RestartAsAdministrator()
    {
        ProcessStartInfo startInfo = new ProcessStartInfo(Environment.ProcessPath);
        // Verb is only honoured through the shell; a declined elevation prompt makes
        // Process.Start throw, and the program then exits as on Cancel.
        startInfo.Verb = "runas"; startInfo.UseShellExecute = true;
        try { Process.Start(startInfo); } catch (Win32Exception) { }
        Environment.Exit(0);
    }

    /// <summary>
    /// Every failure path except the signature check shows its own error and exits, so a false
    /// return here only means Core is unsigned, its signature is invalid or the certificate
    /// thumbprint did not match.
    /// </summary>
    private bool VerifyCore()
    {
        // Only assemblies already loaded into the domain are searched, and the name match ignores
        // case.
        Assembly coreAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name.Equals(CoreAssemblyName, StringComparison.OrdinalIgnoreCase));
        if (coreAssembly == null) { MessageBox.Show("Ядро программы было модифицировано, запуск невозможен", "Ошибка запуска (Error 02)", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly); Environment.Exit(0); return false; }
        // Location is empty for an assembly loaded from bytes or bundled into a single file, so
        // File.Exists then fails with Error 03.
        string corePath = coreAssembly.Location;
        if (!File.Exists(corePath)) { MessageBox.Show("Ядро программы было удалено, запуск невозможен", "Ошибка запуска (Error 03)", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly); Environment.Exit(0); return false; }
        if (Core.IntegrityCheck.GetSignature() != CoreSignature) { MessageBox.Show("Ядро программы было модифицировано, запуск невозможен", "Ошибка запуска (Error 01)", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly); Environment.Exit(0); return false; }
        // The file's Authenticode signature must hold for its current bytes before its embedded
        // signer certificate is trusted.
        if (!IsSignatureValid(corePath)) return false;
        // Reads the signer certificate embedded in the file; an unsigned file, for which this
        // throws, has already returned false above.
        using (X509Certificate2 certificate = new X509Certificate2(corePath))
        {
            // Thumbprint is uppercase hex, which matches the constant under this case-sensitive
            // comparison.
            return certificate.Thumbprint == CertificateThumbprint;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct WintrustFileInfo { public uint cbStruct; public string pcwszFilePath; public IntPtr hFile; public IntPtr pgKnownSubject; }

    [StructLayout(LayoutKind.Sequential)]
    private struct WintrustData { public uint cbStruct; public IntPtr pPolicyCallbackData, pSIPClientData; public uint dwUIChoice, fdwRevocationChecks, dwUnionChoice; public IntPtr pFile; public uint dwStateAction; public IntPtr hWVTStateData, pwszURLReference; public uint dwProvFlags, dwUIContext; public IntPtr pSignatureSettings; }

    [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
    private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WintrustData pWVTData);

    /// <summary>
    /// WinVerifyTrust with the generic Authenticode policy (WINTRUST_ACTION_GENERIC_VERIFY_V2), no UI
    /// and no revocation check: true only when the file is signed and unchanged since signing.
    /// </summary>
    private static bool IsSignatureValid(string path)
    {
        WintrustFileInfo fileInfo = new WintrustFileInfo { cbStruct = (uint)Marshal.SizeOf<WintrustFileInfo>(), pcwszFilePath = path };
        IntPtr pFile = Marshal.AllocHGlobal(Marshal.SizeOf<WintrustFileInfo>());
        try
        {
            Marshal.StructureToPtr(fileInfo, pFile, false);
            WintrustData data = new WintrustData { cbStruct = (uint)Marshal.SizeOf<WintrustData>(), dwUIChoice = 2, dwUnionChoice = 1, pFile = pFile };
            return WinVerifyTrust(IntPtr.Zero, new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE"), ref data) == 0;
        }
        finally { Marshal.DestroyStructure<WintrustFileInfo>(pFile); Marshal.FreeHGlobal(pFile); }
    }
}
