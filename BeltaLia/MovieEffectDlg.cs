using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeltaLia
{
    /// <summary>
    /// The modal conversion dialog: a source and a result preview area for the movie engine, the
    /// setup-filter icon and a Cancel button.
    /// </summary>
    public class MovieEffectDlg : Form
    {
        public delegate void DlgEventHandler( Object sender, EventArgs e );

        /// <summary>Raised when the Cancel button is clicked.</summary>
        public event DlgEventHandler DlgCancelBtnClicked;

        private Panel srcPanel;
        private Panel dstPanel;
        private PictureBox setupFilterIcon;
        private Label messageLabel;
        private Button cancelButton;

        #region public method
        public MovieEffectDlg()
        {
            InitializeComponent();
        }

        public IntPtr GetMainWndHandle()
        {
            return this.Handle;
        }

        public IntPtr GetSrcWndHandle()
        {
            // Reading Handle creates the panel's window if it does not exist yet. The value
            // changes if the control is ever recreated.
            return srcPanel.Handle;
        }

        public IntPtr GetDstWndHandle()
        {
            return dstPanel.Handle;
        }

        public void SetSetupFilterIconVisible( Boolean isVisible )
        {
            setupFilterIcon.Visible = isVisible;
        }

        /// <summary>
        /// Closes the dialog, so that ShowDialog returns.
        /// </summary>
        public void Destroy()
        {
            Close();
        }
        #endregion

        #region private method
        private void InitializeComponent()
        {
            srcPanel = new Panel();
            dstPanel = new Panel();
            setupFilterIcon = new PictureBox();
            messageLabel = new Label();
            cancelButton = new Button();
            SuspendLayout();

            srcPanel.Location = new Point( 12, 12 );
            srcPanel.Size = new Size( 160, 120 );
            srcPanel.BackColor = Color.Black;
            srcPanel.Name = "srcPanel";

            dstPanel.Location = new Point( 184, 12 );
            dstPanel.Size = new Size( 160, 120 );
            dstPanel.BackColor = Color.Black;
            dstPanel.Name = "dstPanel";

            setupFilterIcon.Location = new Point( 12, 144 );
            setupFilterIcon.Size = new Size( 16, 16 );
            setupFilterIcon.Image = SystemIcons.Information.ToBitmap();
            setupFilterIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            setupFilterIcon.Name = "setupFilterIcon";
            setupFilterIcon.Visible = false;

            messageLabel.Location = new Point( 34, 144 );
            messageLabel.Size = new Size( 220, 20 );
            messageLabel.Text = Lib.GetResourceString( "DLG_CONVERTING" );
            messageLabel.Name = "messageLabel";

            cancelButton.Location = new Point( 269, 140 );
            cancelButton.Size = new Size( 75, 25 );
            cancelButton.Text = Lib.GetResourceString( "DLG_CANCEL" );
            cancelButton.Name = "cancelButton";
            cancelButton.Click += new EventHandler( CancelButton_Click );

            ClientSize = new Size( 356, 176 );
            Controls.Add( srcPanel );
            Controls.Add( dstPanel );
            Controls.Add( setupFilterIcon );
            Controls.Add( messageLabel );
            Controls.Add( cancelButton );
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            Text = Lib.GetResourceString( "MSG_NO_WARNING" );
            Name = "MovieEffectDlg";
            ResumeLayout( false );
        }

        private void CancelButton_Click( Object sender, EventArgs e )
        {
            // Nothing closes the dialog here; a handler must call Destroy. With no subscriber, a
            // click does nothing.
            if( DlgCancelBtnClicked != null )
            {
                DlgCancelBtnClicked( this, e );
            }
        }
        #endregion
    }
}
