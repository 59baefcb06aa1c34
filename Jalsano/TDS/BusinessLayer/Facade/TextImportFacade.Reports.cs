/*
 * Two reports compare, for a month and financial year, each branch's parked amount with its
 * locked, non-excluded deductions (income tax plus surcharge plus cess), and return only the rows
 * where the two differ. Each query groups both sources separately and full-joins them, so a branch
 * found on only one side still shows, with 0.00 on the other. GetDifferedAmount compares per
 * branch and returns a DataTable. GetDeductionMismatchDetail compares per branch and form type and
 * returns its table inside a new DataSet.
 */
using System.Data;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class TextImportFacade
    {
        /// <summary>
        /// The branches whose amount parked for the month differs from their locked deductions of
        /// the month (not excluded): branch code and name, parked, deducted and the difference.
        /// </summary>
        public DataTable GetDifferedAmount(int month, int fromMonth, int toMonth, int finYear, int bankCode, bool abConcept)
        {
            // After the full join either branch_id may be null, so the branch is joined on
            // whichever side exists. For example, a branch with 500 parked and no deductions gives
            // 500, 0.00 and a difference of 500. The inner join to branch drops any id that has no
            // branch row.
            return DataAccess.Table(@"WITH p AS (SELECT branch_id, SUM(amount) AS amount FROM parked_amount
                    WHERE month = @month AND fin_year = @year GROUP BY branch_id),
                d AS (SELECT branch_id, SUM(income_tax + surcharge + cess) AS amount FROM deduction
                    WHERE month = @month AND fin_year = @year AND is_locked AND NOT is_excluded GROUP BY branch_id)
                SELECT b.branch_code AS ""Branch Code"", b.branch_name AS ""Branch Name"", COALESCE(p.amount, 0.00) AS ""Parked Amount"",
                    COALESCE(d.amount, 0.00) AS ""Deduction Amount"", COALESCE(p.amount, 0.00) - COALESCE(d.amount, 0.00) AS ""Difference""
                FROM p FULL JOIN d ON d.branch_id = p.branch_id JOIN branch b ON b.branch_id = COALESCE(p.branch_id, d.branch_id)
                WHERE COALESCE(p.amount, 0.00) <> COALESCE(d.amount, 0.00)
                ORDER BY b.branch_code",
                "month", month, "year", finYear);
        }

        /// <summary>
        /// The same comparison per branch and form type, as table "Mismatch" of a DataSet: branch
        /// code and name, form type, (for CBI, code 7, the branch's parking account), parked,
        /// deducted and the difference.
        /// </summary>
        public DataSet GetDeductionMismatchDetail(int month, int finYear, int bankCode, bool abConcept)
        {
            // Deductions take their form type from their section. The AccountNo column is added to
            // the text only when bankCode is 7, and then shows '' where there is no branch_account
            // row.
            DataTable table = DataAccess.Table(@"WITH p AS (SELECT branch_id, form_type, SUM(amount) AS amount FROM parked_amount
                    WHERE month = @month AND fin_year = @year GROUP BY branch_id, form_type),
                d AS (SELECT d.branch_id, s.form_type, SUM(d.income_tax + d.surcharge + d.cess) AS amount
                    FROM deduction d JOIN section s ON s.section_id = d.section_id
                    WHERE d.month = @month AND d.fin_year = @year AND d.is_locked AND NOT d.is_excluded GROUP BY d.branch_id, s.form_type),
                k AS (SELECT COALESCE(p.branch_id, d.branch_id) AS branch_id, COALESCE(p.form_type, d.form_type) AS form_type,
                    COALESCE(p.amount, 0.00) AS parked, COALESCE(d.amount, 0.00) AS deducted
                    FROM p FULL JOIN d ON d.branch_id = p.branch_id AND d.form_type = p.form_type)
                SELECT b.branch_code AS ""BranchCode"", b.branch_name AS ""BranchName"", k.form_type AS ""FormType""" +
                (bankCode == 7 ? @", COALESCE(a.account_no, '') AS ""AccountNo""" : "") + @",
                    k.parked AS ""ParkedAmount"", k.deducted AS ""DeductionAmount"", k.parked - k.deducted AS ""Difference""
                FROM k JOIN branch b ON b.branch_id = k.branch_id
                    LEFT JOIN branch_account a ON a.branch_id = k.branch_id AND a.form_type = k.form_type
                WHERE k.parked <> k.deducted
                ORDER BY b.branch_code, k.form_type",
                "month", month, "year", finYear);
            // The table is named before it goes into the set, so the set holds it under
            // "Mismatch".
            table.TableName = "Mismatch";
            DataSet set = new DataSet();
            set.Tables.Add(table);
            return set;
        }
    }
}
