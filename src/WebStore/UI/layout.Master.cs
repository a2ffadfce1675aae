/*
 * Master page code-behind whose load handler does nothing on the server side.
 */
using System;

namespace WebStore.UI
{
    public class layout : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
