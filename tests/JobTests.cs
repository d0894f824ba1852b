/*
 * These xUnit tests drive a real frmMain against the local update server, one test per job of the
 * program. The jobs covered are listing served files, showing and reading settings, saving,
 * downloading program and store data, refreshing, exiting, minimising and writing the server
 * config. Each test begins in the empty client state left by the WindowTest constructor, and most
 * call Setup first to read the store config and save settings that point at the client folder.
 * Message boxes are answered through Answer, and many asserts compare the texts it returns.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Xunit;

namespace AU.Tests {
	// 程序的每项工作一个测试
	public class JobTests : WindowTest {
		const DialogResult OK = DialogResult.OK;

		public JobTests(UpdateServer server) : base(server) { }

		[Fact]
		public void StartListsServedFilesAndSetsTheCheck() {
			// The form that did the saving is closed, and a new one is opened, so the asserts see
			// what a start from saved settings shows.
			Setup().Close();
			frmMain form = Open();
			Assert.True(Find<GroupBox>(form, "updateGroup").Visible);
			// The columns are name, server version, local state and action. The file is reported
			// as missing because the client folder is empty.
			Assert.Equal(new[] { "POS.EXE", "2.1.0.0", "文件不存在", "更新" }, Row(form, 0));
			Assert.Equal(new[] { "POSLib.dll", "2.1.0.0", "文件不存在", "更新" }, Row(form, 1));
			Assert.Equal("共有 2 个文件需要更新。", Text(form, "labPrompt"));
			// timer2 is private, so it is read through reflection. Its interval is the saved Freq
			// of 60 minutes in milliseconds: 60 × 60000 = 3,600,000.
			var check = (Timer)typeof(frmMain).GetField("timer2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			Assert.True(check.Enabled);
			Assert.Equal(60 * 60000, check.Interval);
		}

		[Fact]
		public void SettingsTabShowsClientResources() {
			// Client.resources is written directly, not through the form. The settings tab must
			// show the file's values, with .ARJ added to FileName, KB added to FileSize, and Freq
			// 15 placed inside a sentence.
			using (var writer = new ResourceWriter(Path.Combine(Here, "Client.resources"))) {
				writer.AddResource("SvrAddr", "http://host/Update/");
				writer.AddResource("FileName", "Pkg");
				writer.AddResource("FileSize", "9");
				writer.AddResource("CltPath", ClientPath);
				writer.AddResource("CltFlag", "B02");
				writer.AddResource("Freq", "15");
			}
			frmMain form = Open();
			Click(form, "SetupButton");
			Assert.Equal(new[] { "http://host/Update/", "Pkg.ARJ", "9KB", ClientPath, "B02", "客户端每隔15分钟自动检测服务器程序版本。" },
				new[] { "txtSvrAddr", "txtCompress", "txtFileSize", "txtPath", "txtClientFlag", "labUpdateFreq" }.Select(name => Text(form, name)));
		}

		[Fact]
		public void ReadSettingsDownloadsTheStoreConfig() {
			WriteAppConfig("a01", "http://127.0.0.1:" + Server.Port + "/POS/Service.asmx");
			frmMain form = Open();
			Click(form, "SetupButton");
			// An empty list means no message box opened, which is the success case.
			Assert.Empty(Answer(OK, () => Click(form, "DownButton")));
			// The store id stays in lower case as written in AppConfig.xml, while the store
			// lookups below use A01.
			Assert.Equal(new[] { "a01", Server.Url, "App.ARJ", "4KB", Here },
				new[] { "txtClientFlag", "txtSvrAddr", "txtCompress", "txtFileSize", "txtPath" }.Select(name => Text(form, name)));
			// A0 is the first file name in the served config that DownButton saved.
			Assert.Equal("POS.EXE", form.ReadServerConfig("A0"));
			Assert.Equal("StoreA", form.ReadStoreFlag("A01"));
			Assert.Equal("A01", form.ReadStoreConfig(form.pSvrStoreConfig, "FStoreNo"));

			// 列出很多文件的服务器配置超过 64 KB，也整个保存
			Serve("App", "1.0.0.0", Enumerable.Range(0, 3000).Select(i => "Lib" + i + ".dll").ToArray());
			Assert.Empty(Answer(OK, () => Click(form, "DownButton")));
			Assert.Equal("Lib2999.dll", form.ReadServerConfig("A2999"));
		}

		[Fact]
		public void ReadSettingsRefusesAddressWithoutHttp() {
			// Only the scheme differs from a valid address, so the refusal comes from the http
			// check, and no server config may be left behind.
			WriteAppConfig("a01", "ftp://127.0.0.1/POS");
			frmMain form = Open();
			Click(form, "SetupButton");
			Assert.Equal(new[] { "服务器地址输入格式不正确。" }, Answer(OK, () => Click(form, "DownButton")));
			Assert.False(File.Exists(Path.Combine(Here, "Server.resources")));
		}

		[Fact]
		public void SaveSettingsWritesClientAndStoreConfig() {
			frmMain form = Setup();
			Assert.Equal(new[] { "设置信息保存成功。" }, SaveMessages);
			// ClientPath is the value Setup typed into txtPath. FileSize is saved as a bare
			// number, without the KB shown on screen.
			Assert.Equal(new[] { Server.Url, "App", "4", ClientPath, "a01", "60" },
				new[] { "SvrAddr", "FileName", "FileSize", "CltPath", "CltFlag", "Freq" }.Select(form.ReadClientConfig));
			Assert.Equal("Store.db", form.ReadStoreConfig(form.pCltStoreConfig, "BaseDBName"));

			// The previous field is restored before the next one is blanked, so each click
			// produces exactly one validation message.
			Find<TextBox>(form, "txtSvrAddr").Text = "";
			Assert.Equal(new[] { "请输入服务器地址。" }, Answer(OK, () => Click(form, "SaveButton")));
			Find<TextBox>(form, "txtSvrAddr").Text = Server.Url;
			Find<TextBox>(form, "txtClientFlag").Text = "";
			Assert.Equal(new[] { "请输入本机标识。" }, Answer(OK, () => Click(form, "SaveButton")));
		}

		[Fact]
		public void ProgramTabListsAgainAfterServerConfigChanged() {
			frmMain form = Open();
			Assert.Empty(Find<ListView>(form, "lvwFile").Items);
			// The fields are address, package, size, client path (left empty here) and frequency.
			// Switching tabs makes the program tab list files again from this config.
			Assert.True(form.WriteSvrConfig(Server.Url + ",App,4,,60", FileList("3.0.0.0", "POS.EXE")));
			Click(form, "SetupButton");
			Click(form, "UpdateButton");
			Assert.Equal(new[] { "POS.EXE", "3.0.0.0", "文件不存在", "更新" }, Row(form, 0));
			Assert.Equal("共有 1 个文件需要更新。", Text(form, "labPrompt"));
		}

		[Fact]
		public void ProgramDownloadCopiesFilesUnlessOneIsRunning() {
			frmMain form = Setup();
			Click(form, "UpdateButton");
			// /bin/sleep copied as POS gives a running process named POS in the program folder. It
			// is killed and waited for in finally, so the later steps can proceed.
			File.Copy("/bin/sleep", Path.Combine(Here, "POS"), true);
			using (Process pos = Process.Start(Path.Combine(Here, "POS"), "60")) {
				try { Assert.Equal(new[] { "POS.EXE正在运行，请先关闭。" }, Answer(OK, () => Click(form, "UpdateAppButton"))); }
				finally { pos.Kill(); pos.WaitForExit(); }
			}
			// When the update is refused, the client folder is not created.
			Assert.False(Directory.Exists(ClientPath));

			// 服务器上没有 ARJ32.EXE：下载失败，不留下文件；无法启动的 ARJ32.EXE：报错，不复制
			string arj = Path.Combine(Here, "ARJ32.EXE");
			// The real archiver is moved aside and restored in finally, so the following steps and
			// later tests can still extract archives.
			File.Move(arj, arj + ".bak");
			try {
				Assert.StartsWith("下载" + Server.Url + "ARJ32.EXE文件时发生错误", Answer(OK, () => Click(form, "UpdateAppButton")).Last());
				// A failed download leaves no partial ARJ32.EXE behind.
				Assert.False(File.Exists(arj));
				File.WriteAllText(arj, "");
				Assert.StartsWith("文件解压缩失败", Answer(OK, () => Click(form, "UpdateAppButton")).Last());
			}
			finally { File.Delete(arj); File.Move(arj + ".bak", arj); }
			Assert.False(File.Exists(Path.Combine(ClientPath, "POS.EXE")));

			Assert.StartsWith("下载成功，共耗时间", Answer(OK, () => Click(form, "UpdateAppButton")).Last());
			Assert.True(File.Exists(Path.Combine(ClientPath, "POS.EXE")) && File.Exists(Path.Combine(ClientPath, "POSLib.dll")));
			// After a successful copy, the extracted App folder and App.ARJ are removed from the
			// program folder.
			Assert.False(Directory.Exists(Path.Combine(Here, "App")) || File.Exists(Path.Combine(Here, "App.ARJ")));
			Assert.Equal(new[] { "POS.EXE", "2.1.0.0", "2.1.0.0" }, Row(form, 0));
			Assert.Equal("共有 0 个文件需要更新。", Text(form, "labPrompt"));
		}

		[Fact]
		public void DataTabShowsTheStorePackage() {
			frmMain form = Setup();
			Assert.Empty(Answer(OK, () => Click(form, "DataDownButton")));
			// StoreA.ARJ comes from the store flag StoreA found for A01, and 7 is the server's
			// data version.
			Assert.Equal(new[] { Server.Url + "Data/", "StoreA.ARJ", "1 KB", "7", "文件不存在", "Update.sql", "数据文件需要更新。" },
				new[] { "labDataSvrAddr", "labDataArj", "labDataFileSize", "labDataSvrVer", "labDataCltVer", "labSQLFile", "labDataPrompt" }.Select(name => Text(form, name)));
		}

		[Fact]
		public void DataTabRefusesUnknownStore() {
			// z99 has no store flag on the server, so the data tab cannot find its package.
			frmMain form = Setup("z99");
			Assert.Equal(new[] { "无法获取店铺识别码，无法下载店铺数据配置文件。" }, Answer(OK, () => Click(form, "DataDownButton")));
		}

		[Fact]
		public void DataDownloadCopiesTheStoreData() {
			frmMain form = Setup();
			// DataDownButton must run first so that the data package details are loaded. Its
			// messages are not checked here.
			Answer(OK, () => Click(form, "DataDownButton"));
			Assert.StartsWith("下载成功，共耗时间", Answer(OK, () => Click(form, "DownDataButton")).Last());
			Assert.True(File.Exists(Path.Combine(ClientPath, "Store.db")) && File.Exists(Path.Combine(ClientPath, "Update.sql")));
			Assert.False(Directory.Exists(Path.Combine(Here, "StoreA")) || File.Exists(Path.Combine(Here, "StoreA.ARJ")));
			// After the download, the client's FSerialID holds the server version 7, so the prompt
			// no longer asks for an update.
			Assert.Equal("7", form.ReadStoreConfig(form.pCltStoreConfig, "FSerialID"));
			Assert.Equal("数据文件无须更新。", Text(form, "labDataPrompt"));
		}

		[Fact]
		public void RefreshReportsTheNewServerVersion() {
			frmMain form = Setup();
			Click(form, "UpdateButton");
			Serve("App", "2.2.0.0", "POS.EXE");
			// Data is reported as needing an update as well, because this test never downloaded
			// it.
			Assert.Equal(new[] { "程序文件、数据文件需要更新。" }, Answer(OK, () => Click(form, "RefreshButton")));
			// The list is rebuilt from the new config, so POSLib.dll disappears and a single row
			// remains.
			Assert.Single(Find<ListView>(form, "lvwFile").Items);
			Assert.Equal(new[] { "POS.EXE", "2.2.0.0", "文件不存在", "更新" }, Row(form, 0));
		}

		[Fact]
		public void ExitAsksFirst() {
			frmMain form = Open();
			Assert.Equal(new[] { "是否退出本系统？" }, Answer(DialogResult.Cancel, () => Click(form, "ExitButton")));
			Assert.True(form.Visible);
			Answer(OK, () => Click(form, "ExitButton"));
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void MinimiseShowsTheScrollWindowUntilItCloses() {
			frmMain form = Open();
			bool mainShown = true, scrollShown = false;
			// The handler runs from a timer tick while MinButton's click is still in progress. It
			// records whether the main window is visible while the scroll window is open, then
			// closes the scroll window.
			WhileOpen(f => f is frmScroll, f => { mainShown = form.Visible; scrollShown = true; f.Close(); }, () => Click(form, "MinButton"));
			Assert.False(mainShown);
			Assert.True(scrollShown);
			Assert.True(form.Visible);
		}

		[Fact]
		public void WriteSvrConfigWritesWhatReadServerConfigReads() {
			// A plain FormBase is used, so the config round trip is tested without frmMain.
			var config = new FormBase();
			Assert.True(config.WriteSvrConfig("http://host/Update/,Pkg,12,C:\\POS,30", FileList("1.2.0.0", "A.EXE", "B.dll")));
			// Index 1 is B.dll. B1 is its size subitem 4, and D1 is 5, the Tag that FileList sets
			// to the length of "B.dll".
			Assert.Equal(new[] { "http://host/Update/", "Pkg", "12", "30", "2", "B.dll", "4", "1.2.0.0", "5" },
				new[] { "SvrAddr", "FileName", "FileSize", "Freq", "FileNums", "A1", "B1", "C1", "D1" }.Select(config.ReadServerConfig));
			// The constructor deletes Server.bin, so the test expects WriteSvrConfig to leave one
			// in the program folder that is byte-for-byte equal to Server.resources.
			Assert.Equal(File.ReadAllBytes(Path.Combine(Here, "Server.resources")), File.ReadAllBytes(Path.Combine(Here, "Server.bin")));
		}
	}
}
