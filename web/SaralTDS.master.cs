/*
 * Master page keeping a panel header string in view state.
 */
using System.Web.UI;

public partial class SaralTDS : MasterPage
{
    public string PanelHeader
    {
        get { return ViewState["PanelHeader"] as string; }
        set { ViewState["PanelHeader"] = value; }
    }
}
