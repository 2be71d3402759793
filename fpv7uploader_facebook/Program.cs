using System;
using System.Windows.Forms;

using Settings;

namespace fpv7uploader_facebook
{
	/// <summary>
	/// The photo software starts the uploader with the picked files on its command line.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			using (UploadContext context = new UploadContext(UploaderSettings.Service, UploaderSettings.AccessToken, args))
			{
				// Without a file or a session the context has already said so and shows no form.
				if (context.MainForm != null)
					Application.Run(context);
			}
		}
	}
}
