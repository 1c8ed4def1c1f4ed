namespace Syretra.Tools.ImageTrimmer.Design {
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using Syretra.Tools.ImageTrimmer;
    using Syretra.Tools.ImageTrimmer.Model;

    /// <summary>
    /// 入力フォルダ名、出力フォルダ名を選ぶ、コンポーネントのクラスです。
    /// <para>This is the input folder name, a component to select the output folder name.</para>
    /// </summary>
    public class MyFolderNameEditor : UITypeEditor {
	
	private FolderBrowserDialog folderBrowser;
	
	//--------------------------------------
	// CONSTRUCTOR
	//--------------------------------------
	/// <summary>
	/// 新規インスタンスを初期化します.
	/// </summary> 
	public MyFolderNameEditor() {
	    // do nothing
	}
       
	//--------------------------------------
	// METHOD
	//--------------------------------------
	/// <summary>
	/// フォルダを表示します。
	/// </summary>
	/// <param name="context">このメソッドを呼び出したメソッドが管理するコンテキスト。</param>
	/// <param name="provider">このメソッド用のエディタのサービスを含むサービス。</param>
	/// <param name="value">編集される値。</param>
	/// <returns>編集されてた値（フォルダ名）。</returns>
	public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
	    // Created once per editor and reused. The description is therefore set only on first use.
	    if (folderBrowser == null) {
		folderBrowser = new FolderBrowserDialog();
		this.InitializeDialog(folderBrowser);
	    }
	    // A non-string value, such as null, leaves the folder chosen last time as the start
	    // folder.
	    if (value is string)
		folderBrowser.SelectedPath = value.ToString();

	    // ディレクトリの選択
	    if (folderBrowser.ShowDialog() == DialogResult.OK) {
		return folderBrowser.SelectedPath;
	    }
	    // On Cancel the original value is returned, so the grid records no change.
	    return value;
	}
        
	/// <summary>
	/// エディタ インターフェイスの GetEditStyle メソッドをサポートします。
	/// 編集スタイルを取得します。
	/// </summary>
	/// <param name="context">このメソッド用のエディタのサービスを含むサービス。</param>
	/// <returns>モーダルダイアログ。</returns>
	public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
	    // Modal makes the grid show a "..." button that calls EditValue.
	    return UITypeEditorEditStyle.Modal;
	}
	
	/// <summary>
	/// ダイアログを初期化します。
	/// </summary>
	protected virtual void InitializeDialog(FolderBrowserDialog folderBrowser) {
	    // If the key is missing, the lookup can give null or an empty string, which leaves the
	    // dialog text blank.
	    folderBrowser.Description = ResourcesManager.GetResourceMessage("FDD000");
	}
    }
}
