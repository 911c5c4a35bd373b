namespace SBO.AddonLogic.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using SBO.AddonLogic.Control;
    using SBO.Enviroment;
    [SuppressMessage( "SonarQube", "S101" )]
    [SuppressMessage( "SonarQube", "S2325" )]
    public class ErrorForm : Form
    {
        private readonly String _findSolutionOnlineUrl;
        private readonly String _email;
        private readonly String _subject;
        private readonly String _addonDetails;
        private readonly String _addonMessage;
        private readonly String _stackTrace;
        private readonly String _addOnVersion;
        private Int32? _sapVersionRaw;
        private SboVersionMajor? _sapVersionMajor;
        private readonly String _installationId;
        private readonly String _localization;
        private readonly String _databaseType;
        private readonly String _userName;
        private readonly String _addonHumanName;
        private readonly String _platform;

        private IContainer components;
        private TextBox textBoxDetails;
        private Button buttonCopy;
        private Button buttonOk;
        private TextBox textBoxSource;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabelDate;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel toolStripStatusLabelLocalization;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private ToolStripStatusLabel toolStripStatusLabelDatabase;
        private ToolStripStatusLabel toolStripStatusLabel4;
        private ToolStripStatusLabel toolStripStatusLabelUsername;
        private ToolStripStatusLabel toolStripStatusLabel5;
        private ToolStripStatusLabel toolStripStatusLabelUI;
        private ToolStripStatusLabel toolStripStatusLabel7;
        private ToolStripStatusLabel toolStripStatusLabelDI;
        private ToolStripStatusLabel toolStripStatusLabelDatabaseType;
        private Label label1;
        private TextBox textBoxAddon;
        private Label label2;
        private Label label3;
        private TextBox textBoxMessage;
        private Label label4;
        private Label label5;
        private TextBox textBoxInstallNo;
        private Button buttonFindSolutionsOnline;
        private Button buttonSendEmail;
        private Label labelAddonVsSapProcess;

        public ErrorForm( AddonData addonData, Exception ex )
            : this( addonData, ex, "http://www.support-portal.example/Link/Support" )
        {
        }

        public ErrorForm( AddonData addonData, Exception ex, String findSolutionOnlineUrl )
        {
            this._findSolutionOnlineUrl = findSolutionOnlineUrl ?? "http://www.support-portal.example/Link/Support";
            this.InitializeComponent();

            if( addonData != null )
            {
                try
                {
                    this._platform = AddonProcess.Is64BitProcess ? "x64" : "x86";
                }
                catch( Exception )
                {
                    this._platform = "?";
                }

                this._addonHumanName = addonData.AddonHumanName;
                this._addonDetails = String.Format( "{0} [ID: {1} ({2})]", this._addonHumanName, addonData.ProductIdentifier, this._platform );
            }

            this._subject = String.Format( "Error from SAP Business One Addon - {0}", this._addonHumanName );

            try
            {
                if( Addon.License.Status == SBOLicense.SboLicenseStatus.MaintenanceExpired
                    && Addon.License.AdditionalData.MaintenanceTo < DateTime.Today )
                {
                    this._subject += String.Format( " [Out of maintenance ({0})]", Addon.CurrentInstallationId );
                }
            }
            catch
            {
            }

            this.Text = this._subject;

            if( ex != null )
            {
                this._stackTrace = ex.ToString().Replace( "\0", "\\0" );
                this.textBoxDetails.Text = this._stackTrace;

                if( ex.Source != null && ex.TargetSite != null )
                {
                    this.textBoxSource.Text = String.Format( "{0} | Method failed: {1}", ex.Source.Replace( "\0", "\\0" ), ex.TargetSite.ToString().Replace( "\0", "\\0" ) );
                }

                this._addonMessage = ex.Message.Replace( "\0", "\\0" );
                this.textBoxMessage.Text = this._addonMessage;
            }

            this.textBoxAddon.Text = this._addonDetails;

            try
            {
                if( Addon.CachedStartupInformation != null )
                {
                    this._addOnVersion = Addon.CachedStartupInformation.AddonVersion;
                    this._sapVersionRaw = Addon.CachedStartupInformation.SapVersionRaw;
                    this._sapVersionMajor = Addon.CachedStartupInformation.SapVersionMajor;
                    this._installationId = Addon.CachedStartupInformation.InstallationId;
                    this._localization = Addon.CachedStartupInformation.Localization;
                    this._userName = Addon.CachedStartupInformation.UserName;
                }
                else
                {
                    this._addOnVersion = String.Empty;
                    this._sapVersionRaw = null;
                    this._sapVersionMajor = null;
                    this._installationId = String.Empty;
                    this._localization = String.Empty;
                    this._userName = String.Empty;
                }

                this.textBoxAddon.Text += String.Format( " [Add-On Version: {0}]", this._addOnVersion );
                this.textBoxAddon.Text += String.Format( " [SAP Version: {0} ({1})]", this._sapVersionMajor, this._sapVersionRaw );

                this.textBoxInstallNo.Text += this._installationId;

                this.toolStripStatusLabelLocalization.Text = this._localization;
                this.toolStripStatusLabelUsername.Text = this._userName;
            }
            catch
            {
            }

            try
            {
                var now = DateTime.Now;
                var difference = now - Addon.AddonStartTime;

                this.toolStripStatusLabelDate.Text = now.ToString( CultureInfo.InvariantCulture ) + " (" + Math.Round( difference.TotalHours, 2 ) + " hours)";

                if( addonData.ConnectedToUi )
                {
                    try
                    {
                        this.toolStripStatusLabelDatabase.Text = String.Format( "{0} ({1})", Addon.CurrentCompanyName, Addon.CurrentDatabaseName );
                    }
                    catch
                    {
                        this.toolStripStatusLabelDatabase.Text = "?";
                    }

                    this.toolStripStatusLabelUI.Text = "OK";
                }
                else
                {
                    this.toolStripStatusLabelDatabase.Text = "?";
                    this.toolStripStatusLabelUI.Text = "-";
                }

                if( addonData.ConnectedToDi )
                {
                    this.toolStripStatusLabelDI.Text = "OK";

                    try
                    {
                        this._email = PartnerInformationController.GetPartnerInformation().Email;
                    }
                    catch
                    {
                    }

                    try
                    {
                        this._databaseType = Addon.CurrentDatabaseType.ToString();
                        this.toolStripStatusLabelDatabaseType.Text = this._databaseType;
                    }
                    catch
                    {
                        this.toolStripStatusLabelDatabaseType.Text = "?";
                    }
                }
                else
                {
                    this.toolStripStatusLabelDI.Text = "-";
                    this.toolStripStatusLabelDatabaseType.Text = "?";
                }
            }
            catch
            {
                this.toolStripStatusLabelLocalization.Text = "?";
                this.toolStripStatusLabelUI.Text = "-";
                this.toolStripStatusLabelDI.Text = "-";
            }

            try
            {
                var numberOfSapClientsRunning = ProcessController.GetNumberOfB1ClientsRunning();
                var numberOfAddonProcessesRunning = ProcessController.GetNumberofProcessesRunning( Process.GetCurrentProcess().MainModule.ModuleName.ToUpperInvariant().Replace( ".EXE", String.Empty ) );

                this.labelAddonVsSapProcess.Text = String.Format( "Add-on process count = {0} | SAP process count = {1}", numberOfAddonProcessesRunning, numberOfSapClientsRunning );
            }
            catch
            {
            }
        }

        [SuppressMessage( "SonarQube", "S2387" )]
        [SuppressMessage( "SonarQube", "S1210" )]
        [SuppressMessage( "SonarQube", "S1206" )]
        public sealed override String Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [SuppressMessage( "SonarQube", "S1144" )]
        private void ButtonOkClick( Object sender, EventArgs e )
        {
            this.Close();
        }

        private void ButtonCopyClick( Object sender, EventArgs e )
        {
            SendKeys.Send( "%{PRTSC}" ); // "{PRTSC}" without "%" would've captured the whole screen
        }

        private void ButtonSendEmailClick( Object sender, EventArgs e )
        {
            try
            {
                SendKeys.Send( "%{PRTSC}" ); // "{PRTSC}" without "%" would've captured the whole screen
                Thread.Sleep( 500 );

                this.WindowState = FormWindowState.Minimized;

                //--- Details

                var details = new StringBuilder();
                details.AppendFormat( "SAP Version + Patchlevel: {0}", ( this._sapVersionMajor.HasValue && this._sapVersionRaw.HasValue ) ? String.Format( "{0} - {1}", this._sapVersionMajor.Value, this._sapVersionRaw.Value ) : "<Please specify>" );
                details.AppendFormat( "%0A" );
                details.AppendFormat( "Add-on Version: {0}", ( !String.IsNullOrEmpty( this._addOnVersion ) ) ? this._addOnVersion : "<Please specify>" );
                details.AppendFormat( "%0A" );
                details.AppendFormat( "Localization: {0}", ( !String.IsNullOrEmpty( this._localization ) ) ? this._localization : "<Please specify>" );
                details.AppendFormat( "%0A" );

                details.AppendFormat( "Install no.: {0}", ( !String.IsNullOrEmpty( this._installationId ) ) ? this._installationId : "<Please specify>" );
                details.AppendFormat( "%0A" );
                details.AppendFormat( "Database type: {0}", ( !String.IsNullOrEmpty( this._databaseType ) ) ? this._databaseType : "<Please specify>" );
                details.AppendFormat( "%0A" );
                details.AppendFormat( "User: {0}", ( !String.IsNullOrEmpty( this._userName ) ) ? this._userName : "<Please specify>" );
                details.AppendFormat( "%0A" );

                var emailBuilder = new StringBuilder();

                emailBuilder.AppendFormat( "<Insert screenshot of error here by doing a paste (Ctrl + V)>" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "<Provide screenshot of relevant configurations>" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );


                emailBuilder.AppendFormat( "***" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );



                emailBuilder.AppendFormat( "***" );

                emailBuilder.AppendFormat( "Error: {0}", Uri.EscapeDataString( this._addonMessage ) );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );


                emailBuilder.AppendFormat( "***" );

                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );


                emailBuilder.AppendFormat( "Description on how to reproduce the issue (if possible):" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "<Provide the description here>" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );


                emailBuilder.AppendFormat( "Does this affect all clients or only one specific?:" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "<Provide details here>" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );


                emailBuilder.AppendFormat( "***" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );

                emailBuilder.AppendFormat( "{0}", details );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "*** " );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "%0A" );
                emailBuilder.AppendFormat( "{0}", Uri.EscapeDataString( this._stackTrace.Replace( Environment.NewLine, "\n" ) ) );

                var subject = new StringBuilder();

                subject.AppendFormat( "Bug report - " );
                subject.AppendFormat( "{0} ", this._addonMessage.Length > 50 ? this._addonMessage.Substring( 0, 50 ) : this._addonMessage );
                subject.AppendFormat( "({0})", this._addonHumanName );

                Process.Start( String.Format( "mailto:{0}?subject={1}&body={2}", this._email, Uri.EscapeDataString( subject.Replace( "&", "and" ).ToString() ), emailBuilder.Replace( "&", "and" ) ) );
            }
            catch( Exception ex )
            {
                MessageBox.Show( String.Format( "Could not generate email: {0} Please open your email client manually and attach as screen of the error message", ex.Message ) );
            }
        }

        private void ButtonFindSolutionsOnlineClick( Object sender, EventArgs e )
        {
            Process.Start( this._findSolutionOnlineUrl );
        }

        protected override void Dispose( Boolean disposing )
        {
            if( disposing && this.components != null )
            {
                this.components.Dispose();
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager( typeof( ErrorForm ) );
            this.textBoxDetails = new TextBox();
            this.buttonCopy = new Button();
            this.buttonOk = new Button();
            this.textBoxSource = new TextBox();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.toolStripStatusLabelDate = new ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.toolStripStatusLabelLocalization = new ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new ToolStripStatusLabel();
            this.toolStripStatusLabelUI = new ToolStripStatusLabel();
            this.toolStripStatusLabel7 = new ToolStripStatusLabel();
            this.toolStripStatusLabelDI = new ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new ToolStripStatusLabel();
            this.toolStripStatusLabelDatabase = new ToolStripStatusLabel();
            this.toolStripStatusLabelDatabaseType = new ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new ToolStripStatusLabel();
            this.toolStripStatusLabelUsername = new ToolStripStatusLabel();
            this.label1 = new Label();
            this.textBoxAddon = new TextBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.textBoxMessage = new TextBox();
            this.label4 = new Label();
            this.label5 = new Label();
            this.textBoxInstallNo = new TextBox();
            this.buttonFindSolutionsOnline = new Button();
            this.buttonSendEmail = new Button();
            this.labelAddonVsSapProcess = new Label();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxDetails
            // 
            this.textBoxDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxDetails.Location = new Point( 71, 58 );
            this.textBoxDetails.Multiline = true;
            this.textBoxDetails.Name = "textBoxDetails";
            this.textBoxDetails.ReadOnly = true;
            this.textBoxDetails.ScrollBars = ScrollBars.Both;
            this.textBoxDetails.Size = new Size( 711, 273 );
            this.textBoxDetails.TabIndex = 3;
            // 
            // buttonCopy
            // 
            this.buttonCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonCopy.ForeColor = Color.FromArgb( 192, 0, 0 );
            this.buttonCopy.Location = new Point( 707, 363 );
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new Size( 75, 23 );
            this.buttonCopy.TabIndex = 1;
            this.buttonCopy.Text = "Copy";
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new EventHandler( this.ButtonCopyClick );
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonOk.Location = new Point( 12, 363 );
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size( 75, 23 );
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler( this.ButtonOkClick );
            // 
            // textBoxSource
            // 
            this.textBoxSource.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textBoxSource.Location = new Point( 71, 337 );
            this.textBoxSource.Name = "textBoxSource";
            this.textBoxSource.ReadOnly = true;
            this.textBoxSource.Size = new Size( 489, 20 );
            this.textBoxSource.TabIndex = 2;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange( new ToolStripItem[]
            {
                this.toolStripStatusLabel1,
                this.toolStripStatusLabelDate,
                this.toolStripStatusLabel2,
                this.toolStripStatusLabelLocalization,
                this.toolStripStatusLabel5,
                this.toolStripStatusLabelUI,
                this.toolStripStatusLabel7,
                this.toolStripStatusLabelDI,
                this.toolStripStatusLabel3,
                this.toolStripStatusLabelDatabase,
                this.toolStripStatusLabelDatabaseType,
                this.toolStripStatusLabel4,
                this.toolStripStatusLabelUsername
            } );
            this.statusStrip1.Location = new Point( 0, 392 );
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size( 794, 22 );
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size( 34, 17 );
            this.toolStripStatusLabel1.Text = "Date:";
            // 
            // toolStripStatusLabelDate
            // 
            this.toolStripStatusLabelDate.Name = "toolStripStatusLabelDate";
            this.toolStripStatusLabelDate.Size = new Size( 19, 17 );
            this.toolStripStatusLabelDate.Text = "xx";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new Size( 42, 17 );
            this.toolStripStatusLabel2.Text = "| Local:";
            // 
            // toolStripStatusLabelLocalization
            // 
            this.toolStripStatusLabelLocalization.Name = "toolStripStatusLabelLocalization";
            this.toolStripStatusLabelLocalization.Size = new Size( 19, 17 );
            this.toolStripStatusLabelLocalization.Text = "xx";
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Size = new Size( 29, 17 );
            this.toolStripStatusLabel5.Text = "| UI:";
            // 
            // toolStripStatusLabelUI
            // 
            this.toolStripStatusLabelUI.Name = "toolStripStatusLabelUI";
            this.toolStripStatusLabelUI.Size = new Size( 19, 17 );
            this.toolStripStatusLabelUI.Text = "xx";
            // 
            // toolStripStatusLabel7
            // 
            this.toolStripStatusLabel7.Name = "toolStripStatusLabel7";
            this.toolStripStatusLabel7.Size = new Size( 29, 17 );
            this.toolStripStatusLabel7.Text = "| DI:";
            // 
            // toolStripStatusLabelDI
            // 
            this.toolStripStatusLabelDI.Name = "toolStripStatusLabelDI";
            this.toolStripStatusLabelDI.Size = new Size( 19, 17 );
            this.toolStripStatusLabelDI.Text = "xx";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new Size( 31, 17 );
            this.toolStripStatusLabel3.Text = "| DB:";
            // 
            // toolStripStatusLabelDatabase
            // 
            this.toolStripStatusLabelDatabase.Name = "toolStripStatusLabelDatabase";
            this.toolStripStatusLabelDatabase.Size = new Size( 19, 17 );
            this.toolStripStatusLabelDatabase.Text = "xx";
            // 
            // toolStripStatusLabelDatabaseType
            // 
            this.toolStripStatusLabelDatabaseType.Name = "toolStripStatusLabelDatabaseType";
            this.toolStripStatusLabelDatabaseType.Size = new Size( 27, 17 );
            this.toolStripStatusLabelDatabaseType.Text = "[xx]";
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new Size( 40, 17 );
            this.toolStripStatusLabel4.Text = "| User:";
            // 
            // toolStripStatusLabelUsername
            // 
            this.toolStripStatusLabelUsername.Name = "toolStripStatusLabelUsername";
            this.toolStripStatusLabelUsername.Size = new Size( 19, 17 );
            this.toolStripStatusLabelUsername.Text = "xx";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point( 12, 9 );
            this.label1.Name = "label1";
            this.label1.Size = new Size( 41, 13 );
            this.label1.TabIndex = 5;
            this.label1.Text = "Addon:";
            // 
            // textBoxAddon
            // 
            this.textBoxAddon.Location = new Point( 71, 6 );
            this.textBoxAddon.Name = "textBoxAddon";
            this.textBoxAddon.ReadOnly = true;
            this.textBoxAddon.Size = new Size( 711, 20 );
            this.textBoxAddon.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point( 12, 61 );
            this.label2.Name = "label2";
            this.label2.Size = new Size( 42, 13 );
            this.label2.TabIndex = 7;
            this.label2.Text = "Details:";
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new Point( 12, 340 );
            this.label3.Name = "label3";
            this.label3.Size = new Size( 44, 13 );
            this.label3.TabIndex = 8;
            this.label3.Text = "Source:";
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Location = new Point( 71, 32 );
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.Size = new Size( 711, 20 );
            this.textBoxMessage.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point( 12, 35 );
            this.label4.Name = "label4";
            this.label4.Size = new Size( 53, 13 );
            this.label4.TabIndex = 10;
            this.label4.Text = "Message:";
            // 
            // label5
            // 
            this.label5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Location = new Point( 566, 340 );
            this.label5.Name = "label5";
            this.label5.Size = new Size( 54, 13 );
            this.label5.TabIndex = 11;
            this.label5.Text = "Install No:";
            // 
            // textBoxInstallNo
            // 
            this.textBoxInstallNo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textBoxInstallNo.Location = new Point( 626, 337 );
            this.textBoxInstallNo.Name = "textBoxInstallNo";
            this.textBoxInstallNo.ReadOnly = true;
            this.textBoxInstallNo.Size = new Size( 156, 20 );
            this.textBoxInstallNo.TabIndex = 12;
            // 
            // buttonFindSolutionsOnline
            // 
            this.buttonFindSolutionsOnline.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonFindSolutionsOnline.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
            this.buttonFindSolutionsOnline.ForeColor = Color.FromArgb( 192, 0, 0 );
            this.buttonFindSolutionsOnline.Location = new Point( 490, 363 );
            this.buttonFindSolutionsOnline.Name = "buttonFindSolutionsOnline";
            this.buttonFindSolutionsOnline.Size = new Size( 130, 23 );
            this.buttonFindSolutionsOnline.TabIndex = 13;
            this.buttonFindSolutionsOnline.Text = "Find solutions online";
            this.buttonFindSolutionsOnline.UseVisualStyleBackColor = true;
            this.buttonFindSolutionsOnline.Click += new EventHandler( this.ButtonFindSolutionsOnlineClick );
            // 
            // buttonSendEmail
            // 
            this.buttonSendEmail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonSendEmail.ForeColor = Color.FromArgb( 192, 0, 0 );
            this.buttonSendEmail.Location = new Point( 626, 363 );
            this.buttonSendEmail.Name = "buttonSendEmail";
            this.buttonSendEmail.Size = new Size( 75, 23 );
            this.buttonSendEmail.TabIndex = 14;
            this.buttonSendEmail.Text = "Send email";
            this.buttonSendEmail.UseVisualStyleBackColor = true;
            this.buttonSendEmail.Click += new EventHandler( this.ButtonSendEmailClick );
            // 
            // labelAddonVsSapProcess
            // 
            this.labelAddonVsSapProcess.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelAddonVsSapProcess.AutoSize = true;
            this.labelAddonVsSapProcess.Location = new Point( 93, 368 );
            this.labelAddonVsSapProcess.Name = "labelAddonVsSapProcess";
            this.labelAddonVsSapProcess.Size = new Size( 0, 13 );
            this.labelAddonVsSapProcess.TabIndex = 15;
            // 
            // ErrorForm
            // 
            this.AutoScaleDimensions = new SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size( 794, 414 );
            this.Controls.Add( this.labelAddonVsSapProcess );
            this.Controls.Add( this.buttonSendEmail );
            this.Controls.Add( this.buttonFindSolutionsOnline );
            this.Controls.Add( this.textBoxInstallNo );
            this.Controls.Add( this.label5 );
            this.Controls.Add( this.label4 );
            this.Controls.Add( this.textBoxMessage );
            this.Controls.Add( this.label3 );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.textBoxAddon );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.statusStrip1 );
            this.Controls.Add( this.textBoxSource );
            this.Controls.Add( this.buttonOk );
            this.Controls.Add( this.buttonCopy );
            this.Controls.Add( this.textBoxDetails );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject( "$this.Icon" );
            this.MaximizeBox = false;
            this.Name = "ErrorForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Detailed Error";
            this.statusStrip1.ResumeLayout( false );
            this.statusStrip1.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
