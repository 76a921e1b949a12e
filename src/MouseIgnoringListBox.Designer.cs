internal sealed partial class MouseIgnoringListBox
{
	private void InitializeComponent()
	{
		this.SuspendLayout();
		this.ResumeLayout(false);
	}
}
