/*
 * Reads embedded resource files into byte arrays. The assembly and the name prefix, which is the
 * namespace of XamQRCodeBarcode plus ".Resources.", are looked up on first use and kept in static
 * fields for every later call.
 */
using System;
using System.IO;
using System.Reflection;

namespace Infragistics.Controls.Barcodes
{
    public class ResourceHelper
    {
        private static Assembly assembly = null;
        private static string prefix = null;

        private static Stream GetResource(string filename)
        {
            if (assembly == null)
            {
                assembly = Assembly.GetCallingAssembly();
            }

            if (prefix == null)
            {
                var type = typeof(XamQRCodeBarcode);
                prefix = type.Namespace + ".Resources.";
            }

            return assembly.GetManifestResourceStream(prefix + filename);
        }

        /// <summary>
        /// The ".dat" extension is appended here, so for "x" the resource name is the prefix plus
        /// "x.dat". A missing resource raises InvalidOperationException; otherwise the stream is
        /// read one byte at a time up to its Length and then disposed.
        /// </summary>
        public static byte[] GetResourceBytes(string filename)
        {
            using (var resource = GetResource(filename + ".dat"))
            {
                if(resource == null)
                {
                    throw new InvalidOperationException("Resource is not found.");
                }

                var result = new byte[resource.Length];
                for (int i = 0; i < resource.Length; i++)
                {
                    result[i] = (byte)resource.ReadByte();
                }
                return result;
            }
        }
    }
}
