/*
 * Hands arguments to the command handler first and opens the window only when they are not a
 * command.
 */
using System;
using System.Windows.Forms;

namespace DevelopTool
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (CommandHandler.do_cmd(args))
                return;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
