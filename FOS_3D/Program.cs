using System;
using System.Windows.Forms;

using Upload.FOS_3D_Lib;
using Upload.FOS_3D_Lib.FOS_3DService;

namespace FOS_3D
{
	static class Program
	{
		/*
		 * The photo software starts FOS_3D with the picked files on its command line.
		 */
		[STAThread]
		static void Main(string[] args) {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			
			Service service = ServiceSettings.Load();
			using (UploadContext context = new UploadContext(service, args)) {
				// Without an .mpo file Prepare has already said so and there is no window to run.
				if (context.MainForm != null)
					Application.Run(context);
			}
		}
	}
}
