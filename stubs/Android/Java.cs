// Stands in for the Android host: Java.IO.File over the real file system, Java.Lang.Exception
// and Android.Net.Uri.
using System.IO;
using System.Linq;

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child))
        {
        }

        public string Path { get; }

        public bool IsDirectory => Directory.Exists(Path);

        public string[] List()
        {
            return IsDirectory ? Directory.GetFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null;
        }

        /// <summary>Fails, as Java's does, on a folder that is not empty.</summary>
        public bool Delete()
        {
            // Only IOException gives false; a permission error escapes as
            // UnauthorizedAccessException, where Java's delete returns false.
            try
            {
                if (IsDirectory)
                {
                    Directory.Delete(Path);
                    return true;
                }
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                    return true;
                }
            }
            catch (IOException)
            {
            }
            return false;
        }
    }
}

namespace Java.Lang
{
    public class Exception : System.Exception
    {
        public void PrintStackTrace()
        {
            System.Console.Error.WriteLine(this);
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _uri;

        private Uri(string uri)
        {
            _uri = uri;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.Path);
        }

        public override string ToString()
        {
            return _uri;
        }
    }
}
