/*
 * Carries one challan's branch, section, company flag, amounts, part-payment flag and bank details
 * as plain settable properties with no logic; nothing here keeps TotalDedAmount equal to the three
 * amounts, and an unset ChallanPaidDate is DateTime.MinValue.
 */
using System;

namespace Jalsano.TDS.BusinessObjects
{
    public class Challan
    {
        public int ChallanID { get; set; }
        public int BranchID { get; set; }
        public string BranchName { get; set; }
        public int Quarter { get; set; }
        public int SectionID { get; set; }
        public string SectionName { get; set; }
        public bool IsCompany { get; set; }
        public double IncomeTax { get; set; }
        public double Surcharge { get; set; }
        public double EducationCess { get; set; }
        public double TotalDedAmount { get; set; }
        public bool HasPartPayment { get; set; }
        public string BankChallanNumber { get; set; }
        public DateTime ChallanPaidDate { get; set; }
        public string BankBSRCode { get; set; }
    }
}
