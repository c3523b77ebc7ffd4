using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Solbetec.File
{
    public static class PathEx
    {
        /// <summary>
        /// This method cuts pathToRemove out of fullpath
        /// </summary>
        /// <param name="pathToRemove"></param>
        /// <param name="fullpath"></param>
        /// <returns></returns>
        public static string RemovePath(string pathToRemove, string fullpath)
        {
            // Both are normalized first, so paths mixing '/' and '\' still match.
            pathToRemove = FixSlashes(pathToRemove);
            fullpath = FixSlashes(fullpath);
            // The first occurrence anywhere is used, ignoring case, not only a prefix. For
            // example, "C:\data" and "c:/Data/sub/a.txt" give "sub\a.txt". Without a match, only
            // leading separators are trimmed.
            int indexInFullpath = fullpath.IndexOf(pathToRemove, StringComparison.InvariantCultureIgnoreCase);
            if (indexInFullpath >= 0)
            {
                fullpath = fullpath.Substring(indexInFullpath + pathToRemove.Length);
            }
            fullpath = fullpath.TrimStart(PathSeperators);
            return fullpath;
        }

        /// <summary>
        /// This method takes a path as parameter and fixes the direction of all slashes
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string FixSlashes(string path)
        {
            return path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// This method limits a path to a fixed length by chopping off the ending and
        /// inserting "..\"
        /// </summary>
        /// <param name="path"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string LimitPath(string path, int length)
        {
            string tmpPath = path;
            string root = string.Empty;
            if (Path.IsPathRooted(path))
            {
                root = Path.GetPathRoot(path);
                // The root counts toward the limit, clamped at zero. For example,
                // "C:\aa\bb\cc\dd.txt" with 12 gives "C:\..\dd.txt".
                length = System.Math.Max(0, length - root.Length);
                tmpPath = tmpPath.Substring(root.Length);
            }

            // Trailing separators are dropped so they are not counted against the limit.
            tmpPath = tmpPath.TrimEnd(PathSeperators);

            if (tmpPath.Length > length)
            {
                int index = tmpPath.IndexOfAny(PathSeperators, tmpPath.Length - length);
                if (index >= 0)
                {
                    tmpPath = ".." + tmpPath.Substring(index);
                }
                else
                {
                    // Used when the kept tail has no separator: the cut falls on the last
                    // separator before it, keeping the whole final segment even when it is longer.
                    // A path with no separator at all is returned unshortened.
                    index = tmpPath.LastIndexOfAny(PathSeperators, tmpPath.Length - length);
                    if (index >= 0)
                    {
                        tmpPath = ".." + tmpPath.Substring(index);
                    }
                }
            }
            if (root.Length > 0)
            {
                tmpPath = Path.Combine(root, tmpPath);
            }
            return tmpPath;
        }

        /// <summary>
        /// Check if the path given as a string is a valid path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsValidPath(string path)
        {
            // Requires a drive letter with a colon, or a leading backslash, followed by a lone
            // backslash or backslash-led segments. "C:\" and "C:\dir\file.txt" match; "C:" and
            // "dir\file.txt" do not.
            Regex r = new Regex(@"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\]([^/:*?<>""|]*))+)$");
            return r.IsMatch(path);
        }

        /// <summary>
        /// All path separators
        /// </summary>
        public static char[] PathSeperators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
    }
}
