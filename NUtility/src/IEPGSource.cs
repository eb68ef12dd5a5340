/*
 * Contract for an EPG source that supplies its own WinForms configuration control.
 */
using System.Windows.Forms;

namespace NUtility {
    public interface IEPGSource {
        UserControl GetConfigControl();
    }
}
