using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class ChallanFacade
    {
        /// <summary>
        /// The make-payment switch: true while payments are disabled.
        /// </summary>
        public bool GetPaymentStatus()
        {
            return Convert.ToString(DataAccess.Scalar("SELECT value FROM setting WHERE name = 'MakePaymentDisabled'")) == "true";
        }

        public bool SavePaymentStatus(bool disable)
        {
            return DataAccess.Execute("INSERT INTO setting (name, value) VALUES ('MakePaymentDisabled', @value) ON CONFLICT (name) DO UPDATE SET value = @value",
                "value", disable ? "true" : "false") > 0;
        }
    }
}
