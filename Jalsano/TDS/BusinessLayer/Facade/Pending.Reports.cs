// Facade calls of this part not written yet; each leaves this file when it is.
using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        public DataTable GetBalanceParkedAmount(int month, int finYear, int bankCode) { throw new NotImplementedException(); }
        public DataTable GetRequiredAmount(int month, int bankCode, bool abConcept) { throw new NotImplementedException(); }
    }

    public partial class TextImportFacade
    {
        public DataSet GetDeductionMismatchDetail(int month, int finYear, int bankCode, bool abConcept) { throw new NotImplementedException(); }
        public DataTable GetDifferedAmount(int month, int fromMonth, int toMonth, int finYear, int bankCode, bool abConcept) { throw new NotImplementedException(); }
    }
}
