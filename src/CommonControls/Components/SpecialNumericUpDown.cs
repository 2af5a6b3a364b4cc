/*
 * A NumericUpDown that shows an empty box when the value is zero, while Value itself stays zero.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Net.Tortevik.Destination.CommonControls.Components
{
	/// <summary>
	/// Description of SpecialNumericUpDown.
	/// </summary>
	public partial class SpecialNumericUpDown : NumericUpDown
	{
		public SpecialNumericUpDown()
		{
			InitializeComponent();
		}
		
		public SpecialNumericUpDown(IContainer container)
		{
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);

			InitializeComponent();
		}
		
		protected override void UpdateEditText()
		{
			if(this.Value != decimal.Zero)
			{
				base.UpdateEditText();
				return;
			}
			// For zero, the base formatting is skipped and the second child control's text, the
			// edit box, is blanked.
			this.Controls[1].Text = string.Empty;
		}
		
	}
}
