/*
 * Shows update progress while ActiveX cab packages are pushed to the browser. When the registry
 * marks the Access Engine product as installed, the page writes an object tag whose codebase
 * carries the registered CAB version. A blinking status line goes with it and is later replaced by
 * a finished message. installCabfile emits object tags for packages in the Video_Engine folder and
 * reports each one through a single info box, which setInfoBox creates on first use.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Win32;
using System.IO;

namespace ClientDeploy
{
    public class CustomPage : BasePage
    {
        /// <summary>
        /// Per page instance; tells setInfoBox whether the div has already been written.
        /// </summary>
        private bool infoBoxWritten;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            OnPageLoad(sender, e);
        }

        protected void Output_WaitForNavigate()
        {
            CenterText(LocRM.GetString("CustomHeader1"), 4);
            CenterText(LocRM.GetString("CustomHeader2"), 4);
        }

        protected void Output_AccessEngine_Cab()
        {
            if (GetProductIsInstalledFromRegistry("Access Engine"))
            {
                string cabversion = GetCabVersionFromRegistry();
                string codebase = "./Packages/DlgMgrAX-IE.cab";
                if (cabversion.Length > 0)
                {
                    cabversion = cabversion.Replace('.', ',');
                    string CabVersionLoaderAppend = "#version=" + cabversion;
                    codebase = codebase + CabVersionLoaderAppend;
                    
                }
   
                string objectTag = "<OBJECT  WIDTH=1 HEIGHT=1 \r\n\t\t\t\t\t\t\t\t\t\t\tclassid='CLSID:BBAE9915-DBAC-4403-8274-74E4DA6BE69D'\r\n\t\t\t\t\t\t\t\t\t\t\tcodebase='" + codebase + "' >\r\n\t\t\t\t\t\t\t\t\t\t    <param name='NoInitialize' value='-1'>\r\n\t\t\t\t\t\t\t\t\t\t  </OBJECT>";
                CenterText("-", 4);
                CenterText(LocRM.GetString("AccessEngine_Update"), 4, "textAccessEngineUpdate");
                // The blink starts before the object tag is emitted. It is stopped, and the text
                // replaced by the finished message, only after the tag.
                WriteScriptToClient("blinkText('textAccessEngineUpdate')");
                Response.Write("\r\n" + objectTag);
                WriteScriptToClient("blink(false)");
                WriteScriptToClient("setText('textAccessEngineUpdate', '" + LocRM.GetString("AccessEngine_Update_Finished") + "')");
            }
            
        }

        protected string GetCabVersionFromRegistry()
        {
            string rVersion = "";
            String baseRegKey = "SOFTWARE\\Security Systems\\Access Engine\\DialogManager";
            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(baseRegKey);
            if (baseKey != null)
            {
                try
                {
                    // Returns an empty string when the key or value is missing or the value is not
                    // a string.
                    string sValue = (string)baseKey.GetValue("CAB-Version");
                    rVersion = (sValue != null) ? sValue : "";
                }
                catch (Exception) { }
                finally
                {
                    baseKey.Close();
                }
            }

            return rVersion;
        }

        protected void setInfoBox(string message)
        {
            if (!infoBoxWritten)
            {
                Response.Write("<div id=divUpdateinfo align=center style='font:bold 14px Arial'></div>");
                infoBoxWritten = true;
            }
            // Later calls only replace the text of the existing div. The message is placed between
            // single quotes inside the script.
            Response.Write("<script>document.all.divUpdateinfo.innerText='" + message + "';</script>");
        }


        protected void installCabfile(string classId, string filename, string cabVersion)
        {
            string message = LocRM.GetString("Component_Update") +
                                "<" + filename + "> ...";

            setInfoBox(message);
            string codebase = "./Packages/Video_Engine/" + filename;
            // Only a null version omits the suffix; an empty string still appends "#Version=".
            if (cabVersion != null)
            {
                codebase = (codebase + "#Version=" + cabVersion);
            }
            string insertString = "<OBJECT classid=\"CLSID:" + classId +
                                    "\" codebase=\"" + codebase +
                                    "\" style=\"width: 0px; height: 0px; border: 0px; background-color: transparent;\"></OBJECT><br>";
            Response.Write(insertString);
        }


        protected bool VIEInstalled()
        {
            // Checks for the loader cab on disk under the site's Packages folder, not in the
            // registry.
            string fileName = Server.MapPath("./Packages/Video_Engine/VE_Loader.cab");
            return File.Exists(fileName);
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
