/*
 * Loads a second assembly kept as a manifest resource of the running assembly and routes runtime
 * lookups to it. The static constructor hooks both resolve events before calling Assembly.Load, so
 * when that name cannot be found by normal probing the request reaches OnAssemblyResolve, which
 * decodes the resource bytes and loads them. OnResourceResolve then answers resource lookups from
 * the loaded assembly. Initialize has an empty body; calling it only makes sure the static
 * constructor has run.
 */
using System;
using System.IO;
using System.Reflection;

namespace A
{
    internal class EmbeddedAssemblyLoader
    {
        private static readonly Assembly mainAssembly;

        static EmbeddedAssemblyLoader()
        {
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            string embeddedName = GetEmbeddedName(thisAssembly);
            mainAssembly = Assembly.Load(embeddedName);

        }

        static internal void Initialize()
        {
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();

            string embeddedName = GetEmbeddedName(thisAssembly);
            // Matching is by prefix, so any requested full name beginning with the key is served
            // from the resource.
            if (args.Name.StartsWith(embeddedName))
            {
                Stream stream = thisAssembly.GetManifestResourceStream(embeddedName);
                byte[] assemblyBytes = EmbeddedResourceDecoder.Decode(97L, stream);
                return Assembly.Load(assemblyBytes);
            }

            // The assembly was not found, return nothing and let the Exception roll up.
            return null;
        }

        /// <summary>
        /// Keeps the text before the first comma of the full name and appends '&amp;', e.g. "App,
        /// Version=..." gives "App&amp;"; this key is both the resource name and the name matched
        /// on resolve.
        /// </summary>
        private static string GetEmbeddedName(Assembly assembly)
        {
            string name = assembly.FullName;
            int commaIndex = name.IndexOf(',');
            if (commaIndex >= 0)
                name = name.Substring(0, commaIndex);

            return name + '&';
        }

        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            // While mainAssembly is still unassigned, this returns null.
            if ((object)mainAssembly == null)
            {
                return mainAssembly;
            }

            foreach (string resourceName in mainAssembly.GetManifestResourceNames())
                if (resourceName == args.Name)
                    return mainAssembly;

            return null;
        }
    }
}
