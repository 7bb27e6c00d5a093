using System;
using System.Windows.Forms;

namespace EVNENIA
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new Form());
        }
    }
}
