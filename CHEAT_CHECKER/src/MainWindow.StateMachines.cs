/*
 * Runs the main window's background startup jobs as async state machines. Each MoveNext starts a
 * job, either through Task.Run or an HTTP download. If the task is not finished, it stores the
 * awaiter in a field and calls AwaitUnsafeOnCompleted. On re-entry it takes the awaiter back out,
 * so one method body serves both the first call and every resumption. State records the resume
 * point (0, or 1 and 2 in the banner machine). It is set to -1 after resuming and to -2 once the
 * builder has been given a result or exception. Results reach the UI through the Owner window, or
 * through a shared context object in the auto-detect machine.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Media;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;
using Core;
using Core.Classes;
using Microsoft.Win32;

public partial class MainWindow : Window
{
    private partial struct AutoDetectStateMachine : IAsyncStateMachine
    {
        /// <summary>
        /// Detects cheats on a pool thread, stores the list in AutoDetectContext, then has the UI
        /// thread refresh the list. AutoDetectContext is released on both the success and the
        /// failure path.
        /// </summary>
        void IAsyncStateMachine.MoveNext()
        {
            // A State of 0 means this call is a resumption after the detection task finished; any
            // other value means a fresh start.
            int num = State;
            try
            {
                List<AutoDetectCheat> result;
                TaskAwaiter<List<AutoDetectCheat>> awaiter;
                // Only a fresh start creates the context and launches detection; a resumption
                // jumps straight to reading the stored awaiter.
                if (num != 0)
                {
                    // A new context per run, pointed at the owning window, so that
                    // UpdateAutoDetectList can reach it later.
                    AutoDetectContext = new AutoDetectContext();
                    AutoDetectContext.ParentWindow = Owner;
                    // The delegate is built on first use and cached in DelegateCache, so later
                    // runs reuse the same Func instead of allocating a new one.
                    awaiter = Task.Run<List<AutoDetectCheat>>(DelegateCache.cleaningCheatsFactory ?? (DelegateCache.cleaningCheatsFactory = new Func<List<AutoDetectCheat>>(DelegateCache.Instance.DetectCleaningCheats))).GetAwaiter();
                    // If detection already finished, execution falls through to GetResult with no
                    // suspension and no change to State.
                    if (!awaiter.IsCompleted)
                    {
                        // Records the resume point before handing this struct to the builder,
                        // which calls MoveNext again when the task completes.
                        num = (State = 0);
                        Awaiter = awaiter;
                        // Passing this struct by reference lets the builder box it and keep its
                        // fields, including Awaiter and AutoDetectContext, for the resumption.
                        Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                        return;
                    }
                }
                else
                {
                    // Clears the field after copying so the completed task is no longer referenced
                    // from the boxed state machine.
                    awaiter = Awaiter;
                    Awaiter = default(TaskAwaiter<List<AutoDetectCheat>>);
                    num = (State = -1);
                }
                // Rethrows any exception from DetectCleaningCheats, which the outer catch hands to
                // the builder as the task's fault.
                result = awaiter.GetResult();
                AutoDetectContext.DetectedCheats = result;
                // Invoke blocks until the dispatcher has run the update. The list refresh
                // therefore happens on the UI thread even though this code may be on a pool
                // thread.
                Application.Current.Dispatcher.Invoke(AutoDetectContext.UpdateAutoDetectList);
            }
            catch (Exception exception)
            {
                // Marks the machine finished and drops the context before faulting the task,
                // mirroring the success path below.
                State = -2;
                AutoDetectContext = null;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            AutoDetectContext = null;
            Builder.SetResult();
        }

        /// <summary>
        /// Forwards the boxed copy to the builder, which needs it for its own bookkeeping.
        /// </summary>
        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Runs a certificate search on a pool thread and shows a dialog only when the search returns
    /// true.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct CertifiedProcessStateMachine : IAsyncStateMachine
    {
        /// <summary>
        /// Resume point: 0 while waiting on the search task, -1 after resuming, -2 when done.
        /// </summary>
        public int State;

        /// <summary>
        /// Produces the Task that callers await; it completes when SetResult or SetException runs
        /// below.
        /// </summary>
        public AsyncTaskMethodBuilder Builder;

        /// <summary>
        /// Holds the pending awaiter across the suspension; the local of the same name shadows it
        /// inside MoveNext, hence the explicit this.
        /// </summary>
        private TaskAwaiter<bool> awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int num = State;
            try
            {
                TaskAwaiter<bool> awaiter;
                if (num != 0)
                {
                    // Caches the FindCertifiedProcess delegate in DelegateCache on first use and
                    // reuses it afterwards.
                    awaiter = Task.Run<bool>(DelegateCache.certificateCheck ?? (DelegateCache.certificateCheck = new Func<bool>(DelegateCache.Instance.FindCertifiedProcess))).GetAwaiter();
                    if (!awaiter.IsCompleted)
                    {
                        num = (State = 0);
                        this.awaiter = awaiter;
                        Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                        return;
                    }
                }
                else
                {
                    awaiter = this.awaiter;
                    // Resets the stored awaiter once it has been copied to the local, so the boxed
                    // struct keeps no task alive.
                    this.awaiter = default(TaskAwaiter<bool>);
                    num = (State = -1);
                }
                // A false result, or an exception that GetResult rethrows, skips the dialog. The
                // exception goes to the builder instead.
                if (awaiter.GetResult())
                {
                    // The dialog is raised from wherever the continuation resumes. When started on
                    // the UI thread, that is the captured synchronization context.
                    DialogService.ShowMessage("", 2);
                }
            }
            catch (Exception exception)
            {
                State = -2;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Builder.SetResult();
        }

        /// <summary>
        /// Lets the builder record the boxed state machine it will resume.
        /// </summary>
        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Looks up the NVIDIA driver path on a pool thread and greys out the NVIDIA button when no
    /// usable path comes back.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct NvidiaButtonStateMachine : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder Builder;

        /// <summary>
        /// Window whose button is changed once the path is known.
        /// </summary>
        public MainWindow Owner;

        /// <summary>
        /// Awaiter saved across the suspension while the path lookup runs.
        /// </summary>
        private TaskAwaiter<string> awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int num = State;
            // Copied to a local so each resumption reads the same window reference.
            MainWindow owner = Owner;
            try
            {
                string result;
                TaskAwaiter<string> awaiter;
                if (num != 0)
                {
                    // The path delegate is created once and kept in
                    // DelegateCache.nvidiaPathFactory.
                    awaiter = Task.Run<string>(DelegateCache.nvidiaPathFactory ?? (DelegateCache.nvidiaPathFactory = new Func<string>(DelegateCache.Instance.GetNvidiaDriverPath))).GetAwaiter();
                    if (!awaiter.IsCompleted)
                    {
                        num = (State = 0);
                        this.awaiter = awaiter;
                        Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                        return;
                    }
                }
                else
                {
                    awaiter = this.awaiter;
                    this.awaiter = default(TaskAwaiter<string>);
                    num = (State = -1);
                }
                result = awaiter.GetResult();
                // A null, empty or whitespace-only path, for example "   ", all lead to the
                // disabled state; any other text leaves the button untouched.
                if (string.IsNullOrEmpty(result) || string.IsNullOrWhiteSpace(result))
                {
                    // Both the enabled flag and the opacity of 0.3 are set, so the button is
                    // unclickable and visibly dimmed.
                    owner.nvidiaButton.IsEnabled = false;
                    owner.nvidiaButton.Opacity = 0.3;
                }
            }
            catch (Exception exception)
            {
                State = -2;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Builder.SetResult();
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Shows the current Steam account by running StartShowCurrentSteamAccount on a pool thread. It
    /// logs any failure instead of faulting the returned task.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct CurrentSteamAccountStateMachine : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder Builder;

        public MainWindow Owner;

        private TaskAwaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int num = State;
            MainWindow owner = Owner;
            try
            {
                // This inner try catches failures from the background work so they are logged and
                // the task still completes successfully. The outer catch only sees errors thrown
                // by the logging itself.
                try
                {
                    TaskAwaiter awaiter;
                    if (num != 0)
                    {
                        // Task.Run takes the window's method group directly, so the work runs
                        // against Owner on a pool thread.
                        awaiter = Task.Run(owner.StartShowCurrentSteamAccount).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            num = (State = 0);
                            this.awaiter = awaiter;
                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        awaiter = this.awaiter;
                        this.awaiter = default(TaskAwaiter);
                        num = (State = -1);
                    }
                    // Surfaces any exception from StartShowCurrentSteamAccount into the inner
                    // catch.
                    awaiter.GetResult();
                }
                catch (Exception ex)
                {
                    // The logged name is that of this MoveNext method, not of
                    // StartShowCurrentSteamAccount.
                    Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                }
            }
            catch (Exception exception)
            {
                // Reached only if SaveLog or code outside the inner try throws.
                State = -2;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Builder.SetResult();
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Resets the main window to its start screen, then downloads the logo and up to two banner
    /// images one after another. Each image gets its own HttpClient.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct LoadBannersStateMachine : IAsyncStateMachine
    {
        public int State;

        /// <summary>
        /// AsyncVoidMethodBuilder means there is no task for callers to await. Completion is
        /// reported to the builder, and SetException lets the builder raise the error through the
        /// synchronization context.
        /// </summary>
        public AsyncVoidMethodBuilder Builder;

        public MainWindow Owner;

        /// <summary>
        /// One client per image download; it is created just before a request and disposed and
        /// cleared after it.
        /// </summary>
        private HttpClient httpClient;

        /// <summary>
        /// Shared by all three downloads, since only one is pending at a time; State tells which
        /// download it belongs to.
        /// </summary>
        private TaskAwaiter<byte[]> imageAwaiter;

        /// <summary>
        /// Three resume points share this body: 0 for the logo, 1 for banner 1 and 2 for banner 2.
        /// The flags below steer a resumption past all earlier steps.
        /// </summary>
        void IAsyncStateMachine.MoveNext()
        {
            int num = State;
            MainWindow owner = Owner;
            try
            {
                // On resuming at 1, loadBanner1 is true. The whole setup-and-logo block is skipped
                // and control enters the banner 1 download, taking the stored awaiter.
                bool loadBanner1 = num == 1;
                bool loadBanner2 = num == 2;
                // True for a fresh start and for resuming at 0. The logo step and the banner 1
                // decision only run here.
                if (!loadBanner1 && !loadBanner2)
                {
                    // The UI reset runs once, on a fresh start; resuming after the logo download
                    // (State 0) must not redo it.
                    if (num != 0)
                    {
                        // Builds the header text from the checker name and the window's version,
                        // and the check label from AppForStrings.GetCheckID().
                        owner.menuLabel.Content = ProjectInfo.CheckerName + " v." + owner.appVersion + " | Developer - It's QualeNia ( contact.qualenia.example )";
                        owner.checkIdLabel.Content = "CID: " + AppForStrings.GetCheckID();
                        // Puts the window in its initial state: the start buttons and check image
                        // are shown, and every results grid, progress panel and tab highlight is
                        // hidden.
                        owner.startLastActivityButton.Visibility = Visibility.Visible;
                        owner.usbPanel.Visibility = Visibility.Hidden;
                        owner.filesGrid.Visibility = Visibility.Hidden;
                        owner.softGrid.Visibility = Visibility.Hidden;
                        owner.registryPanel.Visibility = Visibility.Hidden;
                        owner.filesProgressGrid.Visibility = Visibility.Hidden;
                        owner.otherGrid.Visibility = Visibility.Hidden;
                        owner.busyIndicator.Visibility = Visibility.Hidden;
                        owner.searchProgressPanel.Visibility = Visibility.Hidden;
                        owner.exportingLabel.Visibility = Visibility.Hidden;
                        owner.checkImage.Visibility = Visibility.Visible;
                        owner.startSearchButton.Visibility = Visibility.Visible;
                        owner.startSearchLabel.Visibility = Visibility.Visible;
                        owner.filterGrid.Visibility = Visibility.Hidden;
                        owner.filesDataGrid.Visibility = Visibility.Hidden;
                        owner.resultsGrid.Visibility = Visibility.Hidden;
                        owner.registryGrid.Visibility = Visibility.Hidden;
                        owner.loadingIcon.Visibility = Visibility.Hidden;
                        owner.dropdownPanel.Visibility = Visibility.Hidden;
                        owner.steamGrid.Visibility = Visibility.Hidden;
                        owner.menuSeparator2.Visibility = Visibility.Visible;
                        owner.registryProgressGrid.Visibility = Visibility.Hidden;
                        owner.usbTabBorder.Visibility = Visibility.Hidden;
                        owner.lastActivityTabBorder.Visibility = Visibility.Hidden;
                        owner.softTabBorder.Visibility = Visibility.Hidden;
                        owner.registryTabBorder.Visibility = Visibility.Hidden;
                        owner.steamTabBorder.Visibility = Visibility.Hidden;
                        owner.otherTabBorder.Visibility = Visibility.Hidden;
                        owner.filesSeparator.Visibility = Visibility.Hidden;
                        owner.findTabRectangle.Visibility = Visibility.Hidden;
                        // Mouse detection is optional; any failure leaves mouseLabel unchanged and
                        // the startup continues.
                        try
                        {
                            owner.mouseSoftware = AppForStrings.GetMouseInfo();
                            owner.mouseLabel.Content = Translations.GetTranslationString("AutoDetectMouse") + ": " + owner.mouseSoftware.Name;
                        }
                        catch
                        {
                        }
                        // Created only on a fresh start, because resuming at 0 reuses the client
                        // whose request is still pending.
                        httpClient = new HttpClient();
                    }
                    // Failures in the logo download or image decoding are logged and skipped, so
                    // the banners are still processed.
                    try
                    {
                        TaskAwaiter<byte[]> awaiter;
                        if (num != 0)
                        {
                            // Downloads the logo bytes from the URL in ProjectInfo.main_logourl.
                            awaiter = httpClient.GetByteArrayAsync(ProjectInfo.main_logourl).GetAwaiter();
                            if (!awaiter.IsCompleted)
                            {
                                num = (State = 0);
                                // Parks the awaiter and returns with State 0. The finally below
                                // sees num as 0 and leaves the client open for the pending
                                // request.
                                imageAwaiter = awaiter;
                                Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            // Resumption at 0 takes the finished download back and sets State to
                            // -1, so the finally disposes the client.
                            awaiter = imageAwaiter;
                            imageAwaiter = default(TaskAwaiter<byte[]>);
                            num = (State = -1);
                        }
                        // GetResult rethrows an HTTP or network error, which lands in the catch
                        // below and leaves the logo rectangle unfilled.
                        byte[] result = awaiter.GetResult();
                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        // BitmapImage decodes from the stream given between BeginInit and EndInit;
                        // the bytes come entirely from the download.
                        bitmapImage.StreamSource = new MemoryStream(result);
                        bitmapImage.EndInit();
                        // Uniform stretch keeps the logo's aspect ratio inside the rectangle.
                        owner.logoRectangle.Fill = new ImageBrush
                        {
                            ImageSource = bitmapImage,
                            Stretch = Stretch.Uniform
                        };
                    }
                    catch (Exception ex)
                    {
                        // Logs under this MoveNext method's name and carries on with the rest of
                        // the setup.
                        Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    }
                    finally
                    {
                        // Disposing only when num is negative keeps the client alive across a
                        // suspension. Suspending sets num to 0, 1 or 2; resuming sets it to -1.
                        if (num < 0 && httpClient != null)
                        {
                            httpClient.Dispose();
                        }
                    }
                    // Cleared so the banner steps start without a stale, already disposed client.
                    httpClient = null;
                    // The margin string must split into exactly four numbers in left, top, right,
                    // bottom order.
                    string[] array = ProjectInfo.logoMargin.Split(',');
                    // Example: "10,5,0,0" gives Thickness(10, 5, 0, 0). "10,5" or "10,x,0,0" fails
                    // the check. TryParse uses the current culture's number format.
                    if (array.Length == 4 && double.TryParse(array[0], out var result2) && double.TryParse(array[1], out var result3) && double.TryParse(array[2], out var result4) && double.TryParse(array[3], out var result5))
                    {
                        owner.logoRectangle.Margin = new Thickness(result2, result3, result4, result5);
                    }
                    else
                    {
                        // Any malformed margin string falls back to no margin at all.
                        owner.logoRectangle.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                    }
                    // Size comes straight from ProjectInfo, applied whether or not the logo
                    // download succeeded.
                    owner.logoRectangle.Height = ProjectInfo.logoheight;
                    owner.logoRectangle.Width = ProjectInfo.logowidth;
                    // A disabled banner 1 hides its rectangle, text and link. loadBanner1 stays
                    // false, so no request is made.
                    if (!ProjectInfo.is_show_banner1)
                    {
                        owner.banner1Rectangle.Visibility = Visibility.Hidden;
                        owner.banner1TopText.Visibility = Visibility.Hidden;
                        owner.banner1LinkLabel.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        owner.banner1TopText.Text = ProjectInfo.banner1_texttop;
                        owner.banner1LinkLabel.Content = ProjectInfo.banner1_textlink;
                        // Fresh client for the banner 1 request, disposed in the finally of the
                        // block below.
                        httpClient = new HttpClient();
                        // Sends control into the banner 1 download block just below, the same
                        // block a resumption at 1 enters.
                        loadBanner1 = true;
                    }
                }
                // Entered either right after the banner 1 text is set up, or directly on
                // resumption at 1.
                if (loadBanner1)
                {
                    try
                    {
                        TaskAwaiter<byte[]> awaiter;
                        // A fresh entry starts the download; resumption at 1 instead collects the
                        // finished awaiter.
                        if (num != 1)
                        {
                            awaiter = httpClient.GetByteArrayAsync(ProjectInfo.banner1_url).GetAwaiter();
                            if (!awaiter.IsCompleted)
                            {
                                // Records resume point 1, so the next MoveNext skips the logo step
                                // and comes back here.
                                num = (State = 1);
                                imageAwaiter = awaiter;
                                Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            awaiter = imageAwaiter;
                            imageAwaiter = default(TaskAwaiter<byte[]>);
                            num = (State = -1);
                        }
                        // A failed download throws here and is logged below; the banner text stays
                        // visible with an empty rectangle.
                        byte[] result6 = awaiter.GetResult();
                        BitmapImage bitmapImage2 = new BitmapImage();
                        bitmapImage2.BeginInit();
                        bitmapImage2.StreamSource = new MemoryStream(result6);
                        bitmapImage2.EndInit();
                        // UniformToFill covers the whole rectangle, cropping the image if needed,
                        // and the brush opacity comes from ProjectInfo.
                        ImageBrush imageBrush = new ImageBrush
                        {
                            ImageSource = bitmapImage2,
                            Stretch = Stretch.UniformToFill,
                            Opacity = ProjectInfo.banner1_opacity
                        };
                        owner.banner1Rectangle.Fill = imageBrush;
                    }
                    catch (Exception ex)
                    {
                        Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    }
                    finally
                    {
                        if (num < 0 && httpClient != null)
                        {
                            httpClient.Dispose();
                        }
                    }
                    // Cleared so the banner 2 step never sees banner 1's disposed client.
                    httpClient = null;
                }
                // Runs on a fresh start, after resumption at 0 or 1, and after banner 1; it is
                // skipped only when resuming at 2.
                if (!loadBanner2)
                {
                    if (!ProjectInfo.is_show_banner2)
                    {
                        owner.banner2Rectangle.Visibility = Visibility.Hidden;
                        owner.banner2TopText.Visibility = Visibility.Hidden;
                        owner.banner2BottomText.Visibility = Visibility.Hidden;
                        owner.banner2LinkLabel.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        owner.banner2TopText.Text = ProjectInfo.banner2_texttop;
                        owner.banner2BottomText.Text = ProjectInfo.banner2_textdown;
                        owner.banner2LinkLabel.Content = ProjectInfo.banner2_textlink;
                        httpClient = new HttpClient();
                        // Causes the download block below to run for banner 2.
                        loadBanner2 = true;
                    }
                }
                // Entered after enabling banner 2, or directly on resumption at 2.
                if (loadBanner2)
                {
                    try
                    {
                        TaskAwaiter<byte[]> awaiter;
                        if (num != 2)
                        {
                            awaiter = httpClient.GetByteArrayAsync(ProjectInfo.banner2_url).GetAwaiter();
                            if (!awaiter.IsCompleted)
                            {
                                // Resume point 2 skips both the logo and banner 1 steps on the
                                // next MoveNext.
                                num = (State = 2);
                                imageAwaiter = awaiter;
                                Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            awaiter = imageAwaiter;
                            imageAwaiter = default(TaskAwaiter<byte[]>);
                            num = (State = -1);
                        }
                        byte[] result7 = awaiter.GetResult();
                        BitmapImage bitmapImage3 = new BitmapImage();
                        bitmapImage3.BeginInit();
                        bitmapImage3.StreamSource = new MemoryStream(result7);
                        bitmapImage3.EndInit();
                        ImageBrush imageBrush2 = new ImageBrush
                        {
                            ImageSource = bitmapImage3,
                            Stretch = Stretch.UniformToFill,
                            Opacity = ProjectInfo.banner2_opacity
                        };
                        owner.banner2Rectangle.Fill = imageBrush2;
                    }
                    catch (Exception ex)
                    {
                        Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                    }
                    finally
                    {
                        // As with the other images, the client is disposed only once this download
                        // is no longer pending.
                        if (num < 0 && httpClient != null)
                        {
                            httpClient.Dispose();
                        }
                    }
                    // Leaves no client behind once all image work is done.
                    httpClient = null;
                }
            }
            catch (Exception exception)
            {
                // Image failures are logged above. This path only sees errors from other steps,
                // such as setting up the window, parsing the margin or applying the banner text.
                State = -2;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Builder.SetResult();
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Collects Windows and hardware details on a pool thread, writes them into the system info
    /// labels, and warns when a virtual machine is detected.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct LoadSystemInfoStateMachine : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder Builder;

        public MainWindow Owner;

        /// <summary>
        /// Holds the pending system info task across the suspension.
        /// </summary>
        private TaskAwaiter<WindowsInfoForUI> systemInfoAwaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int num = State;
            MainWindow owner = Owner;
            try
            {
                // Any failure in collecting or displaying the details is logged, and the returned
                // task still completes normally.
                try
                {
                    WindowsInfoForUI result;
                    TaskAwaiter<WindowsInfoForUI> awaiter;
                    if (num != 0)
                    {
                        // The GetWindowsInfo delegate is created once and reused through
                        // DelegateCache.windowsInfoFactory.
                        awaiter = Task.Run<WindowsInfoForUI>(DelegateCache.windowsInfoFactory ?? (DelegateCache.windowsInfoFactory = new Func<WindowsInfoForUI>(DelegateCache.Instance.GetWindowsInfo))).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            num = (State = 0);
                            systemInfoAwaiter = awaiter;
                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        awaiter = systemInfoAwaiter;
                        systemInfoAwaiter = default(TaskAwaiter<WindowsInfoForUI>);
                        num = (State = -1);
                    }
                    // Once resumed, the continuation runs on the captured synchronization context.
                    // When started on the UI thread, the label writes below happen there.
                    result = awaiter.GetResult();
                    owner.osVersionLabel.Content = Translations.GetTranslationString("OSVersion") + ": " + result.WindowsVersion;
                    owner.osInstallDateLabel.Content = Translations.GetTranslationString("OsInstallDate") + ": " + result.WindowsInstallDate;
                    // RAM is shown with a trailing GB unit, for example 16 becomes "...: 16 GB.".
                    owner.memoryLabel.Content = Translations.GetTranslationString("MemoryObjem") + ": " + result.PcRAM + " GB.";
                    owner.processorLabel.Content = Translations.GetTranslationString("Processor") + ": " + result.Processor;
                    owner.gpuLabel.Content = Translations.GetTranslationString("VideoKarta") + ": " + result.GPU;
                    owner.startupTimeLabel.Content = Translations.GetTranslationString("SystemStartTime") + ": " + result.WindowsStartupTime;
                    owner.motherboardLabel.Content = Translations.GetTranslationString("MatPlata") + ": " + result.Motherboard;
                    // Interpolation formats ScreensCount with its default string form after the
                    // translated caption.
                    owner.screenCountLabel.Content = $"{Translations.GetTranslationString("ScreenCount")}: {result.ScreensCount}";
                    // The yes or no text is translated as well, so the line reads in the current
                    // UI language.
                    owner.virtualMachineLabel.Content = Translations.GetTranslationString("SystemAtVM") + ": " + (result.DetectVM ? Translations.GetTranslationString("Yes") : Translations.GetTranslationString("No"));
                    // Only a detected virtual machine reveals the name label and warning image;
                    // otherwise both are hidden explicitly.
                    if (result.DetectVM)
                    {
                        owner.vmNameLabel.Content = Translations.GetTranslationString("SystemAtVM") + ": " + result.VMName;
                        owner.vmNameLabel.Visibility = Visibility.Visible;
                        owner.vmWarningImage.Visibility = Visibility.Visible;
                        // Besides the labels, a dialog names the detected machine and points the
                        // user to the other tab.
                        DialogService.ShowMessage("Внимание!!! \nСистема работает в виртуальной машине (" + result.VMName + ")\n\nБольше информации во вкладке [Другое]", 2);
                    }
                    else
                    {
                        // Hiding explicitly clears anything a previous run may have shown.
                        owner.vmNameLabel.Visibility = Visibility.Hidden;
                        owner.vmWarningImage.Visibility = Visibility.Hidden;
                    }
                }
                catch (Exception ex)
                {
                    // Logged under this MoveNext method's name; the labels keep whatever they were
                    // set to before the failure.
                    Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                }
            }
            catch (Exception exception)
            {
                State = -2;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Builder.SetResult();
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Runs Parse_JumpListsView on a pool thread and logs any failure instead of faulting the
    /// returned task.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct LoadJumpListsStateMachine : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder Builder;

        public MainWindow Owner;

        private TaskAwaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int num = State;
            MainWindow owner = Owner;
            try
            {
                try
                {
                    TaskAwaiter awaiter;
                    if (num != 0)
                    {
                        // The window's parse method runs on a pool thread via Task.Run.
                        awaiter = Task.Run(owner.Parse_JumpListsView).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            num = (State = 0);
                            this.awaiter = awaiter;
                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        awaiter = this.awaiter;
                        this.awaiter = default(TaskAwaiter);
                        num = (State = -1);
                    }
                    // Rethrows any parse error into the catch below.
                    awaiter.GetResult();
                }
                catch (Exception ex)
                {
                    // Swallowing here means callers awaiting this task cannot tell whether the
                    // parse succeeded.
                    Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                }
            }
            catch (Exception exception)
            {
                State = -2;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Builder.SetResult();
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Runs Parse_LastActivityView on a pool thread and logs any failure instead of faulting the
    /// returned task.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct LoadLastActivityStateMachine : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder Builder;

        public MainWindow Owner;

        private TaskAwaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int num = State;
            MainWindow owner = Owner;
            try
            {
                try
                {
                    TaskAwaiter awaiter;
                    if (num != 0)
                    {
                        // Task.Run starts the window's last activity parser on a pool thread.
                        awaiter = Task.Run(owner.Parse_LastActivityView).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            num = (State = 0);
                            this.awaiter = awaiter;
                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        awaiter = this.awaiter;
                        this.awaiter = default(TaskAwaiter);
                        num = (State = -1);
                    }
                    awaiter.GetResult();
                }
                catch (Exception ex)
                {
                    // Parse errors end up only in the log; the task still completes successfully.
                    Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                }
            }
            catch (Exception exception)
            {
                State = -2;
                Builder.SetException(exception);
                return;
            }
            // Reached both after a successful parse and after a logged failure.
            State = -2;
            Builder.SetResult();
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }
}
