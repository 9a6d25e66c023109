/*
 * Wraps AxHost so an ActiveX control is hosted by its CLSID string.
 */
using System.Windows.Forms;

namespace DALMELIO.Signature.RalviLin
{
    public class AxControl : AxHost
    {
        public AxControl(string strCLSID)
            : base(strCLSID)
        {

        }
    }
}
