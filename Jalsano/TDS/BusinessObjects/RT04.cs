using System;
using System.Globalization;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The OLTAS trailers, one per major head: the nodal branch summary (record type 04, ToString)
    /// and the branch scroll (record type 02, ToRT02String). Fields are '^'-separated.
    /// </summary>
    public class RT04
    {
        public string RecordType { get; set; }
        public string BankCode { get; set; }
        public string BranchCode { get; set; }
        public string MajorHeadCode { get; set; }
        public string ErrorRefundCount { get; set; }
        public string ErrorChallanCount { get; set; }
        public double TotalRefundAmount { get; set; }
        public string BranchCount { get; set; }
        public string Trans_Date { get; set; }
        public string Refund_Date { get; set; }
        public string ChallanCount { get; set; }
        public double TotalChallanAmount { get; set; }
        public string ZAOCode { get; set; }
        public string BranchScroll { get; set; }
        public string RefundCount { get; set; }
        public bool IsSBP { get; set; }
        public bool IsCalmera { get; set; }
        public bool IsZENVIVO { get; set; }
        public string BranchScrollHeaderDate { get; set; }
        public string PaymentBranchScroll { get; set; }
        public string NodalbranchCollectionScroll { get; set; }
        public string NodalbranchCollectionScrollDate { get; set; }

        /// <summary>
        /// The nodal branch summary: 04^bank^branch^major head^branches^challans^challan
        /// amount^refunds^refund amount^error challans^error refunds^date^refund date^ZAO code.
        /// </summary>
        public override string ToString()
        {
            return RecordType + "^" + BankCode + "^" + BranchCode + "^" + MajorHeadCode + "^" + BranchCount + "^" + ChallanCount + "^" + Amount(TotalChallanAmount) + "^" +
                RefundCount + "^" + Amount(TotalRefundAmount) + "^" + ErrorChallanCount + "^" + ErrorRefundCount + "^" + Trans_Date + "^" + Refund_Date + "^" + ZAOCode;
        }

        /// <summary>
        /// The branch scroll: 02^bank^branch^major head^scroll^date^challans^amount^ZAO code.
        /// SBP's record type already holds the head ("02002002") and carries refund and error
        /// counts in place of the ZAO code; Calmera adds the scroll header date, the payment branch
        /// scroll and the nodal collection scroll and its date; ZENVIVO gives the amount in paise
        /// (15 digits).
        /// </summary>
        public string ToRT02String()
        {
            if (IsSBP)
            {
                return RecordType + "^" + BankCode + "^" + BranchCode + "^" + BranchScroll + "^" + Trans_Date + "^" + ChallanCount + "^" + Amount(TotalChallanAmount) + "^" +
                    RefundCount + "^" + Amount(TotalRefundAmount) + "^" + ErrorChallanCount + "^" + ErrorRefundCount;
            }
            if (IsCalmera)
            {
                return RecordType + "^" + BankCode + "^" + BranchCode + "^" + MajorHeadCode + "^" + BranchScroll + "^" + BranchScrollHeaderDate + "^" + PaymentBranchScroll + "^" +
                    NodalbranchCollectionScroll + "^" + NodalbranchCollectionScrollDate + "^" + ChallanCount + "^" + Amount(TotalChallanAmount) + "^" + ZAOCode;
            }
            if (IsZENVIVO)
            {
                return RecordType + "^" + BankCode + "^" + BranchCode + "^" + MajorHeadCode + "^" + BranchScroll + "^" + Trans_Date + "^" + ChallanCount + "^" +
                    Math.Round(TotalChallanAmount * 100).ToString("000000000000000", CultureInfo.InvariantCulture) + "^" + ZAOCode;
            }
            return RecordType + "^" + BankCode + "^" + BranchCode + "^" + MajorHeadCode + "^" + BranchScroll + "^" + Trans_Date + "^" + ChallanCount + "^" + Amount(TotalChallanAmount) + "^" + ZAOCode;
        }

        /// <summary>
        /// The branch scroll of the remittance file: 02^bank^branch^major head^scroll^challans^
        /// amount^date.
        /// </summary>
        public string ToRT02StringIB()
        {
            return RecordType + "^" + BankCode + "^" + BranchCode + "^" + MajorHeadCode + "^" + BranchScroll + "^" + ChallanCount + "^" + Amount(TotalChallanAmount) + "^" + Trans_Date;
        }

        private static string Amount(double value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
