// Facade calls of this part not written yet; each leaves this file when it is.
using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        public int ClearTTUM(int month) { throw new NotImplementedException(); }
        public string CreateChallanForNull(bool isBankIntegration, int bankCode) { throw new NotImplementedException(); }
        public List<TTUM> GetTTUMData(int month, bool flag, int finYear, int bankCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public DataTable GetTTUMMonthList(int bankCode, bool abConcept, string staffBranchCode, string vendorBranchCode) { throw new NotImplementedException(); }
        public bool IsOltasBlocked() { throw new NotImplementedException(); }
        public int UpdateNullChallan(string transactionNo, DateTime transactionDate, bool isBankIntegration, int bankCode) { throw new NotImplementedException(); }
    }

    public partial class TextImportFacade
    {
        public void SetOltasStatus(int month, int fromMonth, int toMonth, bool isOltas, bool b2, bool b3, bool b4) { throw new NotImplementedException(); }
    }
}
