using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        /// <summary>
        /// Per branch, form type and month of the month's unnumbered challans (when flag), else of
        /// its numbered ones not yet sent in an OLTAS file, one TTUM debit: the branch's parking
        /// account, branch code (Particular1), form type (Particular2), month number (MonthYear)
        /// and the summed amount as "0.00" text.
        /// </summary>
        public List<TTUM> GetTTUMData(int month, bool flag, int finYear, int bankCode, bool abConcept, string vendorBranchCode)
        {
            DataTable table = DataAccess.Table(@"SELECT c.branch_id, b.branch_code, s.form_type, c.month, COALESCE(a.account_no, '') AS account_no,
                       SUM(c.income_tax + c.surcharge + c.cess) AS amount
                FROM challan c JOIN branch b ON b.branch_id = c.branch_id JOIN section s ON s.section_id = c.section_id
                     LEFT JOIN branch_account a ON a.branch_id = c.branch_id AND a.form_type = s.form_type
                WHERE c.month = @month AND c.fin_year = @year AND " + ChallansToSend(flag) + @"
                GROUP BY c.branch_id, b.branch_code, s.form_type, c.month, a.account_no
                ORDER BY b.branch_code, s.form_type",
                "month", month, "year", finYear);
            List<TTUM> list = new List<TTUM>();
            foreach (DataRow row in table.Rows)
            {
                list.Add(new TTUM
                {
                    BranchID = Convert.ToInt32(row["branch_id"]),
                    AccountNo = Convert.ToString(row["account_no"]),
                    Particular1 = Convert.ToString(row["branch_code"]),
                    Particular2 = Convert.ToString(row["form_type"]),
                    MonthYear = Convert.ToString(row["month"]),
                    Amount = Convert.ToDecimal(row["amount"]).ToString("0.00", CultureInfo.InvariantCulture)
                });
            }
            return list;
        }

        /// <summary>
        /// The distinct BRANCHID (int), FORMTYPE and MONTHYEAR ("MMYY") of the year's unnumbered
        /// challans that have no TTUM yet.
        /// </summary>
        public DataTable GetTTUMMonthList(int bankCode, bool abConcept, string staffBranchCode, string vendorBranchCode)
        {
            return DataAccess.Table(@"SELECT DISTINCT c.branch_id AS ""BRANCHID"", s.form_type AS ""FORMTYPE"",
                       lpad(c.month::text, 2, '0') || right((c.fin_year + CASE WHEN c.month <= 3 THEN 1 ELSE 0 END)::text, 2) AS ""MONTHYEAR""
                FROM challan c JOIN section s ON s.section_id = c.section_id
                WHERE c.fin_year = @year AND c.challan_no IS NULL AND NOT c.ttum_generated",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear));
        }

        /// <summary>
        /// True when an OLTAS / TTUM status was written today.
        /// </summary>
        public bool IsOltasBlocked()
        {
            return Convert.ToBoolean(DataAccess.Scalar("SELECT EXISTS (SELECT 1 FROM oltas_status WHERE created_on::date = current_date)"));
        }

        /// <summary>
        /// Takes the TTUM mark off the month's unnumbered challans; returns how many.
        /// </summary>
        public int ClearTTUM(int month)
        {
            return DataAccess.Execute("UPDATE challan SET ttum_generated = false WHERE month = @month AND fin_year = @year AND challan_no IS NULL AND ttum_generated",
                "month", month, "year", Common.ConvertToInt(SessionHelper.Current.FinYear));
        }

        /// <summary>
        /// The next free challan number of the year, as text.
        /// </summary>
        public string CreateChallanForNull(bool isBankIntegration, int bankCode)
        {
            return Convert.ToString(DataAccess.Scalar("SELECT COALESCE(MAX(challan_no::bigint), 0) + 1 FROM challan WHERE fin_year = @year AND challan_no ~ '^[0-9]+$'",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear)));
        }

        /// <summary>
        /// Numbers the year's unnumbered challans from the next free number, in the order the grid
        /// shows them (branch name, then challan id), with the transaction date and number; the BSR
        /// code is the branch's. Returns how many.
        /// </summary>
        public int UpdateNullChallan(string transactionNo, DateTime transactionDate, bool isBankIntegration, int bankCode)
        {
            long first = Convert.ToInt64(CreateChallanForNull(isBankIntegration, bankCode));
            return DataAccess.Execute(@"UPDATE challan c SET challan_no = (@first + n.position)::text, challan_date = @date, transaction_no = @txn
                FROM (SELECT c2.id, row_number() OVER (ORDER BY c2.month, b.branch_name, c2.id) - 1 AS position
                      FROM challan c2 JOIN branch b ON b.branch_id = c2.branch_id
                      WHERE c2.fin_year = @year AND c2.challan_no IS NULL) n
                WHERE c.id = n.id",
                "first", first, "date", transactionDate.Date, "txn", transactionNo, "year", Common.ConvertToInt(SessionHelper.Current.FinYear));
        }
    }
}
