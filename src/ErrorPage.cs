/*
 * Shows two localized error headers and a retry link back to the loader page.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ClientDeploy
{
    public class ErrorPage : BasePage
    {
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Sets up the culture, resources and helper scripts from the base page.
            OnPageLoad(sender, e);
        }

        protected void Output_ErrorComponents()
        {
            CenterText(LocRM.GetString("ErrorHeader1"), 4);
            CenterText(LocRM.GetString("ErrorHeader2"), 4);

            // CenterText writes its text unencoded, so this anchor markup renders as a clickable
            // link.
            string text = "<a href=\"loader.aspx\" style='color:#ffffff;font:bold 14 Arial'>";
            text += LocRM.GetString("ErrorRetryLink");
            text += "</a>";

            CenterText(text, 3);
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
    }
}
