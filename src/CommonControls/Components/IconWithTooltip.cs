/*
 * A help icon that shows TooltipTitle and TooltipText in an info tooltip when the pointer hovers
 * or the user clicks. The tip is cleared when the pointer leaves.
 */
using System;
using System.Windows.Forms;

namespace Net.Tortevik.Destination.CommonControls.Components
{
	/// <summary>
	/// Description of IconWithTooltip.
	/// </summary>
	public partial class IconWithTooltip : UserControl
	{
		public IconWithTooltip()
		{
			InitializeComponent();
		}
		
		[ System.ComponentModel.Category( "ControlSettings" ),
		  System.ComponentModel.Description( "Tooltip that will be popuped" ),
		  System.ComponentModel.Browsable( true )]
		public string TooltipText {get;set;}
		
		[ System.ComponentModel.Category( "ControlSettings" ),
		  System.ComponentModel.Description( "Tooltip header" ),
		  System.ComponentModel.Browsable( true )]
		public string TooltipTitle {get;set;}
		
		void IconWithTooltipClick(object sender, EventArgs e)
		{
			SetTooltip(true);
		}
		
		void IconWithTooltipMouseHover(object sender, EventArgs e)
		{
			SetTooltip(true);
		}
		
		void IconWithTooltipMouseLeave(object sender, EventArgs e)
		{
			SetTooltip(false);
		}
		
		/// <summary>
		/// The title is copied on every call, so later changes to TooltipTitle take effect. Passing
		/// null as the text removes the tooltip from this control, which is how leaving hides it.
		/// </summary>
		void SetTooltip(bool show)
		{
			tipHelp.ToolTipTitle = TooltipTitle;
			tipHelp.SetToolTip(this, show ? TooltipText : null);
		}
	}
}
