using System;
using System.Drawing;
using System.Windows.Forms;

namespace BffCompiler
{
	partial class FormCompiling
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label_mod = new System.Windows.Forms.Label();
			this.label_action = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();

			this.label1.AutoSize = true;
			this.label1.Location = new Point(13, 13);
			this.label1.Name = "label1";
			this.label1.Size = new Size(76, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Now compiling";

			this.label_mod.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_mod.Location = new Point(95, 12);
			this.label_mod.Name = "label_mod";
			this.label_mod.Size = new Size(493, 17);
			this.label_mod.TabIndex = 1;

			this.label_action.Location = new Point(16, 43);
			this.label_action.Name = "label_action";
			this.label_action.Size = new Size(937, 22);
			this.label_action.TabIndex = 2;
			this.label_action.Text = "Initializing. Please wait...";

			this.progressBar1.Location = new Point(13, 69);
			this.progressBar1.MarqueeAnimationSpeed = 30;
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new Size(575, 23);
			this.progressBar1.Style = ProgressBarStyle.Marquee;
			this.progressBar1.TabIndex = 4;
			this.progressBar1.Maximum = 1;

			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ClientSize = new Size(965, 103);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.label_action);
			this.Controls.Add(this.label_mod);
			this.Controls.Add(this.label1);
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCompiling";
			this.ShowInTaskbar = false;
			this.Text = "Compiling";
			this.Load += new EventHandler(this.FormCompiling_Load);
			this.FormClosing += new FormClosingEventHandler(this.FormCompiling_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Label label1;
		private Label label_mod;
		private Label label_action;
		private ProgressBar progressBar1;
	}
}
