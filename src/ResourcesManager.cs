/*
 * Gives the application its resources: a shared message table named "iTrimmer" and, per instance,
 * the icon table named by Constants.IMAGE_FILENAME. The constructor loads the icon table and then
 * builds the application icon and the toolbar image list from it, so all three accessors are
 * filled once construction ends. GetResourceMessage turns any exception thrown during a message
 * lookup into an empty string.
 */
namespace Syretra.Tools.ImageTrimmer {
    using System.Drawing;
    using System.Resources;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    ///  リソースを管理します。
    /// </summary>
    public class ResourcesManager {
	/// <summary>
	///  メッセージのリソースマネージャを取得します。
	/// </summary>
	public static readonly ResourceManager Messages = new ResourceManager("iTrimmer", Assembly.GetExecutingAssembly());
	
	//プロパティ
	//
	private ResourceManager imageResource;						// アイコンのリソース
	private Icon 		iconApplication;					// アプリケーションのアイコン

	private ImageList      	imageListToolbar;					// ツールバーのイメージリスト


	//アクセサ
	//
	/// <value>アイコンやイメージのリソースマネージャを返します。</value>
	public ResourceManager Images {
	    get { return imageResource; }
	}

	/// <value>アプリケーションのアイコンを返します。</value>
	public Icon IconApplication {
	    get { return iconApplication; }
	}

	/// <value>ツールバー用のアイコンのイメージリストを返します。</value>
	public ImageList ImageListToolbar {
	    get { return imageListToolbar; }
	}

	//コンストラクタ
	public ResourcesManager() {
	    // 画像の取得
	    imageResource = new ResourceManager(Model.Constants.IMAGE_FILENAME, Assembly.GetExecutingAssembly());
	    CreateImageLists();
	}
	

	// イメージリストの作成
	private void CreateImageLists() {
	    // アプリケーション用
	    iconApplication = (Icon)imageResource.GetObject("application");

	    // ツールバー用
	    imageListToolbar = new ImageList();
	    // Toolbar images are addressed by position, shown in each trailing comment, so inserting
	    // an image shifts every later index. The "frame" icon fills slots 2, 3 and 6.
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("open"));			// 0:開く
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("save"));			// 1:保存
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("frame"));		// 2:枠の作成
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("frame"));		// 3:次の枠
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("trim"));			// 4:トリミング
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("redraw"));		// 5:再表示
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("frame"));	// 6:前の枠
	    imageListToolbar.Images.Add((Icon)imageResource.GetObject("batch"));		// 7:一括変換
	    imageListToolbar.ImageSize = new Size(16,16);
	    imageListToolbar.ColorDepth = ColorDepth.Depth24Bit;
	}

	/// <summary>
	///  メッセージ・リソースから文字列を取得します。
	///  </summary>
	/// <param name="key">キー</param>
	/// <returns>メッセージの文字列</returns>
	public static string GetResourceMessage(string key) {
	    string msg;
	    try {
		// ResourceManager.GetString returns null when the table loads but the key is absent, so
		// callers can get null as well as an empty string.
		msg = Messages.GetString(key);
	    } catch {
		msg = string.Empty;
	    }
	    return msg;
	}
    }
}
