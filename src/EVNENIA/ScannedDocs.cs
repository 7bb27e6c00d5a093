using System;
using System.Windows.Forms;
using System.IO;

namespace EVNENIA
{
    public partial class ScannedDocs : Form
    {
		/// <summary>
		/// Scans are read from this network share; the form fails on load if the share is
		/// unreachable.
		/// </summary>
		const string EVNENIAPath = @"\\fileserver.example\adhscan";
        public ScannedDocs()
        {
            InitializeComponent();
        }
		private void ScannedDocs_Load(object sender, EventArgs e)
		{
		    Reset();
		}

		private void Reset()
		{
            var info = new DirectoryInfo(EVNENIAPath);

            // GetFiles lists only the top-level files, not those in subfolders.
            var files = info.GetFiles();
		}
	}
}
