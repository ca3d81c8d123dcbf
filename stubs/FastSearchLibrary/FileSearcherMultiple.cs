// STAND-IN for the FastSearchLibrary package, which is not served: the members that CHEAT_CHECKER
// calls, doing the real search. Every folder and its subfolders are searched on worker threads,
// folders that can't be read are skipped, each folder's matching files are reported through
// FilesFound as that folder is done (or stopped in), and SearchCompleted is raised once, also
// after StopSearch or a cancellation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FastSearchLibrary
{
    public class FileEventArgs : EventArgs
    {
        public FileEventArgs(List<FileInfo> files)
        {
            Files = files;
        }

        public List<FileInfo> Files { get; }
    }

    public class SearchCompletedEventArgs : EventArgs
    {
        public SearchCompletedEventArgs(bool isCanceled)
        {
            IsCanceled = isCanceled;
        }

        public bool IsCanceled { get; }
    }

    public class FileSearcherMultiple
    {
        private readonly List<string> folders;
        private readonly Func<FileInfo, bool> isValid;
        private readonly CancellationTokenSource source;
        private int completed;

        public event EventHandler<FileEventArgs> FilesFound;

        public event EventHandler<SearchCompletedEventArgs> SearchCompleted;

        public FileSearcherMultiple(List<string> folders, Func<FileInfo, bool> isValid, CancellationTokenSource source)
        {
            this.folders = folders;
            this.isValid = isValid;
            this.source = source;
        }

        public async Task StartSearchAsync()
        {
            CancellationToken token = source.Token;
            try
            {
                await Task.WhenAll(folders.Select(folder => Task.Run(() => SearchFolder(new DirectoryInfo(folder), token), token)));
            }
            catch (OperationCanceledException)
            {
            }
            Complete();
        }

        public void StopSearch()
        {
            source.Cancel();
            Complete();
        }

        private void Complete()
        {
            // Once only, whether the search ended by itself or was stopped.
            if (Interlocked.Exchange(ref completed, 1) == 0)
                SearchCompleted?.Invoke(this, new SearchCompletedEventArgs(source.IsCancellationRequested));
        }

        private void SearchFolder(DirectoryInfo root, CancellationToken token)
        {
            var pending = new Stack<DirectoryInfo>();
            pending.Push(root);
            while (pending.Count > 0 && !token.IsCancellationRequested)
            {
                DirectoryInfo folder = pending.Pop();
                FileInfo[] files;
                try
                {
                    files = folder.GetFiles();
                    foreach (DirectoryInfo child in folder.GetDirectories())
                    {
                        // Links and junctions are not followed, so no folder is searched twice.
                        if ((child.Attributes & FileAttributes.ReparsePoint) == 0)
                            pending.Push(child);
                    }
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException || ex is System.Security.SecurityException)
                {
                    continue;
                }
                var found = new List<FileInfo>();
                foreach (FileInfo file in files)
                {
                    if (token.IsCancellationRequested)
                        break;
                    if (isValid(file))
                        found.Add(file);
                }
                // Handed on also when the search stopped in this folder, so no match is dropped.
                if (found.Count > 0)
                    FilesFound?.Invoke(this, new FileEventArgs(found));
            }
        }
    }
}
