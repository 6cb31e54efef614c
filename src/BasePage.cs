/*
 * Base page for the deployment pages. On load it chooses a culture from the machine-wide registry
 * language setting, turns off response caching, loads the string resources and writes a block of
 * client helper scripts. Derived pages then call its helpers to write centered text and inline
 * scripts into the response, and to read the product version and installed-product flags from the
 * registry. The helper script has to reach the browser before any WriteScriptToClient call that
 * uses blinkText, blink or setText. OnPageLoad writes it as its last step.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using System.Resources;

namespace ClientDeploy
{
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// Null until OnPageLoad assigns it, so every GetString call in a derived page must run
        /// after OnPageLoad.
        /// </summary>
        protected System.Resources.ResourceManager LocRM;

        /// <summary>
        /// Returns the ProductVersion string under the platform key. It returns an empty string
        /// when the key or value is missing, or when the value is not a string, because the failed
        /// cast is swallowed.
        /// </summary>
        protected string GetProductVersionFromRegistry()
        {
            string rVersion = "";

            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(sPlattformBaseRegKey);
            if (baseKey != null)
            {
                try
                {
                    string sValue = (string)baseKey.GetValue("ProductVersion");
                    rVersion = (sValue != null) ? sValue : "";
                }
                catch (Exception)
                {}
                finally
                {
                    baseKey.Close();
                }
            }

            return rVersion;
        }

        protected bool GetProductIsInstalledFromRegistry(string productName)
        {
            bool rValue = false;

            RegistryKey subKey = Registry.LocalMachine.OpenSubKey(sPlattformBaseRegKey + "InstalledProducts");
            if (subKey != null)
            {
                try
                {
                    // A missing value makes GetValue return null and ToString throw, which the
                    // catch turns into false. A string "1" and a DWORD 1 both give true.
                    rValue = subKey.GetValue(productName).ToString() == "1";
                }
                catch (Exception)
                {}
                finally
                {
                    subKey.Close();
                }
            }

            return rValue;
        }

        protected string GetLanguageFromRegistry()
        {
            string rValue = "de";

            RegistryKey subKey = Registry.LocalMachine.OpenSubKey(sPlattformBaseRegKey);
            if (subKey != null)
            {
                try
                {
                    // Language holds an integer LCID, so 1055 becomes "tr-TR". A non-integer value
                    // or an unknown LCID throws and leaves the default "de".
                    int value = (int)subKey.GetValue("Language");
                    CultureInfo info = new CultureInfo(value);

                    rValue = info.Name;
                }
                catch (Exception)
                {}
                finally
                {
                    subKey.Close();
                }
            }

            return rValue;
        }

        protected void CenterText(string text, int textSize, string id)
        {
            Response.Write("<p align=center id=" + id + "><font face=\"Arial\" size=\"" +
                textSize.ToString() + "\">");
            Response.Write(text);
            Response.Write("</font></p>\r\n");
        }

        protected void CenterText(string text, int textSize)
        {
            CenterText(text, textSize, "");
        }

        protected void OnPageLoad(object sender, EventArgs e)
        {
            const int TurkishLCID = 1055;
            String language = GetLanguageFromRegistry();
            CultureInfo culture = CultureInfo.CreateSpecificCulture(language);
            // For Turkish only the UI culture switches, so formatting and string comparisons keep
            // the thread's existing culture.
            if (TurkishLCID != culture.LCID)
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Thread.CurrentThread.CurrentUICulture = culture;

            // Output depends on the registry and the browser, so no cached copy is reused.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            LocRM = new ResourceManager("ClientDeploy.ClientDeploy", typeof(ClientDeploy).Assembly);

            InsertClientHelperScripts();
        }

        protected void InsertClientHelperScripts()
        {
            Response.Write(@"  
                        <script>
						        var pTag;
                                var oTimer;
						        function blinkText(id)	
                                {
                                    pTag = document.getElementById(id);
                                    if (pTag) blink(true);
						        }

						        function blink(val)
						        {
							        if (val==true)
							        {
								        pTag.style.color=(pTag.currentStyle.color=='white')? '#C7CFDC':'white';
								        oTimer = setTimeout('blink(true)',1000);
							        }
                                    else clearTimeout(oTimer);
                                        
						        }

                                function setText(id, text)
                                {
                                    var o = document.getElementById(id);
                                    if (o.childNodes.length>0) o = o.childNodes[0];
                                    o.innerText = text;
                                }
						
						</script>
                        ");
        }

        protected void WriteScriptToClient(string scriptCode)
        {
            Response.Write("\r\n<script>" + scriptCode + "</script>\r\n");
        }

        /// <summary>
        /// Ends with a backslash so that subkey names such as InstalledProducts can be appended
        /// directly.
        /// </summary>
        protected string sPlattformBaseRegKey = "SOFTWARE\\Security Systems\\Platform\\";
    }
}
