using System;
using System.Globalization;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The OLTAS challan detail record (record type 01): one per challan paid. The lines are
    /// '^'-separated and carry the branch scroll number as "^C&lt;n&gt;^" (major head 0020) or
    /// "^I&lt;n&gt;^" (0021), which the callers replace with the scroll numbers typed on the page.
    /// </summary>
    public class RT01
    {
        public int SerialNo { get; set; }
        public string RT1FileNumber { get; set; }
        public string ZAOCode { get; set; }
        public string BSRCode { get; set; }
        public DateTime ChallanDate { get; set; }
        public string ChallanSerialNo { get; set; }
        public string TransactionNo { get; set; }
        public string MajorHeadCode { get; set; }
        public string MinorHeadCode { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public string FormType { get; set; }
        public string AssessmentYear { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        public double IncomeTax { get; set; }
        public double Surcharge { get; set; }
        public double EducationCess { get; set; }
        public double Interest { get; set; }
        public double Others { get; set; }
        public double TotalAmountpaid { get; set; }
        public string AccNo { get; set; }
        public string NatureofPayment { get; set; }
        public int EntryType { get; set; }
        public bool IsSBP { get; set; }
        public bool IsUCO { get; set; }
        public bool IsCBI { get; set; }
        public bool IsJK { get; set; }
        public string UserID { get; set; }
        public string FinancialYear { get; set; }

        /// <summary>
        /// The RT01 line: 01^serial^BSR code^date of tender^challan serial^major head^minor
        /// head^branch^name^assessment year^nature of payment^tax^surcharge^cess^interest^others^
        /// total^scroll^ZAO code. CBI puts the CIN (BSR code, date and serial in one) in place of
        /// the three; UCO adds the bank's transaction number after the total; JK adds the period
        /// (MM-yyyy) after the nature of payment; SBP dates ddMMyy and ends at the scroll.
        /// </summary>
        public override string ToString()
        {
            string line = "01^" + SerialNo.ToString("00000") + "^";
            if (IsCBI)
            {
                line += BSRCode + ChallanDate.ToString("ddMMyyyy") + ChallanSerialNo.PadLeft(5, '0') + "^";
            }
            else
            {
                line += BSRCode + "^" + ChallanDate.ToString(IsSBP ? "ddMMyy" : "ddMMyyyy") + "^" + ChallanSerialNo + "^";
            }
            line += MajorHeadCode + "^" + MinorHeadCode + "^" + BranchCode + "^" + BranchName + "^" + AssessmentYear + "^" + NatureofPayment + "^";
            if (IsJK)
            {
                line += Period() + "^";
            }
            line += Amount(IncomeTax) + "^" + Amount(Surcharge) + "^" + Amount(EducationCess) + "^" + Amount(Interest) + "^" + Amount(Others) + "^" + Amount(TotalAmountpaid) + "^";
            if (IsUCO)
            {
                line += TransactionNo + "^";
            }
            line += RT1FileNumber + "^";
            if (!IsSBP)
            {
                line += ZAOCode;
            }
            return line;
        }

        /// <summary>
        /// The TDS remittance line of the zonal files: the account debited, the branch, the
        /// challan and the amounts.
        /// </summary>
        public string ToStringIB()
        {
            return AccNo + "^" + BranchCode + "^" + BranchName + "^" + FormType + "^" + NatureofPayment + "^" + Period() + "^" + ChallanSerialNo + "^" +
                ChallanDate.ToString("dd/MM/yyyy") + "^" + BSRCode + "^" + Amount(IncomeTax) + "^" + Amount(Surcharge) + "^" + Amount(EducationCess) + "^" + Amount(TotalAmountpaid);
        }

        /// <summary>
        /// The direct tax payment line (comma-separated): debit account, branch, major and minor
        /// head, nature of payment, assessment year, amounts, challan serial and date.
        /// </summary>
        public string ToStringKB()
        {
            return string.Join(",", AccNo, BranchCode, BranchName, MajorHeadCode, MinorHeadCode, NatureofPayment, AssessmentYear,
                Amount(IncomeTax), Amount(Surcharge), Amount(EducationCess), Amount(Interest), Amount(Others), Amount(TotalAmountpaid),
                ChallanSerialNo, ChallanDate.ToString("dd/MM/yyyy"));
        }

        /// <summary>
        /// The direct tax payment line in the '|'-separated layout, with the period and the total
        /// in paise.
        /// </summary>
        public string ToStringTMB()
        {
            return string.Join("|", AccNo, BranchCode, BranchName, MajorHeadCode, MinorHeadCode, NatureofPayment, AssessmentYear, Period(),
                Amount(IncomeTax), Amount(Surcharge), Amount(EducationCess), Amount(TotalAmountpaid),
                Math.Round(TotalAmountpaid * 100).ToString("0", CultureInfo.InvariantCulture), ChallanSerialNo, ChallanDate.ToString("ddMMyyyy"));
        }

        /// <summary>
        /// The RT01 line (as ToString) followed by the financial year and the user who made the
        /// file.
        /// </summary>
        public string ToStringAB()
        {
            return ToString() + (IsSBP ? "" : "^") + FinancialYear + "^" + UserID;
        }

        /// <summary>
        /// The JK RT01 line: the period, the major head and the scroll first, then the challan and
        /// its amounts.
        /// </summary>
        public string ToStringJK()
        {
            return "01^" + Period() + "^" + MajorHeadCode + "^" + RT1FileNumber + "^" + BSRCode + "^" + ChallanDate.ToString(IsJK ? "dd-MM-yyyy" : "ddMMyyyy") + "^" +
                ChallanSerialNo + "^" + BranchCode + "^" + NatureofPayment + "^" + Amount(IncomeTax) + "^" + Amount(Surcharge) + "^" + Amount(EducationCess) + "^" + Amount(TotalAmountpaid);
        }

        /// <summary>
        /// The direct tax line (comma-separated) with the financial year and user; the SBP form
        /// dates it ddMMyy.
        /// </summary>
        public string ToStringBOM()
        {
            return string.Join(",", FinancialYear, BranchCode, BranchName, MajorHeadCode, MinorHeadCode, NatureofPayment, AssessmentYear,
                Amount(IncomeTax), Amount(Surcharge), Amount(EducationCess), Amount(TotalAmountpaid), BSRCode, ChallanSerialNo,
                ChallanDate.ToString(IsSBP ? "ddMMyy" : "dd/MM/yyyy"), UserID);
        }

        private string Period()
        {
            return Month.ToString("00") + "-" + (Month < 4 ? Year + 1 : Year);
        }

        private static string Amount(double value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
