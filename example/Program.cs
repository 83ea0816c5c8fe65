namespace CSGroupBoxExample
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using CSGroupBoxControl;

	// Shows one CSGroupBox on a form: click its caption to collapse it, click again to expand it.
	class Program
	{
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "CSGroupBox example";
			form.ClientSize = new Size(260, 180);

			CSGroupBox grb = new CSGroupBox();
			grb.Location = new Point(10, 10);
			grb.Size = new Size(240, 150);
			grb.CaptionText = "Test";

			TextBox textBox = new TextBox();
			textBox.Dock = DockStyle.Top;
			CheckBox checkBox = new CheckBox();
			checkBox.Text = "Remember me";
			checkBox.Dock = DockStyle.Bottom;
			grb.Controls.Add(checkBox);
			grb.Controls.Add(textBox);

			form.Controls.Add(grb);
			Application.Run(form);
		}
	}
}
