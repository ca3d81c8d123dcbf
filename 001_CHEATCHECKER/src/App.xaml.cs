using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Threading;
using System.Reflection;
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
        // Verb is only honoured through the shell, and a declined elevation prompt makes
        // Process.Start throw.
        startInfo.Verb = "runas"; startInfo.UseShellExecute = true;
        Process.Start(startInfo);
        Environment.Exit(0);
    }

    /// <summary>
    /// Every failure path except the thumbprint check shows its own error and exits, so a false
    /// return here only means the certificate thumbprint did not match.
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
        // Reads the signer certificate embedded in the file, and throws for an unsigned file.
        using (X509Certificate2 certificate = new X509Certificate2(corePath))
        {
            // Thumbprint is uppercase hex, which matches the constant under this case-sensitive
            // comparison.
            return certificate.Thumbprint == CertificateThumbprint;
        }
    }
}
