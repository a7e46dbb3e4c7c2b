// Stand-in for XNA 4.0: finds an asset's file under RootDirectory beside the program.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Load only checks that assetName.* exists, then returns new T instead of the file's content.
    /// </summary>
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }

    public class ContentManager
    {
        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory ?? "");
            string name = Path.GetFileName(assetName);
            string dir = Path.Combine(folder, Path.GetDirectoryName(assetName));
            if (!Directory.Exists(dir) || Directory.GetFiles(dir, name + ".*").Length == 0)
                throw new ContentLoadException("Súbor " + assetName + " sa nenašiel v " + folder);
            return (T)Activator.CreateInstance(typeof(T));
        }
    }
}
