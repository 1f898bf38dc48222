using System.IO;
using System.Reflection;

namespace GameOfLifeNS.Properties {
    /// <summary>
    /// The files embedded in the assembly, read as strings.
    /// </summary>
    static class Resources {
        /// <summary>
        /// The XML schema of a pattern file, from Properties/Pattern8.xsd.
        /// </summary>
        public static string Pattern8 {
            get {
                using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Pattern8.xsd"))) {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
