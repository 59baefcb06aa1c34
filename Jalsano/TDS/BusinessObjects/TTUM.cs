using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// One TTUM / GEFU transfer entry: a debit of a branch's parking account, or the closing credit
    /// to the account typed on the page. Each ToString* writes the fixed-width line of one bank.
    /// </summary>
    public class TTUM
    {
        public int BranchID { get; set; }
        public string AccountNo { get; set; }
        public string TranType { get; set; }
        public string Date { get; set; }
        public string MonthYear { get; set; }
        public string Particular1 { get; set; }
        public string Particular2 { get; set; }
        public string Amount { get; set; }

        /// <summary>
        /// The default layout (UBI, UB, SBP, IB, ...): account 16, D/C 1, date ddMMyyyy 8,
        /// particular1 30, particular2 20, amount 18 (paise, zero-padded by the caller).
        /// </summary>
        public override string ToString()
        {
            return Field(AccountNo, 16) + Field(TranType, 1) + Field(Date, 8) + Field(Particular1, 30) + Field(Particular2, 20) + Field(Amount, 18, '0');
        }

        /// <summary>
        /// The TTUM line of the KB group: account 16, currency 3, sol id 8 (Particular1),
        /// D/C 1, amount 17 with its decimal point, particulars 30. Layout 6 (KB) ends there;
        /// 14 (Corp), 3 (UCO) and 8 (AB/BOM, and CBI/Synd when a KB-group flag is set with them)
        /// add the value date.
        /// </summary>
        public string ToStringKB(int layout)
        {
            string line = Field(AccountNo, 16) + "INR" + Field(Particular1 == null ? "" : Particular1.Trim(), 8) + Field(TranType, 1) +
                          Field(Amount, 17, ' ') + Field(Particular2, 30);
            return layout == 6 ? line : line + Field(Date, 8);
        }

        /// <summary>
        /// CBI: account 17 zero-padded, transaction code 2 (54 debit, 01 credit), amount 16 in
        /// paise, date ddMMyyyy 8, branch code 8, particulars 30.
        /// </summary>
        public string ToStringCBI()
        {
            return Field(AccountNo, 17, '0') + Field(TranType, 2, '0') + Field(Amount, 16, '0') + Field(Date, 8) + Field(Particular1, 8) + Field(Particular2, 30);
        }

        /// <summary>
        /// KGSGB: account 16, D/C 1, amount 17, narration 30, month MONyy 5. A debit's narration is
        /// its Particular1 (branch code and MMYY) and form type; the credit carries its narration
        /// in Date.
        /// </summary>
        public string ToStringKGSGB()
        {
            string narration = string.IsNullOrEmpty(Particular1) ? Date : Particular1.Trim() + " " + Particular2;
            return Field(AccountNo, 16) + Field(TranType, 1) + Field(Amount, 17, ' ') + Field(narration, 30) + Field(MonthYear, 5);
        }

        /// <summary>
        /// TMB: account 16, D/C 1, amount 15 in whole rupees, date ddMMyyyy 8, narration 30,
        /// branch code 4 (blank on the credit).
        /// </summary>
        public string ToStringTMB()
        {
            return Field(AccountNo, 16) + Field(TranType, 1) + Field(Amount, 15, '0') + Field(Date, 8) + Field(Particular2, 30) + Field(Particular1, 4);
        }

        /// <summary>
        /// A text field of the given width: right-padded with blanks, or left-padded with the given
        /// character (numbers).
        /// </summary>
        private static string Field(string value, int width, char padLeft = '\0')
        {
            value = value ?? "";
            return padLeft == '\0' ? value.PadRight(width) : value.PadLeft(width, padLeft);
        }
    }
}
