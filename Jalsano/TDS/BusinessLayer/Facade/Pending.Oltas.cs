// Facade calls of this part not written yet; each leaves this file when it is.
using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        public List<RT01> GetIBOltasfile(string accountNo, bool isKBGroup) { throw new NotImplementedException(); }
        public List<RT01> GetRT01Data(int month, bool forTTUM, bool flag, int bankCode, string staffBranchCode, string opBranchCode, bool abConcept, string vendorBranchCode) { throw new NotImplementedException(); }
        public void SaveOltasDetails(string details) { throw new NotImplementedException(); }
        public void SaveOltasFileDetails(string ttumFileName, string oltasFileName, DateTime createdOn) { throw new NotImplementedException(); }
    }

    public partial class TextImportFacade
    {
        public List<string> GetText26QVSummary(bool isIB) { throw new NotImplementedException(); }
        public void SaveRTFileNo() { throw new NotImplementedException(); }
        public void UpdateRTFileNo(bool flag) { throw new NotImplementedException(); }
    }
}
