/*
 * Blank settings user control; SaveSettings and OnClose are empty virtual methods for derived
 * pages to override.
 */
using System;
using System.Windows.Forms;

namespace NUtility
{
  public partial class SettingsPage : UserControl
  {
    public SettingsPage()
    {
      InitializeComponent();      
    }
    
    private void DeviceSetupPage_Load(object sender, EventArgs e)
    {
    }

    public virtual void SaveSettings() 
    {
    }

    public virtual void OnClose()
    {
    }
  }
}
