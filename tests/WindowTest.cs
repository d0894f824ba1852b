/*
 * UpdateServer is shared once through the xUnit "server" collection. It starts the bash update
 * server on a free loopback port and blocks until that server serves Server.bin. WindowTest resets
 * the program folder before each test and drives frmMain by control name. Modal windows are
 * handled by polling Application.OpenForms from a WinForms timer while the blocking action runs.
 * Parallel runs are turned off because every test shares the program folder, the current directory
 * and one server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AU.Tests {
	// 更新服务器替身 stubs/update-server.sh，服务于本机一个空闲端口
	public class UpdateServer : IDisposable {
		public static readonly string Here = Application.StartupPath;
		public readonly string Www = Path.Combine(Here, "www");
		public readonly int Port;
		public readonly byte[] ServerBin;
		readonly Process server;

		public UpdateServer() {
			// Binding port 0 lets the system pick a free port. The listener is then stopped so the
			// script can bind the same number.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			string root = Here;
			while (!File.Exists(Path.Combine(root, "stubs", "update-server.sh"))) root = Path.GetDirectoryName(root);
			// exec replaces the -c shell, so the process killed in Dispose is the server script
			// itself.
			server = Process.Start(new ProcessStartInfo("bash", "-c \"exec bash stubs/update-server.sh '" + Www + "' " + Port + " > '" + Here + "/www.log' 2>&1\"") { UseShellExecute = false, WorkingDirectory = root });
			// Polling runs every 100 ms for up to 601 attempts, about one minute, and rethrows the
			// last WebException after that. The bytes are kept so the original config can be
			// restored before each test.
			for (int i = 0; ServerBin == null; i++) {
				try { ServerBin = new WebClient().DownloadData(Url + "Server.bin"); }
				catch (WebException) { if (i == 600) throw; System.Threading.Thread.Sleep(100); }
			}
			// 本机的 ARJ32 放在程序旁边，程序不再下载它
			File.Copy("/usr/bin/arj", Path.Combine(Here, "ARJ32.EXE"), true);
			// The program's relative paths resolve against its own folder.
			Environment.CurrentDirectory = Here;
		}

		public string Url { get { return "http://127.0.0.1:" + Port + "/Update/"; } }

		public void Dispose() { server.Kill(); }
	}

	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<UpdateServer> { }

	// 每个测试从没有任何配置的客户端开始，驱动真实的窗体
	[Collection("server")]
	public abstract class WindowTest : IDisposable {
		protected readonly UpdateServer Server;
		protected readonly string Here = UpdateServer.Here;
		protected readonly string ClientPath = Path.Combine(UpdateServer.Here, "client");
		protected List<string> SaveMessages;
		readonly List<Form> forms = new List<Form>();

		protected WindowTest(UpdateServer server) {
			Server = server;
			foreach (string file in Directory.GetFiles(Here, "*.resources").Concat(Directory.GetFiles(Here, "*.ARJ")))
				File.Delete(file);
			File.Delete(Path.Combine(Here, "AppConfig.xml"));
			File.Delete(Path.Combine(Here, "Server.bin"));
			foreach (string dir in new[] { ClientPath, Path.Combine(Here, "App"), Path.Combine(Here, "StoreA") })
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			// Serve overwrites the served Server.bin, so every test starts again from the original
			// bytes.
			File.WriteAllBytes(Path.Combine(server.Www, "Update", "Server.bin"), server.ServerBin);
		}

		public void Dispose() {
			foreach (Form form in forms) form.Dispose();
		}

		protected frmMain Open() {
			var form = new frmMain();
			forms.Add(form);
			form.Show();
			return form;
		}

		protected static T Find<T>(Form form, string name) where T : Control {
			// The search includes nested controls such as tab pages. A name that is not found
			// makes [0] throw.
			return (T)form.Controls.Find(name, true)[0];
		}

		protected static string Text(Form form, string name) {
			return Find<Control>(form, name).Text;
		}

		protected static void Click(Form form, string name) {
			Find<Button>(form, name).PerformClick();
		}

		protected static string[] Row(Form form, int index) {
			// The first subitem is the item's own text, so each row starts with the file name.
			return Find<ListView>(form, "lvwFile").Items[index].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}

		// 执行 act；期间打开的每个 which 窗体交给 handle
		protected static void WhileOpen(Func<Form, bool> which, Action<Form> handle, Action act) {
			var handled = new HashSet<Form>();
			// The WinForms timer ticks from the message loop, which a modal dialog keeps running
			// while act blocks. The handled set keeps a form that stays visible across ticks from
			// being handled twice.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
					if (form.Visible && which(form) && handled.Add(form)) handle(form);
			};
			timer.Start();
			try { act(); }
			finally { timer.Dispose(); }
		}

		// 执行 act，每个消息框都以 result 回答；返回消息框的文字
		protected static List<string> Answer(DialogResult result, Action act) {
			var said = new List<string>();
			WhileOpen(f => f.GetType().Name == "MessageBoxForm", f => {
				// The message box is recognised by the runtime's internal form type and private
				// text field. Setting DialogResult closes the box and returns the result to the
				// code under test.
				said.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
				f.DialogResult = result;
			}, act);
			return said;
		}

		protected void WriteAppConfig(string storeId, string serverUrl) {
			File.WriteAllText(Path.Combine(Here, "AppConfig.xml"), "<AppConfig><Item><varName>STOREID</varName><varValue>" + storeId
				+ "</varValue></Item><Item><varName>SERVERURL</varName><varValue>" + serverUrl + "</varValue></Item></AppConfig>");
		}

		// 参数设置 → 读取设置 → 保存设置，客户端路径为 client 目录
		protected frmMain Setup(string storeId = "a01") {
			WriteAppConfig(storeId, "http://127.0.0.1:" + Server.Port + "/POS/Service.asmx");
			frmMain form = Open();
			Click(form, "SetupButton");
			Answer(DialogResult.OK, () => Click(form, "DownButton"));
			// The path is set after DownButton, because reading the settings fills txtPath with
			// the program folder.
			Find<TextBox>(form, "txtPath").Text = ClientPath;
			SaveMessages = Answer(DialogResult.OK, () => Click(form, "SaveButton"));
			return form;
		}

		// 服务器换上新的程序配置：压缩文件 package，文件 names，版本 version
		protected void Serve(string package, string version, params string[] names) {
			using (var writer = new ResourceWriter(Path.Combine(Server.Www, "Update", "Server.bin"))) {
				writer.AddResource("SvrAddr", Server.Url);
				writer.AddResource("FileName", package);
				writer.AddResource("FileSize", "4");
				writer.AddResource("Freq", "60");
				writer.AddResource("FileNums", names.Length.ToString());
				// Only the name (A) and version (C) keys are written for each index. No size or
				// other keys are included.
				for (int i = 0; i < names.Length; i++) {
					writer.AddResource("A" + i, names[i]);
					writer.AddResource("C" + i, version);
				}
			}
		}

		protected static ListView FileList(string version, params string[] names) {
			var list = new ListView();
			foreach (string name in names) {
				ListViewItem item = list.Items.Add(name);
				item.SubItems.Add("4");
				item.SubItems.Add(version);
				// WriteSvrConfig saves this Tag as the D key, as the round-trip test shows.
				item.Tag = name.Length;
			}
			return list;
		}
	}
}
