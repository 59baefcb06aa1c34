// Stand-in for the toolkit's modal popup extender: the popup panel is hidden unless Show() was
// called during the request, when it is rendered as a centred box over the page.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }
        public string BackgroundCssClass { get; set; }

        private bool shown;

        public void Show()
        {
            shown = true;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            WebControl popup = NamingContainer.FindControl(PopupControlID) as WebControl;
            if (popup != null)
            {
                popup.Style["display"] = shown ? "block" : "none";
                if (shown)
                {
                    popup.Style["position"] = "fixed";
                    popup.Style["top"] = "30%";
                    popup.Style["left"] = "35%";
                    popup.CssClass = BackgroundCssClass;
                }
            }
        }
    }
}
