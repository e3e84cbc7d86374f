using System;
using System.Windows.Forms;

namespace QuavoDor
{
    static class Program
    {
        /// <summary>
        /// Shows the download dialog for the URLs and switches on the command line. The form ends
        /// the process with s_iReturnCode once its download thread is done.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.Run(new QuavoDorForm(args));
            return QuavoDorForm.s_iReturnCode;
        }
    }
}
