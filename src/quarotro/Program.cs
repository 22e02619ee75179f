using System;
using System.Windows.Forms;

namespace quarotro
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FormLauncher());
        }
    }
}
