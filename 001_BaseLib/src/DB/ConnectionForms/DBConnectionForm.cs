/*
 * Implements a modal dialog that gathers connection settings for an MS Access, SQL Server or ODBC
 * database and opens a SpirolaDBConnection from them. The static entry points build the form. The
 * constructor copies the caller's options into a separate working copy, and InitControlsAtRuntime
 * shows only the panel for that connection type and fills it while `_tempDisableEvents` mutes the
 * handlers. Leave and selection handlers then write each edit into the working copy. Connect
 * validates it, opens the connection and copies it back into the caller's options. The dialog
 * closes with OK only when a connection object exists.
 */
#region Using directives



using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Security.Principal;

using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;
using Base_Lib.UserControls;
using Base_Lib.ExceptionHandling;
using System.IO;
using Microsoft.Win32;

#endregion

namespace Base_Lib.DB.ConnectionForms
{
    #region DBConnectionForm
    public class DBConnectionForm : Base_Lib.UserControls.FormBase
    {
        //Create new components at design-time
        #region DesignCode
        private NorvovikButton button_Connect;
        private NorvovikButton button_Cancel;
        private NorvovikGroupBox groupBox_Username;
        private NorvovikGroupBox groupBox_Database;
        private NorvovikLabel_M label_Password;
        private NorvovikLabel_M label_Login;
        private NorvovikSingleLineTextBox textBox_Password;
        private NorvovikSingleLineTextBox textBox_Login;
        private NorvovikButton button_DatabaseInfo;
        private System.Windows.Forms.Panel panel_SQLServerConnControls;
        private NorvovikLabel_M label_EncryptConnection;
        private NorvovikLabel_M label_NetworkProtocol;
        private NorvovikComboBox comboBox_AhenticationType;
        private NorvovikLabel_M label_AhenticationType;
        private NorvovikSingleLineTextBox textBox_DatabaseName;
        private NorvovikLabel_M label_DatabaseName;
        private NorvovikSingleLineTextBox textBox_SQLServerName;
        private NorvovikLabel_M label_SQLServerName;
        private System.Windows.Forms.Panel panel_MSAccessConnControls;
        private NorvovikButton button_SelectMSAccessFile;
        private NorvovikSingleLineTextBox textBox_MSAccessDBFilePath;
        private NorvovikLabel_M label_MSAccessDBFilePath;
        private System.Windows.Forms.Panel panel_OdbcConnConnControls;
        private NorvovikLabel_M label_OdbcDatasourceName;
        private NorvovikLabelValue_M labelValue_DatabaseType;
        private NorvovikLabel_M label_DatabaseType;
        private Base_Lib.UserControls.TabControl tabControl_OdbcDatasources;
        private System.Windows.Forms.TabPage tabPage_UserDatasources;
        private NorvovikListBox listBox_UserOdbcDatasources;
        private System.Windows.Forms.TabPage tabPage_SystemDatasources;
        private System.Windows.Forms.TabPage tabPage_FileDatasources;
        private NorvovikListBox listBox_SystemOdbcDatasources;
        private NorvovikListBox listBox_FileOdbcDatasources;
        private System.Windows.Forms.Label labelValue_ConnectToDatabaseInstructions;
        private NorvovikSingleLineTextBox textBox_AccessDBPassword;
        private NorvovikLabel_M label_AccessDBPassword;
        private NorvovikComboBox comboBox_EncryptConnection;
        private NorvovikComboBox comboBox_NetworkProtocol;

