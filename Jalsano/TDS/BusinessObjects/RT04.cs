using System;

namespace Jalsano.TDS.BusinessObjects
{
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

        public override string ToString() { throw new NotImplementedException(); }
        public string ToRT02String() { throw new NotImplementedException(); }
        public string ToRT02StringIB() { throw new NotImplementedException(); }
    }
}
