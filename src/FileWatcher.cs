/*
 * Watches a single file name or pattern in one directory for last-write changes and re-raises each
 * change as the parameterless NotifyFileChanged event. The constructor only configures the
 * watcher, so no events arrive until EnableEvents(true) is called.
 */
using System.IO;

public class FileWatcher : ILoggable
{
    private FileSystemWatcher _fileSystemWatcher;
    private FileSystemEventHandler _fileChangedHandler;
	public event System.Action NotifyFileChanged;
    
    public FileWatcher(string path, string file)
    {
        _fileSystemWatcher = new FileSystemWatcher();
        _fileSystemWatcher.Path = path;
        _fileSystemWatcher.NotifyFilter = ( NotifyFilters.LastWrite );
        _fileSystemWatcher.Filter = file;

        _fileChangedHandler = new FileSystemEventHandler(OnFileChanged);
        _fileSystemWatcher.Changed += _fileChangedHandler;
    }

    private void OnFileChanged(object source, FileSystemEventArgs e)
    {
		// FileSystemWatcher raises this on a thread-pool thread, so subscribers run off the
		// caller's thread.
		NotifyFileChanged?.Invoke();
    }

    public void EnableEvents(bool enable)
    {
        _fileSystemWatcher.EnableRaisingEvents = enable;
    }
}
