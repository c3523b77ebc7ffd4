/*
 * Static helpers for the file system: a recursive delete for files and directories, file and
 * directory copies that report success as a bool instead of throwing, and a converter from
 * wildcard masks to a regular expression. CopyDirectory builds on CopyFile and PathEx.RemovePath
 * to map each source path into the destination tree.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace Solbetec.File
{
	public static class FileSystemEx
	{
		public static bool Delete(FileSystemInfo fsi)
		{
			return Delete(fsi, true);
		}

        /// <summary>
        /// With rethrowExceptions false, any failure returns false; nested calls get the same flag,
        /// so a child that fails is skipped and its siblings are still deleted.
        /// </summary>
        public static bool Delete(FileSystemInfo fsi, bool deleteRoot, bool rethrowExceptions = true)
        {
            try
            {
                if (!fsi.Exists)
                {
                    return true;
                }
                // Paths of at most three characters starting with C, such as C:\ or c:, are
                // refused and report false.
                if (fsi.FullName.Length <= 3 && fsi.FullName.StartsWith("C", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }

                var result = true;
                if (fsi is DirectoryInfo)
                {
                    var di = fsi as DirectoryInfo;

                    // Children are removed whether or not deleteRoot is set, so passing false
                    // empties a directory but keeps it.
                    foreach (var item in di.GetFileSystemInfos())
                    {
                        Delete(item, true, rethrowExceptions);
                    }

                    System.Threading.Thread.Sleep(5);

                    if ( deleteRoot ) di.Delete(true);
                }
                else
                {
                    // Attributes are reset to Normal first, since File.Delete fails on a read-only
                    // file.
                    System.IO.File.SetAttributes(fsi.FullName, FileAttributes.Normal);
                    System.IO.File.Delete(fsi.FullName);
                }
                return result;
            }
            catch (Exception ex)
            {
                if (rethrowExceptions)
                    throw ex;
            }

            return false;
        }

		public static bool CopyFile(string sourcefile, string destfile)
		{
			try
			{
				string destdir = Path.GetDirectoryName(destfile);

				if (!Directory.Exists(destdir))
				{
					Directory.CreateDirectory(destdir);
				}

				// A missing source file is not an error: the destination folder is still created
				// and true is returned.
				if (System.IO.File.Exists(sourcefile))
				{
					System.IO.File.Copy(sourcefile, destfile, true);
				}

                return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

        public static bool CopyDirectory(string sourcedir, string destdir)
        {

            bool retval = true;
            try
            {
                string[] files = Directory.GetFiles(sourcedir, "*", SearchOption.AllDirectories);

                foreach (string sourcefile in files)
                {
                    // For example, source C:\src and file C:\src\a\b.txt give a\b.txt, copied to
                    // destdir\a\b.txt; CopyFile creates the needed folders.
                    string subpath = PathEx.RemovePath(sourcedir, sourcefile);

                    // The &= keeps copying after a failed file but makes the final result false.
                    retval &= CopyFile(sourcefile, Path.Combine(destdir, subpath));
                }

                // Directories are created in a second pass so that empty source folders also exist
                // in the copy.
                string[] directories = Directory.GetDirectories(sourcedir, "*", SearchOption.AllDirectories);

                foreach (string directory in directories)
                {
                    string subdirectory = PathEx.RemovePath(sourcedir, directory);

                    var combinedDir = Path.Combine(destdir, subdirectory);

                    if (!Directory.Exists(combinedDir))
                    {
                        Directory.CreateDirectory(combinedDir);
                    }
                }

                return retval;
            }
            catch (Exception)
            {
                return false;
            }            
        }

        /// <summary>
        /// Turns '|'-separated wildcard masks into one case-insensitive pattern. For example,
        /// "*.txt|*.log" gives ^(?:(.*\.txt)|(.*\.log))$. Null masks and empty entries are dropped.
        /// </summary>
        public static Regex FileMasksToRegex(params string[] fileMasks)
        {
            var s = new StringBuilder("^(?:");
            bool FirstMask = true;

            foreach (string entry in fileMasks.SelectMany(f => (f ?? string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                if (FirstMask)
                    FirstMask = false;
                else
                    s.Append("|");

                s.Append('(');
                foreach (char c in entry)
                {
                    switch (c)
                    {
                        case '*':
                            s.Append(".*");
                            break;
                        case '?':
                            s.Append(".");
                            break;
                        default:
                            // Every other character is escaped, so the dot in *.txt matches only a
                            // literal dot.
                            s.Append(Regex.Escape(c.ToString()));
                            break;
                    }
                }
                s.Append(')');
            }
            // If no mask survives, the pattern is ^(?:)$, which matches only the empty string.
            s.Append(")$");
            return new Regex(s.ToString(), RegexOptions.IgnoreCase);
        }
    }
}
