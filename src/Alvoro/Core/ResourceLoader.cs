using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Alvoro.Core
{
    /// <summary>
    /// Reads resources embedded in an assembly.
    /// </summary>
    public static class ResourceLoader
    {
        /// <summary>
        /// Opens the assembly's embedded resource whose name ends with the file name (any case); throws when none or
        /// more than one does.
        /// </summary>
        public static Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName)
        {
            var resourceName = assembly.GetManifestResourceNames()
                .Where(name => name.EndsWith(resourceFileName, StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (resourceName.Count != 1)
            {
                throw new FileNotFoundException((resourceName.Count == 0 ? "No embedded resource ends with " : "Several embedded resources end with ") + resourceFileName);
            }

            return assembly.GetManifestResourceStream(resourceName[0]);
        }
    }
}
