namespace Net.Tortevik.Destination.FTP
{
	partial class FtpConfigurationControl
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label protocolLabel;
		private System.Windows.Forms.ComboBox protocolComboBox;
		private System.Windows.Forms.Label hostLabel;
		private System.Windows.Forms.TextBox hostTextBox;
		private System.Windows.Forms.Label portLabel;
		private Net.Tortevik.Destination.CommonControls.Components.SpecialNumericUpDown portUpDown;
		private System.Windows.Forms.Label pathLabel;
		private System.Windows.Forms.TextBox pathTextBox;
		private System.Windows.Forms.Label userNameLabel;
		private System.Windows.Forms.TextBox userNameTextBox;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Label dataConnectionLabel;
		private System.Windows.Forms.ComboBox dataConnectionComboBox;
		private Net.Tortevik.Destination.CommonControls.Components.IconWithTooltip hostIcon;

		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.protocolLabel = new System.Windows.Forms.Label();
			this.protocolComboBox = new System.Windows.Forms.ComboBox();
			this.hostLabel = new System.Windows.Forms.Label();
			this.hostTextBox = new System.Windows.Forms.TextBox();
			this.portLabel = new System.Windows.Forms.Label();
			this.portUpDown = new Net.Tortevik.Destination.CommonControls.Components.SpecialNumericUpDown();
			this.pathLabel = new System.Windows.Forms.Label();
			this.pathTextBox = new System.Windows.Forms.TextBox();
			this.userNameLabel = new System.Windows.Forms.Label();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.dataConnectionLabel = new System.Windows.Forms.Label();
			this.dataConnectionComboBox = new System.Windows.Forms.ComboBox();
			this.hostIcon = new Net.Tortevik.Destination.CommonControls.Components.IconWithTooltip();
			((System.ComponentModel.ISupportInitialize)(this.portUpDown)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.protocolLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.protocolComboBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.hostLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.hostTextBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.portLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.portUpDown, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.pathLabel, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.pathTextBox, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.userNameLabel, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.userNameTextBox, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.passwordLabel, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.passwordTextBox, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this.dataConnectionLabel, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.dataConnectionComboBox, 1, 6);
			this.tableLayoutPanel1.Controls.Add(this.hostIcon, 2, 1);
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 7;
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// protocolLabel
			// 
			this.protocolLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.protocolLabel.AutoSize = true;
			this.protocolLabel.Name = "protocolLabel";
			this.protocolLabel.Text = "Protocol:";
			// 
			// protocolComboBox
			// 
			this.protocolComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.protocolComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.protocolComboBox.Name = "protocolComboBox";
			this.protocolComboBox.TabIndex = 1;
			// 
			// hostLabel
			// 
			this.hostLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.hostLabel.AutoSize = true;
			this.hostLabel.Name = "hostLabel";
			this.hostLabel.Text = "Server:";
			// 
			// hostTextBox
			// 
			this.hostTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.hostTextBox.Name = "hostTextBox";
			this.hostTextBox.TabIndex = 2;
			// 
			// portLabel
			// 
			this.portLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.portLabel.AutoSize = true;
			this.portLabel.Name = "portLabel";
			this.portLabel.Text = "Port:";
			// 
			// portUpDown
			// 
			this.portUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.portUpDown.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.portUpDown.Name = "portUpDown";
			this.portUpDown.TabIndex = 3;
			// 
			// pathLabel
			// 
			this.pathLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.pathLabel.AutoSize = true;
			this.pathLabel.Name = "pathLabel";
			this.pathLabel.Text = "Path:";
			// 
			// pathTextBox
			// 
			this.pathTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pathTextBox.Name = "pathTextBox";
			this.pathTextBox.TabIndex = 4;
			// 
			// userNameLabel
			// 
			this.userNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.userNameLabel.AutoSize = true;
			this.userNameLabel.Name = "userNameLabel";
			this.userNameLabel.Text = "User name:";
			// 
			// userNameTextBox
			// 
			this.userNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userNameTextBox.Name = "userNameTextBox";
			this.userNameTextBox.TabIndex = 5;
			// 
			// passwordLabel
			// 
			this.passwordLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Text = "Password:";
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.TabIndex = 6;
			this.passwordTextBox.UseSystemPasswordChar = true;
			// 
			// dataConnectionLabel
			// 
			this.dataConnectionLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.dataConnectionLabel.AutoSize = true;
			this.dataConnectionLabel.Name = "dataConnectionLabel";
			this.dataConnectionLabel.Text = "Data connection:";
			// 
			// dataConnectionComboBox
			// 
			this.dataConnectionComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataConnectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dataConnectionComboBox.Name = "dataConnectionComboBox";
			this.dataConnectionComboBox.TabIndex = 7;
			// 
			// hostIcon
			// 
			this.hostIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.hostIcon.Name = "hostIcon";
			this.hostIcon.Size = new System.Drawing.Size(25, 18);
			// 
			// FtpConfigurationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "FtpConfigurationControl";
			this.Size = new System.Drawing.Size(380, 200);
			((System.ComponentModel.ISupportInitialize)(this.portUpDown)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
