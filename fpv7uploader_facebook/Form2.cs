/*
 * Progress dialog that runs the upload on a BackgroundWorker as soon as the form loads. The worker
 * passes itself to _context.Upload. Each progress report carries a photo index in UserState, which
 * the UI thread uses to show that photo's thumbnail, file name and an n/total count. Closing while
 * the worker runs becomes a cancellation request. The form actually closes from Job_Completed,
 * after _context.Done is told whether the run was cancelled.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Upload;
using System.Drawing;

namespace fpv7uploader_facebook
{
	/// <summary>
	/// Description of Form2.
	/// </summary>
	public class Form2 : System.Windows.Forms.Form
	{
		#region instance variable

		private UploadContext _context;
		/// <summary>
		/// File name of the photo last reported; PathName_Paint draws it instead of the label's
		/// Text.
		/// </summary>
		private string _pathname;

		#endregion

		#region controls

		private System.Windows.Forms.PictureBox background;
		private System.Windows.Forms.Label PathName;
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Windows.Forms.Label ImageCount;
		/// <summary>
		/// Hides the inherited Form.CancelButton property with a field of the same name.
		/// </summary>
		private new System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Label PleaseWait;
		private System.Windows.Forms.PictureBox thumbPicture;
		private System.ComponentModel.BackgroundWorker Job;
		private System.ComponentModel.Container components;

		#endregion

		public Form2(UploadContext context)
		{
			_context = context;
			_pathname = string.Empty;
			
			// On a failed initialization the form is disposed and the exception rethrown.
			try
			{
				InitializeComponent();
				
				// ---------------------------
				// マスクボードグラフィク初期化
				// ---------------------------
				this.background.ImeMode             = ImeMode.Inherit;
				
				// ---------------------------
				// パス・名前・イメージ・プログレスバー
				// ---------------------------
				
				PathName.Text = string.Empty;
				// The label text stays empty; the path shown in PathName comes from _pathname
				// through the Paint handler.
				ImageCount.Text = string.Empty;
			}
			catch
			{
				base.Dispose(true); 
				throw;
			}
			
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Turns on progress reporting and cancellation for Job and wires its three events, plus
		/// the PathName Paint, Load and FormClosing handlers.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
			this.PathName = new System.Windows.Forms.Label();
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.ImageCount = new System.Windows.Forms.Label();
			this.CancelButton = new System.Windows.Forms.Button();
			this.PleaseWait = new System.Windows.Forms.Label();
			this.thumbPicture = new System.Windows.Forms.PictureBox();
			this.Job = new System.ComponentModel.BackgroundWorker();
			this.background = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.thumbPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.background)).BeginInit();
			this.SuspendLayout();
			// 
			// PathName
			// 
			this.PathName.AccessibleDescription = null;
			this.PathName.AccessibleName = null;
			resources.ApplyResources(this.PathName, "PathName");
			this.PathName.BackColor = System.Drawing.Color.Transparent;
			this.PathName.Font = null;
			this.PathName.Name = "PathName";
			this.PathName.Paint += new System.Windows.Forms.PaintEventHandler(this.PathName_Paint);
			// 
			// ProgressBar
			// 
			this.ProgressBar.AccessibleDescription = null;
			this.ProgressBar.AccessibleName = null;
			resources.ApplyResources(this.ProgressBar, "ProgressBar");
			this.ProgressBar.BackgroundImage = null;
			this.ProgressBar.Font = null;
			this.ProgressBar.Name = "ProgressBar";
			// 
			// ImageCount
			// 
			this.ImageCount.AccessibleDescription = null;
			this.ImageCount.AccessibleName = null;
			resources.ApplyResources(this.ImageCount, "ImageCount");
			this.ImageCount.BackColor = System.Drawing.Color.Transparent;
			this.ImageCount.Font = null;
			this.ImageCount.Name = "ImageCount";
			// 
			// CancelButton
			// 
			this.CancelButton.AccessibleDescription = null;
			this.CancelButton.AccessibleName = null;
			resources.ApplyResources(this.CancelButton, "CancelButton");
			this.CancelButton.BackgroundImage = null;
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Font = null;
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// PleaseWait
			// 
			this.PleaseWait.AccessibleDescription = null;
			this.PleaseWait.AccessibleName = null;
			resources.ApplyResources(this.PleaseWait, "PleaseWait");
			this.PleaseWait.BackColor = System.Drawing.Color.Transparent;
			this.PleaseWait.ForeColor = System.Drawing.Color.FromArgb(62, 62, 62);
			this.PleaseWait.Name = "PleaseWait";
			// 
			// thumbPicture
			// 
			this.thumbPicture.AccessibleDescription = null;
			this.thumbPicture.AccessibleName = null;
			resources.ApplyResources(this.thumbPicture, "thumbPicture");
			this.thumbPicture.BackColor = System.Drawing.Color.Transparent;
			this.thumbPicture.BackgroundImage = null;
			this.thumbPicture.Font = null;
			this.thumbPicture.ImageLocation = null;
			this.thumbPicture.Name = "thumbPicture";
			this.thumbPicture.TabStop = false;
			// 
			// Job
			// 
			this.Job.WorkerReportsProgress = true;
			this.Job.WorkerSupportsCancellation = true;
			this.Job.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Job_DoWork);
			this.Job.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Job_Completed);
			this.Job.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.Job_ProgressChanged);
			// 
			// background
			// 
			this.background.AccessibleDescription = null;
			this.background.AccessibleName = null;
			resources.ApplyResources(this.background, "background");
			this.background.Font = null;
			this.background.ImageLocation = null;
			this.background.Name = "background";
			this.background.TabStop = false;
			// 
			// Form2
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.thumbPicture);
			this.Controls.Add(this.PleaseWait);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.ImageCount);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.PathName);
			this.Controls.Add(this.background);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form2";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.Form_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
			((System.ComponentModel.ISupportInitialize)(this.thumbPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.background)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		
		#region メソッド

		/// <summary>
		/// アップロード開始
		/// </summary>
		/// <remarks>
		/// <see cref="BackgroundWorker.DoWork"/>
		/// </remarks>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void Form_Load(object sender, EventArgs e)
		{
			// ------------------------------
			// マスクボードを初めての子にする
			// ------------------------------
			{
				Control ctl;
				Control[] orgCtrls = new Control[this.Controls.Count];
				// The controls are copied first because reparenting removes them from
				// this.Controls during the loop.
				this.Controls.CopyTo(orgCtrls, 0);
				
				for (int i = 0; i < orgCtrls.Length; i++)
				{
					ctl = orgCtrls[i];
					if (ctl == this.background) continue;
					
					ctl.Parent = this.background;
					if (this.RightToLeftLayout == false)
						continue;
					// Mirrors X within the client area when the layout is right-to-left.
					ctl.Location = new System.Drawing.Point(
						ClientRectangle.Right - (ctl.Location.X + ctl.Size.Width), 
						ctl.Location.Y);
				}
			}
			
			// The upload starts only after the controls are reparented; DoWork runs on a worker
			// thread.
			Job.RunWorkerAsync();
		}
		
		/// <summary>
		/// パス名表示部分描画
		/// </summary>
		/// <param name="sender">パス名ラベル</param>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void PathName_Paint(object sender, PaintEventArgs e)
		{
			Label lbl = (Label)sender;
			
			using (SolidBrush br = new SolidBrush(lbl.ForeColor))
			using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
			{
				// Ellipsis trimming shortens the middle of a long path on one line, keeping its
				// start and the file name visible.
				sf.Trimming   = StringTrimming.EllipsisPath;
				sf.Alignment  = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				
				RectangleF rct= lbl.ClientRectangle;
				e.Graphics.DrawString(_pathname, lbl.Font, br, rct, sf);
			}
		}
		
		/// <summary>
		/// 画面を閉じる前の処理
		/// </summary>
		/// <remarks>
		/// 実行中の場合にキャンセル要求
		/// </remarks>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void Form_Closing(object sender, FormClosingEventArgs e)
		{
			// While the worker runs, the close is refused and cancellation requested;
			// Job_Completed calls Close again later, when IsBusy is false, so the form then
			// closes.
			if (Job.IsBusy)
			{
				Job.CancelAsync();
				e.Cancel = true;
			}
		}
		
		#region Control event handler

		/// <summary>
		/// ボタンイベントを伝達
		/// </summary>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void Cancel_Click(object sender, EventArgs e)
		{
			// Goes through Close so Form_Closing deals with a running upload.
			Close();
		}
		
		#endregion

		#region JOB Event handler

		/// <summary>
		/// 実行中
		/// </summary>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void Job_DoWork(object sender, DoWorkEventArgs e)
		{
			// A false result from Upload reaches Job_Completed as a cancelled run.
			if (false == _context.Upload(Job))
				e.Cancel = true;
		}
		
		/// <summary>
		/// 進捗表示。現在のPath名とイメージとプログレスバー
		/// </summary>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void Job_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// The reported percentage must lie within the bar's Minimum to Maximum range, or the
			// setter throws.
			ProgressBar.Value = e.ProgressPercentage;
			
			// UserState must be a boxed zero-based index into _context.Photos; it is made
			// one-based for display, so index 2 of 5 shows 3/5.
			int idx = (int)e.UserState;
			PhotoFile file = _context.Photos[idx]; 
			++idx;
			
			thumbPicture.Image = file.Thumbnail;
			this._pathname = file.FileName;
			// Forces a repaint so PathName_Paint draws the new file name.
			PathName.Invalidate();
			ImageCount.Text = string.Concat(idx + "/" + _context.Photos.Count, 
			                UploadContext.Localized("TEXT_NUM_IMAGE_SAFIX"));

		}
		
		/// <summary>
		/// 完了表示して画面を閉じる
		/// </summary>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void Job_Completed(object sender, RunWorkerCompletedEventArgs e)
		{
			// An exception from the upload is handed to the ThreadException handler on the UI
			// thread (a throw from here would not reach it under Mono), and Done and Close are
			// then skipped.
			if (e.Error != null)
			{
				Application.OnThreadException(e.Error);
				return;
			}
			
			// Cancelled is true both after a user cancel and when Upload returned false.
			_context.Done(e.Cancelled);
			Close();
		}
		
		#endregion

		/// <summary>
		/// <see cref="System.Windows.Forms.Form.Dispose(bool)"/>
		/// </summary>
		/// <permission cref="System.Security.PermissionSet">*Everyone can access because overriden*</permission>
		protected override void Dispose(bool disposing)
		{
			// The base dispose runs in finally even if disposing components throws.
			if (disposing == true)
			{
				// ------------------------------------------
				// Take care of the form controls
				// ------------------------------------------
				try
				{
					if (components != null)
						components.Dispose();

				}
				finally { base.Dispose(true); }
			}
			else
			{
				base.Dispose(false);
			}
		}
		#endregion
	}
}
