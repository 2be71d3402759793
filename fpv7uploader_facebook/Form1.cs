/*
 * Dialog that lets the user pick an existing album or name a new one before an upload, then passes
 * the choice to the upload context. On load it moves the controls onto the background picture box
 * and builds the list of privacy indexes the context allows. It then fills the album combo with a
 * dated new-album entry at index 0, followed by one entry per album in _context.Albums. Selecting
 * or typing in the album combo switches the place, description and privacy fields between
 * read-only values from a chosen album and editable new-album fields. The create button builds or
 * picks an Album, calls Prepare on the context and closes the form.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

using Upload;
using Upload.FacebookIF;

namespace fpv7uploader_facebook
{
	/// <summary>
	/// Description of Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		#region instance variable

		private UploadContext _context;
		/// <summary>
		/// Copy of _context.Albums taken in Form1_Load; combo index i maps to _albums[i - 1]
		/// because index 0 is the new-album entry.
		/// </summary>
		private Album[]  _albums;
		/// <summary>
		/// Localized privacy captions, indexed by privacy value 0 to 4 in the order the constructor
		/// builds them.
		/// </summary>
		private string[] _privacy;
		/// <summary>
		/// Privacy indexes the context reports as available; for a new album, position k in
		/// WhoCanSeeThisComboBox stands for _who[k].
		/// </summary>
		private readonly List<int> _who;

		#endregion

		#region controls

		private System.Windows.Forms.PictureBox background;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label NumImages;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox Place;
		private System.Windows.Forms.TextBox Description;
		private System.Windows.Forms.CheckBox AutoAdjustCheck;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.ComboBox WhoCanSeeThisComboBox;
		private System.Windows.Forms.Button CreateAlbumButton;
		/// <summary>
		/// Hides the inherited Form.CancelButton property, so assignments to this.CancelButton in
		/// this class set this field and not the form's property.
		/// </summary>
		private new System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.ComboBox AlbumName;
		private System.ComponentModel.IContainer components;

		#endregion

		public Form1(UploadContext context)
		{
			_context = context;
			_who     = new List<int>();
			
			// If initialization throws, the form is disposed before the exception propagates, so
			// the caller never receives a half-built form.
			try
			{
				InitializeComponent();
				
				// ---------------------------
				// マスクボードグラフィク初期化
				// ---------------------------
				this.background.ImeMode   = ImeMode.Inherit;
				
				// ------------------
				// リサイズボックス調整
				// ------------------
				this.Description.Height   = this.FontHeight * 108 / 15 + 6;
				
				// -----------------------
				// ユーザー向けメッセージ
				// -----------------------
				_privacy = new string[] 
				{
					UploadContext.Localized("ITEM_P_EVERY_ONE"),
					UploadContext.Localized("ITEM_P_FRENDS_OF_FRENDS"),
					UploadContext.Localized("ITEM_P_FRENDS"),
					UploadContext.Localized("ITEM_P_SELF"),
					UploadContext.Localized("ITEM_P_CUSTOM"),
				};
			}
			catch
			{
				// Release the partly created form, then rethrow the original exception unchanged.
				base.Dispose(true); 
				throw;
			}
			
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Builds the controls from the form's resources. Besides layout, it wires the album
		/// combo's SelectedIndexChanged and TextUpdate handlers, makes the create button the accept
		/// button and hooks Form1_Load.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.NumImages = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.Place = new System.Windows.Forms.TextBox();
			this.Description = new System.Windows.Forms.TextBox();
			this.AutoAdjustCheck = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.WhoCanSeeThisComboBox = new System.Windows.Forms.ComboBox();
			this.CreateAlbumButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.AlbumName = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.background = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.background)).BeginInit();
			this.SuspendLayout();
			// 
			// NumImages
			// 
			this.NumImages.AccessibleDescription = null;
			this.NumImages.AccessibleName = null;
			resources.ApplyResources(this.NumImages, "NumImages");
			this.NumImages.BackColor = System.Drawing.Color.Transparent;
			this.NumImages.Font = null;
			this.NumImages.Name = "NumImages";
			// 
			// label3
			// 
			this.label3.AccessibleDescription = null;
			this.label3.AccessibleName = null;
			resources.ApplyResources(this.label3, "label3");
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = null;
			this.label3.Name = "label3";
			// 
			// label5
			// 
			this.label5.AccessibleDescription = null;
			this.label5.AccessibleName = null;
			resources.ApplyResources(this.label5, "label5");
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Font = null;
			this.label5.Name = "label5";
			// 
			// label6
			// 
			this.label6.AccessibleDescription = null;
			this.label6.AccessibleName = null;
			resources.ApplyResources(this.label6, "label6");
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Font = null;
			this.label6.Name = "label6";
			// 
			// Place
			// 
			this.Place.AccessibleDescription = null;
			this.Place.AccessibleName = null;
			resources.ApplyResources(this.Place, "Place");
			this.Place.BackgroundImage = null;
			this.Place.Font = null;
			this.Place.Name = "Place";
			// 
			// Description
			// 
			this.Description.AcceptsReturn = true;
			this.Description.AccessibleDescription = null;
			this.Description.AccessibleName = null;
			resources.ApplyResources(this.Description, "Description");
			this.Description.BackgroundImage = null;
			this.Description.Font = null;
			this.Description.Name = "Description";
			// 
			// AutoAdjustCheck
			// 
			this.AutoAdjustCheck.AccessibleDescription = null;
			this.AutoAdjustCheck.AccessibleName = null;
			resources.ApplyResources(this.AutoAdjustCheck, "AutoAdjustCheck");
			this.AutoAdjustCheck.BackColor = System.Drawing.Color.Transparent;
			this.AutoAdjustCheck.BackgroundImage = null;
			this.AutoAdjustCheck.Checked = true;
			this.AutoAdjustCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.AutoAdjustCheck.Font = null;
			this.AutoAdjustCheck.Name = "AutoAdjustCheck";
			this.AutoAdjustCheck.UseVisualStyleBackColor = false;
			// 
			// label8
			// 
			this.label8.AccessibleDescription = null;
			this.label8.AccessibleName = null;
			resources.ApplyResources(this.label8, "label8");
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.ForeColor = System.Drawing.Color.DarkSlateBlue;
			this.label8.Name = "label8";
			// 
			// WhoCanSeeThisComboBox
			// 
			this.WhoCanSeeThisComboBox.AccessibleDescription = null;
			this.WhoCanSeeThisComboBox.AccessibleName = null;
			resources.ApplyResources(this.WhoCanSeeThisComboBox, "WhoCanSeeThisComboBox");
			this.WhoCanSeeThisComboBox.BackgroundImage = null;
			this.WhoCanSeeThisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.WhoCanSeeThisComboBox.FormattingEnabled = true;
			this.WhoCanSeeThisComboBox.Name = "WhoCanSeeThisComboBox";
			// 
			// CreateAlbumButton
			// 
			this.CreateAlbumButton.AccessibleDescription = null;
			this.CreateAlbumButton.AccessibleName = null;
			resources.ApplyResources(this.CreateAlbumButton, "CreateAlbumButton");
			this.CreateAlbumButton.BackgroundImage = null;
			this.CreateAlbumButton.Font = null;
			this.CreateAlbumButton.Name = "CreateAlbumButton";
			this.CreateAlbumButton.UseVisualStyleBackColor = true;
			this.CreateAlbumButton.Click += new System.EventHandler(this.CreateAlbumButton_Click);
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
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// AlbumName
			// 
			this.AlbumName.AccessibleDescription = null;
			this.AlbumName.AccessibleName = null;
			resources.ApplyResources(this.AlbumName, "AlbumName");
			this.AlbumName.BackgroundImage = null;
			this.AlbumName.Font = null;
			this.AlbumName.FormattingEnabled = true;
			this.AlbumName.Name = "AlbumName";
			this.AlbumName.SelectedIndexChanged += new System.EventHandler(this.AlbumName_SelectedIndexChanged);
			this.AlbumName.TextUpdate += new System.EventHandler(this.AlbumName_TextUpdate);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = null;
			this.label1.Name = "label1";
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
			// Form1
			// 
			this.AcceptButton = this.CreateAlbumButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.WhoCanSeeThisComboBox);
			this.Controls.Add(this.AlbumName);
			this.Controls.Add(this.Description);
			this.Controls.Add(this.Place);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.CreateAlbumButton);
			this.Controls.Add(this.AutoAdjustCheck);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.NumImages);
			this.Controls.Add(this.background);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.background)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		
		#region メソッド

		/// <summary>
		/// ボタンとテキスト
		/// </summary>
		/// <permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void Form1_Load(object sender, EventArgs e)
		{
			// ------------------------------
			// マスクボードを初めての子にする
			// ------------------------------
			{
				Control ctl;
				// The controls are copied to an array first because setting a control's Parent
				// removes it from this.Controls, which would shift the collection while the loop
				// walks it.
				Control[] orgCtrls = new Control[this.Controls.Count];
				this.Controls.CopyTo(orgCtrls, 0);
				
				for (int i = 0; i < orgCtrls.Length; i++)
				{
					ctl = orgCtrls[i];
					if (ctl == this.background) continue;
					
					// Every control except the background becomes a child of the picture box, so
					// it is drawn on top of it.
					ctl.Parent = this.background;
					if (this.RightToLeftLayout == false)
						continue;
					// Under right-to-left layout the X position is mirrored. For example, with a
					// client right edge of 400, a control at X 20 with width 100 moves to X 280.
					ctl.Location = new System.Drawing.Point(
						ClientRectangle.Right - (ctl.Location.X + ctl.Size.Width), 
						ctl.Location.Y);
				}
			}
			
			// Rebuilt on every load so the list reflects the context's current answers.
			_who.Clear();
			for (int i = 0; i < _privacy.Length; i++)
			{
				// An index counts as available only when the context returns it unchanged; if
				// AvailablePrivacy(4) returned 2, the custom option would be left out.
				if (_context.AvailablePrivacy(i) != i)
					continue;
				_who.Add(i);
			}
			
			this.NumImages.Text = string.Concat(
				UploadContext.Localized("TEXT_OUTLINE_PICTURE"), 
				string.Format(" ( {0} {1} )", _context.Photos.Count, 
				UploadContext.Localized("TEXT_NUM_IMAGE_SAFIX")));

			_albums = _context.Albums;
			
			AlbumName.Items.Clear();
			{
				DateTime now  = DateTime.Now;
				// Entry 0 is always the proposed new album name: the localized prefix plus today's
				// date as yyyy-MM-dd.
				AlbumName.Items.Add(string.Concat(
					UploadContext.Localized("DEFAULT_NEW_ALBUM_NAME_PREFIX"), 
					string.Format("{0:yyyy-MM-dd}", 
					now)));
			}
			
			for (int i = 0; i < _albums.Length; i++)
			{
				// Existing albums follow in the context's order, each shown with its photo count.
				AlbumName.Items.Add(string.Format("{0} ( {1} {2} )", 
					_albums[i].Name, 
					_albums[i].Photos,
					UploadContext.Localized("TEXT_NUM_IMAGE_SAFIX")));
			}

			// Moving from -1 to 0 raises SelectedIndexChanged, which runs _NewAlbum; the privacy
			// combo is filled only by that call.
			AlbumName.SelectedIndex = 0;
		}

		#region Button event handler

		/// <summary>
		/// OKボタン
		/// </summary>
		/// <permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void CreateAlbumButton_Click(object sender, EventArgs e)
		{
			// A blank or whitespace-only name does nothing and leaves the dialog open.
			if (string.IsNullOrEmpty(AlbumName.Text.Trim()))
				return;

			Album alb = null;
			// Index 0 or -1 means a new album named by the combo's current text.
			if (AlbumName.SelectedIndex < 1)
			{
				int idxWho = this.WhoCanSeeThisComboBox.SelectedIndex;
				
				// An out-of-range selection falls back to the last available privacy; with _who =
				// {0, 2, 3} and nothing selected, privacy 3 is used.
				if (idxWho < 0 || _who.Count <= idxWho) idxWho = _who.Count - 1;
				// The choice is also stored on the context, so _NewAlbum preselects it the next
				// time it runs.
				_context.Privacy = _who[idxWho];
				
				alb = new Album();
				alb.Name		 = this.AlbumName.Text.Trim();
				alb.Location	 = this.Place.Text;
				alb.Description	 = this.Description.Text;
				alb.Privacy		 = _context.Privacy;
			}
			else
			{
				// Shifted by one to skip the new-album entry.
				alb = _albums[AlbumName.SelectedIndex - 1];
			}
			
			// The dialog closes after Prepare whether the album is new or existing.
			_context.Prepare(alb, this.AutoAdjustCheck.Checked);
			Close();
		}

		/// <summary>
		/// キャンセルボタン
		/// </summary>
		/// <permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion

		#region Control event handler

		/// <summary>
		/// 新アルバム作成用に入力欄を初期化
		/// </summary>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void _NewAlbum()
		{
			this.Place.Text = string.Empty;
			this.Description.Text = string.Empty;
			this.Place.ReadOnly = false;
			this.Description.ReadOnly = false;
			
			this.WhoCanSeeThisComboBox.BeginUpdate();
			this.WhoCanSeeThisComboBox.Items.Clear();
			// The selection is cleared before refilling; it stays -1 if no available index matches
			// _context.Privacy.
			this.WhoCanSeeThisComboBox.SelectedIndex = -1;
			foreach (int po in _who)
			{
				this.WhoCanSeeThisComboBox.Items.Add(_privacy[po]);
				// Only the entry equal to _context.Privacy becomes selected.
				if (po != _context.Privacy)
					continue;
				this.WhoCanSeeThisComboBox.SelectedIndex = this.WhoCanSeeThisComboBox.Items.Count - 1;
			}
			this.WhoCanSeeThisComboBox.EndUpdate();
			
			this.WhoCanSeeThisComboBox.Enabled = true;
		}
		
		/// <summary>
		/// 最初の項目は新アルバムの作成
		/// </summary>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void AlbumName_SelectedIndexChanged(object sender, EventArgs e)
		{
			Album alb = null;
			int index = this.AlbumName.SelectedIndex;
			// A positive index shows the chosen album's values read-only; the privacy combo holds
			// just its caption and is disabled.
			if (0 < index)
			{
				alb = _albums[index - 1]; // 1st item is new album creation

				this.Place.Text = alb.Location;
				this.Place.ReadOnly = true;
				this.Description.Text = alb.Description;
				this.Description.ReadOnly = true;

				this.WhoCanSeeThisComboBox.Items.Clear();
				// If an album's privacy is outside 0 to 4, the privacy combo is left empty.
				if (0 <= alb.Privacy && alb.Privacy < this._privacy.Length)
				{
					this.WhoCanSeeThisComboBox.Items.Add(_privacy[alb.Privacy]);
					this.WhoCanSeeThisComboBox.SelectedIndex = 0;
				}
				this.WhoCanSeeThisComboBox.Enabled = false;
			}
			else
			{
				_NewAlbum();
			}
			
			this.CreateAlbumButton.Enabled = true;
		}
		
		/// <summary>
		/// アルバム名入力時は新アルバム作成に切り替え、OKボタンの有効状態を更新
		/// </summary>
		///<permission cref="System.Security.PermissionSet">Everyone can access.</permission>
		private void AlbumName_TextUpdate(object sender, EventArgs e)
		{
			// A read-only Place means an existing album's values are showing, so typing a name
			// switches back to editable new-album fields.
			if (this.Place.ReadOnly)
				_NewAlbum();
			
			// Create stays disabled while the typed name is blank.
			this.CreateAlbumButton.Enabled = string.IsNullOrEmpty(this.AlbumName.Text.Trim()) == false;
		}

		#endregion

		/// <summary>
		/// <see cref="System.Windows.Forms.Form.Dispose(bool)"/>
		/// </summary>
		/// <permission cref="System.Security.PermissionSet">*Everyone can access because overriden*</permission>
		protected override void Dispose(bool disposing)
		{
			// The base dispose runs in finally, so it still happens if disposing components
			// throws.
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
