namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// One row of the CB fund-transfer workbook; the properties are its columns, in order.
    /// </summary>
    public class TTUMEXCEL
    {
        public string FromDP { get; set; }
        public string FromGL { get; set; }
        public string Amount { get; set; }
        public string TODP { get; set; }
        public string TOGL { get; set; }
        public string TxnDescription { get; set; }
    }
}
