// Stand-in for ISDA.Data.Common (a data-access library no registry serves): ConnectionBuilder
// finds the IDbConnection type a data source names (by name, no compile-time provider reference),
// creates and opens it; DBProviderTypeRegistry loads provider assemblies from a folder.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ISDA.Data.Common
{
    /// <summary>Builds open connections from data sources.</summary>
    public static class ConnectionBuilder
    {
        /// <summary>Creates, configures and opens the connection; throws with the provider's message on failure.</summary>
        public static IDbConnection Build(DataSource ds)
        {
            if (ds == null)
            {
                throw new ArgumentNullException(nameof(ds));
            }
            Type type = FindType(ds.ConnectionType);
            if (type == null || !typeof(IDbConnection).IsAssignableFrom(type))
            {
                throw new InvalidOperationException("Connection type '" + ds.ConnectionType + "' of data source '" + ds + "' was not found among the loaded assemblies.");
            }
            IDbConnection connection = (IDbConnection)Activator.CreateInstance(type);
            try
            {
                connection.ConnectionString = ds.ConnectionString;
                connection.Open();
            }
            catch (Exception e)
            {
                connection.Dispose();
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                throw new InvalidOperationException("Cannot connect to '" + ds + "': " + inner.Message, inner);
            }
            return connection;
        }

        private static Type FindType(string name)
        {
            Type type = Type.GetType(name, false);
            if (type != null)
            {
                return type;
            }
            string typeName = name.Split(',')[0].Trim();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }

    /// <summary>Loads ADO.NET provider assemblies so that ConnectionBuilder can find their types.</summary>
    public static class DBProviderTypeRegistry
    {
        private static readonly HashSet<string> m_scannedDirs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Loads every not yet loaded *.dll in dir (default: the program's folder), ignoring failures; each dir is scanned once.</summary>
        public static void LoadExternalAssemblies(string dir = null)
        {
            dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? AppDomain.CurrentDomain.BaseDirectory : dir);
            lock (m_scannedDirs)
            {
                if (!m_scannedDirs.Add(dir) || !Directory.Exists(dir))
                {
                    return;
                }
                HashSet<string> loaded = new HashSet<string>(
                    AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
                foreach (string file in Directory.GetFiles(dir, "*.dll"))
                {
                    try
                    {
                        AssemblyName name = AssemblyName.GetAssemblyName(file);
                        if (loaded.Add(name.Name))
                        {
                            Assembly.Load(name);
                        }
                    }
                    catch (Exception)
                    {
                        // not a loadable managed assembly: ignore
                    }
                }
            }
        }
    }
}
