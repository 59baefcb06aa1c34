using System.Configuration;
using System.Data;
using Npgsql;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Runs parameterised SQL on the TDS database. Parameters are given as name, value pairs.
    /// </summary>
    internal static class DataAccess
    {
        private static NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["TDS"].ConnectionString);
            connection.Open();
            return connection;
        }

        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] parameters)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            }
            return command;
        }

        public static int Execute(string sql, params object[] parameters)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(connection, sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] parameters)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(connection, sql, parameters))
            {
                return command.ExecuteScalar();
            }
        }

        public static DataTable Table(string sql, params object[] parameters)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(connection, sql, parameters))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }
    }
}
