using System;
using System.Windows.Forms;

namespace ModelViewer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application: the main window, then the 3D view that draws into it.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainForm form = new MainForm();
            form.Show();
            ModelViewer viewer = args.Length > 0 ? new ModelViewer(form, args[0]) : new ModelViewer(form);
            form.Viewer = viewer;
            viewer.Run();
        }
    }
}
