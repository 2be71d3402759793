/*
 * Shows a sign-in dialog whose Email and Passwd boxes can be prefilled from a saved account, and
 * which closes once `UploadContext.Login` succeeds. Sign-in and Register are image buttons with
 * three states from their ImageLists: index 0 up, 1 over and 2 down. Mouse handlers switch these
 * states, and `ClickTimer` resets them after a click. The constructor runs `InitializeComponent`,
 * then `SetControlResources`, which loads localized text, images and link targets from
 * `BelveDorManager` and ends with `ControlsReplace` to lay out the labels and text boxes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace IxviVan
{
	/// <summary>
	/// Class for Signin Form.
	/// </summary>
	public class SigninForm : Form
	{
		/// <summary>
		/// Used by `ControlsReplace` as the smallest left gap a label may have.
		/// </summary>
		private static int Margin = 20; // distance addresss and password box.
		/// <summary>
		/// Image keys passed to `BelveDorManager.GetImage`.
		/// </summary>
		private static string BACK_IMG = "RENSADEXLogin_dlg.png";
		private static string SIGN_IN_UP = "RENSADEXLogin_up.png";
		private static string SIGN_IN_OVER = "RENSADEXLogin_over.png";
		private static string SIGN_IN_DOWN = "RENSADEXLogin_down.png";
		private static string REGISTER_UP = "RENSADEXRegister_up.png";
		private static string REGISTER_OVER = "RENSADEXRegister_over.png";
		private static string REGISTER_DOWN = "RENSADEXRegister_down.png";
		/// <summary>
		/// Keys passed to `UploadContext.Property` to get the link targets.
		/// </summary>
		private static string LINK_FORGOTPASS = "WEBPAGE_FORGOTPASS";
		private static string LINK_VIEW = "WEBPAGE_VIEW";
		private static string LINK_PRIVACY = "PRIVACY_PAGE";
		private static string LINK_REGISTER = "WEBPAGE_REGISTER";
		private static string URL_GARELLY = "WEBPAGE_GARELLY";
		/// <summary>
		/// Used by `Signin_Click` to perform the login.
		/// </summary>
		private UploadContext _context;
		private CheckBox RememberMe;
		private PictureBox background;
		private ImageList SigninImage;
		private ImageList RegisterImage;
		private Button SignInFormCancel;
		private TextBox Email;
		private TextBox Passwd;
		private LinkLabel ForgotPasswd;
		private Button Signin;
		private Button Register;
		private LinkLabel Privacy;
		private Label labelAddress;
		private Label labelPassword;
		private Label labelSingin;
		private Label labelCreateAccount;
		/// <summary>
		/// Its Tick, `Button_Release`, puts both button images back after a click.
		/// </summary>
		private Timer ClickTimer;
		private LinkLabel linkLabelDescription;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Change image for specified button.
		/// </summary>
		/// <param name="button">target button.</param>
		/// <param name="index">index of target image.</param>
		private void ChangeButtonImage(Button button, int index)
		{
			Image tmpImage = null;
			ImageList imgList = null;

			tmpImage = null;

			// If the button has no ImageList or the index is past its end, the button keeps its
			// current image.
			imgList = button.ImageList;
			if (imgList != null && index < imgList.Images.Count)
			{
				// The old background image is disposed once the new one is assigned.
				tmpImage = button.BackgroundImage;
				button.BackgroundImage = button.ImageList.Images[index];
				if (tmpImage != null)  {
					tmpImage.Dispose();
				}
				tmpImage = null;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="context">context of UploadContext.</param>
		/// <param name="account">account of UploadContext.</param>
		public SigninForm(UploadContext context, string[] account)
		{
			// If any step below throws, the form is disposed and the exception is rethrown, so the
			// caller gets no partly built dialog.
			_context = context;
			try {
				InitializeComponent();

				// Set initial button image.
				this.ChangeButtonImage(this.Signin, 0);
				this.ChangeButtonImage(this.Register, 0);

				// Set address & password.
				if (account != null) {
					// A non-null account must hold at least two items: the address at 0 and the
					// password at 1.
					this.Email.Text = account[0];
					this.Passwd.Text = account[1];
					this.RememberMe.Checked = true;
				}

				// Runs after the images above are set, so it can replace the ImageLists when the
				// manager supplies other images.
				this.SetControlResources();
			} catch {
				this.Dispose();
				throw;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The ImageLists and the Timer were created with `components`, so disposing it also
			// releases them.
			if (disposing) {
				try {
					if (components != null) {
						components.Dispose();
						components = null;
					}
				}
				finally {
					base.Dispose(disposing);
				}
			} else {
				base.Dispose(disposing);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		///  Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SigninForm));
			this.SignInFormCancel = new System.Windows.Forms.Button();
			this.Email = new System.Windows.Forms.TextBox();
			this.Passwd = new System.Windows.Forms.TextBox();
			this.ForgotPasswd = new System.Windows.Forms.LinkLabel();
			this.Signin = new System.Windows.Forms.Button();
			this.SigninImage = new System.Windows.Forms.ImageList(this.components);
			this.Register = new System.Windows.Forms.Button();
			this.RegisterImage = new System.Windows.Forms.ImageList(this.components);
			this.Privacy = new System.Windows.Forms.LinkLabel();
			this.labelAddress = new System.Windows.Forms.Label();
			this.labelPassword = new System.Windows.Forms.Label();
			this.labelSingin = new System.Windows.Forms.Label();
			this.labelCreateAccount = new System.Windows.Forms.Label();
			this.ClickTimer = new System.Windows.Forms.Timer(this.components);
			this.linkLabelDescription = new System.Windows.Forms.LinkLabel();
			this.RememberMe = new System.Windows.Forms.CheckBox();
			this.background = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.background)).BeginInit();
			this.SuspendLayout();
			// 
			// SignInFormCancel
			// 
			resources.ApplyResources(this.SignInFormCancel, "SignInFormCancel");
			this.SignInFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.SignInFormCancel.Name = "SignInFormCancel";
			this.SignInFormCancel.UseVisualStyleBackColor = true;
			this.SignInFormCancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// Email
			// 
			resources.ApplyResources(this.Email, "Email");
			this.Email.Name = "Email";
			// 
			// Passwd
			// 
			resources.ApplyResources(this.Passwd, "Passwd");
			this.Passwd.Name = "Passwd";
			// 
			// ForgotPasswd
			// 
			resources.ApplyResources(this.ForgotPasswd, "ForgotPasswd");
			this.ForgotPasswd.BackColor = System.Drawing.Color.Transparent;
			this.ForgotPasswd.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ForgotPasswd.Name = "ForgotPasswd";
			this.ForgotPasswd.TabStop = true;
			this.ForgotPasswd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Form_LinkClicked);
			// 
			// Signin
			// 
			resources.ApplyResources(this.Signin, "Signin");
			this.Signin.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Signin.FlatAppearance.BorderColor = System.Drawing.Color.White;
			this.Signin.FlatAppearance.BorderSize = 0;
			this.Signin.ImageList = this.SigninImage;
			this.Signin.Name = "Signin";
			this.Signin.MouseLeave += new System.EventHandler(this.Button_Leave);
			this.Signin.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Button_Move);
			this.Signin.Click += new System.EventHandler(this.Signin_Click);
			this.Signin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_Down);
			this.Signin.MouseEnter += new System.EventHandler(this.Button_Enter);
			// 
			// SigninImage
			// 
			this.SigninImage.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("SigninImage.ImageStream")));
			this.SigninImage.TransparentColor = System.Drawing.Color.Transparent;
			this.SigninImage.Images.SetKeyName(0, "SignIn_up.png");
			this.SigninImage.Images.SetKeyName(1, "SignIn_over.png");
			this.SigninImage.Images.SetKeyName(2, "SignIn_down.png");
			// 
			// Register
			// 
			resources.ApplyResources(this.Register, "Register");
			this.Register.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Register.FlatAppearance.BorderColor = System.Drawing.Color.White;
			this.Register.FlatAppearance.BorderSize = 0;
			this.Register.ImageList = this.RegisterImage;
			this.Register.Name = "Register";
			this.Register.MouseLeave += new System.EventHandler(this.Button_Leave);
			this.Register.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Button_Move);
			this.Register.Click += new System.EventHandler(this.Register_Click);
			this.Register.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Button_Down);
			this.Register.MouseEnter += new System.EventHandler(this.Button_Enter);
			// 
			// RegisterImage
			// 
			this.RegisterImage.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("RegisterImage.ImageStream")));
			this.RegisterImage.TransparentColor = System.Drawing.Color.Transparent;
			this.RegisterImage.Images.SetKeyName(0, "CreateAccount_up.png");
			this.RegisterImage.Images.SetKeyName(1, "CreateAccount_over.png");
			this.RegisterImage.Images.SetKeyName(2, "CreateAccount_down.png");
			// 
			// Privacy
			// 
			resources.ApplyResources(this.Privacy, "Privacy");
			this.Privacy.BackColor = System.Drawing.Color.Transparent;
			this.Privacy.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Privacy.Name = "Privacy";
			this.Privacy.TabStop = true;
			this.Privacy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Form_LinkClicked);
			// 
			// labelAddress
			// 
			resources.ApplyResources(this.labelAddress, "labelAddress");
			this.labelAddress.BackColor = System.Drawing.Color.Transparent;
			this.labelAddress.Name = "labelAddress";
			// 
			// labelPassword
			// 
			resources.ApplyResources(this.labelPassword, "labelPassword");
			this.labelPassword.BackColor = System.Drawing.Color.Transparent;
			this.labelPassword.Name = "labelPassword";
			// 
			// labelSingin
			// 
			resources.ApplyResources(this.labelSingin, "labelSingin");
			this.labelSingin.BackColor = System.Drawing.Color.Transparent;
			this.labelSingin.ForeColor = System.Drawing.Color.DarkGreen;
			this.labelSingin.Name = "labelSingin";
			// 
			// labelCreateAccount
			// 
			resources.ApplyResources(this.labelCreateAccount, "labelCreateAccount");
			this.labelCreateAccount.BackColor = System.Drawing.Color.Transparent;
			this.labelCreateAccount.ForeColor = System.Drawing.Color.DarkGreen;
			this.labelCreateAccount.Name = "labelCreateAccount";
			// 
			// ClickTimer
			// 
			this.ClickTimer.Tick += new System.EventHandler(this.Button_Release);
			// 
			// linkLabelDescription
			// 
			resources.ApplyResources(this.linkLabelDescription, "linkLabelDescription");
			this.linkLabelDescription.BackColor = System.Drawing.Color.Transparent;
			this.linkLabelDescription.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabelDescription.Name = "linkLabelDescription";
			this.linkLabelDescription.TabStop = true;
			this.linkLabelDescription.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Form_LinkClicked);
			// 
			// RememberMe
			// 
			this.RememberMe.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.RememberMe, "RememberMe");
			this.RememberMe.Name = "RememberMe";
			this.RememberMe.UseVisualStyleBackColor = true;
			// 
			// background
			// 
			resources.ApplyResources(this.background, "background");
			this.background.Name = "background";
			this.background.TabStop = false;
			// 
			// SigninForm
			// 
			this.AcceptButton = this.Signin;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.SignInFormCancel;
			this.Controls.Add(this.linkLabelDescription);
			this.Controls.Add(this.Privacy);
			this.Controls.Add(this.Register);
			this.Controls.Add(this.Signin);
			this.Controls.Add(this.ForgotPasswd);
			this.Controls.Add(this.RememberMe);
			this.Controls.Add(this.Passwd);
			this.Controls.Add(this.Email);
			this.Controls.Add(this.SignInFormCancel);
			this.Controls.Add(this.labelSingin);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.labelAddress);
			this.Controls.Add(this.labelCreateAccount);
			this.Controls.Add(this.background);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SigninForm";
			((System.ComponentModel.ISupportInitialize)(this.background)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Login button clicked.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void Signin_Click(object sender, EventArgs e)
		{
			// The pressed image is shown at once, and `ClickTimer` later restores the up or over
			// image.
			this.ChangeButtonImage(this.Signin, 2);
			this.ClickTimer.Start();

			// The address is checked after trimming but the password is not, so a password of only
			// spaces gets through to Login. The trimmed address is what Login receives.
			if (string.IsNullOrEmpty(this.Email.Text.Trim())) {
				this.Email.Select();
			} else if (string.IsNullOrEmpty(this.Passwd.Text)) {
				this.Passwd.Select();
			} else if (this._context.Login(this.Email.Text.Trim(), this.Passwd.Text, this.RememberMe.Checked)) {
				// The dialog closes only when Login returns true; otherwise it stays open with the
				// entries kept.
				this.Close();
			}
		}

		/// <summary>
		/// Register button clicked. Launch default browser.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void Register_Click(object sender, EventArgs e)
		{
			// The pressed image is shown and `ClickTimer` resets it, as in `Signin_Click`.
			this.ChangeButtonImage(this.Register, 2);
			this.ClickTimer.Start();

			// launch default browser
			System.Diagnostics.Process.Start(UploadContext.Property(LINK_REGISTER));
		}

		/// <summary>
		/// Cancel Button clicked.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void Cancel_Click(object sender, EventArgs e)
		{
			// Also reached through the Escape key, because this button is the form's CancelButton.
			this.Close();
		}

		/// <summary>
		/// Linlabel clicked. Launch default browser.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">LinkLabelLinkClickedEventArgs</param>
		private void Form_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			LinkLabel linkLabel = null;
			string target = null;

			linkLabel = sender as LinkLabel;
			if (linkLabel != null) {
				// Marks the clicked link as visited so the label draws it in its visited colour.
				linkLabel.Links[linkLabel.Links.IndexOf(e.Link)].Visited = true;
			}
			// LinkData is the target that `SetControlResources` stored from
			// `UploadContext.Property`. Nothing starts when it is null, empty or not a string.
			target = e.Link.LinkData as string;
			if (!string.IsNullOrEmpty(target)) {
				System.Diagnostics.Process.Start(target);
			}
		}

		/// <summary>
		/// Button MouseDown Event
		/// </summary>
		/// <param name="sender">object.</param>
		/// <param name="e">MouseEventArgs</param>
		private void Button_Down(object sender, MouseEventArgs e)
		{
			// Only the left button shows the pressed image.
			if (e.Button == MouseButtons.Left) {
				this.ChangeButtonImage(sender as Button, 2);
			}
		}

		/// <summary>
		/// Button MouseEnter Event
		/// </summary>
		/// <param name="sender">object.</param>
		/// <param name="e">EventArgs</param>
		private void Button_Enter(object sender, EventArgs e)
		{
			this.ChangeButtonImage(sender as Button, 1);
		}

		/// <summary>
		/// Button MouseMove Event
		/// </summary>
		/// <param name="sender">object.</param>
		/// <param name="e">MouseEventArgs</param>
		private void Button_Move(object sender, MouseEventArgs e)
		{
			Button button = null;

			// While the left button is held down, the image follows the pointer. Inside the button
			// it shows pressed (2), and after dragging outside it shows hover (1).
			if (e.Button == MouseButtons.Left){
				button = (Button)sender;
				if (button.ClientRectangle.Contains(e.Location)) {
					this.ChangeButtonImage(button, 2);
				} else {
					this.ChangeButtonImage(button, 1);
				}
			}
		}

		/// <summary>
		/// Button MouseLeave Event
		/// </summary>
		/// <param name="sender">object.</param>
		/// <param name="e">EventArgs</param>
		private void Button_Leave(object sender, EventArgs e)
		{
			// Stopping the timer keeps `Button_Release` from setting a hover image after the
			// pointer has already left.
			this.ClickTimer.Stop();
			this.ChangeButtonImage(sender as Button, 0);
		}

		/// <summary>
		/// Reset Button image.
		/// </summary>
		/// <param name="sender">object.</param>
		/// <param name="e">EventArgs</param>
		private void Button_Release(object sender, EventArgs e)
		{
			Point pt = Control.MousePosition;
			int stateSignin = 0, stateRegister = 0;

			this.ClickTimer.Stop();

			// The pointer position is converted to each button's coordinates. If it is still over
			// a button, that button shows hover (1), and the other shows up (0). At most one
			// button can get state 1.
			if (this.Signin.ClientRectangle.Contains(this.Signin.PointToClient(pt))) {
				stateSignin = 1;
			} else if (this.Register.ClientRectangle.Contains(this.Register.PointToClient(pt))) {
				stateRegister = 1;
			}
			this.ChangeButtonImage(this.Signin, stateSignin);
			this.ChangeButtonImage(this.Register, stateRegister);
		}

		/// <summary>
		/// Set control resources.
		/// </summary>
		private void SetControlResources()
		{
			BelveDor.BelveDorManager manager = null;

			Image background = null;
			Image imageUp = null;
			Image imageOver = null;
			Image imageDown = null;

			Control[] arrayControl = null;

			// Every text set here comes from the manager, keyed by the control, and the form's own
			// title is keyed by the form.
			manager = BelveDor.BelveDorManager.GetInstance();

			this.labelSingin.Text = manager.GetControlString(this.labelSingin);
			this.RememberMe.Text = manager.GetControlString(this.RememberMe);
			this.ForgotPasswd.Text = manager.GetControlString(this.ForgotPasswd);
			this.labelCreateAccount.Text = manager.GetControlString(this.labelCreateAccount);
			this.linkLabelDescription.Text = manager.GetControlString(this.linkLabelDescription);
			this.Privacy.Text = manager.GetControlString(this.Privacy);
			this.SignInFormCancel.Text = manager.GetControlString(this.SignInFormCancel);
			this.Text = manager.GetControlString(this);

			background = manager.GetImage(BACK_IMG);

			// The designer background is kept when the manager returns no image.
			if (background != null) {
				if (this.background.BackgroundImage != null)
					this.background.BackgroundImage.Dispose();
				this.background.BackgroundImage = background;
			}

			// For the Arabic locale, the form is mirrored and the address box is set to
			// right-to-left.
			if (manager.GetString("Locale") == "Arabic") {
				this.RightToLeftLayout = true;
				this.Email.RightToLeft = RightToLeft.Yes;
			}

			// To scale in RightToLeft, Move to parent before moving.
			arrayControl = new Control[Controls.Count];
			// The controls are copied to an array first because changing `Parent` removes each
			// control from `Controls`, and changing the collection while looping over it would
			// fail.
			Controls.CopyTo(arrayControl, 0);
			foreach (Control ctrl in arrayControl) {
				if (ctrl != this.background) {
					ctrl.Parent = this.background;

					if (this.RightToLeftLayout) {
						// Mirrors the X position inside the client area. For example, with the
						// right edge at 400, a control at X 50 with width 100 moves to 400 - 150 =
						// 250.
						ctrl.Location = new Point((this.ClientRectangle.Right - (ctrl.Location.X + ctrl.Size.Width)), ctrl.Location.Y);
					}
				}
			}

			this.labelAddress.Text = manager.GetControlString(this.labelAddress);
			this.labelPassword.Text = manager.GetControlString(this.labelPassword);
			imageUp = manager.GetImage(SIGN_IN_UP);
			imageOver = manager.GetImage(SIGN_IN_OVER);
			imageDown = manager.GetImage(SIGN_IN_DOWN);

			// The list is replaced only when all three images were found, so the up, over and down
			// indexes 0 to 2 stay complete.
			if (imageUp != null && imageOver != null && imageDown != null) {
				for (int i = 0; i < this.SigninImage.Images.Count; i++) {
					if (this.SigninImage.Images[i] != null) {
						this.SigninImage.Images[i].Dispose();
					}
				}
				this.SigninImage.Images.Clear();

				this.SigninImage.Images.Add(SIGN_IN_UP, imageUp);
				this.SigninImage.Images.Add(SIGN_IN_OVER, imageOver);
				this.SigninImage.Images.Add(SIGN_IN_DOWN, imageDown);

				// Shows the up image at once, without waiting for a mouse event.
				this.Signin.BackgroundImage = this.Signin.ImageList.Images[0];
			}

			// These loaded images are disposed whether or not they were added to the list.
			if (imageUp != null) {
				imageUp.Dispose();
				imageUp = null;
			}
			if (imageOver != null) {
				imageOver.Dispose();
				imageOver = null;
			}
			if (imageDown != null) {
				imageDown.Dispose();
				imageDown = null;
			}

			imageUp = manager.GetImage(REGISTER_UP);
			imageOver = manager.GetImage(REGISTER_OVER);
			imageDown = manager.GetImage(REGISTER_DOWN);

			// The same all-or-nothing replacement is used for the Register button.
			if (imageUp != null && imageOver != null && imageDown != null) {
				for (int i = 0; i < this.RegisterImage.Images.Count; i++) {
					if (this.RegisterImage.Images[i] != null) {
						this.RegisterImage.Images[i].Dispose();
					}
				}
				this.RegisterImage.Images.Clear();

				this.RegisterImage.Images.Add(SIGN_IN_UP, imageUp);
				this.RegisterImage.Images.Add(SIGN_IN_OVER, imageOver);
				this.RegisterImage.Images.Add(SIGN_IN_DOWN, imageDown);

				this.Register.BackgroundImage = this.Register.ImageList.Images[0];
			}

			if (imageUp != null) {
				imageUp.Dispose();
				imageUp = null;
			}
			if (imageOver != null) {
				imageOver.Dispose();
				imageOver = null;
			}
			if (imageDown != null) {
				imageDown.Dispose();
				imageDown = null;
			}
			// Set Link
			this.ForgotPasswd.Links.Clear();
			// Each link covers the whole label text. This is why the texts must be set before this
			// point.
			this.ForgotPasswd.Links.Add(0, this.ForgotPasswd.Text.Length, UploadContext.Property(LINK_FORGOTPASS));
			this.linkLabelDescription.Links.Clear();
			this.linkLabelDescription.Links.Add(0, this.linkLabelDescription.Text.Length, UploadContext.Property(LINK_VIEW));
			this.Privacy.Links.Clear();
			this.Privacy.Links.Add(0, this.Privacy.Text.Length, UploadContext.Property(LINK_PRIVACY));

			// Runs last because it positions controls from the label sizes, which depend on the
			// texts set above.
			this.ControlsReplace();
		}

		/// <summary>
		/// Replace labels and textboxs.
		/// If same as usual, replace second line.
		/// </summary>
		private void ControlsReplace()
		{
			int width1, width2, sizeWidth, location;

			BelveDor.BelveDorManager manager = null;

			manager = BelveDor.BelveDorManager.GetInstance();

			if (manager.GetString("Locale") == "Arabic") {
				// Don't Support now.
			} else {
				// Move Label.
				this.labelAddress.Location = new Point(this.Email.Location.X - this.labelAddress.Size.Width, this.labelAddress.Location.Y);
				this.labelPassword.Location = new Point(this.Passwd.Location.X - this.labelPassword.Size.Width, this.labelPassword.Location.Y);

				// Subtract margin from Label's x coordinate.
				width1 = this.labelAddress.Location.X - Margin;
				// A negative value means that label would start closer than `Margin` to the left
				// edge.
				width2 = this.labelPassword.Location.X - Margin;

				// Check if either address or password label's x coordinate is lower than MARGIN.
				if (width1 < 0 || width2 < 0) {
					sizeWidth = this.Email.Size.Width;
					location = 0;

					// Smaller one is longer. Set start from MARGIN separately.
					if (width1 < width2) {
						sizeWidth += width1;
						this.labelAddress.Location = new Point(Margin, this.labelAddress.Location.Y);
						location = this.labelAddress.Location.X + this.labelAddress.Size.Width;
					} else {
						sizeWidth += width2;
						this.labelPassword.Location = new Point(Margin, this.labelPassword.Location.Y);
						location = this.labelPassword.Location.X + this.labelPassword.Size.Width;
					}

					// Set Textbox Size and Locatiojn.
					this.Email.Size = new Size(sizeWidth, this.Email.Size.Height);
					this.Email.Location = new Point(location, this.Email.Location.Y);

					// Passwd takes the same size and X, so both boxes stay aligned.
					this.Passwd.Size = this.Email.Size;
					this.Passwd.Location = new Point(location, this.Passwd.Location.Y);

					// The other label is right-aligned again against the box's new left edge.
					if (width1 < width2) {
						this.labelPassword.Location = new Point(this.Passwd.Location.X - this.labelPassword.Size.Width, this.labelPassword.Location.Y);
					} else {
						this.labelAddress.Location = new Point(this.Email.Location.X - this.labelAddress.Size.Width, this.labelAddress.Location.Y);
					}
				}

				// Move ForgotPassword LinkLabel.
				width1 = this.Passwd.Location.X + this.Passwd.Size.Width;
				// The forgot-password link ends at the right edge of the password box.
				this.ForgotPasswd.Location = new Point(width1 - this.ForgotPasswd.Size.Width, this.ForgotPasswd.Location.Y);
			}
		}
	}
}
