/*
 * Contract for handling a WinForms key press and returning a bool result.
 */
using System.Windows.Forms;

namespace NUtility {
    public interface IKeyPress {
        bool OnKeyPress(KeyPressEventArgs e);
    }
}
