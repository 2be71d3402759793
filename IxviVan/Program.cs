using System;
using System.Windows.Forms;

namespace IxviVan
{
	/// <summary>
	/// The photo software starts IxviVan with the picked files on its command line.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			using (UploadContext context = new UploadContext(args)) {
				// Without a photo the context has already said so and there is no form to run.
				if (context.MainForm != null)
					Application.Run(context);
			}
		}
	}
}
