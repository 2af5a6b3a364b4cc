namespace Net.Tortevik.Destination.Folder
{
	partial class FolderConfigurationControl
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label pathLabel;
		private System.Windows.Forms.TextBox pathTextBox;
		private System.Windows.Forms.Label userNameLabel;
		private System.Windows.Forms.TextBox userNameTextBox;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox passwordTextBox;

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
			this.pathLabel = new System.Windows.Forms.Label();
			this.pathTextBox = new System.Windows.Forms.TextBox();
			this.userNameLabel = new System.Windows.Forms.Label();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.pathLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.pathTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.userNameLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.userNameTextBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.passwordLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.passwordTextBox, 1, 2);
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.TabIndex = 0;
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
			this.pathTextBox.TabIndex = 1;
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
			this.userNameTextBox.TabIndex = 2;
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
			this.passwordTextBox.TabIndex = 3;
			this.passwordTextBox.UseSystemPasswordChar = true;
			// 
			// FolderConfigurationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "FolderConfigurationControl";
			this.Size = new System.Drawing.Size(360, 90);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
