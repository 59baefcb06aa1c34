using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        /// <summary>
        /// One page of the temp challans, in branch name order, then temp id; ChallanID is the temp
        /// row's id.
        /// </summary>
        public List<Challan> GetTempChallanDetails(int pageIndex, int pageSize)
        {
            return ToChallanList(DataAccess.Table(@"SELECT t.id, t.branch_id, b.branch_name, t.quarter, t.section_id, s.section_name, t.is_company,
                       t.income_tax, t.surcharge, t.cess, NULL AS challan_no, NULL AS challan_date, b.bsr_code
                FROM temp_challan t JOIN branch b ON b.branch_id = t.branch_id JOIN section s ON s.section_id = t.section_id
                ORDER BY b.branch_name, t.id LIMIT @size OFFSET @offset",
                "size", pageSize, "offset", Math.Max(pageIndex - 1, 0) * pageSize));
        }

        public int GetTempChallanDetailCount()
        {
            return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM temp_challan"));
        }

        /// <summary>
        /// Excludes (or, with exclude false, includes again) the unpaid deductions behind the temp
        /// rows given, and removes those rows. True when a deduction changed.
        /// </summary>
        public bool SetExcludeINAC(string ids, bool exclude)
        {
            int[] idList = ToIdArray(ids);
            int changed = DataAccess.Execute(@"UPDATE deduction d SET is_excluded = @exclude
                FROM temp_challan t
                WHERE t.id = ANY(@ids) AND d.branch_id = t.branch_id AND d.section_id = t.section_id AND d.is_company = t.is_company
                  AND d.fin_year = t.fin_year AND d.month = t.month AND d.is_locked AND d.challan_id IS NULL AND d.is_excluded <> @exclude",
                "exclude", exclude, "ids", idList);
            DeleteChallanFromTemp(ids);
            return changed > 0;
        }

        public void DeleteChallanFromTemp(string ids)
        {
            DataAccess.Execute("DELETE FROM temp_challan WHERE id = ANY(@ids)", "ids", ToIdArray(ids));
        }

        /// <summary>
        /// True when the month already has challans.
        /// </summary>
        public bool GetAutoChallanCount(int month)
        {
            return Convert.ToBoolean(DataAccess.Scalar("SELECT EXISTS (SELECT 1 FROM challan WHERE month = @month AND fin_year = @year)",
                "month", month, "year", Common.ConvertToInt(SessionHelper.Current.FinYear)));
        }

        public int GetBulkDedDetailsMonthwiseCount(short month)
        {
            return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM challan WHERE month = @month AND fin_year = @year",
                "month", (int)month, "year", Common.ConvertToInt(SessionHelper.Current.FinYear)));
        }

        /// <summary>
        /// One page of the month's challans in grid order: branch name, then challan id. A challan
        /// not yet numbered has number "0" and Common.DefaultDate; the BSR code is the branch's.
        /// </summary>
        public List<Challan> GetLockedDedDetailsMonthwise(int pageIndex, int pageSize, short month)
        {
            return ToChallanList(DataAccess.Table(@"SELECT c.id, c.branch_id, b.branch_name, CASE WHEN c.month >= 4 THEN (c.month - 1) / 3 ELSE 4 END AS quarter,
                       c.section_id, s.section_name, c.is_company, c.income_tax, c.surcharge, c.cess, c.challan_no, c.challan_date, b.bsr_code
                FROM challan c JOIN branch b ON b.branch_id = c.branch_id JOIN section s ON s.section_id = c.section_id
                WHERE c.month = @month AND c.fin_year = @year
                ORDER BY b.branch_name, c.id LIMIT @size OFFSET @offset",
                "month", (int)month, "year", Common.ConvertToInt(SessionHelper.Current.FinYear), "size", pageSize, "offset", Math.Max(pageIndex - 1, 0) * pageSize));
        }

        /// <summary>
        /// True when a challan of the month has no number yet.
        /// </summary>
        public bool NullChallanNoExist(int month)
        {
            return Convert.ToBoolean(DataAccess.Scalar("SELECT EXISTS (SELECT 1 FROM challan WHERE month = @month AND fin_year = @year AND challan_no IS NULL)",
                "month", month, "year", Common.ConvertToInt(SessionHelper.Current.FinYear)));
        }

        /// <summary>
        /// True when a challan of the year has a TTUM and no number yet.
        /// </summary>
        public bool GetTTUMChallanCount()
        {
            return Convert.ToBoolean(DataAccess.Scalar("SELECT EXISTS (SELECT 1 FROM challan WHERE fin_year = @year AND ttum_generated AND challan_no IS NULL)",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear)));
        }

        /// <summary>
        /// Deletes the year's challans not yet numbered; their deductions are free again. True if
        /// any.
        /// </summary>
        public bool DeleteNullChallan()
        {
            return DataAccess.Execute("DELETE FROM challan WHERE fin_year = @year AND challan_no IS NULL",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear)) > 0;
        }

        /// <summary>
        /// Deletes the year's challans of the date given as dd/MM/yyyy text and frees their
        /// deductions; returns how many. Text that is not such a date finds none.
        /// </summary>
        public int DeleteChallansBasedOnDate(string dateText)
        {
            return DataAccess.Execute("DELETE FROM challan WHERE fin_year = @year AND challan_date = @date",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear), "date", Common.ConvertToDateTime(dateText.Trim()));
        }

        private static int[] ToIdArray(string ids)
        {
            return (ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Convert.ToInt32(id.Trim())).ToArray();
        }

        private static List<Challan> ToChallanList(DataTable table)
        {
            List<Challan> list = new List<Challan>();
            foreach (DataRow row in table.Rows)
            {
                Challan challan = new Challan();
                challan.ChallanID = Convert.ToInt32(row["id"]);
                challan.BranchID = Convert.ToInt32(row["branch_id"]);
                challan.BranchName = Convert.ToString(row["branch_name"]);
                challan.Quarter = Convert.ToInt32(row["quarter"]);
                challan.SectionID = Convert.ToInt32(row["section_id"]);
                challan.SectionName = Convert.ToString(row["section_name"]);
                challan.IsCompany = (bool)row["is_company"];
                challan.IncomeTax = Convert.ToDouble(row["income_tax"]);
                challan.Surcharge = Convert.ToDouble(row["surcharge"]);
                challan.EducationCess = Convert.ToDouble(row["cess"]);
                challan.TotalDedAmount = challan.IncomeTax + challan.Surcharge + challan.EducationCess;
                challan.BankChallanNumber = row["challan_no"] == DBNull.Value ? "0" : Convert.ToString(row["challan_no"]);
                challan.ChallanPaidDate = row["challan_date"] == DBNull.Value ? Common.DefaultDate : (DateTime)row["challan_date"];
                challan.BankBSRCode = Convert.ToString(row["bsr_code"]);
                list.Add(challan);
            }
            return list;
        }
    }
}
