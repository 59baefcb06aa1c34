using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        private const string RT01Select = @"SELECT c.is_company, c.fin_year, c.month, c.income_tax, c.surcharge, c.cess, c.challan_no, c.challan_date,
                c.transaction_no, b.branch_code, b.branch_name, b.bsr_code, s.form_type, s.nature_of_payment, a.account_no,
                (SELECT value FROM setting WHERE name = 'RTFileNo') AS rt_file_no
            FROM challan c JOIN branch b ON b.branch_id = c.branch_id JOIN section s ON s.section_id = c.section_id
            LEFT JOIN branch_account a ON a.branch_id = c.branch_id AND a.form_type = s.form_type
            WHERE c.fin_year = @year";

        /// <summary>
        /// The challans a pass takes: the unnumbered ones when forTTUM, else the numbered ones not
        /// yet sent in an OLTAS file.
        /// </summary>
        private static string ChallansToSend(bool forTTUM)
        {
            return forTTUM ? "c.challan_no IS NULL" : "c.challan_no IS NOT NULL AND NOT c.oltas_generated";
        }

        /// <summary>
        /// An RT01 per challan of the month: the unnumbered ones when forTTUM, else the numbered
        /// ones not yet sent in an OLTAS file. The scroll (RT1FileNumber) is "C" for company
        /// challans (major head 0020) or "I" (0021), followed by the current RT file number.
        /// </summary>
        public List<RT01> GetRT01Data(int month, bool forTTUM, bool flag, int bankCode, string staffBranchCode, string opBranchCode, bool abConcept, string vendorBranchCode)
        {
            return ToRT01List(DataAccess.Table(RT01Select + " AND c.month = @month AND " +
                ChallansToSend(forTTUM) + " ORDER BY c.id",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear), "month", month));
        }

        /// <summary>
        /// An RT01 per numbered challan of the year not yet sent, with AccNo set to the account
        /// given; for the KB group, to the branch's parking account of the challan's form type.
        /// </summary>
        public List<RT01> GetIBOltasfile(string accountNo, bool isKBGroup)
        {
            List<RT01> list = ToRT01List(DataAccess.Table(RT01Select + " AND c.challan_no IS NOT NULL AND NOT c.oltas_generated ORDER BY c.id",
                "year", Common.ConvertToInt(SessionHelper.Current.FinYear)));
            foreach (RT01 item in list)
            {
                if (!isKBGroup || string.IsNullOrEmpty(item.AccNo))
                {
                    item.AccNo = accountNo;
                }
            }
            return list;
        }

        public void SaveOltasDetails(string details)
        {
            DataAccess.Execute("INSERT INTO oltas_log (details) VALUES (@details)", "details", details);
        }

        public void SaveOltasFileDetails(string ttumFileName, string oltasFileName, DateTime createdOn)
        {
            DataAccess.Execute("INSERT INTO oltas_log (ttum_file, oltas_file, created_on) VALUES (@ttum, @oltas, @created)",
                "ttum", ttumFileName, "oltas", oltasFileName, "created", createdOn);
        }

        private static List<RT01> ToRT01List(DataTable table)
        {
            List<RT01> list = new List<RT01>();
            foreach (DataRow row in table.Rows)
            {
                bool company = (bool)row["is_company"];
                int year = Convert.ToInt32(row["fin_year"]);
                string formType = Convert.ToString(row["form_type"]);
                RT01 item = new RT01();
                item.SerialNo = list.Count + 1;
                item.RT1FileNumber = (company ? "C" : "I") + Convert.ToString(row["rt_file_no"]);
                item.MajorHeadCode = company ? "0020" : "0021";
                item.MinorHeadCode = "200";
                item.BSRCode = Convert.ToString(row["bsr_code"]);
                item.ChallanDate = row["challan_date"] == DBNull.Value ? Common.DefaultDate : (DateTime)row["challan_date"];
                item.ChallanSerialNo = row["challan_no"] == DBNull.Value ? "0" : Convert.ToString(row["challan_no"]);
                item.TransactionNo = Convert.ToString(row["transaction_no"]);
                item.BranchCode = Convert.ToString(row["branch_code"]);
                item.BranchName = Convert.ToString(row["branch_name"]);
                item.FormType = formType;
                item.NatureofPayment = Convert.ToString(row["nature_of_payment"]);
                item.EntryType = formType == "24Q" ? 1 : formType == "26QI" ? 2 : formType == "26QV" ? 3 : formType == "27Q" ? 4 : 5;
                item.AssessmentYear = (year + 1) + "-" + ((year + 2) % 100).ToString("00");
                item.Month = Convert.ToInt32(row["month"]);
                item.Year = year;
                item.IncomeTax = Convert.ToDouble(row["income_tax"]);
                item.Surcharge = Convert.ToDouble(row["surcharge"]);
                item.EducationCess = Convert.ToDouble(row["cess"]);
                item.TotalAmountpaid = item.IncomeTax + item.Surcharge + item.EducationCess;
                item.AccNo = Convert.ToString(row["account_no"]);
                list.Add(item);
            }
            return list;
        }
    }
}
