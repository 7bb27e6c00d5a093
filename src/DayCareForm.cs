using System.Windows.Forms;

/// <summary>
/// Base of the day-care forms.
/// </summary>
public class DayCareForm : Form
{
}
