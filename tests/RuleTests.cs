/*
 * This test checks that a served config whose package or file name climbs out of its folder with
 * ".." makes the update fail. Nothing may be written into the client folder or into the parent of
 * the program folder.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AU.Tests {
	// 下载与复制所依赖的规则
	public class RuleTests : WindowTest {
		public RuleTests(UpdateServer server) : base(server) { }

		// 服务器配置中的文件名离开其目录时，既不写入也不复制
		[Theory]
		[InlineData("App", "..\\x", "无法复制文件，更新失败，原因：文件名 ..\\x 无效。")]
		[InlineData("..\\App", "POS.EXE", "无法在本机建立文件。原因：")]
		public void NameLeavingItsFolderIsRefused(string package, string name, string refusal) {
			frmMain form = Setup();
			Click(form, "UpdateButton");
			Serve(package, "2.1.0.0", name);
			Assert.StartsWith(refusal, Answer(DialogResult.OK, () => Click(form, "UpdateAppButton")).Last());
			Assert.Empty(Directory.GetFileSystemEntries(ClientPath));
			// These are the paths that the ".." names would reach.
			Assert.False(File.Exists(Path.Combine(Here, "..", "x")) || File.Exists(Path.Combine(Here, "..", "App.ARJ")));
		}
	}
}
