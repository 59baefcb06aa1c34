using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalsano.Framework;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class TextImportFacade
    {
        /// <summary>
        /// One line per branch of the vendor (26QV) challans paid and going into the OLTAS files:
        /// branch code, name, challan count, tax, surcharge, cess and total; the IB form starts
        /// with the branch's 26QV account.
        /// </summary>
        public List<string> GetText26QVSummary(bool isIB)
        {
            DataTable table = DataAccess.Table(@"SELECT b.branch_code, b.branch_name, a.account_no, COUNT(*) AS challans,
                    SUM(c.income_tax) AS tax, SUM(c.surcharge) AS surcharge, SUM(c.cess) AS cess, SUM(c.income_tax + c.surcharge + c.cess) AS total
                FROM challan c JOIN branch b ON b.branch_id = c.branch_id JOIN section s ON s.section_id = c.section_id
                LEFT JOIN branch_account a ON a.branch_id = c.branch_id AND a.form_type = s.form_type
                WHERE c.fin_year = @year AND s.form_type = '26QV' AND c.challan_no IS NOT NULL AND NOT c.oltas_generated
                GROUP BY b.branch_code, b.branch_name, a.account_no ORDER BY b.branch_code",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear));
            List<string> lines = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                string line = row["branch_code"] + "^" + row["branch_name"] + "^" + row["challans"] + "^" + Amount(row["tax"]) + "^" +
                    Amount(row["surcharge"]) + "^" + Amount(row["cess"]) + "^" + Amount(row["total"]);
                lines.Add(isIB ? row["account_no"] + "^" + line : line);
            }
            return lines;
        }

        /// <summary>
        /// Moves the RT file number (the branch scroll of the OLTAS files) on by one.
        /// </summary>
        public void SaveRTFileNo()
        {
            DataAccess.Execute("UPDATE setting SET value = (CAST(value AS integer) + 1)::text WHERE name = 'RTFileNo'");
        }

        /// <summary>
        /// Records the RT file number on the paid challans just written to the OLTAS files (not yet
        /// sent, none recorded). With moved true the number was already moved on by SaveRTFileNo,
        /// so the one before it is recorded; else the current one is recorded and moved on.
        /// </summary>
        public void UpdateRTFileNo(bool moved)
        {
            DataAccess.Execute(@"UPDATE challan SET rt_file_no = (SELECT CAST(value AS integer) FROM setting WHERE name = 'RTFileNo') - @back
                WHERE fin_year = @year AND challan_no IS NOT NULL AND NOT oltas_generated AND rt_file_no IS NULL",
                "back", moved ? 1 : 0, "year", Common.ConvertToInt(SessionHelper.Current.FinYear));
            if (!moved)
            {
                SaveRTFileNo();
            }
        }

        private static string Amount(object value)
        {
            return Convert.ToDouble(value).ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
