/*
 * Application class whose only work is to store the assembly version in application state once at
 * startup, where every request can read it. The other handlers are empty.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ClientDeploy
{
    public class Global : System.Web.HttpApplication
    {
        private System.ComponentModel.IContainer components;

        public Global()
        {
            // Builds the component container when the application instance is constructed.
            InitializeComponent();
            
        }

        protected void Application_Start(Object sender, EventArgs e)
        {
			Application["cabVersion"] = System.Reflection.Assembly.GetExecutingAssembly().GetName(false).Version.ToString().Replace('.', ',');
        }

        protected void Session_Start(Object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_Error(Object sender, EventArgs e)
        {
        }

        protected void Session_End(Object sender, EventArgs e)
        {
        }

        protected void Application_End(Object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
