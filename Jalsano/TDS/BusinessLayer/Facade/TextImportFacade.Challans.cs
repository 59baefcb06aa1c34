using System;
using System.Linq;
using Jalsano.Framework;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class TextImportFacade
    {
        /// <summary>
        /// Refills the temp challans with the month's locked deductions that are not excluded and
        /// have no challan, of the account types ticked (101, 102, 103; 0 when not ticked), summed
        /// per branch, section and company flag. Returns the row count.
        /// </summary>
        public int SaveChallaninTemp(int month, int finYear, int type1, int type2, int type3, int bankCode, bool abConcept, string vendorBranchCode)
        {
            return FillTempChallan(month, finYear, false, new[] { type1, type2, type3 }.Where(type => type != 0).ToArray());
        }

        /// <summary>
        /// The same as SaveChallaninTemp, for the month's excluded deductions of every type.
        /// </summary>
        public int SaveDeletedChallaninTemp(int month)
        {
            return FillTempChallan(month, Common.ConvertToInt(SessionHelper.Current.FinYear), true, new[] { 101, 102, 103 });
        }

        /// <summary>
        /// Makes one challan (not yet numbered) per temp row of the month, links its deductions to
        /// it and empties the temp challans. True when a challan was made.
        /// </summary>
        public bool SaveChallanForPayment(int month, int finYear, int bankCode, bool abConcept, string vendorBranchCode)
        {
            int made = Convert.ToInt32(DataAccess.Scalar(@"WITH made AS (
                    INSERT INTO challan (branch_id, section_id, is_company, fin_year, month, income_tax, surcharge, cess, bank_code)
                    SELECT branch_id, section_id, is_company, fin_year, month, income_tax, surcharge, cess, @bank
                    FROM temp_challan WHERE month = @month AND fin_year = @year ORDER BY id
                    RETURNING id, branch_id, section_id, is_company, fin_year, month),
                linked AS (
                    UPDATE deduction d SET challan_id = m.id FROM made m
                    WHERE d.branch_id = m.branch_id AND d.section_id = m.section_id AND d.is_company = m.is_company AND d.fin_year = m.fin_year
                      AND d.month = m.month AND d.is_locked AND NOT d.is_excluded AND d.challan_id IS NULL
                    RETURNING d.id)
                SELECT COUNT(*) FROM made",
                "bank", bankCode, "month", month, "year", finYear));
            DataAccess.Execute("DELETE FROM temp_challan");
            return made > 0;
        }

        private static int FillTempChallan(int month, int finYear, bool excluded, int[] accountTypes)
        {
            DataAccess.Execute("DELETE FROM temp_challan");
            return DataAccess.Execute(@"INSERT INTO temp_challan (branch_id, section_id, is_company, fin_year, month, quarter, income_tax, surcharge, cess)
                SELECT d.branch_id, d.section_id, d.is_company, d.fin_year, d.month, @quarter, SUM(d.income_tax), SUM(d.surcharge), SUM(d.cess)
                FROM deduction d JOIN section s ON s.section_id = d.section_id
                WHERE d.month = @month AND d.fin_year = @year AND d.is_locked AND d.is_excluded = @excluded AND d.challan_id IS NULL
                  AND s.account_type = ANY(@types)
                GROUP BY d.branch_id, d.section_id, d.is_company, d.fin_year, d.month
                ORDER BY d.branch_id, d.section_id, d.is_company",
                "quarter", month >= 4 ? (month - 1) / 3 : 4, "month", month, "year", finYear, "excluded", excluded, "types", accountTypes);
        }
    }
}
