using System;

using System.Reflection;
using System.IO;
using System.Resources;

namespace Solbetec.Assembly
{
    /// <summary>
    /// Class ==> EmbeddedResource
    /// Summary ==> This class is responsible for performing operations with Embedded Resources.
    /// </summary>
    public static class EmbeddedResource
    {
        /// <summary>
        /// Save Embedded Resouce in a File
        /// </summary>
        /// <param name="FileName">Name of File to create</param>
        /// <param name="ResourceName">Resource Name string</param>
        /// <returns>Return true if Save is successfull, otherwise false</returns>
        public static bool SaveToFile(string FileName, string ResourceName)
        {
            // Copies an embedded resource of the calling assembly into FileName, creating or
            // overwriting it. Any exception, including a resource that cannot be found, ends in
            // false instead of propagating.
            FileStream SourceStream = null;
            Stream DestinationStream = null;

            bool Result = false;

            try
            {
                // Get Calling Assembly ( The assembly that contains EmbeddedResource )
                System.Reflection.Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();

                // GetCallingAssembly resolves to the assembly that called this method, so the
                // resource has to live in the caller's assembly, not in this library.
                string[] resourceNames = CallingAssembly.GetManifestResourceNames();

                // Set Resource name
                string ResourceNamePath = ResourceName;

                //Resources are named using a fully qualified name.
                foreach (string name in resourceNames)
                {
                    // Manifest names are fully qualified, so a partial name is matched as a
                    // substring. When several names contain it, the last one listed wins; with no
                    // match the name is used exactly as given.
                    if (name.IndexOf(ResourceName) >= 0) ResourceNamePath = name;
                }

                // Get Embedded Resource
                // To read an embedded resource, use the GetManifestResourceStream method 
                // of the System.Reflection.Assembly class. 
                // Manifests are stored in assemblies and provide information 
                // about assemblies and their resources. 
                DestinationStream = CallingAssembly.GetManifestResourceStream(ResourceNamePath);

                // Read Content from Source Stream ( ReadSourceStream )  Assembly Resource;
                byte[] bytes = new byte[DestinationStream.Length];

                // Create a new FileStream and create or overwrite the file
                // with Create.
                SourceStream = new FileStream(FileName, FileMode.Create);

                // Read Block of Bytes with number of bytes = bytes.lentgh, 
                // starting in offset 0
                int n = DestinationStream.Read(bytes, 0, (int)DestinationStream.Length);

                // Write Controls in Destination File
                if (n > 0) SourceStream.Write(bytes, 0, n);

                // Operation was success
                Result = true;
            }
            catch
            {
                // Operation Failed
                Result = false;
            }
            finally
            {
                // Close Stream Readers
                if (SourceStream != null) SourceStream.Close();

                if (DestinationStream != null) DestinationStream.Close();
            }

            return Result;
        }


        /// <summary>
        /// Read EmbeddedResource to a string
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static string ReadFileFromResources(string resourceName)
        {
            String result;
            Stream resourceStream = null;

            try
            {
                System.Reflection.Assembly callingAssembly = System.Reflection.Assembly.GetCallingAssembly();

                // Unlike SaveToFile, the name here must be the exact manifest name. Any failure
                // returns an empty string.
                resourceStream = callingAssembly.GetManifestResourceStream(resourceName);

                using (StreamReader reader = new StreamReader(resourceStream))
                {
                    // The reader now owns the stream and disposes it. Clearing the local keeps the
                    // finally block from disposing it a second time.
                    resourceStream = null;

                    result = reader.ReadToEnd();
                }

            }
            catch
            {
                result = String.Empty;
            }
            finally
            {
                // A stream is still held here only when the reader was never constructed.
                if (resourceStream != null)
              {
                  resourceStream.Dispose();
              }
            }

            return result;
        }

    } //Class
} //Namespace
