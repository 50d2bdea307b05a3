/*
 * Progress window for a compile: SetMod and UpdateAction set its two labels, StopProgress fills
 * the bar, and closing is refused while Compiling is true.
 */
using System;
using System.Windows.Forms;

namespace BffCompiler
{
	public partial class FormCompiling : Form
	{
		private bool _compiling;

		public bool Compiling
		{
			get { return _compiling; }
			set { _compiling = value; }
		}

		public FormCompiling()
		{
			InitializeComponent();
		}

		private void FormCompiling_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_compiling)
				e.Cancel = true;
		}

		public void StopProgress()
		{
			// Leaving Marquee and setting Value to Maximum (1) shows a full, stopped bar.
			progressBar1.Style = ProgressBarStyle.Continuous;
			progressBar1.Maximum = 1;
			progressBar1.Value = 1;
			Application.DoEvents();
		}

		public void SetMod(string mod)
		{
			label_mod.Text = mod;
		}

		public void UpdateAction(string action)
		{
			label_action.Text = action;
			// DoEvents lets the new text repaint while the caller keeps the UI thread busy.
			Application.DoEvents();
		}

		private void FormCompiling_Load(object sender, EventArgs e)
		{
		}
	}
}
