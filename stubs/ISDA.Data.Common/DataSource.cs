// Stand-in for ISDA.Data.Common (a data-access library no registry serves): a data source is an
// XML file naming an ADO.NET connection type and a connection string, e.g.
// <DataSource><ConnectionType>Npgsql.NpgsqlConnection, Npgsql</ConnectionType>
// <ConnectionString>Host=...</ConnectionString></DataSource>; FromDir lists such files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ISDA.Data.Common
{
    /// <summary>A data source read from an XML file: connection type name and connection string.</summary>
    public class DataSource
    {
        private readonly string m_path;

        public DataSource(string path, string connectionType, string connectionString)
        {
            m_path = path;
            ConnectionType = connectionType;
            ConnectionString = connectionString;
        }

        /// <summary>Assembly-qualified (or plain) name of the IDbConnection type, e.g. "Npgsql.NpgsqlConnection, Npgsql".</summary>
        public string ConnectionType { get; }

        /// <summary>The provider's connection string.</summary>
        public string ConnectionString { get; }

        /// <summary>Reads a data source file; returns null when it is not data source XML.</summary>
        public static DataSource FromFile(string path)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlElement root = doc.DocumentElement;
                if (root == null || root.Name != "DataSource")
                {
                    return null;
                }
                string type = root["ConnectionType"]?.InnerText.Trim();
                string conn = root["ConnectionString"]?.InnerText.Trim();
                if (string.IsNullOrEmpty(type) || conn == null)
                {
                    return null;
                }
                return new DataSource(path, type, conn);
            }
            catch (XmlException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>Data sources in dir whose files match pattern, sorted by path; other files are skipped.</summary>
        public static DataSourceList FromDir(string dir, string pattern)
        {
            DataSourceList list = new DataSourceList();
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return list;
            }
            string[] files = Directory.GetFiles(dir, string.IsNullOrEmpty(pattern) ? "*.*" : pattern);
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                DataSource ds = FromFile(file);
                if (ds != null)
                {
                    list.Add(ds);
                }
            }
            return list;
        }

        /// <summary>The file's path.</summary>
        public override string ToString()
        {
            return m_path;
        }
    }

    /// <summary>A list of data sources.</summary>
    public class DataSourceList : List<DataSource>
    {
    }
}