        /// <summary>
        /// Standard designer disposal: releases the designer component container when disposing
        /// explicitly, then lets the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout holding all three connection panels at once. Which panel stays, and
        /// where it sits, is decided later by InitControlsAtRuntime.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_Connect = new Base_Lib.UserControls.NorvovikButton();
            this.button_Cancel = new Base_Lib.UserControls.NorvovikButton();
            this.groupBox_Username = new Base_Lib.UserControls.NorvovikGroupBox();
            this.textBox_AccessDBPassword = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_AccessDBPassword = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_Password = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.textBox_Login = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_Password = new Base_Lib.UserControls.NorvovikLabel_M();
            this.label_Login = new Base_Lib.UserControls.NorvovikLabel_M();
            this.groupBox_Database = new Base_Lib.UserControls.NorvovikGroupBox();
            this.labelValue_DatabaseType = new Base_Lib.UserControls.NorvovikLabelValue_M();
            this.label_DatabaseType = new Base_Lib.UserControls.NorvovikLabel_M();
            this.panel_OdbcConnConnControls = new System.Windows.Forms.Panel();
            this.tabControl_OdbcDatasources = new Base_Lib.UserControls.TabControl();
            this.tabPage_UserDatasources = new System.Windows.Forms.TabPage();
            this.listBox_UserOdbcDatasources = new NorvovikListBox();
            this.tabPage_SystemDatasources = new System.Windows.Forms.TabPage();
            this.listBox_SystemOdbcDatasources = new NorvovikListBox();
            this.tabPage_FileDatasources = new System.Windows.Forms.TabPage();
            this.listBox_FileOdbcDatasources = new NorvovikListBox();
            this.label_OdbcDatasourceName = new Base_Lib.UserControls.NorvovikLabel_M();
            this.panel_SQLServerConnControls = new System.Windows.Forms.Panel();
            this.comboBox_EncryptConnection = new Base_Lib.UserControls.NorvovikComboBox();
            this.label_EncryptConnection = new Base_Lib.UserControls.NorvovikLabel_M();
            this.comboBox_NetworkProtocol = new Base_Lib.UserControls.NorvovikComboBox();
            this.label_NetworkProtocol = new Base_Lib.UserControls.NorvovikLabel_M();
            this.comboBox_AhenticationType = new Base_Lib.UserControls.NorvovikComboBox();
            this.label_AhenticationType = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_DatabaseName = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_DatabaseName = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_SQLServerName = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_SQLServerName = new Base_Lib.UserControls.NorvovikLabel_M();
            this.panel_MSAccessConnControls = new System.Windows.Forms.Panel();
            this.button_SelectMSAccessFile = new Base_Lib.UserControls.NorvovikButton();
            this.textBox_MSAccessDBFilePath = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_MSAccessDBFilePath = new Base_Lib.UserControls.NorvovikLabel_M();
            this.button_DatabaseInfo = new Base_Lib.UserControls.NorvovikButton();
            this.labelValue_ConnectToDatabaseInstructions = new System.Windows.Forms.Label();
            this.groupBox_Username.SuspendLayout();
            this.groupBox_Database.SuspendLayout();
            this.panel_OdbcConnConnControls.SuspendLayout();
            this.tabControl_OdbcDatasources.SuspendLayout();
            this.tabPage_UserDatasources.SuspendLayout();
            this.tabPage_SystemDatasources.SuspendLayout();
            this.tabPage_FileDatasources.SuspendLayout();
            this.panel_SQLServerConnControls.SuspendLayout();
            this.panel_MSAccessConnControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Connect
            // 
            this.button_Connect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Connect.Location = new System.Drawing.Point(207, 696);
            this.button_Connect.Name = "button_Connect";
            this.button_Connect.Size = new System.Drawing.Size(116, 30);
            this.button_Connect.TabIndex = 0;
            this.button_Connect.Text = "Connect";
            this.button_Connect.Click += new System.EventHandler(this.button_Connect_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.Location = new System.Drawing.Point(326, 696);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(99, 30);
            this.button_Cancel.TabIndex = 1;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // groupBox_Username
            // 
            this.groupBox_Username.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_Username.Controls.Add(this.textBox_AccessDBPassword);
            this.groupBox_Username.Controls.Add(this.label_AccessDBPassword);
            this.groupBox_Username.Controls.Add(this.textBox_Password);
            this.groupBox_Username.Controls.Add(this.textBox_Login);
            this.groupBox_Username.Controls.Add(this.label_Password);
            this.groupBox_Username.Controls.Add(this.label_Login);
            this.groupBox_Username.Location = new System.Drawing.Point(10, 70);
            this.groupBox_Username.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox_Username.Name = "groupBox_Username";
            this.groupBox_Username.Padding = new System.Windows.Forms.Padding(0);
            this.groupBox_Username.Size = new System.Drawing.Size(416, 116);
            this.groupBox_Username.TabIndex = 2;
            this.groupBox_Username.TabStop = false;
            this.groupBox_Username.Text = "User Credentials";
            // 
            // textBox_AccessDBPassword
            // 
            this.textBox_AccessDBPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_AccessDBPassword.Location = new System.Drawing.Point(157, 81);
            this.textBox_AccessDBPassword.Name = "textBox_AccessDBPassword";
            this.textBox_AccessDBPassword.PasswordChar = '*';
            this.textBox_AccessDBPassword.Size = new System.Drawing.Size(249, 24);
            this.textBox_AccessDBPassword.TabIndex = 5;
            this.textBox_AccessDBPassword.UseSystemPasswordChar = true;
            this.textBox_AccessDBPassword.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_AccessDBPassword
            // 
            this.label_AccessDBPassword.AutoSize = true;
            this.label_AccessDBPassword.Location = new System.Drawing.Point(6, 84);
            this.label_AccessDBPassword.Name = "label_AccessDBPassword";
            this.label_AccessDBPassword.Size = new System.Drawing.Size(145, 17);
            this.label_AccessDBPassword.TabIndex = 4;
            this.label_AccessDBPassword.Text = "Database Password:";
            // 
            // textBox_Password
            // 
            this.textBox_Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Password.Location = new System.Drawing.Point(157, 51);
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.Size = new System.Drawing.Size(249, 24);
            this.textBox_Password.TabIndex = 3;
            this.textBox_Password.UseSystemPasswordChar = true;
            this.textBox_Password.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // textBox_Login
            // 
            this.textBox_Login.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Login.Location = new System.Drawing.Point(157, 21);
            this.textBox_Login.Name = "textBox_Login";
            this.textBox_Login.Size = new System.Drawing.Size(249, 24);
            this.textBox_Login.TabIndex = 2;
            this.textBox_Login.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Location = new System.Drawing.Point(6, 54);
            this.label_Password.Name = "label_Password";
            this.label_Password.Size = new System.Drawing.Size(78, 17);
            this.label_Password.TabIndex = 1;
            this.label_Password.Text = "Password:";
            // 
            // label_Login
            // 
            this.label_Login.AutoSize = true;
            this.label_Login.Location = new System.Drawing.Point(6, 24);
            this.label_Login.Name = "label_Login";
            this.label_Login.Size = new System.Drawing.Size(47, 17);
            this.label_Login.TabIndex = 0;
            this.label_Login.Text = "Login:";
            // 
            // groupBox_Database
            // 
            this.groupBox_Database.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_Database.Controls.Add(this.labelValue_DatabaseType);
            this.groupBox_Database.Controls.Add(this.label_DatabaseType);
            this.groupBox_Database.Controls.Add(this.panel_OdbcConnConnControls);
            this.groupBox_Database.Controls.Add(this.panel_SQLServerConnControls);
            this.groupBox_Database.Controls.Add(this.panel_MSAccessConnControls);
            this.groupBox_Database.Location = new System.Drawing.Point(10, 194);
            this.groupBox_Database.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox_Database.Name = "groupBox_Database";
            this.groupBox_Database.Padding = new System.Windows.Forms.Padding(0);
            this.groupBox_Database.Size = new System.Drawing.Size(416, 495);
            this.groupBox_Database.TabIndex = 3;
            this.groupBox_Database.TabStop = false;
            this.groupBox_Database.Text = "Database Connection Properties";
            // 
            // labelValue_DatabaseType
            // 
            this.labelValue_DatabaseType.AutoSize = true;
            this.labelValue_DatabaseType.Location = new System.Drawing.Point(150, 24);
            this.labelValue_DatabaseType.Name = "labelValue_DatabaseType";
            this.labelValue_DatabaseType.Size = new System.Drawing.Size(82, 17);
            this.labelValue_DatabaseType.TabIndex = 20;
            this.labelValue_DatabaseType.Text = "MS Access";
            // 
            // label_DatabaseType
            // 
            this.label_DatabaseType.AutoSize = true;
            this.label_DatabaseType.Location = new System.Drawing.Point(6, 24);
            this.label_DatabaseType.Name = "label_DatabaseType";
            this.label_DatabaseType.Size = new System.Drawing.Size(111, 17);
            this.label_DatabaseType.TabIndex = 19;
            this.label_DatabaseType.Text = "Database Type:";
            // 
            // panel_OdbcConnConnControls
            // 
            this.panel_OdbcConnConnControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_OdbcConnConnControls.Controls.Add(this.tabControl_OdbcDatasources);
            this.panel_OdbcConnConnControls.Controls.Add(this.label_OdbcDatasourceName);
            this.panel_OdbcConnConnControls.Location = new System.Drawing.Point(1, 259);
            this.panel_OdbcConnConnControls.Name = "panel_OdbcConnConnControls";
            this.panel_OdbcConnConnControls.Size = new System.Drawing.Size(414, 229);
            this.panel_OdbcConnConnControls.TabIndex = 18;
            // 
            // tabControl_OdbcDatasources
            // 
            this.tabControl_OdbcDatasources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl_OdbcDatasources.Controls.Add(this.tabPage_UserDatasources);
            this.tabControl_OdbcDatasources.Controls.Add(this.tabPage_SystemDatasources);
            this.tabControl_OdbcDatasources.Controls.Add(this.tabPage_FileDatasources);
            this.tabControl_OdbcDatasources.Location = new System.Drawing.Point(2, 31);
            this.tabControl_OdbcDatasources.Name = "tabControl_OdbcDatasources";
            this.tabControl_OdbcDatasources.SelectedIndex = 0;
            this.tabControl_OdbcDatasources.Size = new System.Drawing.Size(410, 195);
            this.tabControl_OdbcDatasources.TabIndex = 18;
            // 
            // tabPage_UserDatasources
            // 
            this.tabPage_UserDatasources.Controls.Add(this.listBox_UserOdbcDatasources);
            this.tabPage_UserDatasources.Location = new System.Drawing.Point(4, 23);
            this.tabPage_UserDatasources.Name = "tabPage_UserDatasources";
            this.tabPage_UserDatasources.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_UserDatasources.Size = new System.Drawing.Size(402, 168);
            this.tabPage_UserDatasources.TabIndex = 0;
            this.tabPage_UserDatasources.Text = "User Data Sources";
            this.tabPage_UserDatasources.UseVisualStyleBackColor = true;
            // 
            // listBox_UserOdbcDatasources
            // 
            this.listBox_UserOdbcDatasources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_UserOdbcDatasources.FormattingEnabled = true;
            this.listBox_UserOdbcDatasources.ItemHeight = 17;
            this.listBox_UserOdbcDatasources.Location = new System.Drawing.Point(3, 3);
            this.listBox_UserOdbcDatasources.Name = "listBox_UserOdbcDatasources";
            this.listBox_UserOdbcDatasources.Size = new System.Drawing.Size(396, 157);
            this.listBox_UserOdbcDatasources.TabIndex = 18;
            this.listBox_UserOdbcDatasources.SelectedIndexChanged += new System.EventHandler(this.listBox_OdbcDatasources_SelectedIndexChanged);
            // 
            // tabPage_SystemDatasources
            // 
            this.tabPage_SystemDatasources.Controls.Add(this.listBox_SystemOdbcDatasources);
            this.tabPage_SystemDatasources.Location = new System.Drawing.Point(4, 23);
            this.tabPage_SystemDatasources.Name = "tabPage_SystemDatasources";
            this.tabPage_SystemDatasources.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_SystemDatasources.Size = new System.Drawing.Size(402, 168);
            this.tabPage_SystemDatasources.TabIndex = 1;
            this.tabPage_SystemDatasources.Text = "System Data Sources";
            this.tabPage_SystemDatasources.UseVisualStyleBackColor = true;
            // 
            // listBox_SystemOdbcDatasources
            // 
            this.listBox_SystemOdbcDatasources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_SystemOdbcDatasources.FormattingEnabled = true;
            this.listBox_SystemOdbcDatasources.ItemHeight = 17;
            this.listBox_SystemOdbcDatasources.Location = new System.Drawing.Point(3, 3);
            this.listBox_SystemOdbcDatasources.Name = "listBox_SystemOdbcDatasources";
            this.listBox_SystemOdbcDatasources.Size = new System.Drawing.Size(396, 157);
            this.listBox_SystemOdbcDatasources.TabIndex = 19;
            this.listBox_SystemOdbcDatasources.SelectedIndexChanged += new System.EventHandler(this.listBox_OdbcDatasources_SelectedIndexChanged);
            // 
            // tabPage_FileDatasources
            // 
            this.tabPage_FileDatasources.Controls.Add(this.listBox_FileOdbcDatasources);
            this.tabPage_FileDatasources.Location = new System.Drawing.Point(4, 23);
            this.tabPage_FileDatasources.Name = "tabPage_FileDatasources";
            this.tabPage_FileDatasources.Size = new System.Drawing.Size(402, 168);
            this.tabPage_FileDatasources.TabIndex = 2;
            this.tabPage_FileDatasources.Text = "File Data Sources";
            this.tabPage_FileDatasources.UseVisualStyleBackColor = true;
            // 
            // listBox_FileOdbcDatasources
            // 
            this.listBox_FileOdbcDatasources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_FileOdbcDatasources.FormattingEnabled = true;
            this.listBox_FileOdbcDatasources.ItemHeight = 17;
            this.listBox_FileOdbcDatasources.Location = new System.Drawing.Point(0, 0);
            this.listBox_FileOdbcDatasources.Name = "listBox_FileOdbcDatasources";
            this.listBox_FileOdbcDatasources.Size = new System.Drawing.Size(402, 157);
            this.listBox_FileOdbcDatasources.TabIndex = 19;
            this.listBox_FileOdbcDatasources.Visible = false;
            this.listBox_FileOdbcDatasources.SelectedIndexChanged += new System.EventHandler(this.listBox_OdbcDatasources_SelectedIndexChanged);
            // 
            // label_OdbcDatasourceName
            // 
            this.label_OdbcDatasourceName.AutoSize = true;
            this.label_OdbcDatasourceName.Location = new System.Drawing.Point(5, 5);
            this.label_OdbcDatasourceName.Name = "label_OdbcDatasourceName";
            this.label_OdbcDatasourceName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_OdbcDatasourceName.Size = new System.Drawing.Size(145, 17);
            this.label_OdbcDatasourceName.TabIndex = 16;
            this.label_OdbcDatasourceName.Text = "*Select Data Source:";
            // 
            // panel_SQLServerConnControls
            // 
            this.panel_SQLServerConnControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_SQLServerConnControls.Controls.Add(this.comboBox_EncryptConnection);
            this.panel_SQLServerConnControls.Controls.Add(this.label_EncryptConnection);
            this.panel_SQLServerConnControls.Controls.Add(this.comboBox_NetworkProtocol);
            this.panel_SQLServerConnControls.Controls.Add(this.label_NetworkProtocol);
            this.panel_SQLServerConnControls.Controls.Add(this.comboBox_AhenticationType);
            this.panel_SQLServerConnControls.Controls.Add(this.label_AhenticationType);
            this.panel_SQLServerConnControls.Controls.Add(this.textBox_DatabaseName);
            this.panel_SQLServerConnControls.Controls.Add(this.label_DatabaseName);
            this.panel_SQLServerConnControls.Controls.Add(this.textBox_SQLServerName);
            this.panel_SQLServerConnControls.Controls.Add(this.label_SQLServerName);
            this.panel_SQLServerConnControls.Location = new System.Drawing.Point(1, 90);
            this.panel_SQLServerConnControls.Name = "panel_SQLServerConnControls";
            this.panel_SQLServerConnControls.Size = new System.Drawing.Size(414, 161);
            this.panel_SQLServerConnControls.TabIndex = 17;
            // 
            // comboBox_EncryptConnection
            // 
            this.comboBox_EncryptConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_EncryptConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_EncryptConnection.FormattingEnabled = true;
            this.comboBox_EncryptConnection.Location = new System.Drawing.Point(149, 126);
            this.comboBox_EncryptConnection.Name = "comboBox_EncryptConnection";
            this.comboBox_EncryptConnection.Size = new System.Drawing.Size(256, 25);
            this.comboBox_EncryptConnection.TabIndex = 24;
            this.comboBox_EncryptConnection.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // label_EncryptConnection
            // 
            this.label_EncryptConnection.AutoSize = true;
            this.label_EncryptConnection.Location = new System.Drawing.Point(5, 129);
            this.label_EncryptConnection.Name = "label_EncryptConnection";
            this.label_EncryptConnection.Size = new System.Drawing.Size(140, 17);
            this.label_EncryptConnection.TabIndex = 22;
            this.label_EncryptConnection.Text = "Encrypt Connection:";
            // 
            // comboBox_NetworkProtocol
            // 
            this.comboBox_NetworkProtocol.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_NetworkProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_NetworkProtocol.Enabled = false;
            this.comboBox_NetworkProtocol.FormattingEnabled = true;
            this.comboBox_NetworkProtocol.Location = new System.Drawing.Point(149, 96);
            this.comboBox_NetworkProtocol.Name = "comboBox_NetworkProtocol";
            this.comboBox_NetworkProtocol.Size = new System.Drawing.Size(256, 25);
            this.comboBox_NetworkProtocol.TabIndex = 21;
            this.comboBox_NetworkProtocol.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // label_NetworkProtocol
            // 
            this.label_NetworkProtocol.AutoSize = true;
            this.label_NetworkProtocol.Location = new System.Drawing.Point(5, 99);
            this.label_NetworkProtocol.Name = "label_NetworkProtocol";
            this.label_NetworkProtocol.Size = new System.Drawing.Size(123, 17);
            this.label_NetworkProtocol.TabIndex = 20;
            this.label_NetworkProtocol.Text = "Network Protocol:";
            // 
            // comboBox_AhenticationType
            // 
            this.comboBox_AhenticationType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_AhenticationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_AhenticationType.FormattingEnabled = true;
            this.comboBox_AhenticationType.Location = new System.Drawing.Point(149, 66);
            this.comboBox_AhenticationType.Name = "comboBox_AhenticationType";
            this.comboBox_AhenticationType.Size = new System.Drawing.Size(256, 25);
            this.comboBox_AhenticationType.TabIndex = 19;
            this.comboBox_AhenticationType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // label_AhenticationType
            // 
            this.label_AhenticationType.AutoSize = true;
            this.label_AhenticationType.Location = new System.Drawing.Point(5, 69);
            this.label_AhenticationType.Name = "label_AhenticationType";
            this.label_AhenticationType.Size = new System.Drawing.Size(103, 17);
            this.label_AhenticationType.TabIndex = 18;
            this.label_AhenticationType.Text = "Authentication:";
            // 
            // textBox_DatabaseName
            // 
            this.textBox_DatabaseName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DatabaseName.Location = new System.Drawing.Point(149, 36);
            this.textBox_DatabaseName.Name = "textBox_DatabaseName";
            this.textBox_DatabaseName.Size = new System.Drawing.Size(256, 24);
            this.textBox_DatabaseName.TabIndex = 17;
            this.textBox_DatabaseName.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_DatabaseName
            // 
            this.label_DatabaseName.AutoSize = true;
            this.label_DatabaseName.Location = new System.Drawing.Point(5, 39);
            this.label_DatabaseName.Name = "label_DatabaseName";
            this.label_DatabaseName.Size = new System.Drawing.Size(124, 17);
            this.label_DatabaseName.TabIndex = 16;
            this.label_DatabaseName.Text = "*Database Name:";
            // 
            // textBox_SQLServerName
            // 
            this.textBox_SQLServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_SQLServerName.Location = new System.Drawing.Point(149, 6);
            this.textBox_SQLServerName.Name = "textBox_SQLServerName";
            this.textBox_SQLServerName.Size = new System.Drawing.Size(256, 24);
            this.textBox_SQLServerName.TabIndex = 15;
            this.textBox_SQLServerName.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_SQLServerName
            // 
            this.label_SQLServerName.AutoSize = true;
            this.label_SQLServerName.Location = new System.Drawing.Point(5, 9);
            this.label_SQLServerName.Name = "label_SQLServerName";
            this.label_SQLServerName.Size = new System.Drawing.Size(138, 17);
            this.label_SQLServerName.TabIndex = 14;
            this.label_SQLServerName.Text = "*SQL Server Name:";
            // 
            // panel_MSAccessConnControls
            // 
            this.panel_MSAccessConnControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_MSAccessConnControls.Controls.Add(this.button_SelectMSAccessFile);
            this.panel_MSAccessConnControls.Controls.Add(this.textBox_MSAccessDBFilePath);
            this.panel_MSAccessConnControls.Controls.Add(this.label_MSAccessDBFilePath);
            this.panel_MSAccessConnControls.Location = new System.Drawing.Point(1, 46);
            this.panel_MSAccessConnControls.Name = "panel_MSAccessConnControls";
            this.panel_MSAccessConnControls.Size = new System.Drawing.Size(414, 38);
            this.panel_MSAccessConnControls.TabIndex = 16;
            // 
            // button_SelectMSAccessFile
            // 
            this.button_SelectMSAccessFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_SelectMSAccessFile.Location = new System.Drawing.Point(115, 7);
            this.button_SelectMSAccessFile.Name = "button_SelectMSAccessFile";
            this.button_SelectMSAccessFile.Size = new System.Drawing.Size(30, 25);
            this.button_SelectMSAccessFile.TabIndex = 6;
            this.button_SelectMSAccessFile.Text = "...";
            this.button_SelectMSAccessFile.Visible = false;
            this.button_SelectMSAccessFile.Click += new System.EventHandler(this.button_SelectMSAccessFile_Click);
            // 
            // textBox_MSAccessDBFilePath
            // 
            this.textBox_MSAccessDBFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_MSAccessDBFilePath.BackColor = System.Drawing.Color.Gainsboro;
            this.textBox_MSAccessDBFilePath.Location = new System.Drawing.Point(149, 7);
            this.textBox_MSAccessDBFilePath.Name = "textBox_MSAccessDBFilePath";
            this.textBox_MSAccessDBFilePath.ReadOnly = true;
            this.textBox_MSAccessDBFilePath.Size = new System.Drawing.Size(256, 24);
            this.textBox_MSAccessDBFilePath.TabIndex = 5;
            // 
            // label_MSAccessDBFilePath
            // 
            this.label_MSAccessDBFilePath.AutoSize = true;
            this.label_MSAccessDBFilePath.Location = new System.Drawing.Point(5, 10);
            this.label_MSAccessDBFilePath.Name = "label_MSAccessDBFilePath";
            this.label_MSAccessDBFilePath.Size = new System.Drawing.Size(102, 17);
            this.label_MSAccessDBFilePath.TabIndex = 4;
            this.label_MSAccessDBFilePath.Text = "Database File:";
            // 
            // button_DatabaseInfo
            // 
            this.button_DatabaseInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_DatabaseInfo.Location = new System.Drawing.Point(87, 696);
            this.button_DatabaseInfo.Name = "button_DatabaseInfo";
            this.button_DatabaseInfo.Size = new System.Drawing.Size(116, 30);
            this.button_DatabaseInfo.TabIndex = 4;
            this.button_DatabaseInfo.Text = "Database Info";
            this.button_DatabaseInfo.Click += new System.EventHandler(this.button_DatabaseInfo_Click);
            // 
            // labelValue_ConnectToDatabaseInstructions
            // 
            this.labelValue_ConnectToDatabaseInstructions.AutoSize = true;
            this.labelValue_ConnectToDatabaseInstructions.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValue_ConnectToDatabaseInstructions.Location = new System.Drawing.Point(10, 9);
            this.labelValue_ConnectToDatabaseInstructions.MaximumSize = new System.Drawing.Size(419, 0);
            this.labelValue_ConnectToDatabaseInstructions.Name = "labelValue_ConnectToDatabaseInstructions";
            this.labelValue_ConnectToDatabaseInstructions.Size = new System.Drawing.Size(296, 36);
            this.labelValue_ConnectToDatabaseInstructions.TabIndex = 5;
            this.labelValue_ConnectToDatabaseInstructions.Text = "Complete the fields below to connect to a [Database_Category] database. ";
            // 
            // DBConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(435, 732);
            this.Controls.Add(this.button_DatabaseInfo);
            this.Controls.Add(this.labelValue_ConnectToDatabaseInstructions);
            this.Controls.Add(this.groupBox_Database);
            this.Controls.Add(this.groupBox_Username);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Connect);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DBConnectionForm";
            this.Text = "Connect to Database";
            this.groupBox_Username.ResumeLayout(false);
            this.groupBox_Username.PerformLayout();
            this.groupBox_Database.ResumeLayout(false);
            this.groupBox_Database.PerformLayout();
            this.panel_OdbcConnConnControls.ResumeLayout(false);
            this.panel_OdbcConnConnControls.PerformLayout();
            this.tabControl_OdbcDatasources.ResumeLayout(false);
            this.tabPage_UserDatasources.ResumeLayout(false);
            this.tabPage_SystemDatasources.ResumeLayout(false);
            this.tabPage_FileDatasources.ResumeLayout(false);
            this.panel_SQLServerConnControls.ResumeLayout(false);
            this.panel_SQLServerConnControls.PerformLayout();
            this.panel_MSAccessConnControls.ResumeLayout(false);
            this.panel_MSAccessConnControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Stays null until CreateConnection obtains a connection, and remains null after Cancel,
        /// so callers treat null as "no connection made".
        /// </summary>
        public SpirolaDBConnection OpenedDBConnection { get { return _norvovikDBConnection; } }
        private System.ComponentModel.IContainer components = null;
        #region Controls
        #endregion
        #region Controls_Fields
        /// <summary>
        /// Registry data source names per ODBC data source type, rebuilt by FillDatasources.
        /// </summary>
        protected System.Collections.Generic.SortedList<DBConnectionOptions.ODBC_DatasourceType, List<string>> _odbcDatasources = new SortedList<DBConnectionOptions.ODBC_DatasourceType, List<string>>(3);
        /// <summary>
        /// Maps each ODBC data source type to the list box showing it.
        /// listBox_OdbcDatasources_SelectedIndexChanged walks it to clear the selection in the
        /// other boxes.
        /// </summary>
        protected System.Collections.Generic.SortedList<DBConnectionOptions.ODBC_DatasourceType, ListBox> _odbcDatasourceListboxes = new SortedList<DBConnectionOptions.ODBC_DatasourceType, ListBox>(3);
        #endregion


