/*
 * Client window of an auto-updater that keeps local program files and store data in step with a
 * server. Three group boxes share one area: program update, data update and parameter setup. The
 * toolbar switches between them, and pTab records which one is showing. A program update compares
 * each listed file's FileVersion with the server config, downloads one archive, extracts it with
 * ARJ32.EXE in a child process and copies the files into the client path. A data update follows
 * the same download–extract–copy path for the store's database file. timer2 re-runs the server
 * check every Freq minutes, so long operations stop it first and call StartMonitor again on each
 * way out.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Resources;

namespace AU {
	/// <summary>
	/// Main updater form; all config reading, downloading and process checks go through helpers
	/// inherited from FormBase.
	/// </summary>
	public class frmMain : FormBase {
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button ExitButton;
		private System.Windows.Forms.Button MinButton;
		private System.Windows.Forms.Button SetupButton;
		private System.Windows.Forms.StatusBar sbar;
		private System.Windows.Forms.StatusBarPanel pnlCompanyName;
		private System.Windows.Forms.StatusBarPanel pnlVer;
		private System.Windows.Forms.StatusBarPanel pnlDate;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.GroupBox parmGroup;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button SaveButton;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button UpdateButton;
		private System.Windows.Forms.Label labUpdateFreq;
		private System.Windows.Forms.Button DownButton;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.TextBox txtFileSize;
		private System.Windows.Forms.TextBox txtCompress;
		private System.Windows.Forms.TextBox txtSvrAddr;

		/// <summary>
		/// Identifies the visible panel; the toolbar handlers return early when their panel is
		/// already current.
		/// </summary>
		enum ButtonState {None,Update,Compress,Express,Setup,Data}
		ButtonState _iTab=ButtonState.None;

		string _SvrAddr;
		string _FileName;
		string _CltPath;
		int _FileSize;
		/// <summary>
		/// Number of program files needing update, set by ReadConfig and reused in prompts and
		/// UpdateMsg.
		/// </summary>
		int _DownFileNums;

		private System.Windows.Forms.Timer timer2;
		private System.Windows.Forms.Button RefreshButton;
		private System.Windows.Forms.GroupBox updateGroup;
		private System.Windows.Forms.Label labCompress;
		private System.Windows.Forms.Label labSvrAddr;
		private System.Windows.Forms.Button UpdateAppButton;
		private System.Windows.Forms.Label labPrompt;
		private System.Windows.Forms.ListView lvwFile;
		private System.Windows.Forms.Button DataDownButton;
		private System.Windows.Forms.GroupBox dataGroup;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label labDataSvrAddr;
		private System.Windows.Forms.Label labDataPrompt;
		private System.Windows.Forms.TextBox txtClientFlag;
		private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labDataArj;
        private System.Windows.Forms.Label labDataFileSize;
        private System.Windows.Forms.Label labDataSvrVer;
        private System.Windows.Forms.Label labSQLFile;
        private System.Windows.Forms.Label labDataCltVer;
        private System.Windows.Forms.Button DownDataButton;
		/// <summary>
		/// Common width that Initialize gives all three group boxes so they overlap exactly.
		/// </summary>
		int pWidth{get{return 642;}}

		ButtonState pTab{get{return _iTab;} set{_iTab=value;}}
		string pSvrAddr{get{return _SvrAddr;} set{_SvrAddr=value;}}
		string pFileName{get{return _FileName;} set{_FileName=value;}}
		string pCltPath{get{return _CltPath;} set{_CltPath=value;}}
		int pFileSize{get{return _FileSize;} set{_FileSize=value;}}
		int pFreq{get{return _Freq;} set{_Freq=value;}}
		int pDownFileNums{get{return _DownFileNums;} set{_DownFileNums=value;}}

		/// <summary>
		/// True when ReadDataConfig found the server and client data versions differ; combined with
		/// pDownFileNums in UpdateMsg.
		/// </summary>
		bool _dataUpdate=false;
		bool pDataUpdate{get{return _dataUpdate;} set{_dataUpdate=value;}}

		/// <summary>
		/// Appended to archive base names, e.g. a FileName value of "App" gives "App.ARJ".
		/// </summary>
		string pExtName{get{return ".ARJ";}}

		/// <summary>
		/// Backing field for pFreq.
		/// </summary>
		int _Freq;
		public frmMain() {
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container, which owns both timers and
			// the image list.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.panel1 = new System.Windows.Forms.Panel();
			this.DataDownButton = new System.Windows.Forms.Button();
			this.RefreshButton = new System.Windows.Forms.Button();
			this.UpdateButton = new System.Windows.Forms.Button();
			this.SetupButton = new System.Windows.Forms.Button();
			this.ExitButton = new System.Windows.Forms.Button();
			this.MinButton = new System.Windows.Forms.Button();
			this.sbar = new System.Windows.Forms.StatusBar();
			this.pnlCompanyName = new System.Windows.Forms.StatusBarPanel();
			this.pnlVer = new System.Windows.Forms.StatusBarPanel();
			this.pnlDate = new System.Windows.Forms.StatusBarPanel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.parmGroup = new System.Windows.Forms.GroupBox();
			this.txtClientFlag = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.DownButton = new System.Windows.Forms.Button();
			this.labUpdateFreq = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtFileSize = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.SaveButton = new System.Windows.Forms.Button();
			this.txtCompress = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtSvrAddr = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.updateGroup = new System.Windows.Forms.GroupBox();
			this.labCompress = new System.Windows.Forms.Label();
			this.labSvrAddr = new System.Windows.Forms.Label();
			this.UpdateAppButton = new System.Windows.Forms.Button();
			this.labPrompt = new System.Windows.Forms.Label();
			this.lvwFile = new System.Windows.Forms.ListView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.dataGroup = new System.Windows.Forms.GroupBox();
			this.labSQLFile = new System.Windows.Forms.Label();
			this.labDataCltVer = new System.Windows.Forms.Label();
			this.labDataSvrVer = new System.Windows.Forms.Label();
			this.labDataFileSize = new System.Windows.Forms.Label();
			this.labDataArj = new System.Windows.Forms.Label();
			this.labDataSvrAddr = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.DownDataButton = new System.Windows.Forms.Button();
			this.labDataPrompt = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pnlCompanyName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlVer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlDate)).BeginInit();
			this.parmGroup.SuspendLayout();
			this.updateGroup.SuspendLayout();
			this.dataGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.DataDownButton,
																				 this.RefreshButton,
																				 this.UpdateButton,
																				 this.SetupButton,
																				 this.ExitButton,
																				 this.MinButton});
			this.panel1.Location = new System.Drawing.Point(-6, -14);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(704, 54);
			this.panel1.TabIndex = 0;
			// 
			// DataDownButton
			// 
			this.DataDownButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.DataDownButton.Location = new System.Drawing.Point(96, 18);
			this.DataDownButton.Name = "DataDownButton";
			this.DataDownButton.Size = new System.Drawing.Size(75, 26);
			this.DataDownButton.TabIndex = 4;
			this.DataDownButton.Text = "数据更新";
			this.DataDownButton.Click += new System.EventHandler(this.DataDownButton_Click);
			// 
			// RefreshButton
			// 
			this.RefreshButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RefreshButton.Location = new System.Drawing.Point(178, 18);
			this.RefreshButton.Name = "RefreshButton";
			this.RefreshButton.Size = new System.Drawing.Size(75, 26);
			this.RefreshButton.TabIndex = 3;
			this.RefreshButton.Text = "刷新";
			this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
			// 
			// UpdateButton
			// 
			this.UpdateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UpdateButton.Location = new System.Drawing.Point(14, 18);
			this.UpdateButton.Name = "UpdateButton";
			this.UpdateButton.Size = new System.Drawing.Size(75, 26);
			this.UpdateButton.TabIndex = 2;
			this.UpdateButton.Text = "程序更新";
			this.UpdateButton.Click += new System.EventHandler(this.UpdateButton_Click);
			// 
			// SetupButton
			// 
			this.SetupButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.SetupButton.Location = new System.Drawing.Point(260, 18);
			this.SetupButton.Name = "SetupButton";
			this.SetupButton.Size = new System.Drawing.Size(75, 26);
			this.SetupButton.TabIndex = 1;
			this.SetupButton.Text = "参数设置";
			this.SetupButton.Click += new System.EventHandler(this.SetupButton_Click);
			// 
			// ExitButton
			// 
			this.ExitButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ExitButton.Location = new System.Drawing.Point(342, 18);
			this.ExitButton.Name = "ExitButton";
			this.ExitButton.Size = new System.Drawing.Size(75, 26);
			this.ExitButton.TabIndex = 0;
			this.ExitButton.Text = "退出";
			this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
			// 
			// MinButton
			// 
			this.MinButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.MinButton.Location = new System.Drawing.Point(424, 18);
			this.MinButton.Name = "MinButton";
			this.MinButton.Size = new System.Drawing.Size(75, 26);
			this.MinButton.TabIndex = 5;
			this.MinButton.Text = "最小化";
			this.MinButton.Click += new System.EventHandler(this.MinButton_Click);
			// 
			// sbar
			// 
			this.sbar.Location = new System.Drawing.Point(0, 391);
			this.sbar.Name = "sbar";
			this.sbar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																					this.pnlCompanyName,
																					this.pnlVer,
																					this.pnlDate});
			this.sbar.ShowPanels = true;
			this.sbar.Size = new System.Drawing.Size(656, 22);
			this.sbar.TabIndex = 1;
			// 
			// pnlCompanyName
			// 
			this.pnlCompanyName.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.pnlCompanyName.Text = "示例信息技术有限公司";
			this.pnlCompanyName.Width = 250;
			// 
			// pnlVer
			// 
			this.pnlVer.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.pnlVer.Text = "程序版本::";
			this.pnlVer.Width = 200;
			// 
			// pnlDate
			// 
			this.pnlDate.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.pnlDate.Text = "当前时间";
			this.pnlDate.Width = 200;
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// parmGroup
			// 
			this.parmGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtClientFlag,
																					this.label4,
																					this.DownButton,
																					this.labUpdateFreq,
																					this.txtPath,
																					this.label3,
																					this.txtFileSize,
																					this.label6,
																					this.SaveButton,
																					this.txtCompress,
																					this.label2,
																					this.txtSvrAddr,
																					this.label1});
			this.parmGroup.ForeColor = System.Drawing.Color.Lime;
			this.parmGroup.Location = new System.Drawing.Point(254, 64);
			this.parmGroup.Name = "parmGroup";
			this.parmGroup.Size = new System.Drawing.Size(642, 326);
			this.parmGroup.TabIndex = 2;
			this.parmGroup.TabStop = false;
			this.parmGroup.Text = " 参数设置 ";
			this.parmGroup.Visible = false;
			// 
			// txtClientFlag
			// 
			this.txtClientFlag.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtClientFlag.Location = new System.Drawing.Point(176, 32);
			this.txtClientFlag.Name = "txtClientFlag";
			this.txtClientFlag.Size = new System.Drawing.Size(424, 21);
			this.txtClientFlag.TabIndex = 1;
			this.txtClientFlag.Text = "";
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.White;
			this.label4.Location = new System.Drawing.Point(32, 36);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(140, 13);
			this.label4.TabIndex = 36;
			this.label4.Text = "本机标识(&F)::";
			// 
			// DownButton
			// 
			this.DownButton.BackColor = System.Drawing.Color.White;
			this.DownButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.DownButton.ForeColor = System.Drawing.Color.Black;
			this.DownButton.Location = new System.Drawing.Point(240, 268);
			this.DownButton.Name = "DownButton";
			this.DownButton.Size = new System.Drawing.Size(75, 26);
			this.DownButton.TabIndex = 35;
			this.DownButton.Text = "读取设置";
			this.DownButton.Click += new System.EventHandler(this.DownButton_Click);
			// 
			// labUpdateFreq
			// 
			this.labUpdateFreq.ForeColor = System.Drawing.Color.White;
			this.labUpdateFreq.Location = new System.Drawing.Point(181, 222);
			this.labUpdateFreq.Name = "labUpdateFreq";
			this.labUpdateFreq.Size = new System.Drawing.Size(421, 13);
			this.labUpdateFreq.TabIndex = 34;
			this.labUpdateFreq.Text = "客户端每隔 60 分钟检测服务器上程序版本。";
			// 
			// txtPath
			// 
			this.txtPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPath.Location = new System.Drawing.Point(176, 172);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(424, 21);
			this.txtPath.TabIndex = 5;
			this.txtPath.Text = "";
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(32, 176);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(140, 13);
			this.label3.TabIndex = 18;
			this.label3.Text = "客户端路径(&P)::";
			// 
			// txtFileSize
			// 
			this.txtFileSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtFileSize.Location = new System.Drawing.Point(176, 136);
			this.txtFileSize.Name = "txtFileSize";
			this.txtFileSize.ReadOnly = true;
			this.txtFileSize.Size = new System.Drawing.Size(129, 21);
			this.txtFileSize.TabIndex = 4;
			this.txtFileSize.Text = "";
			// 
			// label6
			// 
			this.label6.ForeColor = System.Drawing.Color.White;
			this.label6.Location = new System.Drawing.Point(32, 140);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(140, 13);
			this.label6.TabIndex = 16;
			this.label6.Text = "文件大小KB(&S)::";
			// 
			// SaveButton
			// 
			this.SaveButton.BackColor = System.Drawing.Color.White;
			this.SaveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.SaveButton.ForeColor = System.Drawing.Color.Black;
			this.SaveButton.Location = new System.Drawing.Point(328, 268);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Size = new System.Drawing.Size(75, 26);
			this.SaveButton.TabIndex = 12;
			this.SaveButton.Text = "保存设置";
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// txtCompress
			// 
			this.txtCompress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCompress.Location = new System.Drawing.Point(176, 100);
			this.txtCompress.Name = "txtCompress";
			this.txtCompress.ReadOnly = true;
			this.txtCompress.Size = new System.Drawing.Size(129, 21);
			this.txtCompress.TabIndex = 3;
			this.txtCompress.Text = "";
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point(32, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(140, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "压缩文件名(&F)::";
			// 
			// txtSvrAddr
			// 
			this.txtSvrAddr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSvrAddr.Location = new System.Drawing.Point(176, 66);
			this.txtSvrAddr.Name = "txtSvrAddr";
			this.txtSvrAddr.Size = new System.Drawing.Size(424, 21);
			this.txtSvrAddr.TabIndex = 2;
			this.txtSvrAddr.Text = "";
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(32, 70);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(140, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "服务器地址(&P)::";
			// 
			// updateGroup
			// 
			this.updateGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.labCompress,
																					  this.labSvrAddr,
																					  this.UpdateAppButton,
																					  this.labPrompt,
																					  this.lvwFile});
			this.updateGroup.ForeColor = System.Drawing.Color.Lime;
			this.updateGroup.Location = new System.Drawing.Point(-356, 62);
			this.updateGroup.Name = "updateGroup";
			this.updateGroup.Size = new System.Drawing.Size(651, 348);
			this.updateGroup.TabIndex = 4;
			this.updateGroup.TabStop = false;
			this.updateGroup.Text = " 程序更新 ";
			// 
			// labCompress
			// 
			this.labCompress.ForeColor = System.Drawing.Color.White;
			this.labCompress.Location = new System.Drawing.Point(10, 54);
			this.labCompress.Name = "labCompress";
			this.labCompress.Size = new System.Drawing.Size(608, 12);
			this.labCompress.TabIndex = 5;
			this.labCompress.Text = "压缩文件名(&N)::";
			// 
			// labSvrAddr
			// 
			this.labSvrAddr.ForeColor = System.Drawing.Color.White;
			this.labSvrAddr.Location = new System.Drawing.Point(10, 28);
			this.labSvrAddr.Name = "labSvrAddr";
			this.labSvrAddr.Size = new System.Drawing.Size(608, 12);
			this.labSvrAddr.TabIndex = 4;
			this.labSvrAddr.Text = "服务器地址(&S)::";
			// 
			// UpdateAppButton
			// 
			this.UpdateAppButton.BackColor = System.Drawing.Color.White;
			this.UpdateAppButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UpdateAppButton.ForeColor = System.Drawing.Color.Black;
			this.UpdateAppButton.Location = new System.Drawing.Point(556, 304);
			this.UpdateAppButton.Name = "UpdateAppButton";
			this.UpdateAppButton.Size = new System.Drawing.Size(75, 26);
			this.UpdateAppButton.TabIndex = 3;
			this.UpdateAppButton.Text = "程序下载";
			this.UpdateAppButton.Click += new System.EventHandler(this.UpdateAppButton_Click);
			// 
			// labPrompt
			// 
			this.labPrompt.ForeColor = System.Drawing.Color.White;
			this.labPrompt.Location = new System.Drawing.Point(14, 312);
			this.labPrompt.Name = "labPrompt";
			this.labPrompt.Size = new System.Drawing.Size(518, 12);
			this.labPrompt.TabIndex = 1;
			this.labPrompt.Text = "共有 0 个文件需要更新。";
			// 
			// lvwFile
			// 
			this.lvwFile.BackColor = System.Drawing.Color.DimGray;
			this.lvwFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwFile.ForeColor = System.Drawing.Color.White;
			this.lvwFile.Location = new System.Drawing.Point(10, 80);
			this.lvwFile.Name = "lvwFile";
			this.lvwFile.Size = new System.Drawing.Size(622, 214);
			this.lvwFile.TabIndex = 0;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// timer2
			// 
			this.timer2.Enabled = true;
			this.timer2.Interval = 1000;
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// dataGroup
			// 
			this.dataGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.labSQLFile,
																					this.labDataCltVer,
																					this.labDataSvrVer,
																					this.labDataFileSize,
																					this.labDataArj,
																					this.labDataSvrAddr,
																					this.label16,
																					this.label15,
																					this.label14,
																					this.label13,
																					this.label12,
																					this.label11,
																					this.DownDataButton,
																					this.labDataPrompt});
			this.dataGroup.ForeColor = System.Drawing.Color.Lime;
			this.dataGroup.Location = new System.Drawing.Point(-480, 48);
			this.dataGroup.Name = "dataGroup";
			this.dataGroup.Size = new System.Drawing.Size(651, 341);
			this.dataGroup.TabIndex = 5;
			this.dataGroup.TabStop = false;
			this.dataGroup.Text = " 数据更新 ";
			// 
			// labSQLFile
			// 
			this.labSQLFile.ForeColor = System.Drawing.Color.White;
			this.labSQLFile.Location = new System.Drawing.Point(228, 194);
			this.labSQLFile.Name = "labSQLFile";
			this.labSQLFile.Size = new System.Drawing.Size(240, 12);
			this.labSQLFile.TabIndex = 15;
			this.labSQLFile.Text = "无";
			// 
			// labDataCltVer
			// 
			this.labDataCltVer.ForeColor = System.Drawing.Color.White;
			this.labDataCltVer.Location = new System.Drawing.Point(228, 166);
			this.labDataCltVer.Name = "labDataCltVer";
			this.labDataCltVer.Size = new System.Drawing.Size(240, 12);
			this.labDataCltVer.TabIndex = 14;
			this.labDataCltVer.Text = "6";
			// 
			// labDataSvrVer
			// 
			this.labDataSvrVer.ForeColor = System.Drawing.Color.White;
			this.labDataSvrVer.Location = new System.Drawing.Point(228, 138);
			this.labDataSvrVer.Name = "labDataSvrVer";
			this.labDataSvrVer.Size = new System.Drawing.Size(240, 12);
			this.labDataSvrVer.TabIndex = 13;
			this.labDataSvrVer.Text = "7";
			// 
			// labDataFileSize
			// 
			this.labDataFileSize.ForeColor = System.Drawing.Color.White;
			this.labDataFileSize.Location = new System.Drawing.Point(228, 110);
			this.labDataFileSize.Name = "labDataFileSize";
			this.labDataFileSize.Size = new System.Drawing.Size(240, 12);
			this.labDataFileSize.TabIndex = 12;
			this.labDataFileSize.Text = "1877 KB";
			// 
			// labDataArj
			// 
			this.labDataArj.ForeColor = System.Drawing.Color.White;
			this.labDataArj.Location = new System.Drawing.Point(228, 82);
			this.labDataArj.Name = "labDataArj";
			this.labDataArj.Size = new System.Drawing.Size(240, 12);
			this.labDataArj.TabIndex = 11;
			this.labDataArj.Text = "Sample.ARJ";
			// 
			// labDataSvrAddr
			// 
			this.labDataSvrAddr.ForeColor = System.Drawing.Color.White;
			this.labDataSvrAddr.Location = new System.Drawing.Point(228, 54);
			this.labDataSvrAddr.Name = "labDataSvrAddr";
			this.labDataSvrAddr.Size = new System.Drawing.Size(240, 12);
			this.labDataSvrAddr.TabIndex = 10;
			this.labDataSvrAddr.Text = "http://update.example/Update/Data";
			// 
			// label16
			// 
			this.label16.ForeColor = System.Drawing.Color.White;
			this.label16.Location = new System.Drawing.Point(76, 194);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(146, 12);
			this.label16.TabIndex = 9;
			this.label16.Text = "SQL更新文件(&F)::";
			// 
			// label15
			// 
			this.label15.ForeColor = System.Drawing.Color.White;
			this.label15.Location = new System.Drawing.Point(76, 166);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(146, 12);
			this.label15.TabIndex = 8;
			this.label15.Text = "客户端数据版本(&V)::";
			// 
			// label14
			// 
			this.label14.ForeColor = System.Drawing.Color.White;
			this.label14.Location = new System.Drawing.Point(76, 138);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(146, 12);
			this.label14.TabIndex = 7;
			this.label14.Text = "服务器数据版本(&V)::";
			// 
			// label13
			// 
			this.label13.ForeColor = System.Drawing.Color.White;
			this.label13.Location = new System.Drawing.Point(76, 110);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(146, 12);
			this.label13.TabIndex = 6;
			this.label13.Text = "文件大小(&S)::";
			// 
			// label12
			// 
			this.label12.ForeColor = System.Drawing.Color.White;
			this.label12.Location = new System.Drawing.Point(76, 82);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(146, 12);
			this.label12.TabIndex = 5;
			this.label12.Text = "压缩文件名(&N)::";
			// 
			// label11
			// 
			this.label11.ForeColor = System.Drawing.Color.White;
			this.label11.Location = new System.Drawing.Point(76, 54);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(146, 12);
			this.label11.TabIndex = 4;
			this.label11.Text = "服务器地址(&S)::";
			// 
			// DownDataButton
			// 
			this.DownDataButton.BackColor = System.Drawing.Color.White;
			this.DownDataButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.DownDataButton.ForeColor = System.Drawing.Color.Black;
			this.DownDataButton.Location = new System.Drawing.Point(556, 304);
			this.DownDataButton.Name = "DownDataButton";
			this.DownDataButton.Size = new System.Drawing.Size(75, 26);
			this.DownDataButton.TabIndex = 3;
			this.DownDataButton.Text = "数据下载";
			this.DownDataButton.Click += new System.EventHandler(this.DownDataButton_Click);
			// 
			// labDataPrompt
			// 
			this.labDataPrompt.ForeColor = System.Drawing.Color.White;
			this.labDataPrompt.Location = new System.Drawing.Point(14, 312);
			this.labDataPrompt.Name = "labDataPrompt";
			this.labDataPrompt.Size = new System.Drawing.Size(518, 12);
			this.labDataPrompt.TabIndex = 1;
			this.labDataPrompt.Text = "共有 0 个文件需要更新。";
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.DimGray;
			this.ClientSize = new System.Drawing.Size(656, 413);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.dataGroup,
																		  this.parmGroup,
																		  this.sbar,
																		  this.panel1,
																		  this.updateGroup});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "自动更新程序(客户端)";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pnlCompanyName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlVer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlDate)).EndInit();
			this.parmGroup.ResumeLayout(false);
			this.updateGroup.ResumeLayout(false);
			this.dataGroup.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Startup order matters: Initialize hides every group, InitUpdate fills the file list,
		/// then the update group is shown and polling starts.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e) {
			// Nudges the centred window up by 10 pixels.
			this.Top -= 10;
			this.pnlCompanyName.Text="示例信息技术有限公司";
			this.pnlVer.Text="程序版本:"+Application.ProductVersion;

			pTab=ButtonState.Update;
			Initialize();
			InitUpdate();
			updateGroup.Visible=true;

			// 开始自动监视
			StartMonitor();

			// 显示时间
			timer1.Enabled=true;
			timer1.Interval=1000;
		}
		// 开始自动监视
		private void StartMonitor() {
			// Freq is in minutes and comes from the server config; an empty value turns polling
			// off instead of arming the timer.
			string check=this.ReadServerConfig("Freq");
			if(check==""){
				timer2.Enabled=false;
				pnlVer.Text="停止检测服务器程序版本";
				return;}
			// E.g. Freq "60" gives 60000*60 = 3,600,000 ms; a non-numeric value makes int.Parse
			// throw.
			timer2.Interval=60000*int.Parse(check);
			timer2.Enabled=true;
			pnlVer.Text="自动检测服务器程序版本";
		}
		/// <summary>
		/// The designer leaves the groups at scattered, partly off-screen positions; this stacks
		/// all three at (7,45), 642x340, and hides them, so callers must show one afterwards.
		/// </summary>
		private void Initialize() {
			updateGroup.Visible=false;
			updateGroup.Top=45;
			updateGroup.Left=7;
			updateGroup.Width=pWidth;
			updateGroup.Height=340;
			parmGroup.Visible=false;
			parmGroup.Top=45;
			parmGroup.Left=7;
			parmGroup.Width=pWidth;
			parmGroup.Height=340;
			dataGroup.Visible=false;
			dataGroup.Top=45;
			dataGroup.Left=7;
			dataGroup.Width=pWidth;
			dataGroup.Height=340;
		}
		/// <summary>
		/// Columns are cleared before being re-added so repeated calls from refresh and polling do
		/// not duplicate them.
		/// </summary>
		private void InitUpdate() {
			Initialize();

			lvwFile.Columns.Clear();
			lvwFile.Items.Clear();
			lvwFile.Columns.Add("文件名",200,	HorizontalAlignment.Left);
			lvwFile.Columns.Add("服务器版本",150,	HorizontalAlignment.Left);
			lvwFile.Columns.Add("本机版本",150, HorizontalAlignment.Left);
			lvwFile.Columns.Add("状态",60, HorizontalAlignment.Left);
			lvwFile.View=System.Windows.Forms.View.Details;
			lvwFile.LabelEdit=false;				
			lvwFile.SmallImageList=imageList1;
			lvwFile.GridLines=false;
			lvwFile.FullRowSelect=true;
			ReadConfig();
		}

		/// <summary>
		/// Builds the file list from server keys "A"+i (file name) and "C"+i (server version) for i
		/// below FileNums, e.g. FileNums "2" reads A0, C0, A1, C1.
		/// </summary>
		private void ReadConfig() {
			labSvrAddr.Text="服务器地址(&S)::"+ReadServerConfig("SvrAddr");
			labCompress.Text="压缩文件名(&N)::"+ReadServerConfig("FileName")+pExtName
				+"     文件大小(&S)::"+ReadServerConfig("FileSize")+"KB"
				+"     客户端路径(&C)::"+ReadClientConfig("CltPath");

			string FileNums=ReadServerConfig("FileNums");
			// With no FileNums the method returns before the count, so pDownFileNums and the
			// prompt keep their previous values.
			if(FileNums=="") return;

			int iNums=0;
			int iFNums=int.Parse(FileNums);
			for(int i=0;i<iFNums;i++){
				string data1=ReadServerConfig("A"+i.ToString());
				string data2=ReadServerConfig("C"+i.ToString());
				string fFileName;

				ListViewItem LVItem;
				LVItem=lvwFile.Items.Add(data1);
				LVItem.ImageIndex=0;
				LVItem.SubItems.Add(data2);
				// Local files are looked up under the client path from Client.resources, not under
				// the application directory.
				fFileName=ReadClientConfig("CltPath")+@"\"+data1;
				if(File.Exists(fFileName)){
					FileVersionInfo fv=System.Diagnostics.FileVersionInfo.GetVersionInfo(fFileName);
					LVItem.SubItems.Add(fv.FileVersion);
					if(fv.FileVersion!=data2){
						LVItem.SubItems.Add("更新");
						iNums+=1;
					}
				}
				else{
					// A missing local file always counts toward the update total.
					LVItem.SubItems.Add("文件不存在");
					LVItem.SubItems.Add("更新");
					iNums+=1;
				}
			}
			pDownFileNums=iNums;
			labPrompt.Text="共有 "+pDownFileNums.ToString()+" 个文件需要更新。";
			// White prompt for nothing to do, yellow when at least one file needs updating.
			if(pDownFileNums==0){
				labPrompt.ForeColor=Color.White; return;}
			labPrompt.ForeColor=Color.Yellow;
		}
		/// <summary>
		/// Hides every group and then shows only the parameter panel.
		/// </summary>
		private void InitParm() {
			Initialize();
			parmGroup.Visible=true;
		}
		private void ExitButton_Click(object sender, System.EventArgs e) {
			if(MessageBox.Show("是否退出本系统？","确认",MessageBoxButtons.OKCancel,MessageBoxIcon.Question)!=DialogResult.OK) return;
			// DialogResult is set before Close so a caller that opened the form with ShowDialog
			// receives OK.
			this.DialogResult=DialogResult.OK;
			this.Close();
		}

		private void timer1_Tick(object sender, System.EventArgs e) {
			// Fires every second to refresh the clock panel; several failure paths reuse this
			// panel for messages until the next tick.
			pnlDate.Text=System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		}
		// 参数设置
		private void SetupButton_Click(object sender, System.EventArgs e) {
			if(pTab==ButtonState.Setup) return;
			// Polling is paused while fields are loaded so a tick cannot overwrite them mid-way;
			// StartMonitor re-arms it at the end.
			timer2.Enabled=false;
			InitParm();
			labUpdateFreq.Text="客户端每隔  分钟自动检测服务器程序版本。";
			txtSvrAddr.Focus();
			txtSvrAddr.Text=ReadClientConfig("SvrAddr");
			txtCompress.Text=ReadClientConfig("FileName")+pExtName;
			// Tag keeps the bare value without ".ARJ"; SaveClientConfig writes the Tag, not the
			// displayed text.
			txtCompress.Tag=ReadClientConfig("FileName");			
			txtFileSize.Text=ReadClientConfig("FileSize")+"KB";
			// Tag holds the size without the "KB" suffix for the same reason.
			txtFileSize.Tag=ReadClientConfig("FileSize");			
			txtPath.Text=ReadClientConfig("CltPath");
			txtClientFlag.Text=ReadClientConfig("CltFlag");
			labUpdateFreq.Text="客户端每隔"+ReadClientConfig("Freq")+"分钟自动检测服务器程序版本。";
			// The raw minute count goes into the Tag so it can be saved back as Freq.
			labUpdateFreq.Tag=ReadClientConfig("Freq");
			pTab=ButtonState.Setup;

			// 开始自动监视
			StartMonitor();
		}
		// 程序更新
		private void UpdateButton_Click(object sender, System.EventArgs e) {
			// Clicking the current tab does nothing; otherwise the list is rebuilt from the latest
			// config.
			if(pTab==ButtonState.Update) return;
			timer2.Enabled=false;
			InitUpdate();

			// 开始自动监视
			StartMonitor();
			updateGroup.Visible=true;
			pTab=ButtonState.Update;
		}

		// 参数保存
		private void SaveButton_Click(object sender, System.EventArgs e) {
			// DownRule may append a trailing slash to the server address before anything is saved.
			if(!DownRule()) return;
			timer1.Enabled=false;
			timer2.Enabled=false;

			// Unlike DownRule, this check trims the flag, so a flag of only spaces is rejected
			// here.
			if(txtClientFlag.Text.Trim()==""){
				ShowMsg("请输入客户端标识。");
				timer1.Enabled=true;
				StartMonitor();
				return;
			}
			// The client config is written first; SaveClientStoreConfig then downloads from
			// txtSvrAddr and writes the store config file.
			if(!SaveClientConfig()){
				ShowMsg("配置文件保存失败。");
				timer1.Enabled=true;
				StartMonitor();
				return;
			}
			if(!SaveClientStoreConfig()){
				ShowMsg("店铺数据配置文件保存失败。");
				timer1.Enabled=true;
				StartMonitor();
				return;
			}
			ShowMsg("设置信息保存成功。");
			timer1.Enabled=true;
			StartMonitor();
		}
		/// <summary>
		/// Downloads the server config, store list and this store's config, then rewrites the
		/// client store resource file from the downloaded store config.
		/// </summary>
		private bool SaveClientStoreConfig(){
			string DownFile=this.DownConfig(this.txtSvrAddr.Text,this.pServerBin,this.pCltServerFile);
			// Only a failed server-config download aborts; later download failures are reported
			// but the file is still rewritten.
			if(DownFile!=""){this.ShowMsg(DownFile); pnlDate.Text="无法服务器配置文件下载。"; return false;}

			// The client's current FSerialID is read before the rewrite below and carried into the
			// new file, while the other keys come from the server's store config.
			string fSerialID=ReadStoreConfig(pCltStoreConfig,"FSerialID");

			// The data folder address is formed by appending "//Data//" to the address in the text
			// box.
			string svrAddr=this.txtSvrAddr.Text+"//Data//";
			DownFile=this.DownConfig(svrAddr,this.pStoreListBin,this.pCltStoreList);
			if(DownFile!="")
			{this.ShowMsg(DownFile); pnlDate.Text="无法下载店铺列表文件。";}
				
			// The store file on the server is named after the identifier that ReadStoreFlag maps
			// from the typed client flag, plus ".bin".
			string fFlag=ReadStoreFlag(this.txtClientFlag.Text);
			if(fFlag==""){ShowMsg("无法获取店铺识别码，无法下载店铺数据配置文件。");} 
			else
			{
				DownFile=this.DownConfig(svrAddr,fFlag+".bin",this.pSvrStoreConfigExt);
				if(DownFile!=""){this.ShowMsg(DownFile); pnlDate.Text="无法下载店铺数据配置文件。";}
			}

			string spath=Application.StartupPath+"\\"+pCltStoreConfigExt;
			// Any old file is deleted first so the resource writer starts from an empty file; a
			// locked file aborts the save.
			if(File.Exists(spath)){
				try {File.Delete(spath);}
				catch(Exception er){
					this.ShowMsg("文件删除失败，原因："+er.Message);
					return false;}
			}
			ResourceWriter rw;
			try {rw=new ResourceWriter(spath);}
			catch(Exception er){
				this.ShowMsg("无法建立资源文件，原因："+er.Message);
				return false;}
			try {
				rw.AddResource("FStoreNo",ReadStoreConfig(pSvrStoreConfig,"FStoreNo"));
				rw.AddResource("FSerialID",fSerialID);
				rw.AddResource("FileSize",ReadStoreConfig(this.pSvrStoreConfig,"FileSize"));
				rw.AddResource("BaseDBName",ReadStoreConfig(this.pSvrStoreConfig,"BaseDBName"));
				rw.AddResource("ExecFile",ReadStoreConfig(this.pSvrStoreConfig,"ExecFile"));
				rw.AddResource("SQLFile",ReadStoreConfig(this.pSvrStoreConfig,"SQLFile"));
				rw.AddResource("Date",ReadStoreConfig(this.pSvrStoreConfig,"Date"));
				// Generate must run before Close, or the resources are not written out.
				rw.Generate();
				rw.Close();
			} catch (Exception er){
				rw.Close();
				this.ShowMsg("无法写资源文件，原因："+er.Message);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Persists the six client settings to Client.resources in the application directory,
		/// replacing the whole file.
		/// </summary>
		private bool SaveClientConfig() {
			string fPath=Application.StartupPath+"\\Client.resources";
			if(File.Exists(fPath)){
				try {File.Delete(fPath);}
				catch(Exception er){
					this.ShowMsg("文件删除失败，原因："+er.Message);
					return false;}
			}
			ResourceWriter rw;
			try {rw=new ResourceWriter(fPath);}
			catch(Exception er){
				this.ShowMsg("无法建立资源文件，原因："+er.Message);
				return false;}
			try {
				rw.AddResource("SvrAddr",txtSvrAddr.Text);
				// Tags must already be set by SetupButton_Click, ReadSvrConfig or DownSvrConfig; a
				// null Tag throws here, is caught, and the save reports failure.
				rw.AddResource("FileName",txtCompress.Tag.ToString());
				rw.AddResource("FileSize",txtFileSize.Tag.ToString());
				rw.AddResource("CltPath",txtPath.Text);
				rw.AddResource("CltFlag",txtClientFlag.Text);
				rw.AddResource("Freq",labUpdateFreq.Tag.ToString());
				rw.Generate();
				rw.Close();
			} catch (Exception er){
				rw.Close();
				this.ShowMsg("无法写资源文件，原因："+er.Message);
				return false;
			}
			return true;
		}
		// 读取设置并下载配置文件
		private void DownButton_Click(object sender, System.EventArgs e) {

			// Requires AppConfig.xml; without it the button silently does nothing.
			if(!ReadAppConfig()) return;
			if(!DownRule()) return;
			timer1.Enabled=false;
			timer2.Enabled=false;
			pnlDate.Text="正在下载配置文件...";

			// 控制参数设置窗体
			SetControlState(false);

			// On success ReadSvrConfig replaces the address, archive name, size and frequency
			// shown with the server's values.
			string DownMsg=this.DownConfig(this.txtSvrAddr.Text,pServerBin,pCltServerFile);
			if(DownMsg!=""){this.ShowMsg(DownMsg); pnlDate.Text="无法服务器配置文件下载。";}
			else{
				// Nothing is saved here; the user still has to press Save to write
				// Client.resources.
				ReadSvrConfig();}
			
			string svrAddr=this.txtSvrAddr.Text+"//Data//";
			DownMsg=this.DownConfig(svrAddr,pStoreListBin,pCltStoreList);
			if(DownMsg!=""){ShowMsg(DownMsg); pnlDate.Text="无法下载店铺列表文件。";}
				
			string fFlag=this.ReadStoreFlag(this.txtClientFlag.Text);
			if(fFlag==""){this.ShowMsg("无法获取店铺识别码，无法下载店铺数据配置文件。");} 
			else
			{
				DownMsg=this.DownConfig(svrAddr,fFlag+".bin",this.pSvrStoreConfigExt);
				if(DownMsg!=""){ShowMsg(DownMsg); pnlDate.Text="无法下载店铺数据配置文件。";}
					
			}
			
			// 控制参数设置窗体
			SetControlState(true);

			// 开始自动监视
			StartMonitor();	
			timer1.Enabled=true;

		}
		/// <summary>
		/// Takes STOREID and SERVERURL from AppConfig.xml entries made of varName/varValue
		/// children, and sets the client path to the application directory.
		/// </summary>
		private bool ReadAppConfig(){
			// 读取 AppConfig.xml，（未安装使用新系统POS则该文件不存在）
			if (!File.Exists("AppConfig.xml")) {return false;}
			try {
				XmlDocument newxmldoc=new XmlDocument();
				// A null resolver stops the XML loader from fetching external entities or DTDs.
				newxmldoc.XmlResolver=null;
				// A relative path, so the file is looked for in the current working directory.
				newxmldoc.Load("AppConfig.xml");
				// Every child must be an element with both varName and varValue; any other shape
				// throws and is reported by the catch below.
				foreach(XmlElement xn in newxmldoc.DocumentElement){
					string xName=xn["varName"].InnerText.ToUpper().Trim();
					string xValue=xn["varValue"].InnerText.Trim();
					if(xName=="STOREID")
					{this.txtClientFlag.Text=xValue;}
					if(xName=="SERVERURL")
					{
						// Values shorter than seven characters make Substring throw, which also
						// ends in the catch.
						if(xValue.Substring(0,7).ToUpper()!="HTTP://"){
							this.ShowMsg("服务器地址输入格式不正确。"); return false;}
						int pos=xValue.IndexOf(@"/",7);
						if(pos<0) pos=xValue.Length;
						txtSvrAddr.Text=xValue.Substring(0,pos)+@"/Update";
					}
				}
				txtPath.Text=Application.StartupPath;
			}
			catch(Exception er) {
				this.ShowMsg("无法读取AppConfig.xml配置文件中的信息。原因："+er.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Locks editing and every action button during long UI-thread work so no second operation
		/// can start; MinButton is not included.
		/// </summary>
		private void SetControlState(bool bEnabled){
			// 控制参数设置窗体
			this.txtSvrAddr.ReadOnly = !bEnabled;
			this.txtClientFlag.ReadOnly = !bEnabled;
			this.DownButton.Enabled = bEnabled;
			this.SaveButton.Enabled = bEnabled;
			this.UpdateButton.Enabled = bEnabled;
			this.SetupButton.Enabled = bEnabled;
			this.UpdateAppButton.Enabled = bEnabled;
			this.RefreshButton.Enabled = bEnabled;
			this.DataDownButton.Enabled = bEnabled;
			this.DownDataButton.Enabled = bEnabled;
			this.ExitButton.Enabled = bEnabled;
		}

		// 参数设置窗体 程序更新
		private bool DownRule() {
			if(this.txtSvrAddr.Text.Trim()=="") {
				this.ShowMsg("请输入服务器地址。");
				this.txtSvrAddr.Focus();
				return false;
			}
			// The scheme may appear anywhere in the text, in any letter case.
			if(this.txtSvrAddr.Text.ToLower().IndexOf("http://")<0) {
				this.ShowMsg("服务器地址请输入http://字符。");
				this.txtSvrAddr.Focus();
				return false;
			}
			if(this.txtSvrAddr.Text.Substring(this.txtSvrAddr.Text.Trim().Length-1,1)!="/") {
				this.txtSvrAddr.Text=this.txtSvrAddr.Text+"/";
			}
			// This check is not trimmed, so spaces alone pass here.
			if(this.txtClientFlag.Text=="") {
				this.ShowMsg("请输入本机标识。");
				this.txtClientFlag.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies server-config values into the setup fields, keeping raw values in the Tags for
		/// SaveClientConfig.
		/// </summary>
		public void ReadSvrConfig() {
			this.txtSvrAddr.Text=ReadServerConfig("SvrAddr");
			this.txtCompress.Text=ReadServerConfig("FileName")+pExtName;
			this.txtCompress.Tag=ReadServerConfig("FileName");			
			this.txtFileSize.Text=ReadServerConfig("FileSize")+"KB";
			this.txtFileSize.Tag=ReadServerConfig("FileSize");
			labUpdateFreq.Text="客户端每隔"+ReadServerConfig("Freq")+"分检测服务器上程序的版本。";
			labUpdateFreq.Tag=ReadServerConfig("Freq");
		}

		// 程序立即下载
		private void UpdateAppButton_Click(object sender, System.EventArgs e) {

			// Stops before anything changes if a listed file is running or the client path cannot
			// be created.
			if(!CheckRunFile()) return;

			timer2.Enabled=false;

			if(MessageBox.Show("下载前请先关闭本地正在运行的POS程序，是否开始下载程序更新文件？","确认",MessageBoxButtons.OKCancel,MessageBoxIcon.Question)!=DialogResult.OK) 
			{labPrompt.Text="";  StartMonitor(); return;}

			// 控制参数设置窗体
			SetControlState(false);
			// All work runs on the UI thread; DoEvents lets the disabled state and prompt text
			// repaint between steps.
			Application.DoEvents();

			// 下载服务器端配置文件
			if(!DownSvrConfig()) {
				// Each failure path restores the controls and polling before returning.
				SetControlState(true); StartMonitor();Application.DoEvents();return;}

			// 下载ARJ文件
			if(!DownArjFile()){SetControlState(true); StartMonitor();Application.DoEvents();return;}
			
			// 下载压缩文件
			string SvrAddr=ReadClientConfig("SvrAddr");
			// Read after DownSvrConfig saved the server's values, so the archive name and size
			// come from the fresh server config.
			string DownFile=ReadClientConfig("FileName")+pExtName;
			string fSize=ReadClientConfig("FileSize");
			if(!DownCompressFile(labPrompt,SvrAddr,DownFile,fSize)) {
				SetControlState(true); StartMonitor();Application.DoEvents(); return;}
        
			// 解压压缩文件
			string dirName=ReadClientConfig("FileName");
			DownFile=ReadClientConfig("FileName")+pExtName;			
			if(!ExpressFile(dirName,DownFile)) {
				SetControlState(true); StartMonitor();Application.DoEvents(); return;}

			// 复制解压文件到执行目录
			if(!CopyFile()) {
				SetControlState(true); StartMonitor();Application.DoEvents(); return;}
            
			// 控制参数设置窗体
			SetControlState(true);

			// 开始自动监视
			StartMonitor();

			// 刷新界面
			Application.DoEvents();
			// Rebuilds the list so the copied files' new versions are shown; InitUpdate hides all
			// groups, so the update group is shown again.
			InitUpdate();
			updateGroup.Visible=true;
			ShowMsg("下载成功，共耗时间 "+pDownTimes.ToString()+" 秒。");
		}
		// 参数设置窗体 程序更新
		private bool CheckRunFile() {

			// 正在检验文件
			labPrompt.Text="正在检验文件,请稍候...";
			Application.DoEvents();

			// Check Run File
			string FileNums=ReadServerConfig("FileNums");
			// An empty file count fails without a message.
			if(FileNums=="") return false;
			int iFNums=int.Parse(FileNums);
			for(int i=0;i<iFNums;i++){
				string data1=ReadServerConfig("A"+i.ToString());
				// Any listed file still running blocks the update, because it could not be
				// overwritten.
				if(CheckProcess(data1)){
					ShowMsg(data1+"正在运行，请先关闭。");
					return false;
				}
			}

			// Check Client Path
			if(this.ReadClientConfig("CltPath")==""){
				this.ShowMsg("请输入客户端路径。");
				return false;
			}

			// The client path is created in advance so the later copy has a target.
			string fPath=ReadClientConfig("CltPath");
			if(!Directory.Exists(fPath)){
				try {Directory.CreateDirectory(fPath);}
				catch(Exception er) {this.ShowError("无法创建目录 "+fPath+" ，原因："+er.Message);return false;}
			}
			return true;
		}
		// 参数设置窗体
		private bool DownSvrConfig() {
			// 下载服务器端配置文件
			labPrompt.Text="正在下载服务器端配置文件,请稍候...";
			Application.DoEvents();
			string DownMsg=this.DownConfig(ReadClientConfig("SvrAddr"),this.pServerBin,this.pCltServerFile);
			// On failure the prompt goes back to the last known update count.
			if(DownMsg!=""){this.ShowMsg(DownMsg); labPrompt.Text="共有 "+pDownFileNums.ToString()+" 个文件需要更新。"; return false;}

			//  修改本地的ClientConfig
			labPrompt.Text="正在更新客户端配置文件,请稍候...";
			Application.DoEvents();
			this.txtSvrAddr.Text=ReadServerConfig("SvrAddr");
			this.txtCompress.Text=ReadServerConfig("FileName")+pExtName;
			this.txtCompress.Tag=ReadServerConfig("FileName");			
			this.txtFileSize.Text=ReadServerConfig("FileSize")+"KB";
			this.txtFileSize.Tag=ReadServerConfig("FileSize");
			this.txtPath.Text=ReadClientConfig("CltPath");
			this.txtClientFlag.Text=ReadClientConfig("CltFlag");
			labUpdateFreq.Text="客户端每隔"+ReadServerConfig("Freq")+"分检测服务器上程序的版本。";
			labUpdateFreq.Tag=ReadServerConfig("Freq");
			// Also runs on every poll tick through CheckUpdateFile, so polling refreshes both the
			// setup fields and the saved client settings.
			if(!SaveClientConfig()) {return false;}
			return true;
		}
		// 下载ARJ文件
		private bool DownArjFile() {
			labPrompt.Text="正在下载ARJ.EXE文件,请稍候...";
			Application.DoEvents();
			string exePath=Application.StartupPath+@"\ARJ32.EXE";
			// The extractor is downloaded only when it is not already in the application
			// directory.
			if(File.Exists(exePath))
				return true;
			// Passes a fixed size argument to the inherited DownFile helper.
			string DownMsg=this.DownFile(labPrompt,ReadClientConfig("SvrAddr"),"ARJ32.EXE","298");
			if(DownMsg!=""){ShowMsg(DownMsg); labPrompt.Text="共有 "+pDownFileNums.ToString()+" 个文件需要更新。"; return false;}
			return true;
		}
		// 下载压缩文件
		private bool DownCompressFile(Label labMsg, string SvrAddr,string DownFileName,string FileSize) {
			// 正在下载压缩文件
			labPrompt.Text="正在下载压缩文件"+DownFileName+",请稍候...";
			Application.DoEvents();
			string exePath=Application.StartupPath+"\\"+DownFileName;
			// A stale archive is removed first so the download starts from a fresh file.
			if(File.Exists(exePath)){
				try { File.Delete(exePath); }
				catch { ShowError("无法删除本地压缩文件"+exePath+".");  return false; }
			}
			string DownMsg=this.DownFile(labMsg,SvrAddr,DownFileName,FileSize);
			if(DownMsg!=""){ShowMsg(DownMsg); labPrompt.Text="共有 "+pDownFileNums.ToString()+" 个文件需要更新。"; return false;}
			return true;
		}
		// 解压压缩文件
		private bool ExpressFile(string dirName, string fileName) {
			// 正在解压文件
			labPrompt.Text="正在解压文件,请稍候...";
			Application.DoEvents();
			string ArjFName="ARJ32.EXE";
			// dirName is relative, so it resolves against the current working directory.
			if(Directory.Exists(dirName)){
				try {Directory.Delete(dirName,true);}
				catch(Exception er){
					this.ShowMsg("无法删除原目录，原因："+er.Message);
					return false;
				}
			}
			try {Directory.CreateDirectory(dirName);}
			catch(Exception er){this.ShowMsg("无法建立目录，原因："+er.Message); return false;}
			Process myProcess=new Process();        
			myProcess.StartInfo.FileName=ArjFName;
			// File and directory names are quoted so paths with spaces stay single arguments.
			myProcess.StartInfo.Arguments="x \""+fileName+"\" \""+dirName+"\" -y ";
			myProcess.StartInfo.UseShellExecute=false;
			myProcess.StartInfo.RedirectStandardInput =true;
			myProcess.StartInfo.RedirectStandardOutput =true;
			myProcess.StartInfo.RedirectStandardError =true;
			myProcess.StartInfo.CreateNoWindow=true;
			try {
				myProcess.Start();
				// Reading output to the end before waiting keeps the child from blocking on a full
				// redirected pipe.
				myProcess.StandardOutput.ReadToEnd();
			} catch (Exception er) {
				this.ShowError("文件解压缩失败："+er.Message+"。");
				return false;
			}		
			// Spins until the extractor exits so later steps see the complete extracted files.
			do {} while (!myProcess.HasExited);				
			myProcess.Close();
			return true;
		}
		// 复制解压文件到执行目录
		private bool CopyFile() {
			// 建立客户端目录
			string CltPath=ReadClientConfig("CltPath");
			if(!Directory.Exists(CltPath)){
				try {Directory.CreateDirectory(CltPath);}
				catch(Exception er) {this.ShowError("无法创建目录 "+CltPath+" ，原因："+er.Message);return false;}
			}
			
			//获取文件目录
			string dirName=GetFileDir(ReadClientConfig("FileName"));

			//文件列表
			string FileNums=ReadServerConfig("FileNums");
			// The loop stops at the first failure, so earlier files may already be replaced.
			int iFNums=int.Parse(FileNums);
			for(int i=0;i<iFNums;i++){

				//获取源文件路径
				string data1=ReadServerConfig("A"+i.ToString());				
				if(CheckProcess(data1)){
					ShowMsg(data1+"正在运行，请先关闭。");
					return false;
				}
				// Both the source and target must stay inside their folders, so names such as
				// "..\x.dll" are refused.
				if(!IsInFolder(dirName,data1) || !IsInFolder(CltPath,data1)){
					this.ShowError("无法复制文件，更新失败，原因：文件名 "+data1+" 无效。");
					return false;
				}
				string srcFileName=dirName+@"\"+data1;

				//获取目的文件路径
				string dstFileName=CltPath+@"\"+data1;

				try {
					// Overwrites the installed file, then deletes the extracted copy.
					File.Copy(srcFileName,dstFileName,true);
					File.Delete(srcFileName);
				}
				catch(Exception er){
					this.ShowError("无法复制文件，更新失败，原因："+er.Message);
					return false;
				}
			}
			// 删除目录
			try {
				// Cleanup errors are ignored; the update has already succeeded by this point.
				Directory.Delete(Application.StartupPath+@"\"+ReadClientConfig("FileName"),true);
				File.Delete(Application.StartupPath+@"\"+ReadClientConfig("FileName")+pExtName);
			} catch {}	
			return true;
		}
		// 复制资料文件到执行目录
		private bool CopyDataFile(string CltPath, string StoreFlag,string BaseDBFile,string SQLFile) {
			// 建立客户端目录
			if(!Directory.Exists(CltPath)){
				try {Directory.CreateDirectory(CltPath);}
				catch(Exception er) {this.ShowError("无法创建目录 "+CltPath+" ，原因："+er.Message);return false;}
			}
			
			//获取文件目录
			string dirName=GetFileDir(StoreFlag);

			//文件列表
			if(!IsInFolder(dirName,BaseDBFile) || !IsInFolder(CltPath,BaseDBFile)){
				ShowError("无法复制文件，更新失败，原因：文件名 "+BaseDBFile+" 无效。");
				return false;
			}
			// An empty SQLFile means the store has none; the path check and the copy are both
			// skipped.
			if(SQLFile!="" && (!IsInFolder(dirName,SQLFile) || !IsInFolder(CltPath,SQLFile))){
				ShowError("无法复制文件，更新失败，原因：文件名 "+SQLFile+" 无效。");
				return false;
			}
			string srcFileName=dirName+@"\"+BaseDBFile;
			string dstFileName=CltPath+@"\"+BaseDBFile;
			try {
				File.Copy(srcFileName,dstFileName,true);
				File.Delete(srcFileName);
				if(SQLFile!="")
				{
					srcFileName=dirName+@"\"+SQLFile;
					dstFileName=CltPath+@"\"+SQLFile;
					File.Copy(srcFileName,dstFileName,true);
					File.Delete(srcFileName);
				}
				// Replacing the client store config with the server copy is what lets the next
				// ReadDataConfig report matching data versions.
				srcFileName=Application.StartupPath+@"\"+pSvrStoreConfigExt;
				dstFileName=Application.StartupPath+@"\"+pCltStoreConfigExt;
				File.Copy(srcFileName,dstFileName,true);
			}
			catch(Exception er){
				ShowError("无法复制文件，更新失败，原因："+er.Message);
				return false;
			}
			try {
				Directory.Delete(Application.StartupPath+@"\"+StoreFlag,true);
				File.Delete(Application.StartupPath+@"\"+StoreFlag+pExtName);
			} catch {}	
			return true;
		}

		// 判断文件是否位于指定目录之下
		private static bool IsInFolder(string baseDir, string fileName){
			if(fileName==null || fileName=="") return false;
			try {
				// The trailing separator stops a sibling such as "C:\AppX" from matching base
				// "C:\App".
				string root=Path.GetFullPath(baseDir).TrimEnd('\\','/')+Path.DirectorySeparatorChar;
				// E.g. base "C:\App" with "..\Windows\a.dll" resolves to "C:\Windows\a.dll", which
				// fails the prefix test.
				string full=Path.GetFullPath(baseDir+@"\"+fileName);
				return full.StartsWith(root,StringComparison.OrdinalIgnoreCase);
			} catch {
				return false;
			}
		}

		// 获取第一个目录文件
		private string GetFileDir(string fileName){
			string srcPath=Application.StartupPath+"\\"+fileName;
			// Directory.GetDirectories throws if the start folder does not exist; nothing here
			// catches it.
			string [] dirs=Directory.GetDirectories(srcPath);
			while(dirs.GetUpperBound(0)!=-1){
				srcPath=dirs[0];
				dirs=Directory.GetDirectories(srcPath);
			}
			return srcPath;
		}
	

		private void MinButton_Click(object sender, System.EventArgs e) {
			// The main window stays hidden until the modal frmScroll closes, then reappears.
			this.Hide();
			frmScroll scroll=new frmScroll();
			scroll.ShowDialog();
			this.Show();
		}

		private void timer2_Tick(object sender, System.EventArgs e) {
			// Each poll runs the same full check as the Refresh button.
			CheckUpdateFile();
		}
		private void UpdateMsg(){
			// Shows one combined message when both kinds need updating, otherwise one message per
			// pending kind.
			if(pDownFileNums!=0 && pDataUpdate)
			{this.ShowMsg("程序文件、数据文件需要更新。"); return;}
			if(pDownFileNums!=0)
			{this.ShowMsg("程序文件需要更新。");}
			if(pDataUpdate)
			{this.ShowMsg("数据文件需要更新。");return;}
			return;
		} 

		private void RefreshButton_Click(object sender, System.EventArgs e) {
			CheckUpdateFile();
		}
		/// <summary>
		/// Stops polling, refreshes the program and data state from the server, then shows the
		/// current panel again, because InitUpdate hides every group.
		/// </summary>
		private void CheckUpdateFile(){
			timer2.Enabled=false;
			// The result is not checked; on failure the list is built from the last downloaded
			// server config.
			this.DownSvrConfig();	//下载服务器端配置文件
			this.InitUpdate(); //读取程序更新信息
			this.ReadDataConfig();	//读取数据更新信息
			
			if(this.pTab==ButtonState.Update) updateGroup.Visible=true;
			if(this.pTab==ButtonState.Data) dataGroup.Visible=true;
			if(this.pTab==ButtonState.Setup) parmGroup.Visible=true;
			
			UpdateMsg();
			// Re-arms polling with the Freq value that the refresh may have just changed.
			StartMonitor();
		}
		// 数据下载
		private void DataDownButton_Click(object sender, System.EventArgs e) {
			if(this.pTab==ButtonState.Data) return;
			// Hides the other groups before showing the data panel, and reloads the data state.
			this.Initialize();
			this.dataGroup.Visible=true;
			this.ReadDataConfig();
			this.pTab=ButtonState.Data;
		}
		// 读取数据更新信息
		private void ReadDataConfig(){
			// Depends on the saved address ending in "/", which DownRule ensures.
			this.labDataSvrAddr.Text=this.ReadClientConfig("SvrAddr")+@"Data/";
			string Flag=this.ReadStoreFlag(this.ReadClientConfig("CltFlag"));
			// Early returns leave pDataUpdate unchanged.
			if(Flag==""){ShowMsg("无法获取店铺识别码，无法下载店铺数据配置文件。"); 
							this.labDataPrompt.Text="无法获取店铺识别码，无法下载店铺数据配置文件。"; return;}
			// 下载店铺数据配置文件
			string DownMsg=this.DownConfig(this.labDataSvrAddr.Text,Flag+".bin",this.pSvrStoreConfigExt);
			if(DownMsg!=""){ShowMsg(DownMsg); pnlDate.Text="无法下载店铺数据配置文件。";
							this.labDataPrompt.Text="无法下载店铺数据配置文件。"; return;}
			this.labDataArj.Text=ReadStoreFlag(this.ReadClientConfig("CltFlag"))+pExtName;
			this.labDataFileSize.Text=ReadStoreConfig(this.pSvrStoreConfig,"FileSize")+" KB";
			this.labDataSvrVer.Text=ReadStoreConfig(this.pSvrStoreConfig,"FSerialID");
			this.labDataCltVer.Text=ReadStoreConfig(this.pCltStoreConfig,"FSerialID");
			this.labSQLFile.Text=ReadStoreConfig(this.pCltStoreConfig,"SQLFile");
			string fPath=this.ReadClientConfig("CltPath");
			string fFileName=fPath+"\\"+ReadStoreConfig(this.pSvrStoreConfig,"BaseDBName");
			// A missing database file replaces the client version text, so the comparison below
			// always reports an update.
			if(!File.Exists(fFileName)){labDataCltVer.Text="文件不存在";}
			// E.g. server "7" and client "6" differ, so the prompt turns yellow and pDataUpdate
			// becomes true.
			if(labDataSvrVer.Text==labDataCltVer.Text) {this.labDataPrompt.Text="数据文件无须更新。";this.labDataPrompt.ForeColor=Color.White;this.pDataUpdate=false; return;}
			this.labDataPrompt.Text="数据文件需要更新。"; this.labDataPrompt.ForeColor=Color.Yellow;
			this.pDataUpdate=true;			
		}
		// 数据下载
		private void DownDataButton_Click(object sender, System.EventArgs e) {
			// 控制参数设置窗体
			SetControlState(false);
			timer2.Enabled=false;
			Application.DoEvents();

			if(!this.DownArjFile()){this.SetControlState(true);StartMonitor();Application.DoEvents(); return;} //下载ARJ.EXE

			string SvrAddr=this.labDataSvrAddr.Text;
			
			// 下载店铺列表及店铺数据配置文件
			if(!this.DownStoreConfig(SvrAddr))
			{this.SetControlState(true);this.StartMonitor();Application.DoEvents(); return;} 
			
			// 判断是否运行POS
			bool bRun=false;
			string fExec=this.ReadStoreConfig(this.pSvrStoreConfig,"ExecFile");
			// Without an ExecFile name the running program cannot be checked, so the user only
			// gets a notice and bRun skips the OK/Cancel prompt.
			if(fExec==null || fExec=="" )
			{MessageBox.Show("下载数据前请先关闭POS程序。","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);bRun=true;}
			else
			{
				if(CheckProcess(fExec))
				{
					MessageBox.Show("请先关闭正在运行的POS程序，下载中止。","确认",MessageBoxButtons.OK,MessageBoxIcon.Question);
					this.SetControlState(true); StartMonitor(); Application.DoEvents();
					return;
				}
			}
			if(!bRun)
			{
				DialogResult ifDown=MessageBox.Show("下载前请先关闭本地正在运行的POS程序，是否开始下载数据更新文件？","确认",MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
				if(ifDown!=DialogResult.OK) 
				{
					this.SetControlState(true); StartMonitor(); Application.DoEvents();return;
				}
			}

			// 下载压缩文件
			this.labDataPrompt.Text="正在下载数据，请稍候...";
			Application.DoEvents();
			string Flag1=ReadStoreFlag(this.ReadClientConfig("CltFlag"));
			string DownFile1=Flag1+pExtName;
			string fSize1=ReadStoreConfig(this.pSvrStoreConfig,"FileSize");
			if(!DownCompressFile(this.labDataPrompt,SvrAddr,DownFile1,fSize1))
			{this.SetControlState(true);this.StartMonitor();Application.DoEvents();return;} 
				
			// 解压压缩文件
			if(!ExpressFile(Flag1,DownFile1))
			{this.SetControlState(true);StartMonitor();Application.DoEvents(); return;}


			// Checked again because the program may have been started during the download.
			if(CheckProcess(fExec))
			{
				DialogResult tagYes=MessageBox.Show("请先关闭正在运行的POS程序，然后单击“是”按钮继续。","确认",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				if(tagYes!=DialogResult.Yes) 
				{ this.SetControlState(true);StartMonitor();Application.DoEvents();return;}
			}

			// 复制资料文件到执行目录
			string BaseDBFile=ReadStoreConfig(this.pSvrStoreConfig,"BaseDBName");
			string SQLFile=ReadStoreConfig(this.pSvrStoreConfig,"SQLFile");
			string CltPath=ReadClientConfig("CltPath");
			if(!CopyDataFile(CltPath,Flag1,BaseDBFile,SQLFile)) 
			{this.SetControlState(true);StartMonitor();Application.DoEvents();return;}
            
			// 刷新界面
			ReadDataConfig();
			// 控制参数设置窗体
			SetControlState(true);

			// 开始自动监视
			StartMonitor();

			// 刷新界面
			Application.DoEvents();
			// pDownTimes gives the elapsed seconds reported to the user.
			ShowMsg("下载成功，共耗时间 "+pDownTimes.ToString()+" 秒。");
		}

		/// <summary>
		/// Downloads the store list, then this store's config file named after its identifier;
		/// returns false at the first failure.
		/// </summary>
		private bool DownStoreConfig(string DataSvrAddr){
			// 下载店铺列表文件
			string DownMsg=this.DownConfig(DataSvrAddr,this.pStoreListBin,this.pCltStoreList);
			if(DownMsg!="")
			{this.ShowMsg(DownMsg); pnlDate.Text="无法下载店铺列表文件。";
				// This path restores the controls itself, and the caller restores them again when
				// it sees false.
				SetControlState(true);StartMonitor();Application.DoEvents();return false;}
			string Flag=this.ReadStoreFlag(this.ReadClientConfig("CltFlag"));
			if(Flag==""){ShowMsg("无法获取店铺识别码，无法下载店铺数据配置文件。"); return false;}		
			DownMsg=this.DownConfig(DataSvrAddr,Flag+".bin",this.pSvrStoreConfigExt);
			if(DownMsg!=""){ShowMsg(DownMsg); pnlDate.Text="无法下载店铺数据配置文件。";return false;}
			return true;
		}


	}
}
