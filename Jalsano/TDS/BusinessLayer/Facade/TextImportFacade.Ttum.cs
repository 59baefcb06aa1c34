using Jalsano.Framework;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public partial class TextImportFacade
    {
        /// <summary>
        /// Records the month's OLTAS / TTUM status. With isOltas the month's numbered challans are
        /// marked as sent in an OLTAS file; without it its unnumbered challans are marked as having
        /// a TTUM.
        /// </summary>
        public void SetOltasStatus(int month, int fromMonth, int toMonth, bool isOltas, bool b2, bool b3, bool b4)
        {
            int year = Common.ConvertToInt(SessionHelper.Current.FinYear);
            DataAccess.Execute("INSERT INTO oltas_status (month, fin_year, p2, p3, b1, b2, b3, b4) VALUES (@month, @year, @p2, @p3, @b1, @b2, @b3, @b4)",
                "month", month, "year", year, "p2", fromMonth, "p3", toMonth, "b1", isOltas, "b2", b2, "b3", b3, "b4", b4);
            if (isOltas)
            {
                DataAccess.Execute("UPDATE challan SET oltas_generated = true WHERE month = @month AND fin_year = @year AND challan_no IS NOT NULL AND NOT oltas_generated",
                    "month", month, "year", year);
            }
            else
            {
                DataAccess.Execute("UPDATE challan SET ttum_generated = true WHERE month = @month AND fin_year = @year AND challan_no IS NULL",
                    "month", month, "year", year);
            }
        }
    }
}