        protected bool _allowChangingDataSource;
        protected SpirolaDBConnection.DatabaseType _expectedDatabaseType;
        /// <summary>
        /// The caller's options object. It is only written to by CopyFrom in CreateConnection,
        /// after OpenSpirolaDBConnection returns without throwing.
        /// </summary>
        protected DBConnectionOptions _dbConnectionOptions_Initial;
        /// <summary>
        /// Working copy that every handler edits. Kept separate so cancelling the dialog leaves the
        /// caller's options untouched.
        /// </summary>
        protected DBConnectionOptions _dbConnectionOptions_Curr;
        protected SpirolaDBConnection _norvovikDBConnection;

        /// <summary>
        /// Set while controls are filled programmatically or while one handler changes another
        /// control, so the SelectedIndexChanged handlers skip writing into the working copy.
        /// </summary>
        private bool _tempDisableEvents = false;

        #region  Constructor
        /// <summary>
        /// InitializeComponent must run first, because InitControlsAtRuntime removes and
        /// repositions the designer controls it creates.
        /// </summary>
        protected DBConnectionForm(
            bool allowChangingDataSource,
            SpirolaDBConnection.DatabaseType expectedDatabaseType,
            DBConnectionOptions.Connection_Type connectionType,
            DBConnectionOptions dbConnectionOptions)
        {
            InitializeComponent();

            _allowChangingDataSource = allowChangingDataSource;
            _expectedDatabaseType = expectedDatabaseType;
            _dbConnectionOptions_Initial = dbConnectionOptions;


            // The connectionType argument is used only when dbConnectionOptions is null; otherwise
            // the type stored in the options wins.
            DBConnectionOptions.Connection_Type dbConnectionType = connectionType;
            string loginUsername = string.Empty;
            string loginPassword = string.Empty;
            string AccessDBPassword = string.Empty;
            string dataSource = string.Empty;
            string databaseName = string.Empty;
            bool useSQLServerAuthentication = true;
            bool encryptSQLServerConnection = false;
            DBConnectionOptions.ODBC_DatasourceType odbcDatasourceType = DBConnectionOptions.ODBC_DatasourceType.UserDSN;

            // Without options, every field keeps the empty or default value declared above: SQL
            // Server authentication on, encryption off, UserDSN.
            if (dbConnectionOptions != null)
            {
                dbConnectionType = dbConnectionOptions.ConnectionType;
                loginUsername = dbConnectionOptions.UserName;
                loginPassword = dbConnectionOptions.Password;
                AccessDBPassword = dbConnectionOptions.MSAccessDBPassword;
                dataSource = dbConnectionOptions.DataSource;
                databaseName = dbConnectionOptions.DatabaseName;
                useSQLServerAuthentication = dbConnectionOptions.UseSQLServerAuthentication;
                encryptSQLServerConnection = dbConnectionOptions.EncryptSQLServerConnection;
                odbcDatasourceType = dbConnectionOptions.OdbcDatasourceType;
            }

            // Rebuilds the working copy through the type-specific factory, which passes on only
            // the fields that type takes. For example, the Access password reaches only the MS
            // Access options, and the database name only the SQL Server options.
            if (dbConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
            {
                _dbConnectionOptions_Curr = DBConnectionOptions.CreateMSAccessDBConnOptions(
                    loginUsername, loginPassword, dataSource, AccessDBPassword);
            }
            else if (dbConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
            {
                _dbConnectionOptions_Curr = DBConnectionOptions.CreateSQLServerDBConnOptions(
                    loginUsername, loginPassword, dataSource, databaseName, 
                    useSQLServerAuthentication, encryptSQLServerConnection);
            }
            else if (dbConnectionType == DBConnectionOptions.Connection_Type.ODBC)
            {
                _dbConnectionOptions_Curr = DBConnectionOptions.CreateOdbcDBConnOptions(
                    loginUsername, loginPassword, dataSource, odbcDatasourceType);
            }
            else
            {
                // Any other connection type is handed to ThrowUnsupportedConnectionTypeException
                // before any controls are initialised.
                SpirolaDBConnection.ThrowUnsupportedConnectionTypeException(connectionType);
            }

            InitControlsAtRuntime();
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Builds the dialog title from the category, e.g. SpirometryDB gives "Select Norvovik
        /// Database", and an unknown type gives "Select Database". The dialog is returned so the
        /// caller can read FileName when dialogResult is OK. dbConnectionOptions must not be null.
        /// </summary>
        protected static OpenFileDialog OpenFileDialog_MSAccess(
            SpirolaDBConnection.DatabaseType expectedDatabaseType,
            DBConnectionOptions dbConnectionOptions,
            out DialogResult dialogResult)
        {
            // Stays None if ShowOpenAccessFileDialog does not assign a result.
            dialogResult = DialogResult.None;
            StringBuilder sb = new StringBuilder(2000);
            sb.Append("Select");
            string dbCategory = GetDatabaseCategory(expectedDatabaseType);
            if (dbCategory != string.Empty)
            {
                sb.Append(" ");
                sb.Append(dbCategory);
            }
            sb.Append(" Database");


            string initialDirectory = null;
            // The start folder is taken from DataSource only when it names an existing file. A
            // path that Path.GetDirectoryName rejects is swallowed, leaving initialDirectory null.
            if (dbConnectionOptions.DataSource != string.Empty &&
                File.Exists(dbConnectionOptions.DataSource))
            {
                try
                {
                    initialDirectory = Path.GetDirectoryName(dbConnectionOptions.DataSource);
                }
                catch (Exception)
                {
                }
            }

            OpenFileDialog ofd = HelperFunctions.ShowOpenAccessFileDialog(
                sb.ToString(),
                initialDirectory,
                Path.GetFileName(dbConnectionOptions.DataSource),
                out dialogResult);

            return ofd;
        }

        //This Method's options are hard-coded
        public static SpirolaDBConnection OpenDBConnectionForm_MSAccess(
            SpirolaDBConnection.DatabaseType expectedDatabaseType,
            DBConnectionOptions dbConnectionOptions)
        {
            // Guard against passing options of another connection type into this Access-only path.
            if (dbConnectionOptions.ConnectionType != DBConnectionOptions.Connection_Type.MSAccess)
                ExceptionProcessor.ThrowTalmerixException(
                    "Error non MS Access SpirolaDataProviderBase.DB.DBConnectionOptions parameter passed!");

            DialogResult dialogResult;
            OpenFileDialog ofd = OpenFileDialog_MSAccess(
                expectedDatabaseType,
                dbConnectionOptions,
                out dialogResult);

            if (dialogResult == DialogResult.OK)
            {
                // Works on a clone, so the caller's options change only when a connection is
                // actually obtained; see the finally block below.
                DBConnectionOptions tempDBConnOptions = dbConnectionOptions.Clone() as DBConnectionOptions;
                tempDBConnOptions.DataSource = ofd.FileName;

                SpirolaDBConnection norvovikDBConnection = null;
                try
                {
                    // The caller's credentials are saved before they are blanked for the silent
                    // attempt, so they can be restored if the fallback form is shown.
                    string curr_loginUsername = dbConnectionOptions.UserName;
                    string curr_loginPassword = dbConnectionOptions.Password;
                    string curr_AccessDBPassword = dbConnectionOptions.MSAccessDBPassword;

                    tempDBConnOptions.UserName = string.Empty;
                    tempDBConnOptions.Password = string.Empty;
                    tempDBConnOptions.MSAccessDBPassword = string.Empty;

                    norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(
                        tempDBConnOptions,
                        expectedDatabaseType,
                        false,//doLogin
                        true,//useAccessDefaultPsw
                        false,//showMessageWarning
                        true);//openPsswFormIfConnFails
                    if (norvovikDBConnection == null)
                    {
                        //Open DBConnectionForm
                        tempDBConnOptions.UserName = curr_loginUsername;
                        tempDBConnOptions.Password = curr_loginPassword;
                        tempDBConnOptions.MSAccessDBPassword = curr_AccessDBPassword;

                        // The fallback form receives tempDBConnOptions as its initial options.
                        // When the user connects, CreateConnection copies the edited values into
                        // tempDBConnOptions, and the finally block then passes them on to the
                        // caller.
                        norvovikDBConnection = DBConnectionForm.OpenDBConnectionForm(false, expectedDatabaseType, tempDBConnOptions);
                    }
                }
                finally
                {
                    // Runs even if an exception escapes. A null connection (cancel, failure or
                    // exception) leaves the caller's options exactly as they were.
                    if (norvovikDBConnection != null)
                    {
                        dbConnectionOptions.CopyFrom(tempDBConnOptions);
                    }
                }
                return norvovikDBConnection;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// dbConnectionOptions must be non-null because its ConnectionType is read directly.
        /// Returns the connection made in the dialog, or null after Cancel or closing.
        /// </summary>
        public static SpirolaDBConnection OpenDBConnectionForm(
            bool allowChangingDataSource,
            SpirolaDBConnection.DatabaseType expectedDatabaseType,
            DBConnectionOptions dbConnectionOptions)
        {
            DBConnectionForm dbConnectionForm = new DBConnectionForm(
                allowChangingDataSource,
                expectedDatabaseType,
                dbConnectionOptions.ConnectionType,
                dbConnectionOptions);

            // Blocks until the dialog closes. The result is read from OpenedDBConnection rather
            // than from the DialogResult.
            dbConnectionForm.ShowDialog();

            return dbConnectionForm.OpenedDBConnection;
        }
        #endregion
        #region UI

        protected override bool ShouldHideOpeningForm
        {
            get { return false; }
        }


        /// <summary>
        /// Supplies the word placed into the instruction text and the file dialog title. The empty
        /// string for unknown types tells callers to skip the separating space, giving "Select
        /// Database" instead of "Select  Database".
        /// </summary>
        protected static string GetDatabaseCategory(SpirolaDBConnection.DatabaseType databaseType)
        {
            string result;

            if (databaseType == SpirolaDBConnection.DatabaseType.SpirometryDB)
            {
                result = "Norvovik";
            }
            else if (databaseType == SpirolaDBConnection.DatabaseType.SpirolaAdminDB)
            {
                result = "Administrative";
            }
            else if (databaseType == SpirolaDBConnection.DatabaseType.IntervPlansDB)
            {
                result = "Healthy Lifestyle Safety or Assessment Requests";
            }
            else
            {
                result = string.Empty;
            }

            return result;
        }
        
        /// <summary>
        /// Adapts the generic designer layout to the current connection type, fills the controls
        /// from the working copy and sizes the form. It runs once from the constructor with events
        /// muted, because setting list and combo selections here would otherwise fire handlers that
        /// rewrite the working copy.
        /// </summary>
        protected void InitControlsAtRuntime()
        {
            _tempDisableEvents = true;

            this.SuspendLayout();
            groupBox_Username.SuspendLayout();
            groupBox_Database.SuspendLayout();
            panel_MSAccessConnControls.SuspendLayout();
            panel_SQLServerConnControls.SuspendLayout();
            panel_OdbcConnConnControls.SuspendLayout();

            //For all Connection types

            textBox_Login.Text = _dbConnectionOptions_Curr.UserName;
            textBox_Password.Text = _dbConnectionOptions_Curr.Password;

            labelValue_ConnectToDatabaseInstructions.Font =
                Base_Lib.ObjectPools.Fonts.GetFont(12,
                FontStyle.Underline);

            string dbCategory = GetDatabaseCategory(_expectedDatabaseType);

            StringBuilder sbLabelInstructionText = new StringBuilder(2000);
            sbLabelInstructionText.Append("Complete the fields below and press the Connect button to connect to a");

            if (dbCategory != string.Empty)
            {
                sbLabelInstructionText.Append(" ");
                sbLabelInstructionText.Append(dbCategory);
            }
            sbLabelInstructionText.Append(" database");

            labelValue_ConnectToDatabaseInstructions.Text = sbLabelInstructionText.ToString();

            // The instruction label is AutoSize with a maximum width, so its height depends on how
            // the text wraps. Everything below is stacked from its bottom edge downward with 10 px
            // gaps.
            groupBox_Username.Top = labelValue_ConnectToDatabaseInstructions.Bottom + 10;

            // For non-Access types, the Access password row is dropped. The login and password
            // boxes are then moved to start 5 px past the password label while keeping their right
            // edge.
            if (_dbConnectionOptions_Curr.ConnectionType != DBConnectionOptions.Connection_Type.MSAccess)
            {
                groupBox_Username.Controls.Remove(label_AccessDBPassword);
                groupBox_Username.Controls.Remove(textBox_AccessDBPassword);

                int right = textBox_Login.Right;
                textBox_Login.Left = label_Password.Right + 5;
                textBox_Password.Left = label_Password.Right + 5;
                textBox_Login.Width = right - textBox_Login.Left;
                textBox_Password.Width = right - textBox_Password.Left;

                // Bottom padding is made equal to the top offset of the first box. With the
                // designer values (login top 21, password top 51, height 24), this gives 75 + 21 =
                // 96.
                groupBox_Username.Height = textBox_Password.Bottom + textBox_Login.Top;
            }
            else
            {
            }

            groupBox_Database.Top = groupBox_Username.Bottom + 10;

            if (_dbConnectionOptions_Curr.ConnectionType != DBConnectionOptions.Connection_Type.MSAccess)
            {
                // The database info button is offered only for MS Access connections.
                this.Controls.Remove(button_DatabaseInfo);
            }

            // Whichever panel survives is moved to the slot the Access panel occupies in the
            // designer, just under the database type row.
            int panelX = panel_MSAccessConnControls.Location.X;
            int panelY = panel_MSAccessConnControls.Location.Y;

            Panel panel = null;

            labelValue_DatabaseType.Text = HelperFunctions.EnumToString(_dbConnectionOptions_Curr.ConnectionType);

            //For specific Connection types
            if (_dbConnectionOptions_Curr.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
            {
                groupBox_Database.Controls.Remove(panel_SQLServerConnControls);
                groupBox_Database.Controls.Remove(panel_OdbcConnConnControls);

                panel = panel_MSAccessConnControls;
                // Access panel: the file path box is read-only, so the file picker button is the
                // only way to change the file. That button is removed when the data source may not
                // change.
                SetMSAccessDBFilePathText();

                if (!_allowChangingDataSource)
                {
                    this.button_SelectMSAccessFile.Parent.Controls.Remove(button_SelectMSAccessFile);
                }
            }
            else if (_dbConnectionOptions_Curr.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
            {
                groupBox_Database.Controls.Remove(panel_MSAccessConnControls);
                groupBox_Database.Controls.Remove(panel_OdbcConnConnControls);

                panel = panel_SQLServerConnControls;

                // The asterisk marks Login as required, matching the other starred labels.
                // CreateConnection enforces this only when SQL Server authentication is selected.
                label_Login.Text = string.Format("*{0}", label_Login.Text);

                textBox_SQLServerName.Text = _dbConnectionOptions_Curr.DataSource;
                textBox_DatabaseName.Text = _dbConnectionOptions_Curr.DatabaseName;

                comboBox_AhenticationType.Items.Add("Windows Authentication");
                comboBox_AhenticationType.Items.Add("SQL Server Authentication");
                // Index mapping used throughout: authentication 0 = Windows, 1 = SQL Server;
                // encryption 0 = No, 1 = Yes. The handlers convert with SelectedIndex == 1.
                comboBox_AhenticationType.SelectedIndex = _dbConnectionOptions_Curr.UseSQLServerAuthentication ? 1 : 0;

                // TCP/IP is the single protocol entry, and the combo is disabled in the designer.
                // Its selection is never written to the options.
                comboBox_NetworkProtocol.Items.Add("TCP/IP");
                comboBox_NetworkProtocol.SelectedIndex = 0;

                comboBox_EncryptConnection.Items.Add("No(Default)");
                comboBox_EncryptConnection.Items.Add("Yes");
                comboBox_EncryptConnection.SelectedIndex = _dbConnectionOptions_Curr.EncryptSQLServerConnection ? 1 : 0;

                if (!_allowChangingDataSource)
                {
                    this.textBox_SQLServerName.ReadOnly = true;
                    this.textBox_DatabaseName.ReadOnly = true;
                }

                // Called directly because the SelectedIndexChanged event above was muted by
                // `_tempDisableEvents`. This sets the login and password boxes' read-only state
                // and text for the chosen authentication.
                OnComboBox_AhenticationType_SelectedIndexChanged();
            }
            else if (_dbConnectionOptions_Curr.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
            {
                groupBox_Database.Controls.Remove(panel_MSAccessConnControls);
                groupBox_Database.Controls.Remove(panel_SQLServerConnControls);

                panel = panel_OdbcConnConnControls;

                FillDatasources();

                if (!_allowChangingDataSource)
                {
                    // With a fixed data source the whole tab control is disabled, so no list box
                    // selection can change the working copy.
                    tabControl_OdbcDatasources.Enabled = false;
                }
            }
            else
            {
                SpirolaDBConnection.ThrowUnsupportedConnectionTypeException(_dbConnectionOptions_Curr.ConnectionType);
            }

            // Every branch that reaches this line has assigned panel.
            panel.Location = new Point(panelX, panelY);

            groupBox_Database.Height = panel.Bottom + 2;
            // The old gap between the Connect button's bottom and the client bottom is kept. With
            // the designer values (732 high, button bottom 726), the new height is database group
            // bottom + 10 + 30 + 6.
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, groupBox_Database.Bottom + 10 + button_Connect.Height + (this.ClientSize.Height - button_Connect.Bottom));

            // Bottom anchors are added only after the heights are final, so the manual sizing
            // above is not disturbed by anchoring.
            panel.Anchor |= AnchorStyles.Bottom;
            groupBox_Database.Anchor |= AnchorStyles.Bottom;

            // Minimum and maximum heights are both the current height, which locks vertical
            // resizing. Width may grow up to the primary screen's width.
            this.MinimumSize = this.Size;
            this.MaximumSize = new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, this.Size.Height);

            panel_OdbcConnConnControls.ResumeLayout();
            panel_SQLServerConnControls.ResumeLayout();
            panel_MSAccessConnControls.ResumeLayout();
            groupBox_Database.ResumeLayout();
            groupBox_Username.ResumeLayout();
            this.ResumeLayout();

            _tempDisableEvents = false;
        }
        /// <summary>
        /// The dialog closes only when CreateConnection left a connection. After a validation
        /// message or a failed open it stays up so the user can retry.
        /// </summary>
        private void button_Connect_Click(object sender, EventArgs e)
        {
            CreateConnection();

            if (_norvovikDBConnection != null)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// Validates the working copy, which text boxes update on Leave, then opens the connection.
        /// On success it copies the working copy into the caller's options. Any exception is
        /// reported and leaves `_norvovikDBConnection` null.
        /// </summary>
        protected void CreateConnection()
        {
            try
            {
                //Check values

                StringBuilder sb = new StringBuilder(2000);
                Control control = null;

                if (_dbConnectionOptions_Curr.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
                {
                    if (_dbConnectionOptions_Curr.DataSource == string.Empty)
                    {
                        sb.Append("The field 'Database file' is required.");
                    }
                }
                else if (_dbConnectionOptions_Curr.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
                {
                    // The else-if chain reports only the first missing SQL Server field. For
                    // example, with SQL authentication, an empty login and an empty server name,
                    // only the Login message appears, and focus moves to that box.
                    if (this._dbConnectionOptions_Curr.UseSQLServerAuthentication && _dbConnectionOptions_Curr.UserName == string.Empty)
                    {
                        sb.Append("The field 'Login' cannot be empty.");
                        control = textBox_Login;
                    }
                    else if (_dbConnectionOptions_Curr.DataSource == string.Empty)
                    {
                        sb.Append("The field 'SQL Server Name' cannot be empty.");
                        control = textBox_SQLServerName;
                    }
                    else if (_dbConnectionOptions_Curr.DatabaseName == string.Empty)
                    {
                        sb.Append("The field 'Database Name' cannot be empty.");
                        control = textBox_DatabaseName;
                    }
                }
                else if (_dbConnectionOptions_Curr.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
                {
                    if (_dbConnectionOptions_Curr.DataSource == string.Empty)
                    {
                        sb.Append("Please Select an ODBC Datasource.");
                    }

                }
                else SpirolaDBConnection.ThrowUnsupportedConnectionTypeException(_dbConnectionOptions_Curr.ConnectionType);

                // A non-empty message means validation failed. The offending box, if one was
                // recorded, gets focus before the message is shown. Access and ODBC failures
                // record no box.
                if (sb.Length > 0)
                {
                    if (control != null)
                    {
                        control.Focus();
                    }
                    CustomMessageBox.Show(sb.ToString(), "Values are missing...");
                    return;
                }

                //End Check values

                //All values are good to go...
                _norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(_dbConnectionOptions_Curr, _expectedDatabaseType, true, false, true, true);

                // Reached whenever the open call returns without throwing, even with a null
                // result. An exception skips it, leaving the caller's options unchanged.
                _dbConnectionOptions_Initial.CopyFrom(_dbConnectionOptions_Curr);
            }
            catch (Exception innerException)
            {
                // Passes the exception to the shared handler, then clears the field so
                // button_Connect_Click keeps the dialog open.
                ExceptionProcessor.ProcessDBOperationError(_norvovikDBConnection, DatabaseOperationType.ConnectingToDB, innerException, false);

                _norvovikDBConnection = null;
            }
            finally
            {
            }
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void button_DatabaseInfo_Click(object sender, EventArgs e)
        {
            DatabaseInfoForm.OpenDatabaseInfoForm(_dbConnectionOptions_Curr);
        }



        /// <summary>
        /// Fills the user and system list boxes from the value names under
        /// Software\ODBC\ODBC.INI\ODBC Data Sources. User entries are read from HKEY_CURRENT_USER
        /// and system entries from HKEY_LOCAL_MACHINE. It also preselects the tab and entry that
        /// match the working copy.
        /// </summary>
        protected void FillDatasources()
        {
            // The file data source tab is removed, leaving the user and system tabs.
            tabControl_OdbcDatasources.TabPages.Remove(tabPage_FileDatasources);

            _odbcDatasources.Clear();

            DBConnectionOptions.ODBC_DatasourceType[] ODBC_DatasourceType_values =
                (DBConnectionOptions.ODBC_DatasourceType[])Enum.GetValues(typeof(DBConnectionOptions.ODBC_DatasourceType));

            foreach (DBConnectionOptions.ODBC_DatasourceType currDSType in ODBC_DatasourceType_values)
            {
                List<string> list = new List<string>(20);

                ListBox dsListbox = null;
                try
                {
                    RegistryKey aRegistryKey = null;

                    if (currDSType == DBConnectionOptions.ODBC_DatasourceType.UserDSN)
                    {
                        aRegistryKey = Registry.CurrentUser.OpenSubKey("Software");
                        dsListbox = listBox_UserOdbcDatasources;
                    }
                    else if (currDSType == DBConnectionOptions.ODBC_DatasourceType.SystemDSN)
                    {
                        aRegistryKey = Registry.LocalMachine.OpenSubKey("Software");
                        dsListbox = listBox_SystemOdbcDatasources;
                    }

                    if (currDSType == _dbConnectionOptions_Curr.OdbcDatasourceType)
                    {
                        // Selecting the tab by casting the enum relies on each type's numeric
                        // value matching its tab's position.
                        tabControl_OdbcDatasources.SelectedIndex = (int)currDSType;
                    }

                    // Each key on the path may be missing. A missing level simply leaves the list
                    // empty, and registry errors are swallowed by the outer catch.
                    if (aRegistryKey != null)
                    {
                        aRegistryKey = aRegistryKey.OpenSubKey("ODBC");

                        if (aRegistryKey != null)
                        {
                            aRegistryKey = aRegistryKey.OpenSubKey("ODBC.INI");

                            if (aRegistryKey != null)
                            {
                                aRegistryKey = aRegistryKey.OpenSubKey("ODBC Data Sources");

                                if (aRegistryKey != null)
                                {
                                    foreach (string currDSName in aRegistryKey.GetValueNames())
                                    {
                                        list.Add(currDSName);
                                    }
                                }
                                try
                                {
                                    aRegistryKey.Close();
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even when reading the registry failed, so each processed type is
                    // recorded with a possibly empty list and its list box.
                    _odbcDatasources.Add(currDSType, list);
                    _odbcDatasourceListboxes.Add(currDSType, dsListbox);

                    dsListbox.SuspendLayout();

                    dsListbox.Items.Clear();
                    if (list.Count > 0)
                    {
                        // Sorted case-insensitively before display. The stored data source is
                        // matched case-insensitively too, and only inside the list box of the
                        // stored type. For example, a system DSN "Sales" is not selected when the
                        // stored type is UserDSN.
                        list.Sort(StringComparer.CurrentCultureIgnoreCase);
                        for (int i = 0; i < list.Count; i++)
                        {
                            string currVal = list[i];

                            dsListbox.Items.Add(currVal);

                            if (_dbConnectionOptions_Curr.OdbcDatasourceType == currDSType &&
                                string.Compare(_dbConnectionOptions_Curr.DataSource, currVal, true) == 0)
                            {
                                dsListbox.SelectedIndex = dsListbox.Items.Count - 1;
                            }
                        }
                    }
                    dsListbox.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Shared by the data source list boxes. The selected name becomes the working copy's
        /// DataSource, and the list box it came from decides its type: the user box gives UserDSN,
        /// any other gives SystemDSN.
        /// </summary>
        private void listBox_OdbcDatasources_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox aListBox = sender as ListBox;

            if (_tempDisableEvents || aListBox == null)
                return;

            // Guard against re-entry. Clearing the other list boxes below fires this handler again
            // for each of them.
            _tempDisableEvents = true;

            DBConnectionOptions.ODBC_DatasourceType datasourceType = DBConnectionOptions.ODBC_DatasourceType.UserDSN;
            string datasourceName = string.Empty;

            if (aListBox.SelectedIndex >= 0)
            {
                if (aListBox == listBox_UserOdbcDatasources)
                {
                    datasourceType = DBConnectionOptions.ODBC_DatasourceType.UserDSN;
                }
                else
                {
                    datasourceType = DBConnectionOptions.ODBC_DatasourceType.SystemDSN;
                }

                datasourceName = (string)aListBox.Items[aListBox.SelectedIndex];

                foreach (ListBox listbox in _odbcDatasourceListboxes.Values)
                {
                    if (listbox != aListBox)
                    {
                        // Only one data source can be selected across all tabs.
                        listbox.SelectedIndex = -1;
                    }
                }
            }

            // When the selection is cleared (index -1), the working copy is reset to UserDSN with
            // an empty DataSource. CreateConnection then reports the missing data source.
            _dbConnectionOptions_Curr.OdbcDatasourceType = datasourceType;
            _dbConnectionOptions_Curr.DataSource = datasourceName;


            _tempDisableEvents = false;
        }

        /// <summary>
        /// Copies a text box into its matching working-copy field when focus leaves it. Read-only
        /// boxes are skipped, so under Windows authentication the displayed identity name never
        /// overwrites the stored SQL login.
        /// </summary>
        private void textBox_Leave(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (_tempDisableEvents || textBox == null || textBox.ReadOnly)
            {
                return;
            }
            else if (textBox == textBox_Login)
            {
                _dbConnectionOptions_Curr.UserName = textBox.Text;
            }
            else if (textBox == textBox_Password)
            {
                _dbConnectionOptions_Curr.Password = textBox.Text;
            }
            else if (textBox == textBox_AccessDBPassword)
            {
                _dbConnectionOptions_Curr.MSAccessDBPassword = textBox.Text;
            }
            else if (textBox == textBox_SQLServerName)
            {
                _dbConnectionOptions_Curr.DataSource = textBox.Text;
            }
            else if (textBox == textBox_DatabaseName)
            {
                _dbConnectionOptions_Curr.DatabaseName = textBox.Text;
            }
        }

        /// <summary>
        /// Switching to Windows authentication shows the current Windows account, blanks the
        /// password box and makes both boxes read-only. The stored UserName and Password are kept,
        /// so switching back to SQL Server authentication restores what was typed before.
        /// </summary>
        protected void OnComboBox_AhenticationType_SelectedIndexChanged()
        {
            _dbConnectionOptions_Curr.UseSQLServerAuthentication = comboBox_AhenticationType.SelectedIndex == 1 ? true : false;

            if (_dbConnectionOptions_Curr.UseSQLServerAuthentication)
            {
                textBox_Login.Text = _dbConnectionOptions_Curr.UserName;
                textBox_Password.Text = _dbConnectionOptions_Curr.Password;

                textBox_Login.ReadOnly = false;
                textBox_Password.ReadOnly = false;
            }
            else
            {
                textBox_Login.ReadOnly = true;
                textBox_Password.ReadOnly = true;
                WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
                textBox_Login.Text = windowsIdentity.Name;
                textBox_Password.Text = string.Empty;
            }
        }
        /// <summary>
        /// Shared handler for the SQL Server combos. The network protocol combo reaches neither
        /// branch, so its value never reaches the options.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox aComboBox = sender as ComboBox;

            if (_tempDisableEvents || aComboBox == null)
                return;

            if (aComboBox == comboBox_AhenticationType)
            {
                OnComboBox_AhenticationType_SelectedIndexChanged();
            }
            else if (aComboBox == comboBox_EncryptConnection)
            {
                _dbConnectionOptions_Curr.EncryptSQLServerConnection =
                    aComboBox.SelectedIndex == 1 ?
                        true : false;
            }
        }

        #region MSAccess

        /// <summary>
        /// The box shows the path compacted to at most 50 characters. The full path stays in the
        /// working copy's DataSource.
        /// </summary>
        protected void SetMSAccessDBFilePathText()
        {
            textBox_MSAccessDBFilePath.Text = HelperFunctions.CompactFilePath(_dbConnectionOptions_Curr.DataSource, 50);
        }
        /// <summary>
        /// Uses the working copy's current file to choose the dialog's start folder. Cancelling
        /// leaves DataSource and the displayed path unchanged.
        /// </summary>
        private void button_SelectMSAccessFile_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult;
            OpenFileDialog ofd = OpenFileDialog_MSAccess(_expectedDatabaseType, _dbConnectionOptions_Curr, out dialogResult);

            if (dialogResult == DialogResult.OK)
            {
                _dbConnectionOptions_Curr.DataSource = ofd.FileName;

                SetMSAccessDBFilePathText();
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
