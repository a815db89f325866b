/*
 * Reads an embedded resource of the App assembly as text, returning an empty string when it cannot
 * be read.
 */
using System;
using System.IO;
using System.Reflection;

namespace Customer.Model
{
    public static class FileReader
    {
        /// <summary>
        /// files are set as EmbeddedResource
        /// </summary>
        public static string ReadText(string fileID)
        {
            string text = "";

            try
            {
                // An unknown resource name yields a null stream; StreamReader then throws, and the
                // catch turns that into the empty result.
                Stream stream = typeof(App)
                    .GetTypeInfo()
                    .Assembly
                    .GetManifestResourceStream(fileID);

                using (var reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
            }

            return text;
        }

    }

}
