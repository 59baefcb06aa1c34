// Facade calls not written yet; each moves to its own file when it is.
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
        public void DeleteChallanFromTemp(string ids) { throw new NotImplementedException(); }
        public int DeleteChallansBasedOnDate(string dateText) { throw new NotImplementedException(); }
        public bool DeleteNullChallan() { throw new NotImplementedException(); }
        public bool GetAutoChallanCount(int month) { throw new NotImplementedException(); }
        public DataTable GetBalanceParkedAmount(int month, int finYear, int bankCode) { throw new NotImplementedException(); }
        public int GetBulkDedDetailsMonthwiseCount(short month) { throw new NotImplementedException(); }
        public List<RT01> GetIBOltasfile(string accountNo, bool isKBGroup) { throw new NotImplementedException(); }
        public List<Challan> GetLockedDedDetailsMonthwise(int pageIndex, int pageSize, short month) { throw new NotImplementedException(); }
        public List<RT01> GetRT01Data(int month, bool forTTUM, bool flag, int bankCode, string staffBranchCode, string opBranchCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public DataTable GetRequiredAmount(int month, int bankCode, bool abConcept) { throw new NotImplementedException(); }
        public bool GetTTUMChallanCount() { throw new NotImplementedException(); }
        public List<TTUM> GetTTUMData(int month, bool flag, int finYear, int bankCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public DataTable GetTTUMMonthList(int bankCode, bool abConcept, string staffBranchCode, string vendorBranchCode) { throw new NotImplementedException(); }
        public int GetTempChallanDetailCount() { throw new NotImplementedException(); }
        public List<Challan> GetTempChallanDetails(int pageIndex, int pageSize) { throw new NotImplementedException(); }
        public bool IsOltasBlocked() { throw new NotImplementedException(); }
        public bool NullChallanNoExist(int month) { throw new NotImplementedException(); }
        public void SaveOltasDetails(string details) { throw new NotImplementedException(); }
        public void SaveOltasFileDetails(string ttumFileName, string oltasFileName, DateTime createdOn) { throw new NotImplementedException(); }
        public bool SetExcludeINAC(string ids, bool exclude) { throw new NotImplementedException(); }
        public int UpdateNullChallan(string transactionNo, DateTime transactionDate, bool isBankIntegration, int bankCode) { throw new NotImplementedException(); }
    }

    public partial class TextImportFacade
    {
        public DataSet GetDeductionMismatchDetail(int month, int finYear, int bankCode, bool abConcept) { throw new NotImplementedException(); }
        public DataTable GetDifferedAmount(int month, int fromMonth, int toMonth, int finYear, int bankCode, bool abConcept) { throw new NotImplementedException(); }
        public List<string> GetText26QVSummary(bool isIB) { throw new NotImplementedException(); }
        public bool SaveChallanForPayment(int month, int finYear, int bankCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public int SaveChallaninTemp(int month, int finYear, int type1, int type2, int type3, int bankCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public int SaveDeletedChallaninTemp(int month) { throw new NotImplementedException(); }
        public void SaveRTFileNo() { throw new NotImplementedException(); }
        public void SetOltasStatus(int month, int fromMonth, int toMonth, bool isOltas, bool b2, bool b3, bool b4) { throw new NotImplementedException(); }
        public void UpdateRTFileNo(bool flag) { throw new NotImplementedException(); }
    }

    public partial class DeductorFacade
    {
        public void SaveDataAudit(string auditCode, int userId, string message, int branchId) { throw new NotImplementedException(); }
    }
}
