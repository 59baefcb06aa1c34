using System;

namespace Jalsano.TDS.BusinessObjects
{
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

        public override string ToString() { throw new NotImplementedException(); }
        public string ToStringKB(int layout) { throw new NotImplementedException(); }
        public string ToStringCBI() { throw new NotImplementedException(); }
        public string ToStringKGSGB() { throw new NotImplementedException(); }
        public string ToStringTMB() { throw new NotImplementedException(); }
    }
}
