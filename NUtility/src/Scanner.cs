/*
 * Describes one scanner parameter: its name, its kind (text, list or boolean), an args payload
 * kept as object, and whether it is required.
 */
namespace NUtility
{
  public enum ScannerParameterType
  {
    SCAN_PARAM_TEXT,
    SCAN_PARAM_LIST,
    SCAN_PARAM_BOOL
  }

  public class ScannerParameter
  {
    public ScannerParameter(string name, ScannerParameterType type, object args, bool required)
    {
      this.name = name;
      this.type = type;
      this.args = args;
      this.required = required;
    }

    /// <summary>
    /// A bool literal for args picks this overload at compile time; the value is boxed into the
    /// object field, just as the other constructor would store it.
    /// </summary>
    public ScannerParameter(string name, ScannerParameterType type, bool args, bool required)
    {
      this.name = name;
      this.type = type;
      this.args = args;
      this.required = required;
    }

    public string name;
    public object args;
    public bool required;
    public ScannerParameterType type;
  }
}
