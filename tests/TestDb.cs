/*
 * Drives the shared PostgreSQL test database through Npgsql. Reset empties every table the tests
 * touch, restarts identities and reinserts three branches, four sections, one account per branch
 * and form type, and a setting. Deduction and Challan then insert fin year 2024 rows and return
 * their ids. Each helper opens its own connection for one command, so the database is the only
 * shared state. Parallel tests are turned off for the assembly, and every test must call Reset
 * before writing rows.
 */
using System;
using System.Globalization;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChallanPayment.Tests
{
    /// <summary>
    /// The test site's database: each test empties it, lays down the branches and sections, then
    /// writes the rows it needs.
    /// </summary>
    public static class TestDb
    {
        /// <summary>
        /// The TEST_DB environment variable, when set, replaces the local default.
        /// </summary>
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("TEST_DB") ?? "Host=127.0.0.1;Database=challan;Username=challan;Password=challan";

        /// <summary>
        /// RESTART IDENTITY makes the first inserted rows get ids 1, 2, 3 and so on, which the
        /// tests assert. CASCADE also empties any table that references one of these.
        /// </summary>
        public static void Reset()
        {
            // Accounts are built as '9' || branch_code || n. Anna Nagar (0102) with 24Q (01) gives
            // 9010201, the debit account that the transfer files expect.
            Execute(@"TRUNCATE deduction, temp_challan, challan, parked_amount, branch_account, section, branch,
                          oltas_status, oltas_log, data_audit, setting RESTART IDENTITY CASCADE;
                INSERT INTO branch VALUES (1, '0001', 'Head Office', '9001', '0510001'), (2, '0102', 'Anna Nagar', '9001', '0510102'),
                                          (3, '0203', 'Mylapore', '9002', '0510203');
                INSERT INTO section VALUES (1, '192', '24Q', '92B', 101), (2, '194A', '26QI', '94A', 102),
                                           (3, '194C', '26QV', '94C', 103), (4, '195', '27Q', '195', 102);
                INSERT INTO branch_account SELECT b.branch_id, f.form_type, '9' || b.branch_code || f.n
                    FROM branch b, (VALUES ('24Q', '01'), ('26QI', '02'), ('26QV', '03'), ('27Q', '04')) f(form_type, n);
                INSERT INTO setting VALUES ('RTFileNo', '101');");
        }

        /// <summary>Adds a locked deduction of FY 2024 and returns its id.</summary>
        public static int Deduction(int branch, int section, int month, bool company, decimal tax, decimal surcharge = 0, decimal cess = 0)
        {
            return Convert.ToInt32(Scalar(@"INSERT INTO deduction (branch_id, section_id, fin_year, month, is_company, income_tax, surcharge, cess)
                VALUES (@b, @s, 2024, @m, @c, @t, @su, @ce) RETURNING id",
                "b", branch, "s", section, "m", month, "c", company, "t", tax, "su", surcharge, "ce", cess));
        }

        /// <summary>
        /// Adds a challan of FY 2024 (bank code 2), numbered when a number and a dd/MM/yyyy date
        /// are given, and returns its id.
        /// </summary>
        public static int Challan(int branch, int section, int month, bool company, decimal tax, decimal surcharge = 0, decimal cess = 0,
            string number = null, string date = null, string transactionNo = null, bool sent = false)
        {
            // A null number or transaction number becomes DBNull, so the column stays NULL. A date
            // not in dd/MM/yyyy makes ParseExact throw before anything is inserted.
            return Convert.ToInt32(Scalar(@"INSERT INTO challan (branch_id, section_id, is_company, fin_year, month, income_tax, surcharge, cess, bank_code,
                    challan_no, challan_date, transaction_no, oltas_generated)
                VALUES (@b, @s, @c, 2024, @m, @t, @su, @ce, 2, @no, @d, @txn, @sent) RETURNING id",
                "b", branch, "s", section, "c", company, "m", month, "t", tax, "su", surcharge, "ce", cess, "no", (object)number ?? DBNull.Value,
                "d", date == null ? (object)DBNull.Value : DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture),
                "txn", (object)transactionNo ?? DBNull.Value, "sent", sent));
        }

        /// <summary>
        /// Returns the affected row count. Separate calls share no connection or transaction.
        /// </summary>
        public static int Execute(string sql, params object[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                return Command(connection, sql, parameters).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                return Command(connection, sql, parameters).ExecuteScalar();
            }
        }

        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            // Parameters come as name and value pairs, so ("b", 2, "s", 1) adds @b = 2 and @s = 1.
            // An odd count makes parameters[i + 1] run past the end and throw.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            }
            return command;
        }
    }
}
