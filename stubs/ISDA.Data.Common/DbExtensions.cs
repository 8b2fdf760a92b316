// Stand-in for ISDA.Data.Common (a data-access library no registry serves): runs SQL on any
// IDbConnection and returns the rows as a DataTable (IDbCommand + IDataReader + DataTable.Load).
using System.Data;

namespace ISDA.Data.Common
{
    /// <summary>Query helpers for IDbConnection.</summary>
    public static class DbExtensions
    {
        /// <summary>Runs sql and loads the result; with requirePrimaryKeys the key columns are set from the provider's key info.</summary>
        public static DataTable GetDataTable(this IDbConnection connection, string sql, bool requirePrimaryKeys)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                CommandBehavior behavior = requirePrimaryKeys ? CommandBehavior.KeyInfo : CommandBehavior.Default;
                using (IDataReader reader = command.ExecuteReader(behavior))
                {
                    DataTable table = new DataTable();
                    table.Load(reader);
                    return table;
                }
            }
        }
    }
}
