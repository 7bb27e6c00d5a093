using System;
using System.Windows.Forms;
using System.IO;

namespace EVNENIA
{
    public partial class ScannedDocs : Form
    {
		/// <summary>
		/// Scans are read from this folder (setting ScannedDocsFolder); the form fails on load if
		/// it is unreachable.
		/// </summary>
		static readonly string EVNENIAPath = System.Configuration.ConfigurationManager.AppSettings["ScannedDocsFolder"];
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
            foreach (var f in files) dataGridView1.Rows.Add(f.Name, f.CreationTime);
		}
	}
}
