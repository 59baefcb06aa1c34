// Facade calls of this part not written yet; each leaves this file when it is.
using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        public void DeleteChallanFromTemp(string ids) { throw new NotImplementedException(); }
        public int DeleteChallansBasedOnDate(string dateText) { throw new NotImplementedException(); }
        public bool DeleteNullChallan() { throw new NotImplementedException(); }
        public bool GetAutoChallanCount(int month) { throw new NotImplementedException(); }
        public int GetBulkDedDetailsMonthwiseCount(short month) { throw new NotImplementedException(); }
        public List<Challan> GetLockedDedDetailsMonthwise(int pageIndex, int pageSize, short month) { throw new NotImplementedException(); }
        public bool GetTTUMChallanCount() { throw new NotImplementedException(); }
        public int GetTempChallanDetailCount() { throw new NotImplementedException(); }
        public List<Challan> GetTempChallanDetails(int pageIndex, int pageSize) { throw new NotImplementedException(); }
        public bool NullChallanNoExist(int month) { throw new NotImplementedException(); }
        public bool SetExcludeINAC(string ids, bool exclude) { throw new NotImplementedException(); }
    }

    public partial class TextImportFacade
    {
        public bool SaveChallanForPayment(int month, int finYear, int bankCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public int SaveChallaninTemp(int month, int finYear, int type1, int type2, int type3, int bankCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public int SaveDeletedChallaninTemp(int month) { throw new NotImplementedException(); }
    }

    public partial class DeductorFacade
    {
        public void SaveDataAudit(string auditCode, int userId, string message, int branchId) { throw new NotImplementedException(); }
    }
}
