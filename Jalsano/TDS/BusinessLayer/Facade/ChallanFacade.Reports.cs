using System;
using System.Data;
using System.Text;
using Jalsano.Framework;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        private static readonly string[] ReportFormTypes = { "24Q", "26QI", "26QV", "27Q" };

        /// <summary>
        /// Per branch, the month's locked deductions (not excluded) by form type, shaped for the
        /// report writer the page uses for the bank: CBI (7) one row per branch and form type with 4
        /// columns; TMB (16) company and non-company amounts of each form type, 11 columns;
        /// AB/BOM/CB/UCO (8, 17, 5, 3), and UBI (1, 9) with the AB concept, the zone branch before
        /// the branch, 10 columns; others SLNO, branch code and name and one amount per form type,
        /// 8 columns. The last amount of the last two is 26QC, which only the 26QC writer prints.
        /// </summary>
        public DataTable GetRequiredAmount(int month, int bankCode, bool abConcept)
        {
            int year = Common.ConvertToInt(SessionHelper.Current.FinYear);
            const string from = @" FROM deduction d JOIN branch b ON b.branch_id = d.branch_id JOIN section s ON s.section_id = d.section_id
                LEFT JOIN branch z ON z.branch_code = b.zone_code
                WHERE d.month = @month AND d.fin_year = @year AND d.is_locked AND NOT d.is_excluded";
            const string amount = "d.income_tax + d.surcharge + d.cess";
            StringBuilder sql = new StringBuilder();
            if (bankCode == 7)
            {
                sql.Append(@"SELECT b.branch_code AS ""BRANCHCODE"", b.branch_name AS ""BRANCHNAME"", s.form_type AS ""FORMTYPE"", SUM(" + amount + @") AS ""AMOUNT""");
                sql.Append(from);
                sql.Append(" GROUP BY b.branch_code, b.branch_name, s.form_type ORDER BY b.branch_code, s.form_type");
                return DataAccess.Table(sql.ToString(), "month", month, "year", year);
            }
            bool zone = bankCode == 8 || bankCode == 17 || bankCode == 5 || bankCode == 3 || ((bankCode == 1 || bankCode == 9) && abConcept);
            sql.Append(@"SELECT row_number() OVER (ORDER BY b.branch_code) AS ""SLNO""");
            if (zone)
            {
                sql.Append(@", COALESCE(b.zone_code, '') AS ""ZONEBRANCHCODE"", COALESCE(MAX(z.branch_name), '') AS ""ZONEBRANCHNAME""");
            }
            sql.Append(@", b.branch_code AS ""BRANCHCODE"", b.branch_name AS ""BRANCHNAME""");
            foreach (string formType in ReportFormTypes)
            {
                if (bankCode == 16)
                {
                    sql.AppendFormat(@", SUM(CASE WHEN s.form_type = '{0}' AND d.is_company THEN {1} ELSE 0.00 END) AS ""{0}COMPANY""", formType, amount);
                    sql.AppendFormat(@", SUM(CASE WHEN s.form_type = '{0}' AND NOT d.is_company THEN {1} ELSE 0.00 END) AS ""{0}NONCOMPANY""", formType, amount);
                }
                else
                {
                    sql.AppendFormat(@", SUM(CASE WHEN s.form_type = '{0}' THEN {1} ELSE 0.00 END) AS ""{0}""", formType, amount);
                }
            }
            if (bankCode != 16)
            {
                sql.Append(@", SUM(CASE WHEN s.form_type = '26QC' THEN " + amount + @" ELSE 0.00 END) AS ""26QC""");
            }
            sql.Append(from);
            sql.Append(" GROUP BY b.branch_id, b.branch_code, b.branch_name, b.zone_code ORDER BY b.branch_code");
            return DataAccess.Table(sql.ToString(), "month", month, "year", year);
        }

        /// <summary>
        /// The AB balance parked amount table, 20 columns: SLNO, MONTHYEAR ("MMYY"), zone branch
        /// code, branch code, then for 24Q, 26QI, 26QV and 27Q the branch's parking account, the
        /// amount parked for the month, the deductions linked to challans and the balance (parked
        /// less linked). One row per branch that parked or had deductions linked.
        /// </summary>
        public DataTable GetBalanceParkedAmount(int month, int finYear, int bankCode)
        {
            StringBuilder sql = new StringBuilder(@"WITH p AS (SELECT branch_id, form_type, SUM(amount) AS amount FROM parked_amount
                    WHERE month = @month AND fin_year = @year GROUP BY branch_id, form_type),
                l AS (SELECT d.branch_id, s.form_type, SUM(d.income_tax + d.surcharge + d.cess) AS amount
                    FROM deduction d JOIN section s ON s.section_id = d.section_id
                    WHERE d.month = @month AND d.fin_year = @year AND d.challan_id IS NOT NULL AND NOT d.is_excluded GROUP BY d.branch_id, s.form_type),
                k AS (SELECT COALESCE(p.branch_id, l.branch_id) AS branch_id, COALESCE(p.form_type, l.form_type) AS form_type,
                    COALESCE(p.amount, 0.00) AS parked, COALESCE(l.amount, 0.00) AS linked
                    FROM p FULL JOIN l ON l.branch_id = p.branch_id AND l.form_type = p.form_type)
                SELECT row_number() OVER (ORDER BY b.branch_code) AS ""SLNO"", @monthYear AS ""MONTHYEAR"",
                    COALESCE(b.zone_code, '') AS ""ZONEBRANCHCODE"", b.branch_code AS ""BRANCHCODE""");
            foreach (string formType in ReportFormTypes)
            {
                sql.AppendFormat(@", COALESCE((SELECT account_no FROM branch_account WHERE branch_id = b.branch_id AND form_type = '{0}'), '') AS ""{0}ACCOUNTNO""
                    , SUM(CASE WHEN k.form_type = '{0}' THEN k.parked ELSE 0.00 END) AS ""{0}PARKEDAMOUNT""
                    , SUM(CASE WHEN k.form_type = '{0}' THEN k.linked ELSE 0.00 END) AS ""{0}DEDUCTIONLINKED""
                    , SUM(CASE WHEN k.form_type = '{0}' THEN k.parked - k.linked ELSE 0.00 END) AS ""{0}BALANCEPARKEDAMOUNT""", formType);
            }
            sql.Append(" FROM k JOIN branch b ON b.branch_id = k.branch_id GROUP BY b.branch_id, b.branch_code, b.zone_code ORDER BY b.branch_code");
            string monthYear = month.ToString("00") + Convert.ToString(finYear + (month <= 3 ? 1 : 0)).Substring(2);
            return DataAccess.Table(sql.ToString(), "month", month, "year", finYear, "monthYear", monthYear);
        }
    }
}
