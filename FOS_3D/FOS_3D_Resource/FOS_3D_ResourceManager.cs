/*
 * Loads id-to-text pairs from a UTF-8 resource file in a "System" folder next to the executable,
 * and serves strings and images from that folder through one lazily created shared instance. The
 * private constructor builds the folder path and loads "FOS_3D.frs" at once, so the first
 * GetInstance call does all the loading. GetString, GetControlString and GetImage all swallow
 * failures and return "", the control's own text or null instead of throwing.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace FOS_3D_Resource
{
	/// <summary>
	/// リソースマネージャクラス
	/// </summary>
	class FOS_3D_ResourceManager
	{
		/// <summary>
		/// インタフェースゲット
		/// </summary>
		/// <returns>リソースマネージャインタフェース</returns>
		public static FOS_3D_ResourceManager GetInstance()
		{
			// The instance is created on first use without locking, so every caller gets the same
			// loaded collection.
			if(myInstance == null){
				myInstance = new FOS_3D_ResourceManager();
			}
			return	(myInstance);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="fileName">初期化ファイル名</param>
		public void Initialize(string fileName)
		{
			StreamReader streamReader= null;
			
			try{
				// If the file can't be opened, including when resourceDirectory stayed null, the
				// method returns and the current entries are kept.
				streamReader = new StreamReader(Path.Combine(resourceDirectory, fileName), Encoding.UTF8);
			}catch(System.Exception){
				return;
			}
			string	commentString = "//";
			int	commentLength = commentString.Length;
			string	readString;
		
			try{
				readString = null;
				// Clearing only after the file opened lets a later Initialize replace the entries
				// instead of merging with them.
				stringCollection.Clear();
				while((readString = streamReader.ReadLine()) != null){
					// Only lines whose first two characters are "//" count as comments; shorter
					// lines pass the length test and go on to the comma check.
					if((commentLength <= readString.Length) &&
					commentString.Equals(readString.Substring(0, commentLength))){
						continue;
					}
					
					int separationPoint = readString.IndexOf(",");
					// No comma gives -1 and a leading comma gives 0, so lines with no id are
					// skipped.
					if(separationPoint <= 0){
						continue;
					}
					
					string	id = readString.Substring(0,separationPoint);
					// Only the first comma splits: "ImageCount.Resource,{0} of {1}" gives id
					// "ImageCount.Resource" and resource "{0} of {1}", and the text may hold
					// further commas.
					string	resource = readString.Substring(separationPoint+1, readString.Length - separationPoint -1);
					// Add on an existing id appends a second value, and GetString returns only the
					// first.
					stringCollection.Add(id, resource);
				}
			}finally{
				// The reader is closed even when a read throws, and that exception still reaches
				// the caller.
				streamReader.Close();
			}
		}
		
		/// <summary>
		/// IDに対する文字列を返す
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>IDに対する文字列</returns>
		public string	GetString(string	id)
		{
			string[]	targetValueString;

			try{
				// GetValues gives null for an unknown id, which is turned into "".
				targetValueString = stringCollection.GetValues(id);
				if((targetValueString != null) &&
					(0 < targetValueString.Length)){
						return (targetValueString[0]);
				}else{
					return ("");
				}
			   }catch(System.Exception){
				return ("");
			}
		}
		
		/// <summary>
		/// ファイル名に対する画像を作る
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <returns>生成されたイメージ</returns>
		public Image	GetImage(string	fileName)
		{
			Image image;
			string	imageFilePath = Path.Combine(resourceDirectory, fileName);
			
			image = null;
			try{
				// Any load failure, such as a missing or non-image file, comes back as null, so
				// callers must check it.
				image = Image.FromFile(imageFilePath);
			}catch(System.Exception){
				return	(null);
			}
							
			return	(image);
		}
		
		/// <summary>
		/// コントロールに対する文字列を返す
		/// </summary>
		/// <param name="control">コントロール</param>
		/// <returns>コントロールに対する文字列</returns>
		public string	GetControlString(Control	control)
		{
			string	resourceString = null;

			 try{
				// A control named "PathName" looks up "PathName.Resource"; a missing or empty
				// entry falls back to the control's current Text.
				resourceString = GetString(control.Name + CONTROL_SUFFIX);
				if(String.IsNullOrEmpty(resourceString)){
					return (control.Text);
				}else{
					return (resourceString);
				}
			 }catch(System.Exception){
				return ("");
			 }
		}
		
		// 文字列格納のためのコレクション
		private readonly NameValueCollection stringCollection = new NameValueCollection();
		
		/// <summary>
		/// インスタンスの生成
		/// </summary>
		private FOS_3D_ResourceManager()
		{
			try{
				// If the path can't be built, nothing is loaded, so lookups return "" and
				// GetControlString keeps designer text.
				resourceDirectory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "System");
			}catch(System.Exception){
				return;
			}
			Initialize("FOS_3D.frs");
		}

		// インスタンス用
		private static FOS_3D_ResourceManager myInstance = null;
		private string	resourceDirectory;

		// サフィックス
		private static string	CONTROL_SUFFIX = ".Resource";
	}
}
