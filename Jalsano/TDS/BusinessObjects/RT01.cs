using System;

namespace Jalsano.TDS.BusinessObjects
{
    public class RT01
    {
        public string RT1FileNumber { get; set; }
        public string ZAOCode { get; set; }
        public string MajorHeadCode { get; set; }
        public double TotalAmountpaid { get; set; }
        public string AccNo { get; set; }
        public string NatureofPayment { get; set; }
        public string ChallanSerialNo { get; set; }
        public int EntryType { get; set; }
        public bool IsSBP { get; set; }
        public bool IsUCO { get; set; }
        public bool IsCBI { get; set; }
        public bool IsJK { get; set; }
        public string UserID { get; set; }
        public string FinancialYear { get; set; }

        public override string ToString() { throw new NotImplementedException(); }
        public string ToStringIB() { throw new NotImplementedException(); }
        public string ToStringKB() { throw new NotImplementedException(); }
        public string ToStringTMB() { throw new NotImplementedException(); }
        public string ToStringAB() { throw new NotImplementedException(); }
        public string ToStringJK() { throw new NotImplementedException(); }
        public string ToStringBOM() { throw new NotImplementedException(); }
    }
}
