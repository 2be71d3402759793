/*
 * A fixed dialog that runs the upload on a BackgroundWorker and shows its progress. Showing the
 * form starts the worker, which calls the context's GetSession and then Upload, passing the worker
 * itself. Progress reports update the bar and two labels from format templates read from the
 * resource manager. Closing while the worker runs turns into a cancel request, and the completion
 * handler passes the result to the context and then closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Upload;
using Upload.FOS_3D_Lib;

namespace FOS_3D 
{
	public partial class ProgressForm : System.Windows.Forms.Form
	{		
		private static string BACK_IMG = "3D_uploader_BG.jpg";
		UploadContext _context;
		private System.Windows.Forms.Label Comment;
		/// <summary>
		/// Format template for ImageCount, with {0} as the 1-based position and {1} as the total.
		/// </summary>
		private string _imagecount;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Format template for PathName, where {0} receives the photo's full path.
		/// </summary>
		private string	_pathname;
		private System.Windows.Forms.Label PathName;
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Windows.Forms.Label ImageCount;
		private System.Windows.Forms.Button ProgressFormCancel;
		private System.ComponentModel.BackgroundWorker Job;
		private System.ComponentModel.Container	components;
		/*
		 * コンストラクタ
		 */
		public ProgressForm(UploadContext context) {
			_context = context;
			
			// If setup throws, the base form is disposed before the exception leaves the
			// constructor.
			bool done = false;
			try {
				InitializeComponent();
				SetControlResources();
				done = true;
			} finally {
				if (!done) {
					base.Dispose(true);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try{
					if (components != null) {
						components.Dispose();
					}
				}finally{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		private void InitializeComponent(){
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
			this.PathName = new System.Windows.Forms.Label();
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.ImageCount = new System.Windows.Forms.Label();
			this.ProgressFormCancel = new System.Windows.Forms.Button();
			this.Job = new System.ComponentModel.BackgroundWorker();
			this.Comment = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// PathName
			// 
			resources.ApplyResources(this.PathName, "PathName");
			this.PathName.BackColor = System.Drawing.Color.Transparent;
			this.PathName.Name = "PathName";
			this.PathName.Paint += new System.Windows.Forms.PaintEventHandler(this.PathName_Paint);
			// 
			// ProgressBar
			// 
			resources.ApplyResources(this.ProgressBar, "ProgressBar");
			this.ProgressBar.Name = "ProgressBar";
			// 
			// ImageCount
			// 
			resources.ApplyResources(this.ImageCount, "ImageCount");
			this.ImageCount.BackColor = System.Drawing.Color.Transparent;
			this.ImageCount.Name = "ImageCount";
			// 
			// ProgressFormCancel
			// 
			resources.ApplyResources(this.ProgressFormCancel, "ProgressFormCancel");
			this.ProgressFormCancel.Cursor = System.Windows.Forms.Cursors.Default;
			this.ProgressFormCancel.Name = "ProgressFormCancel";
			this.ProgressFormCancel.UseVisualStyleBackColor = true;
			this.ProgressFormCancel.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// Job
			// 
			this.Job.WorkerReportsProgress = true;
			this.Job.WorkerSupportsCancellation = true;
			this.Job.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Job_DoWork);
			this.Job.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Job_Completed);
			this.Job.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.Job_ProgressChanged);
			// 
			// Comment
			// 
			resources.ApplyResources(this.Comment, "Comment");
			this.Comment.BackColor = System.Drawing.Color.Transparent;
			this.Comment.Name = "Comment";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Name = "label1";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Comment);
			this.Controls.Add(this.ProgressFormCancel);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.ImageCount);
			this.Controls.Add(this.PathName);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.Load += new System.EventHandler(this.Form_Load);
			this.Shown += new System.EventHandler(this.Form_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
			void Form_Load(object sender, EventArgs e)
			{
				
			}
			
			void PathName_Paint(object sender, PaintEventArgs e)
			{
				// PathName.Text holds the path from the template, and the label draws it itself.
			}
			
			void Form_Shown(object sender, EventArgs e)
			{
				// Starting on Shown means the dialog is on screen before the first report comes
				// in.
				Job.RunWorkerAsync();
			}
			
			void CancelButton_Click(object sender, EventArgs e)
			{
				// Close passes through Form_Closing, which turns it into a cancel request while
				// the job runs.
				Close();
			}
			
			void Form_Closing(object sender, FormClosingEventArgs e) {
				// The close is vetoed while busy. The form closes later from Job_Completed, when
				// IsBusy is false.
				if (Job.IsBusy) {
					Job.CancelAsync();
					e.Cancel = true;
				}
			}
			
			void Job_DoWork(object sender, DoWorkEventArgs e) {
			
				_context.GetSession();
				// Upload gets the worker so it can report progress and watch for cancellation;
				// false marks the run as cancelled.
				if (!_context.Upload(Job)) {
								// Operation to be cancelled
					e.Cancel = true;
				}
			}
			
			void Job_ProgressChanged(object sender, ProgressChangedEventArgs e) {
				// The percentage must lie within the bar's Minimum..Maximum, or setting Value
				// throws.
				ProgressBar.Value = e.ProgressPercentage;
				
				// Get upload file
				int index = (int)e.UserState;
				PhotoFile item = _context.Photos[index];
				
				// Display file-name
				Comment.Text = UploadContext.Localized("UPLOADING_MESSAGE");
				PathName.Text = string.Format(_pathname, item.FileName);
				
				// Display Count such as "3 of 10"
				this.ImageCount.Text = string.Format(_imagecount, index+1, _context.Photos.Count);
			}
			
			void Job_Completed(object sender, RunWorkerCompletedEventArgs e) {
	
				// On error, Done and Close are skipped; the error goes to the application's
				// thread-exception handler.
				if (e.Error != null) {
					// Handed to the UploadContext.ThreadException event handler; a throw from here
					// would not reach it under Mono, which keeps exceptions of posted callbacks.
					Application.OnThreadException(e.Error);
					return;
				}
				
				// The worker has finished here, so Close is not vetoed.
				_context.Done(e.Cancelled);
				Close();
			}
		
		#region other controls
		private void SetControlResources() {
			FOS_3D_Resource.FOS_3D_ResourceManager	manager;
			
			manager	= FOS_3D_Resource.FOS_3D_ResourceManager.GetInstance();
			// Each template is captured before the label text is cleared. If there is no resource
			// entry, the designer text becomes the template.
			this._imagecount			= manager.GetControlString(this.ImageCount);
			this.ImageCount.Text		= string.Empty;
			this._pathname				= manager.GetControlString(this.PathName);
			this.PathName.Text			= string.Empty;
			
			this.ProgressFormCancel.Text = manager.GetControlString(this.ProgressFormCancel);
			this.Text = manager.GetControlString(this);
		}
		#endregion
	}	
}
