/*
 * Base Windows Forms class that gives derived forms shared helpers: message boxes, a number check,
 * key lookups in .resources files in the startup folder, writing a server settings file from a
 * list view, and downloads through WebClient. WriteSvrConfig produces Server.resources, which
 * ReadServerConfig later reads back by key. DownConfig and DownFile build a URL by appending a
 * file name to a base address, save the result beside the executable, and check the target path
 * with IsInStartupPath first. Failures come back as return values (false, an empty string or a
 * message), not exceptions. DownFile also records its duration in pDownTimes.
 */
namespace AU
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Net;
	using System.Resources;
	using System.Runtime.InteropServices;

	public class FormBase : System.Windows.Forms.Form
	{
		[DllImport("kernel32.dll")]
		public static extern int Sleep(int ms);

		/// <summary>
		/// Whole seconds taken by the last successful DownFile, exposed through pDownTimes.
		/// </summary>
		private int _DownTimes = 0;

		public FormBase()
		{
		}

		public string GetVersion()
		{
			return null;
		}

		public void ShowMsg(string strMsg)
		{
			MessageBox.Show(strMsg,"提示",MessageBoxButtons.OK,MessageBoxIcon.Information );
		}

		public void ShowError(string strMsg)
		{
			MessageBox.Show(strMsg,"提示",MessageBoxButtons.OK,MessageBoxIcon.Error);
		}

		public bool IsInt(string strNumbers)
		{
			// Any parse failure, including null, empty or out-of-range input, yields false: "42"
			// gives true, while "4.2" or "99999999999" gives false.
			try
			{
				int i=int.Parse(strNumbers);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes any existing Server.resources, writes the settings into a new one, then copies
		/// it to Server.bin, returning false if any step throws. ServerInfo needs at least five
		/// comma-separated fields, or the indexing below throws and false is returned.
		/// </summary>
		public bool WriteSvrConfig(string ServerInfo,ListView lvwFile)
		{
			//写二进制文件配置文件                                                                                                                                              
			string strResourcesFileName = Application.StartupPath + "\\" + pCltServerFile;
			ResourceWriter writer ;
			if(File.Exists  (strResourcesFileName ))
			{
				try
				{
					File.Delete (strResourcesFileName );
				}
				catch
				{
					return false ;
				}
			}
				
			//创建写文件
			try
			{
				writer  = new ResourceWriter  (strResourcesFileName ); 
			}
			catch
			{
				return false ;
			}

			string[] arrServerInfo=ServerInfo.Split(',');				 
			int i=lvwFile.Items.Count ;
			//写参数配置和初始化文件数据个数
			try
			{
				writer.AddResource   ("SvrAddr",arrServerInfo[0] );
				writer.AddResource   ("FileName" ,arrServerInfo[1]) ;
				writer.AddResource   ("FileSize" ,arrServerInfo[2]) ;
				writer.AddResource   ("CltPath" ,arrServerInfo[3] );
				writer.AddResource   ("Freq",arrServerInfo[4]) ;
				writer.AddResource   ("FileNums",i.ToString () );

				// Each row j adds four keys: Aj for the item text, Bj and Cj for the second and
				// third column texts, and Dj for the Tag. For example, two rows give A0 to D0 and
				// A1 to D1, with FileNums "2". Each row needs two subitems and a non-null Tag, or
				// the write fails.
				for (int j=0;j<lvwFile.Items.Count ;j++)
				{	 
					//A开头为文件名称,B开头为文件大小,C开头为区分代码
					string sNA="A"+j.ToString ();
					string sNB="B"+j.ToString ();
					string sNC="C"+j.ToString ();
					string sND="D"+j.ToString ();
					writer.AddResource  (sNA,lvwFile.Items[j].Text );
					writer.AddResource   (sNB,lvwFile.Items[j].SubItems[1].Text );
					writer.AddResource   (sNC,lvwFile.Items[j].SubItems[2].Text );
					writer.AddResource   (sND,lvwFile.Items[j].Tag.ToString () );
				}
				//生成文件
				writer.Generate  ();
				// Closing before the copy ensures Server.resources is complete and no longer held
				// open.
				writer.Close  ();

				//保存服务器端配置文件为Server.Bin
				File.Copy (strResourcesFileName ,Application.StartupPath + "\\" + pServerBin,true  );
			}
			catch
			{
				writer.Close  (); 
				return false ;
			}

			return true ;
		}

		/// <summary>
		/// Downloads ServerAddress + SvrConfigFile (plain concatenation, so the address must end
		/// with its own separator) into CltConfigFile in the startup folder, overwriting that file.
		/// Returns "" on success and a message otherwise.
		/// </summary>
		public string DownConfig(string ServerAddress , string SvrConfigFile,string CltConfigFile)
		{
			//下载配置文件	d:\\配置文件+\\Server.Bin  文件名称
			string uri = ServerAddress.ToString ()+SvrConfigFile;
			WebClient client = new WebClient();
			client.Credentials = CredentialCache.DefaultCredentials;

			Stream s;
			BinaryReader  reader;
			try
			{	
				s = client.OpenRead ( uri ) ;
				reader = new BinaryReader(s);
			}
			catch(Exception e)
			{
				return "无法打开指定服务器地址的配置文件。原因："+ e.Message;
			}

			byte[] btByte;
			FileStream writer=null;
			//写入文件
			try
			{
				//读取全部数据
				MemoryStream ms=new MemoryStream();
				// The whole response is buffered before anything is written, so an empty or failed
				// download leaves the existing local file untouched.
				reader.BaseStream.CopyTo(ms);
				btByte = ms.ToArray();
				reader.Close();
				// An upper bound of -1 means a zero-length array.
				if(btByte.GetUpperBound(0)==-1)
				{
					return "无法下载配置文件。";
				}
				//写入数据
				string cltPath = Application.StartupPath+"\\"+CltConfigFile;
				// Rejects names such as "..\\x" that would resolve outside the startup folder.
				if(!IsInStartupPath(cltPath))
				{
					return "配置文件下载失败。原因：" + cltPath;
				}
				writer =new FileStream (cltPath,FileMode.Create,FileAccess.Write );
				if(writer.CanWrite)
				{
					writer.Write (btByte,0,btByte.GetUpperBound(0)+1) ;
				}
				writer.Close ();
				return "";
			}
			catch(Exception e)
			{
				reader.Close();
				if(writer!=null) writer.Close();
				return "配置文件下载失败。原因：" + e.Message;
			}
		}

		/// <summary>
		/// Looks up ResID in Client.resources in the startup folder. A missing file, a load error
		/// or a non-string value gives "", while a missing key gives the null that GetString
		/// returns.
		/// </summary>
		public string ReadClientConfig(string ResID)
		{
			//配置文件中读取参数
			string strResourcesFileName = Application.StartupPath + "\\Client"; 
			//判断文件是否存在
			if(!File.Exists (strResourcesFileName + ".resources"))
			{
				return "";
			}

			//创建读文件
			ResourceManager  Reader;

			try
			{
				Reader =  ResourceManager.CreateFileBasedResourceManager (strResourcesFileName,".",null);
			}
			catch
			{
				return "";
			}
			//通过key读取资源
			string sValue;
			//通过ID读取资源
			try
			{
				sValue = Reader.GetString(ResID);
				// Releasing after each lookup keeps the file from staying open.
				Reader.ReleaseAllResources( );
				return sValue;
			}
			catch
			{
				Reader.ReleaseAllResources( );
			}
			return "";
		}

		/// <summary>
		/// Same lookup as ReadClientConfig, but on resFileName, which is given without the
		/// .resources extension, as pCltStoreConfig is.
		/// </summary>
		public string ReadStoreConfig(string resFileName, string ResID)
		{
			//配置文件中读取参数
			string strResourcesFileName = Application.StartupPath + "\\" + resFileName; 
			//判断文件是否存在
			if(!File.Exists (strResourcesFileName + ".resources"))
			{
				return "";
			}

			//创建读文件
			ResourceManager  Reader;

			try
			{
				Reader =  ResourceManager.CreateFileBasedResourceManager (strResourcesFileName,".",null);
			}
			catch
			{
				return "";
			}
			//通过key读取资源
			string sValue;
			//通过ID读取资源
			try
			{
				sValue = Reader.GetString(ResID);
				Reader.ReleaseAllResources( );
				return sValue;
			}
			catch
			{
				Reader.ReleaseAllResources( );
			}
			return "";
		}

		/// <summary>
		/// Reads Server.resources, the file WriteSvrConfig writes under pCltServerFile.
		/// </summary>
		public string ReadServerConfig(string ResID)
		{
			//配置文件中读取参数
			string strResourcesFileName = Application.StartupPath + "\\Server"; 
			//判断文件是否存在
			if(!File.Exists (strResourcesFileName + ".resources"))
			{
				return "";
			}

			//创建读文件
			ResourceManager  Reader;

			try
			{
				Reader =  ResourceManager.CreateFileBasedResourceManager (strResourcesFileName,".",null);
			}
			catch
			{
				return "";
			}
			//通过key读取资源
			string sValue;
			//通过ID读取资源
			try
			{
				sValue = Reader.GetString(ResID);
				Reader.ReleaseAllResources( );
				return sValue;
			}
			catch
			{
				Reader.ReleaseAllResources( );
			}
			return "";
		}

		public string ReadStoreFlag(string StoreNo)
		{
			//读取分店门店版本标志
			string strResourcesFileName = Application.StartupPath + "\\StoreList";
			if(!File.Exists (strResourcesFileName + ".resources"))
			{
				return "";
			}

			//创建读文件
			ResourceManager  Reader;

			try
			{
				Reader =  ResourceManager.CreateFileBasedResourceManager (strResourcesFileName,".",null);
			}
			catch
			{
				return "";
			}

			//通过key读取资源
			string sValue;
			//通过ID读取资源
			try
			{
				// Keys are matched in upper case, so "s01" looks up "S01"; a missing key becomes
				// "" below rather than null.
				sValue = Reader.GetString(StoreNo.ToUpper());
				Reader.ReleaseAllResources( );
				if(sValue == null)
				{
					sValue = "";
				}
				return sValue;
			}
			catch
			{
				Reader.ReleaseAllResources( );
			}
			return "";
		}

		/// <summary>
		/// True when at least one process with that name is running; for example, "C:\\x\\App.exe"
		/// checks for "App".
		/// </summary>
		public bool CheckProcess(string fileName)
		{
			//进程名称为不带扩展名的文件名
			return System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileName)).Length > 0;
		}

		/// <summary>
		/// Streams uri + fileName in 2048-byte chunks into the same name in the startup folder. It
		/// updates labMsg after each full chunk and calls DoEvents so the form keeps responding. On
		/// failure it deletes the partial file, then shows and returns the error.
		/// </summary>
		public string DownFile(Label labMsg,string uri ,string fileName,string FileSize)
		{
			int itemp = 2048;
			
			string path = Application.StartupPath+"\\"+fileName;
			string down = uri+fileName;

			//下载文件
			WebClient client = new WebClient();
			client.Credentials = CredentialCache.DefaultCredentials;

			DateTime dtStart = DateTime.Now;
			// Reset so that a failed download leaves 0 rather than an earlier duration.
			pDownTimes = 0;
			FileStream writer;
			try
			{
				//打开创建本地文件
				if(!IsInStartupPath(path))
				{
					return  "无法在本机建立文件。原因："+path;
				}
				writer =new FileStream (path,FileMode.Create,FileAccess.Write );
			}
			catch(Exception e)
			{
				return  "无法在本机建立文件。原因："+path + e.Message ;
			}
			
			//打开下载文件
			Stream s = null;
			try
			{
				s = client.OpenRead ( down ); 
				BinaryReader reader = new BinaryReader(s);
				//下载的文件中读取的数量
				int CountRead =0;
				byte[] btByte;
				while(true)
				{
					// Counted before each read, so the shown KB is rounded up to whole chunks: 2
					// after the first chunk and 6 after three.
					CountRead = CountRead + (itemp/1024);
					//读取数据
					btByte = reader.ReadBytes(itemp);
					if(btByte.GetUpperBound(0)==-1)
					{
						break;
					}
					//写入数据
					if(writer.CanWrite)
					{
						writer.Write(btByte,0,btByte.GetUpperBound(0)+1);
					}
					// A short read happens only at end of stream, so it ends the loop without
					// another read.
					if(btByte.GetUpperBound(0)!=itemp-1)
					{
						break;
					}
					labMsg.Text = "下载文件:" + fileName + " 开始:"+ dtStart.ToLongTimeString() + " 当前:" + DateTime.Now.ToLongTimeString() + ",进度: " + CountRead  .ToString ()+ " KB / " + FileSize + " KB,请稍候...";
					Application.DoEvents();
				}				
				reader.Close();
				writer.Close ();
				//计算下载时间
				TimeSpan TimeDiff =DateTime.Now.Subtract(dtStart);
				pDownTimes = (int)TimeDiff.TotalSeconds;
				return "";
			}
			catch(Exception e)
			{
				if(s!=null) s.Close();
				writer.Close ();
				File.Delete(path);
				string strErr = "下载" + down + "文件时发生错误，原因：" + e.Message;
				labMsg.Text = strErr;
				return strErr;
			}
		}

		/// <summary>
		/// The added trailing separator stops a sibling such as C:\\App2 from matching base
		/// C:\\App. GetFullPath resolves ".." segments first, and the comparison ignores case.
		/// </summary>
		private static bool IsInStartupPath(string path)
		{
			string basePath = Path.GetFullPath(Application.StartupPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Target of the copy WriteSvrConfig makes of the generated settings file.
		/// </summary>
		public string pServerBin
		{
			get
			{
				return "Server.bin"; 
			}
		}

		/// <summary>
		/// WriteSvrConfig writes this name, and ReadServerConfig reads the same file through its
		/// base name.
		/// </summary>
		public string pCltServerFile
		{
			get
			{
				return "Server.resources";
			}
		}

		public string pStoreListBin
		{
			get
			{
				return "StoreList.bin"; 
			}
		}

		public string pCltStoreList
		{
			get
			{
				return "StoreList.resources";
			}
		}

		/// <summary>
		/// Full file name of the base name pCltStoreConfig returns.
		/// </summary>
		public string pCltStoreConfigExt
		{
			get
			{
				return "StoreConfig.resources";
			}
		}

		/// <summary>
		/// Base name without extension, the form ReadStoreConfig expects.
		/// </summary>
		public string pCltStoreConfig
		{
			get
			{
				return "StoreConfig";
			}
		}

		public string pSvrStoreConfigExt
		{
			get
			{
				return "SvrStoreConfig.resources";
			}
		}

		public string pSvrStoreConfig
		{
			get
			{
				return "SvrStoreConfig";
			}
		}

		public int pDownTimes
		{
			get
			{
				return _DownTimes;
			}
			set
			{
				_DownTimes = value;
			}
		}
	}
}
