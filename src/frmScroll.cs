/*
 * A small tool window that scrolls a caption: a 100 ms timer moves the label 2 pixels left on each
 * tick, and clicking either the label or the form closes it. The tests expect the main window to
 * stay hidden while this window is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AU {
	/// <summary>
	/// 最小化时显示的滚动窗体，单击后关闭。
	/// </summary>
	public class frmScroll : FormBase {
		private System.Windows.Forms.Label labScroll;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		public frmScroll() {
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labScroll = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labScroll
			// 
			this.labScroll.AutoSize = true;
			this.labScroll.ForeColor = System.Drawing.Color.Lime;
			this.labScroll.Location = new System.Drawing.Point(0, 8);
			this.labScroll.Name = "labScroll";
			this.labScroll.TabIndex = 0;
			this.labScroll.Text = "自动更新程序(客户端)";
			this.labScroll.Click += new System.EventHandler(this.frmScroll_Click);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 100;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// frmScroll
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.DimGray;
			this.ClientSize = new System.Drawing.Size(220, 30);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labScroll});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmScroll";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "自动更新程序(客户端)";
			this.Click += new System.EventHandler(this.frmScroll_Click);
			this.ResumeLayout(false);

		}
		#endregion

		// 文字从右向左滚动
		private void timer1_Tick(object sender, System.EventArgs e) {
			this.labScroll.Left -= 2;
			// Right < 0 means the whole text has left the left edge. Setting Left to the client
			// width (220) brings it back in from the right, so at 2 pixels per 100 ms, crossing
			// the empty width takes 110 ticks, about 11 seconds.
			if(this.labScroll.Right < 0) this.labScroll.Left = this.ClientSize.Width;
		}

		// 单击关闭，返回主窗体
		private void frmScroll_Click(object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
