/*
 * A form base exposing an exception only subclasses can set.
 */
using System;
using System.Windows.Forms;

namespace DALMELIO.Security.GarteTec
{
    public class QRBaseForm : Form
    {
        public Exception LastException { get; protected set; }
    }
}
