/*
 * Identifies the requesting browser from its capabilities and user-agent string, then decides
 * whether to emit the loader ActiveX object. Internet Explorer is recognized by a Trident token or
 * by the capabilities browser name, and must be version 5.5 or later. For such a browser the page
 * writes an object tag whose codebase carries the registered product version, with parameters
 * taken from registry flags and the request scheme. Other browsers and older IE versions get
 * localized error lines instead. Registry lookups fall back to defaults whenever a key or value
 * cannot be read.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace ClientDeploy
{
    public class LoaderPage : BasePage
    {
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            OnPageLoad(sender, e);
        }

        protected string LoaderTitle()
        {
            return LocRM.GetString("LoaderTitle");
        }

        /// <summary>
        /// A product version "5.2.1" gives "Packages/loader.cab#version=5,2,1". An empty version
        /// leaves the bare cab path.
        /// </summary>
        protected string GetLoaderCodebase()
        {
            string rValue = "Packages/loader.cab";
            string cabVersion = GetProductVersionFromRegistry();
            string CabVersionLoaderAppend = "";
            if (cabVersion.Length > 0)
            {
                cabVersion = cabVersion.Replace('.', ',');
                CabVersionLoaderAppend = "#version=" + cabVersion;
            }
            rValue = rValue + CabVersionLoaderAppend;

            return rValue;
        }

        /// <summary>
        /// Returns the first token after the pattern, cut at a space, comma or semicolon, so a user
        /// agent ending in "Edge/18.17763" gives "18.17763". The match ignores case but Regex.Split
        /// does not, so a mismatch in case alone leaves one part and an empty result.
        /// </summary>
        private String BrowserVersionInfo(string sUserAgent, string sPattern)
        {
            string sResult = string.Empty;

            try
            {
                Match match = Regex.Match(sUserAgent, sPattern, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    string[] parts = Regex.Split(sUserAgent, sPattern);
                    if (parts.Length > 1)
                    {
                        char[] separators = { ' ', ',', ';' };
                        string[] tokens = parts[1].Split(separators);
                        if (tokens.Length > 0)
                        {
                            sResult = tokens[0];
                        }
                    }
                }
            }
            catch
            { }

            return sResult;
        }

        protected void Output()
        {
            // Starts true and is cleared in the non-IE branch. IETrueVersion stays 0 unless a
            // Trident token is found.
            bool TrueIEBrowser = true;
            int IETrueVersion = 0;

            CenterText(LocRM.GetString("LoaderHeader1"), 4);
            CenterText(LocRM.GetString("LoaderHeader2"), 4);
            CenterText(LocRM.GetString("LoaderHeader3"), 4, "textLoaderHeader3");
            CenterText("-", 4);

            HttpBrowserCapabilities bc = Request.Browser;
            string browsertext = LocRM.GetString("Browser") + " ";

            Match match = Regex.Match(Request.UserAgent, @"Trident\/\d{1,2}\.\d", RegexOptions.IgnoreCase);
            // Either test alone is enough, so a Trident token counts as IE whatever the
            // capabilities report.
            if (match.Success || (bc.Browser == "IE"))
            {
                // The IE version is the Trident version plus 4.
                if (match.Success)
                {
                    string matchTridentV = match.Groups[0].Value;

                    int index = matchTridentV.IndexOf('.');
                    // The slice skips the 8 characters of "Trident/". In "Trident/7.0" the dot is
                    // at index 9, which gives "7" and a reported version of 11; "Trident/10.0"
                    // gives "10".
                    IETrueVersion = Convert.ToInt32(matchTridentV.Substring(8, index - 8));
                }
                browsertext = browsertext + "IE , " + LocRM.GetString("Version") + " " + (match.Success ? Convert.ToString(IETrueVersion + 4) : HttpUtility.HtmlEncode(bc.Version));
            }
            else
            {
                

                String sBrowser = String.Empty;
                string version = string.Empty;

                // Check if Firefox or Safari Browser
                if (bc.Browser.Equals("Firefox") || bc.Browser.Equals("Safari"))
                {
                    sBrowser = bc.Browser;
                }
                else
                {
                    string regexOpera = "OPR/"; // Opera
                    string regexEdge = "Edge/"; // Windows 10

                    Match opera = Regex.Match(Request.UserAgent, regexOpera, RegexOptions.IgnoreCase);
                    Match edge = Regex.Match(Request.UserAgent, regexEdge, RegexOptions.IgnoreCase);

                    // Opera is tested first, so a user agent with both tokens is reported as
                    // Opera.
                    if (opera.Success)
                    {
                        sBrowser = "Opera";
                        version = BrowserVersionInfo(Request.UserAgent, regexOpera);
                    }
                    else if (edge.Success)
                    {
                        sBrowser = "Edge";
                        version = BrowserVersionInfo(Request.UserAgent, regexEdge);
                    }
                    else
                    {
                        sBrowser = "Either " + bc.Browser + " Or other unidentified browser";

                    }
                }
                // overwrite with false as cannot be IE.
                TrueIEBrowser = false;
                
                string o_strVersion = string.Empty;
                // Firefox, Safari and unrecognized browsers never set version, so they always show
                // the capabilities version.
                if (!String.IsNullOrEmpty(version))
                {
                    o_strVersion = version;
                }
                else
                {
                    o_strVersion = Request.Browser.Version;
                }

                browsertext = browsertext + HttpUtility.HtmlEncode(sBrowser) + " , " + LocRM.GetString("Version") + " " + HttpUtility.HtmlEncode(o_strVersion);
            }

            CenterText(browsertext, 4);

            bool bOutputCodebaseScript = false;
            string noTrueIEVersionText = "";

            if (TrueIEBrowser)
            {
                // IETrueVersion still holds the raw Trident number here. Any Trident 6 or later
                // passes, as does a capabilities major version above 5.
                if ((bc.MajorVersion > 5) || (IETrueVersion > 5)) 
                {
                    bOutputCodebaseScript = true;
                }
                else
                {
                    if ((bc.MajorVersion == 5))
                    {
                        // A 5.01 version has minor 0.01 and is rejected; 5.5 has minor 0.5 and
                        // gets the object tag.
                        if (bc.MinorVersion < 0.5)
                        {
                            noTrueIEVersionText = LocRM.GetString("ErrorIE5");
                        }
                        else
                        {
                            bOutputCodebaseScript = true;
                        }
                    }
                    else if ((bc.MajorVersion == 4))
                    {
                        noTrueIEVersionText = LocRM.GetString("ErrorIE4");
                    }
                    else if ((bc.MajorVersion == 3))
                    {
                        noTrueIEVersionText = LocRM.GetString("ErrorIE3");
                    }
                    else
                    {
                        // Versions below 3 and any other unmatched major version reuse the IE3
                        // message.
                        noTrueIEVersionText = LocRM.GetString("ErrorIE3");
                    }
                }
            }
            else
            {
                noTrueIEVersionText = LocRM.GetString("ErrorNoIE");
            }

            if (bOutputCodebaseScript)
            {
                    // CanLog is the inverse of the ITSec LogDisabled flag, so logging counts as
                    // enabled when that flag is missing or unreadable.
                    bool isCompleteLoggingEnabled = !GetFeatureStatusFromRegistry(
                        sPlattformBaseRegKey + "ITSec\\", "LogDisabled", false);
                    bool isLayeringEnabled = GetFeatureStatusFromRegistry(sPlattformBaseRegKey,
                                                                          "LayerOnStates", false);
                    bool isSSL = false;
                    if (Request.Url.Scheme == "https")
                        isSSL = true;
                    // bool.ToString writes the boolean parameters as "True" or "False".
                    string objectTag = @"<object classid=""clsid:DBF8FB2C-6470-4831-9E3C-30F6EE8770E2"" width=""1"" height=""1"" codebase=""" + GetLoaderCodebase() + 
                        @"""><param name=""CanLog"" value=""" + isCompleteLoggingEnabled.ToString() + 
                        @"""><param name=""IsSSL"" value=""" + isSSL.ToString() + 
                        @"""><param name=""IsLayerOnStates"" value=""" + isLayeringEnabled.ToString() + @"""></object>";


                
                    // Starts the third header blinking, using the helper script OnPageLoad wrote
                    // earlier, before the object tag follows.
                    WriteScriptToClient("blinkText('textLoaderHeader3')");
                    Response.Write(objectTag);
            }
            else
            {
                if (TrueIEBrowser)
                {
                    // The ErrorBrowser1 line appears only for IE that is too old; other browsers
                    // see only the last two lines.
                    CenterText(LocRM.GetString("ErrorBrowser1"), 4);
                }
                CenterText(LocRM.GetString("ErrorBrowser2"), 4);
                CenterText(noTrueIEVersionText, 4);
            }
        }

        /// <summary>
        /// Reads a registry value as text and parses it as a bool. A missing key leaves regKey
        /// null, so GetValue throws and the catch returns the default. A value that is not a string
        /// fails the cast and takes the same path. A missing value yields the default's own text,
        /// and text that does not parse makes TryParse set retVal to false.
        /// </summary>
        private static bool GetFeatureStatusFromRegistry(string pRegPath, string pRegKey, bool pDefaultRegStatus)
        {
            bool retVal = pDefaultRegStatus;
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(pRegPath, false))
                {
                    string value = (string)regKey.GetValue(pRegKey, pDefaultRegStatus.ToString());
                    bool.TryParse(value, out retVal);
                }
            }
            catch
            {
                return pDefaultRegStatus;
            }
            return retVal;

        }

        /// <summary>
        /// Writes the same three headers as Output, but the third has no id, so blinkText has
        /// nothing to target.
        /// </summary>
        protected void Output_CheckComponents()
        {
            CenterText(LocRM.GetString("LoaderHeader1"), 4);
            CenterText(LocRM.GetString("LoaderHeader2"), 4);
            CenterText(LocRM.GetString("LoaderHeader3"), 4);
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
