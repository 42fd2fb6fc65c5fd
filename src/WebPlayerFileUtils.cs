/*
 * Provides the game's IFileUtils API over an in-memory tree of Directory and File nodes kept in
 * one static root, with WebPlayerFilesystem as the backing store. Each constructor asks
 * WebPlayerFilesystem for its file list and reads the files one after another, adding each to the
 * tree as its read callback runs. Paths are split on "/", so a leading slash gives an empty first
 * segment; the root holds its real top level under the empty key, with temp, data and
 * persistentData pre-created. Writable streams copy a node's bytes, and disposing one saves the
 * bytes back to the node and to WebPlayerFilesystem, while read-only streams wrap the node's
 * array. Most public methods log and catch exceptions, but Open, FileExists, DirectoryExists and
 * CreateDirectory let them through.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

public class WebPlayerFileUtils : IFileUtils, ILoggable
{
    //class for "filesystem" simulating
    class Directory
    {
        /// <summary>
        /// Subdirectories keyed by single path segment; the root's only entry is keyed by the empty
        /// string.
        /// </summary>
        private Dictionary<string, Directory> _childs = new Dictionary<string, Directory>();
        private Dictionary<string, File> _files = new Dictionary<string, File>();

        /// <summary>
        /// Only the root builds this fixed layout, and nested directories start empty. "/data"
        /// resolves from the root through the empty-key node to "data", matching the dataPath
        /// property.
        /// </summary>
        public Directory(bool isRoot)
        {
            if (isRoot)
            {
                Directory emptyRoot = new Directory(false);
                emptyRoot._childs.Add("temp", new Directory(false));
                emptyRoot._childs.Add("data", new Directory(false));
                emptyRoot._childs.Add("persistentData", new Directory(false));
                _childs.Add(string.Empty, emptyRoot);
            }
        }

        //Revert - /Directory/File -> {Directory, File}
        private string[] SeparatePath(string path)
        {
            // Example: "/data/save.bin" gives "", "data" and "save.bin"; a trailing slash would
            // leave an empty last segment.
            return path.Split(WebPlayerFileUtils.PATH_SEPARATOR[0]);
        }

        /// <summary>
        /// Walks every segment except the last and returns the directory meant to contain it, or
        /// null as soon as a segment is missing; for "/data/save.bin" it follows "" then "data".
        /// </summary>
        private Directory GetParentDirectoryByPath(string[] path)
        {
            Directory parrent = this;
            for (int i = 0; i < path.Length - 1; ++i)
            {
                if (!parrent._childs.TryGetValue(path[i], out parrent))
                {
                    return null;
                }
            }
            return parrent;
        }

        public bool FileExists(string fullPath)
        {
            bool result = false;
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            if (parrent != null)
            {
                // Only files count, so a directory with the same name gives false.
                result = parrent._files.ContainsKey(path[path.Length-1]);
            }
            return result;
        }

        public void CreateFileWithData(string fullPath, byte[] data)
        {
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            if (parrent == null)
            {
                // Builds the whole missing parent chain; for "/data/a/b.bin" this calls
                // CreateDirectory("/data/a") and then looks the parent up again.
                CreateDirectory(fullPath.Substring(0, fullPath.LastIndexOf(WebPlayerFileUtils.PATH_SEPARATOR[0])));
                parrent = GetParentDirectoryByPath(path);
            }
            // The node keeps the full path so that disposing a stream later writes back to the
            // same WebPlayerFilesystem entry.
            File newFile = new File(fullPath);
            newFile.Data = data;
            // Missing parent directories are created first. Throws if the name already exists,
            // because Dictionary.Add rejects duplicate keys. At startup the shared root is still
            // fresh, so each stored path is added once.
            parrent._files.Add(path[path.Length-1], newFile);
        }

        /// <summary>
        /// The parent must already exist, and an existing name makes Dictionary.Add throw; the
        /// public wrapper catches this and returns null.
        /// </summary>
        public Stream CreateFile(string fullPath)
        {
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            File newFile = new File(fullPath);
            parrent._files.Add(path[path.Length-1], newFile);
            return new MemoryFileStream(newFile);
        }

        /// <summary>
        /// A missing file or parent gives null, not an exception.
        /// </summary>
        public Stream OpenRead(string fullPath)
        {
            Stream result = null;
            File file = GetFile(fullPath);
            if (file != null)
            {
                result = new ReadonlyMemoryFileStream(file);
            }
            return result;
        }

        public Stream Open(string fullPath, FileUtils.FileMode mode)
        {
            MemoryFileStream result = null;
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            // A missing parent throws FileNotFoundException whatever the mode.
            if (parrent == null)
            {
                throw new FileNotFoundException(string.Format("File \"{0}\" not found", fullPath));
            }
            File file = null;
            switch (mode)
            {
                // Reuses or creates the node and places the position at its end, so writes extend
                // the existing bytes.
                case FileUtils.FileMode.Append:
                    if (!parrent._files.TryGetValue(path[path.Length-1], out file))
                    {
                        file = new File(fullPath);
                        parrent._files.Add(path[path.Length-1], file);
                    }
                    result = new MemoryFileStream(file);
                    result.Position = file.Data.Length;
                    break;
                case FileUtils.FileMode.Create:
                    // Any existing node is replaced by a new, empty one under the same name.
                    parrent._files.Remove(path[path.Length-1]);
                    file = new File(fullPath);
                    parrent._files.Add(path[path.Length-1], file);
                    result = new MemoryFileStream(file);
                    break;
                case FileUtils.FileMode.CreateNew:
                    // Fails with IOException if the name already exists.
                    if (parrent._files.ContainsKey(path[path.Length-1]))
                    {
                        throw new IOException(string.Format("File \"{0}\" already exist", fullPath));
                    }
                    file = new File(fullPath);
                    parrent._files.Add(path[path.Length-1], file);
                    result = new MemoryFileStream(file);
                    break;
                case FileUtils.FileMode.Open:
                    if (!parrent._files.TryGetValue(path[path.Length-1], out file))
                    {
                        throw new FileNotFoundException(string.Format("File \"{0}\" not found", fullPath));
                    }
                    result = new MemoryFileStream(file);
                    break;
                case FileUtils.FileMode.OpenOrCreate:
                    if (!parrent._files.TryGetValue(path[path.Length-1], out file))
                    {
                        file = new File(fullPath);
                        parrent._files.Add(path[path.Length-1], file);
                    }
                    result = new MemoryFileStream(file);
                    break;
                case FileUtils.FileMode.Truncate:
                    if (!parrent._files.TryGetValue(path[path.Length-1], out file))
                    {
                        throw new FileNotFoundException(string.Format("File \"{0}\" not found", fullPath));
                    }
                    // Empties the node at once, before any write or disposal of the stream.
                    file.Data = new byte[0];
                    result = new MemoryFileStream(file);
                    break;
            }

            // A mode outside the cases above leaves result null.
            return result;
        }

        public File GetFile(string fullPath)
        {
            File result = null;
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            if (parrent != null)
            {
                // TryGetValue leaves result null when the name is missing.
                parrent._files.TryGetValue(path[path.Length-1], out result);
            }
            return result;
        }

        public string[] GetFiles(string fullPath)
        {
            string[] result = new string[0];
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            // Here the last segment names the directory itself, so it is looked up among its
            // parent's children before its files are listed; GetFiles("/data") lists entries such
            // as "/data/save.bin".
            if ((parrent != null) && (parrent._childs.TryGetValue(path[path.Length-1], out parrent)))
            {
                result = new string[parrent._files.Count];
                string format = fullPath + WebPlayerFileUtils.PATH_SEPARATOR + "{0}";
                int i = 0;
                foreach (KeyValuePair<string, File> pair in parrent._files)
                {
                    result[i] = string.Format(format, pair.Key);
                    ++i;
                }
            }
            return result;
        }

        public void DeleteFile(string fullPath)
        {
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            // A missing name is removed silently; a missing parent leaves parrent null, and the
            // call throws, which the public wrapper logs.
            parrent._files.Remove(path[path.Length-1]);
        }

        public void DeletePath(string fullPath, bool recursive)
        {
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            // Drops the whole subtree from the in-memory tree without reading the recursive
            // argument.
            parrent._childs.Remove(path[path.Length-1]);
        }

        public string[] GetDirectories(string fullPath)
        {
            string[] result = new string[0];
            string[] path = SeparatePath(fullPath);
            Directory current = GetParentDirectoryByPath(path);
            if ((current != null) && (current._childs.TryGetValue(path[path.Length-1], out current)))
            {
                // Lists only immediate children, in the same full-path format as GetFiles.
                result = new string[current._childs.Count];
                string format = fullPath + WebPlayerFileUtils.PATH_SEPARATOR + "{0}";
                int i = 0;
                foreach (KeyValuePair<string, Directory> pair in current._childs)
                {
                    result[i] = string.Format(format, pair.Key);
                    ++i;
                }
            }
            return result;
        }

        public bool DirectoryExists(string fullPath)
        {
            bool result = false;
            string[] path = SeparatePath(fullPath);
            Directory parrent = GetParentDirectoryByPath(path);
            if (parrent != null)
            {
                // Checks children only, so a file with that name gives false.
                result = parrent._childs.ContainsKey(path[path.Length-1]);
            }
            return result;
        }

        /// <summary>
        /// Creates each missing segment in turn and leaves existing ones alone; the empty first
        /// segment of a leading slash maps to the root's empty-key node.
        /// </summary>
        public void CreateDirectory(string fullPath)
        {
            string[] path = SeparatePath(fullPath);
            Directory current = this;
            foreach (string p in path)
            {
                Directory child = null;
                if (!current._childs.TryGetValue(p, out child))
                {
                    child = new Directory(false);
                    current._childs.Add(p, child);
                }
                current = child;
            }
        }
    }

    //Memory stream which saves changed data to file when it closed
    class MemoryFileStream : MemoryStream
    {
        private File _file;

        /// <summary>
        /// Copies the node's bytes into the stream's own buffer and rewinds, so writes do not touch
        /// the node until disposal.
        /// </summary>
        public MemoryFileStream(File file)
        {
            _file = file;
            Write(_file.Data, 0, _file.Data.Length);
            Position = 0;
        }

        /// <summary>
        /// On dispose the whole buffer replaces the node's data and is passed to
        /// WebPlayerFilesystem.Write, even if nothing was written; clearing _file makes a second
        /// dispose skip the save.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_file != null)
                {
                    _file.Data = ToArray();
                    WebPlayerFilesystem.Write(_file.FullPath, _file.Data, null);
                    _file = null;
                }
            }
            base.Dispose(disposing);
        }
    }

    class ReadonlyMemoryFileStream : MemoryStream
    {
        /// <summary>
        /// Wraps the node's current array with writable set to false; assigning a new array to Data
        /// later does not change what an open reader sees.
        /// </summary>
        public ReadonlyMemoryFileStream(File file)
            : base(file.Data, false)
        {
        }
    }

    class File
    {
        public File(string fullPath)
        {
            // New nodes start empty and writable, stamped with the current UTC time; stream writes
            // leave LastWriteTime as it is, and only SetLastWriteTimeUtc changes it.
            Data = new byte[0];
            LastWriteTime = System.DateTime.UtcNow;
            IsReadOnly = false;
            FullPath = fullPath;
        }

        public System.DateTime LastWriteTime { get; set; }

        public byte[] Data { get; set; }

        public bool IsReadOnly { get; set; }

        public string FullPath { get; private set; }
    }

    private const string _projectRoot = "/";
    /// <summary>
    /// Static, so every WebPlayerFileUtils instance shares one tree, and each constructor reloads
    /// stored files into it.
    /// </summary>
    private static Directory _root = new Directory(true);

    private const string PATH_SEPARATOR = "/";

    public WebPlayerFileUtils()
    {
        WebPlayerFilesystem.GetFiles(delegate(IEnumerable<string> fileList)
            {
                IEnumerator<string> iter = fileList.GetEnumerator();
                ReadFileCycle(iter);
        });
    }

    void ReadFileCycle(IEnumerator<string> iter)
    {
        // Each read callback advances the same enumerator and calls this method again, so reads
        // run one after another until MoveNext returns false; a failed read is logged and skipped.
        if (iter.MoveNext())
        {
            WebPlayerFilesystem.Read(iter.Current, delegate(bool success, byte[] data, string error)
            {
                if (!success)
                {
                    this.LogError(error);
                }
                else
                {
                    // iter.Current is still the path that was read, because the enumerator moves
                    // on only in the next call.
                    _root.CreateFileWithData(iter.Current, data);
                }
                ReadFileCycle(iter);
                });
        }
    }

    #region IFileUtils members

    /// <summary>
    /// Clears only the in-memory flag; a missing file is ignored.
    /// </summary>
    public void RemoveReadOnly(string targetFile)
    {
        try
        {
            this.LogInfo(string.Format("RemoveReadOnly: {0}", targetFile));
            File file = _root.GetFile(targetFile);
            if (file != null)
            {
                file.IsReadOnly = false;
            }
        }
        catch (System.Exception e)
        {
            this.LogError("RemoveReadOnly exception: " + e);
        }
    }

    public Stream CreateFile(string targetFile)
    {
        Stream res = null;

        try
        {
            this.LogInfo(string.Format("CreateFile: {0}", targetFile));
            res = _root.CreateFile(targetFile);
        }
        catch (System.Exception e)
        {
            this.LogError("CreateFile exception: " + e);
        }

        return res;
    }

    public Stream OpenRead(string targetFile)
    {
        Stream res = null;

        try
        {
            this.LogInfo(string.Format("OpenRead: {0}", targetFile));
            res = _root.OpenRead(targetFile);
        }
        catch (System.Exception e)
        {
            this.LogError("OpenRead exception: " + e);
        }

        return res;
    }

    public Stream Open(string path, FileUtils.FileMode mode)
    {
        this.LogInfo(string.Format("FileUtils.Open: {0}", path));
        // Exceptions from Open reach the caller.
        return _root.Open(path, mode);
    }

    public void DeleteFile(string targetFile, bool force)
    {
        try
        {
            this.LogInfo(string.Format("DeleteFile: {0}", targetFile));
            _root.DeleteFile(targetFile);
        }
        catch (System.Exception e)
        {
            this.LogError("DeleteFile exception: " + e);
        }
    }

    public string[] GetFiles(string path)
    {
        this.LogInfo(string.Format("GetFiles: {0}", path));
        string[] result = new string[0];
        try
        {
            result = _root.GetFiles(path);
        }
        catch (System.Exception e)
        {
            this.LogError("GetFiles exception: " + e);
        }
        return result;
    }

    public bool FileExists(string path)
    {
        return _root.FileExists(path);
    }

    public string ReadFile(string targetFile)
    {
        string res = null;

        try
        {
            // A missing file makes the stream constructor fail on null; the catch logs a warning
            // and null is returned. Bytes are decoded as UTF-8.
            File file = _root.GetFile(targetFile);
            using (Stream stream = new ReadonlyMemoryFileStream(file))
            {
                using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                {
                    res = reader.ReadToEnd();
                }
            }
        }
        catch (System.Exception e)
        {
            this.LogWarning("Error reading file '" + targetFile + "': " + e);
        }

        return res;
    }


    public void SetLastWriteTimeUtc(string fullFilePath, System.DateTime dateTime)
    {
        try
        {
            // A missing file throws here and is only logged.
            _root.GetFile(fullFilePath).LastWriteTime = dateTime;
        }
        catch (System.Exception e)
        {
            this.LogError("SetLastWriteTimeUtc exception: " + e);
        }
    }

    /// <summary>
    /// Has no effect here.
    /// </summary>
    public void SetNoBackupFlag(string filePath)
    {
    }

    public void DeletePath(string targetPath, bool recursive)
    {
        try
        {
            this.LogInfo(string.Format("DeletePath: {0}", targetPath));
            _root.DeletePath(targetPath, recursive);
        }
        catch (System.Exception e)
        {
            this.LogError("DeletePath exception: " + e);
        }
    }

    public string[] GetDirectories(string path)
    {
        this.LogInfo(string.Format("GetDirectories: {0}", path));
        string[] result = new string[0];
        try
        {
            result = _root.GetDirectories(path);
        }
        catch (System.Exception e)
        {
            this.LogError("GetDirectories exception: " + e);
        }
        return result;
    }

    public bool DirectoryExists(string path)
    {
        this.LogInfo(string.Format("DirectoryExists: {0}", path));
        return _root.DirectoryExists(path);
    }

    public void CreateDirectory(string path)
    {
        this.LogInfo(string.Format("CreateDirectory: {0}", path));
        _root.CreateDirectory(path);
    }

    public string GetProjectRoot()
    {
        this.LogInfo("GetProjectRoot");
        // Matches _projectRoot and pathSeparator; these literals must agree with PATH_SEPARATOR
        // for Directory lookups to resolve.
        return "/";
    }

    /// <summary>
    /// These fixed paths resolve to the three directories pre-created under the root.
    /// </summary>
    public string dataPath
    {
        get
        {
            return "/data";
        }
    }

    public string temporaryCachePath
    {
        get
        {
            return "/temp";
        }
    }

    public string persistentDataPath
    {
        get
        {
            return "/persistentData";
        }
    }

    public string pathSeparator
    {
        get
        {
            return "/";
        }
    }

    #endregion // IFileUtils members


}
