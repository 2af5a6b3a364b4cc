namespace Net.Tortevik.Destination.CommonControls.Components
{
	partial class IconWithTooltip
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolTip tipHelp;
		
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
			this.components = new System.ComponentModel.Container();
			this.tipHelp = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// tipHelp
			// 
			this.tipHelp.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			// 
			// IconWithTooltip
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = global::Net.Tortevik.Destination.Properties.Resources.info_16;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.Cursor = System.Windows.Forms.Cursors.Help;
			this.DoubleBuffered = true;
			this.Name = "IconWithTooltip";
			this.Size = new System.Drawing.Size(25, 18);
			this.Click += new System.EventHandler(this.IconWithTooltipClick);
			this.MouseLeave += new System.EventHandler(this.IconWithTooltipMouseLeave);
			this.MouseHover += new System.EventHandler(this.IconWithTooltipMouseHover);
			this.ResumeLayout(false);
		}
	}
}
